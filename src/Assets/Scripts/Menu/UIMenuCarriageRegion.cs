/*
 * Builds the region list for a carriage expedition and reports the picked region id through the
 * callback given to Initialize. Regions above the player's VIP level are shown excluded with a
 * reason. The requested region is preselected, and the first node is used when no allowed region
 * matches.
 */
using UnityEngine;
using SimpleJson;
using System.Collections.Generic;
using System;

public class UIMenuCarriageRegion : MenuRootController {
	public UICarriageRegionList m_regionList;

	private Action<int> m_onOK;
	private CarriageRegionNode m_curNode;

	public void Initialize (int regionID, Action<int> onOK)
	{
		m_onOK = onOK;

		PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		int vip = player.profile.vipLv;

		List<CarriageRegionNode> nodes = new List<CarriageRegionNode> ();
		m_curNode = null;
		foreach (CarriageRegionConfigure conf in StaticConfigure.ins.carriageRegions) {
			CarriageRegionNode node = new CarriageRegionNode ();
			node.m_id = conf.id;
			node.m_conf = conf;

			if (conf.vip > vip) {
				node.m_isExcluded = true;
				node.m_reason = string.Format (Localization.instance.Get ("CRG_VIPUnlock"), conf.vip);
			} else if (node.m_id == regionID && m_curNode == null) {
				node.m_isSelected = true;
				m_curNode = node;
			}
			nodes.Add (node);
		}

		// When nothing matched, the first node is selected even if it is VIP-excluded.
		if (m_curNode == null) {
			m_curNode = nodes[0];
			m_curNode.m_isSelected = true;
		}

		// A trailing node with id -1 and no config is added; clicks on it are ignored because its
		// m_conf is null.
		nodes.Add (new CarriageRegionNode () { m_id = -1 });

		m_regionList.SetNodes (nodes.ToArray ());
		m_regionList.JumpToIndex (nodes.IndexOf (m_curNode));
	}

	private void OnRegionClicked (GameObject go)
	{
		UICarriageRegionNode compNode = go.GetComponent<UICarriageRegionNode> ();
		if (compNode.m_node.m_isExcluded || compNode.m_node.m_conf == null) {
			return;
		}

		// Selection flags live in the nodes themselves, so the old node is cleared before the list
		// refreshes.
		if (m_curNode != compNode.m_node) {
			m_curNode.m_isSelected = false;
			m_curNode = compNode.m_node;
			m_curNode.m_isSelected = true;
			m_regionList.UpdateSelection ();
		}
	}

	private void OnOK ()
	{
		if (m_onOK != null) {
			m_onOK (m_curNode.m_id);
		}
		Unload ();
	}
}
