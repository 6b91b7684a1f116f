/// <summary>
/// The options a team goes into battle with, beside its fighters (JFTeamInitParam.team_opt,
/// JFFighterInitParam.team_opt): what BattleInitTeam carries for JFTeam.Init.
/// </summary>
public class JFBattleInitTeamOpt
{
    public int captain_skill;                   // 队长技
    public int captain_pos;                     // 队长位置
    public int[] active_combo = new int[0];     // 主动连携技
    public int[] passive_combo = new int[0];    // 被动连携技
    public int[] battle_item = new int[0];      // 道具编制
    public int[] item_amount = new int[0];      // 道具数量
    public int friend_num;                      // 朋友数量
    public int addition_attack_ratio = 1000;    // 装备攻击加成 (千分比)
    public int addition_defence_ratio = 1000;   // 装备防御加成 (千分比)
}
