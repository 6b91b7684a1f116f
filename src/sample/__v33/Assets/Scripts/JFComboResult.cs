/*
 * Carries the stat ratio and actions produced by captain and passive skills.
 */
using System.Collections.Generic;

public class JFComboResult
{
	public JFSkillRatio skill_ratio;
	public List<BattleAction> m_actions = new List<BattleAction>();
}
