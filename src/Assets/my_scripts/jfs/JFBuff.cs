/*
 * Holds one buff's configuration, two count fields and update and exit callbacks; the nested
 * delegates define those callback signatures.
 */
using System.Collections.Generic;

public class JFBuff
{
	public SkillBuffConfigure buff_data;
	public int count_type;
	public int count;
	public JFBuff.BuffAction update_action;
	public JFBuff.BuffAction exit_action;

	public delegate void BuffAction(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log);

	public delegate int RoundCountAction(JFFighter fighter, SkillBuffConfigure buff_data);
}
