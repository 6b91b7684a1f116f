/*
 * Holds two lists, fighter entries and battle actions, both created empty.
 */
using System.Collections.Generic;

public class JFFighterTeamInitLog
{
	public List<BattleInitFighter> m_fighter_log = new List<BattleInitFighter>();

	public List<BattleAction> m_actions = new List<BattleAction>();
}
