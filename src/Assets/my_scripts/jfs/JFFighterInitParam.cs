/// <summary>
/// Carries a seat number, unit, team, team options, skill ratios and team init log together.
/// </summary>
public class JFFighterInitParam
{
	public int seat;
	public BattleUnit maid;
	public JFBattleInitTeamOpt team_opt;
	public JFTeam team;
	public JFSkillRatio skill_ratio;
	public JFFighterTeamInitLog team_init_log;
}
