/*
 * Draws one region row from its CarriageRegionNode. SetNode stores the node and calls UpdateNode,
 * which shows a coming-soon panel when there is no config, the reason text when the region is
 * excluded, and otherwise name, materials, collect time, damage, selection mark and reward list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UICarriageRegionNode : UICKListItem<CarriageRegionNode>
{
	public UILabel m_lbReward;
	public UITexture m_texBG;
	public Transform m_transContent;
	public UILabel m_lbCollectTime;
	public UILabel m_lbDamage;
	public UISprite m_spSelected;
	public UICKRewardList m_rewardList;
	public Transform m_transReason;
	public UILabel m_lbReason;
	
	public override void SetNode(CarriageRegionNode node)
	{
		m_node = node;
		m_initialized = true;
		UpdateNode();
	}
	
	public void UpdateNode()
	{
		// A node without config uses a fixed background and returns before any config field is
		// read.
		if(m_node.m_conf == null)
		{
			UIBGTexture.SetTexture(m_texBG, "bg_1");
			
			m_transContent.gameObject.SetActive(false);
			m_transReason.gameObject.SetActive(true);
			m_lbReason.text = Localization.instance.Get("CRG_ComingSoon");
			return;
		}
		
		UIBGTexture.SetTexture(m_texBG, m_node.m_conf.bg);
		
		if (m_node.m_isExcluded)
		{
			m_transContent.gameObject.SetActive(false);
			m_transReason.gameObject.SetActive(true);
			m_lbReason.text = m_node.m_reason;
			return;
		}
		else
		{
			m_transContent.gameObject.SetActive(true);
			m_transReason.gameObject.SetActive(false);
		}
		
		m_label.text = Localization.instance.Get(m_node.m_conf.name);
		m_lbReward.text = string.Format("{0}{1}", Localization.instance.Get("CRG_Materials"), Localization.instance.Get(m_node.m_conf.itemDesc));
		m_lbCollectTime.text = string.Format("{0}: {1}", Localization.instance.Get("CRG_CollectTime"),
			TimeExtension.LocalizedStringMinute(TimeSpan.FromSeconds(m_node.m_conf.duration)));
		m_lbDamage.text = string.Format("{0}: {1}", Localization.instance.Get("CRG_Damage"), m_node.m_conf.damage);
		m_spSelected.enabled = m_node.m_isSelected;
		
		List<CKRewardNode> nodeList = new List<CKRewardNode>();
		
		// Each reward's id is its index in RewardList, so three rewards get ids 0, 1 and 2.
		for (int i = 0; i < m_node.m_conf.RewardList.Count; i++)
		{
			nodeList.Add(new CKRewardNode(){m_id = i, m_reward = m_node.m_conf.RewardList[i]});
		}
		
		m_rewardList.SetNodes(nodeList.ToArray());
		m_rewardList.JumpToIndex(0);
	}
	
	public void UpdateSelection()
	{
		// Unlike UpdateNode, this tolerates a null node and then hides the mark.
		m_spSelected.enabled = m_node == null ? false : m_node.m_isSelected;
	}
}
