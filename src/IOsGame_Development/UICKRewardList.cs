/*
 * A draggable list of reward nodes, each carrying one reward. The node UI fills whichever of its
 * widgets are bound from that reward.
 */
using UnityEngine;

// 奖励列表。
public class UICKRewardList : UICKDraggableList<CKRewardNode>
{}

// 奖励列表节点。
public class CKRewardNode : CKListNode
{
	public CKReward m_reward;
}

// 奖励列表节点UI。
public class UICKRewardNode : UICKListItem<CKRewardNode>
{
	#region Unity变量。

	[UIComponent("tex", true)]
	public UITexture m_tex;

	[UIComponent("lbName", true)]
	public UILabel m_lbName;

	[UIComponent("lbCount", true)]
	public UILabel m_lbCount;

	[UIComponent("starGrid", true)]
	public UIGrid m_starGrid;

	#endregion

	#region 实例变量。

	public float m_textureScale = 1f;
	
	#endregion

	#region 外部调用函数。

	/// <summary>
	/// Each unbound widget is skipped. The star grid gets the maid's rarity only for maid rewards
	/// that have a cached config; otherwise it is set with rarity 0.
	/// </summary>
	public override void SetNode(CKRewardNode node)
	{
		m_initialized = true;
		m_node = node;

		if (m_tex != null)
			m_node.m_reward.SetTexture(m_tex, m_textureScale);
		if (m_lbName != null)
			m_lbName.text = m_node.m_reward.Name;
		if (m_lbCount != null)
			m_lbCount.text = "x" + m_node.m_reward.count;

		if (m_starGrid != null)
		{
			if (m_node.m_reward.Type == CKReward.E_Type.Maid && m_node.m_reward.CachedConf != null)
			{
				var maidConf = m_node.m_reward.CachedConf as MaidConfigure;
				UIMaidDetails.SetMaidStar(m_starGrid, maidConf.rarity, maidConf.canSoulCombine, null);
			}
			else
				UIMaidDetails.SetMaidStar(m_starGrid, 0, 0, null);
		}
	}

	#endregion
}
