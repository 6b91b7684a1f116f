/*
 * Bundles a team ID, its battle units and team options for one side.
 */
using System.Collections.Generic;

public class JFTeamInitParam
{
	public int team_id;
	public List< BattleUnit > team = new List< BattleUnit >();
	public JFBattleInitTeamOpt team_opt = new JFBattleInitTeamOpt();
}
