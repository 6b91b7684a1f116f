/*
 * Shows a paged ranking list with a detail panel. Initialize sets node ids to absolute ranks and
 * enables pull refresh. Pulling up or down requests the neighbouring page, adds only ranks outside
 * the current range and records whether the top or bottom was reached. Changing the rank type
 * requests that type's top ranks; InitializeNoRefreshList rebuilds the list around the local
 * player rather than by absolute rank. Go-to-top either scrolls to index 0 or reloads from rank 1.
 */
using SimpleJson;
using UnityEngine;

// Lobby：排行菜单。
public class UIMenuRanking : MenuRootController
{
	#region 实例变量。

	public UIRankingList m_rankingList;
	public UIFriendInfo m_uiFriendInfo;
	public UILabel m_lbRankType;
	public UILabel m_lbNoRankHint;

	private int m_rankType;

	private int m_pageSize;

	private int[] m_ranks;

	private bool m_topReached;

	private bool m_bottomReached;

	#endregion

	#region 属性。

	/// <summary>
	/// Falls back to types 10 and 12 when the server sent none, so the type picker always has
	/// entries.
	/// </summary>
	private int[] Ranks
	{
		get {
			if (m_ranks == null || m_ranks.Length < 1)
				return new int[] { 10, 12 };
			return m_ranks;
		}
		set { m_ranks = value; }
	}

	#endregion

	#region 外部调用函数。

	public void Initialize(RespPlayerRank resp, int rankType)
	{
		m_rankType = rankType;
		m_lbRankType.text = Localization.instance.Get("PINFO_RankType" + m_rankType);
		m_topReached = false;
		m_bottomReached = false;

		// With no entries, the hint is shown, the list is emptied and the panel shows the local
		// player.
		if (resp == null || resp.friends == null || resp.friends.Length < 1)
		{
			m_lbNoRankHint.enabled = true;
			m_rankingList.SetNodes(null);
			m_uiFriendInfo.SetFriendInfo(FriendInfo.CreateByPlayer(PlayerInfoManager.ins.LocalPlayer), E_FriendDetailButtons.Apply);
			return;
		}
		m_lbNoRankHint.enabled = false;

		// 将消息构造为Node结构。
		m_pageSize = resp.count;
		Ranks = resp.ranks != null && resp.ranks.Length > 0 ? resp.ranks :new int[] { 10, 12 };
		var nodes = new System.Collections.Generic.List<RankingNode>();
		int activeIndex = -1;
		for (int i = 0; i < resp.friends.Length; ++i)
		{
			// ids are absolute ranks starting at resp.rank; for example, rank 21 with three
			// entries gives 21, 22 and 23. The pull requests depend on this.
			nodes.Add(new RankingNode { m_id = resp.rank + i, m_info = resp.friends[i], m_rankType = m_rankType });
			if (resp.friends[i].nDBID == PlayerInfoManager.ins.LocalPlayer.id)
				activeIndex = i;
		}

		// 设置Nodes。
		m_rankingList.SetNodes(nodes.ToArray());
		m_rankingList.m_onPullRefresh = OnPullRefresh;
		if (activeIndex != -1)
		{
			// The list jumps only when it has more than four rows. The panel shows the first entry
			// when the local player is not in the list.
			if (nodes.Count > 4)
				m_rankingList.JumpToIndex(activeIndex);
			m_uiFriendInfo.SetFriendInfo(resp.friends[activeIndex], E_FriendDetailButtons.Apply);
		}
		else
			m_uiFriendInfo.SetFriendInfo(resp.friends[0], E_FriendDetailButtons.Apply);
	}

	public void InitializeNoRefreshList(RespPlayerRank resp, int rankType)
	{
		m_rankType = rankType;
		m_lbRankType.text = Localization.instance.Get("PINFO_RankType" + m_rankType);
		m_topReached = false;
		m_bottomReached = false;

		if (resp == null || resp.friends == null || resp.friends.Length < 1)
		{
			m_lbNoRankHint.enabled = true;
			m_rankingList.SetNodes(null);
			m_uiFriendInfo.SetFriendInfo(FriendInfo.CreateByPlayer(PlayerInfoManager.ins.LocalPlayer), E_FriendDetailButtons.Apply);
			return;
		}
		m_lbNoRankHint.enabled = false;
		m_pageSize = resp.count;

		Ranks = resp.ranks;

		// 将消息构造为Node结构。
		var nodes = new System.Collections.Generic.List<RankingNode>();
		// With a positive rank, entries from index 1 get ids equal to their index. The first
		// entry, the player per the note, is appended with its real rank only when the player is
		// not already listed. The jump uses activeIndex - 1 because index 0 is skipped.
		if (resp.rank > 0)
		{
			// NOTE: resp.friends[0] is the player himself.
			int activeIndex = -1;
			for (int i = 1; i < resp.friends.Length; ++i)
			{
				nodes.Add(new RankingNode { m_id = i, m_info = resp.friends[i], m_rankType = m_rankType });
				if (resp.friends[i].nDBID == PlayerInfoManager.ins.LocalPlayer.id)
					activeIndex = i;
			}

			if (activeIndex != -1)
			{
				// 设置Nodes。
				m_rankingList.SetNodes(nodes.ToArray());
				if (nodes.Count > 4)
					m_rankingList.JumpToIndex(activeIndex - 1);
				m_uiFriendInfo.SetFriendInfo(resp.friends[activeIndex], E_FriendDetailButtons.Apply);
			}
			else
			{
				nodes.Add(new RankingNode { m_id = resp.rank, m_info = resp.friends[0], m_rankType = m_rankType });
				m_rankingList.SetNodes(nodes.ToArray());
				if (nodes.Count > 4)
					m_rankingList.JumpToIndex(nodes.Count - 1);
				m_uiFriendInfo.SetFriendInfo(resp.friends[0], E_FriendDetailButtons.Apply);
			}
		}
		else
		{
			// With no rank, ids count from 1, and a local-player row with id -1 is appended;
			// UIRankingNode shows that row as unranked.
			for (int i = 0; i < resp.friends.Length; ++i)
				nodes.Add(new RankingNode { m_id = i + 1, m_info = resp.friends[i], m_rankType = m_rankType });
			nodes.Add(new RankingNode { m_id = -1, m_info = FriendInfo.CreateByPlayer(PlayerInfoManager.ins.LocalPlayer), m_rankType = m_rankType });
			m_rankingList.SetNodes(nodes.ToArray());
			if (nodes.Count > 4)
				m_rankingList.JumpToIndex(nodes.Count - 1);
			m_uiFriendInfo.SetFriendInfo(nodes[nodes.Count - 1].m_info, E_FriendDetailButtons.Apply);
		}
	}

	#endregion

	#region 内部函数。

	private void OnPullRefresh(int pull)
	{
		if (WWWConnect.ins.State == E_ConnectionState.Local)
			return;
		if (pull < 0 && !m_topReached)
		{
			// 上拉。
			JsonObject json = new JsonObject();
			// Asks for the page just before the first row, clamped to rank 1; for example, first
			// row 21 with page size 10 asks from 11.
			json.Add("nRank", Mathf.Max(1, m_rankingList.m_nodes[0].m_id - m_pageSize));
			json.Add("nType", m_rankType);
			WWWConnect.ins.Request("rank.rankHandler.getRank", json, E_SignalType.OnPlayerRank, OnPullUp);
		}
		else if (pull > 0 && !m_bottomReached)
		{
			// 下拉。
			JsonObject json = new JsonObject();
			// Asks from the rank just after the last row, taking ids as contiguous: first row 21
			// with 10 rows asks from 31.
			json.Add("nRank", m_rankingList.m_nodes[0].m_id + m_rankingList.m_nodes.Length);
			json.Add("nType", m_rankType);
			WWWConnect.ins.Request("rank.rankHandler.getRank", json, E_SignalType.OnPlayerRank, OnPullDown);
		}
	}

	private void OnPullUp(JsonObject data)
	{
		if (ErrorCodeExtension.StandardErrorHandler(data))
			return;
		var resp = SerializerExtension.FromJSonString<RespPlayerRank>(data.ToString());
		if (resp == null || resp.friends == null || resp.friends.Length < 1)
		{
			Debug.LogWarning("resp error.");
			return;
		}
		if (resp.rank == 1)
			m_topReached = true;
		m_bottomReached = false;

		// 更新页大小。
		m_pageSize = resp.count;

		// 更新Ranks。
		m_ranks = resp.ranks;

		// 将消息构造为Node结构。
		var nodes = new System.Collections.Generic.List<RankingNode>();
		// Adds only ranks below the current first row and stops at the first overlap. A reply that
		// starts at rank 1 marks the top as reached.
		int currFirstRank = m_rankingList.m_nodes[0].m_id;
		for (int i = 0; i < resp.friends.Length; ++i)
		{
			if (resp.rank + i >= currFirstRank)
				break;
			nodes.Add(new RankingNode { m_id = resp.rank + i, m_info = resp.friends[i], m_rankType = m_rankType });
		}
		m_rankingList.InsertNodes(nodes.ToArray());
	}

	private void OnPullDown(JsonObject data)
	{
		if (ErrorCodeExtension.StandardErrorHandler(data))
			return;
		var resp = SerializerExtension.FromJSonString<RespPlayerRank>(data.ToString());
		// An empty reply is taken as the end of the list.
		if (resp == null || resp.friends == null || resp.friends.Length < 1)
		{
			m_bottomReached = true;
			Debug.Log("Bottom reached.");
			return;
		}

		// 更新页大小。
		m_pageSize = resp.count;

		// 更新Ranks。
		m_ranks = resp.ranks;

		// 将消息构造为Node结构。
		var nodes = new System.Collections.Generic.List<RankingNode>();
		// The loop stops at the first rank not beyond the last row; for example, last row 30 with
		// a reply starting at 31 appends every entry.
		int currLastRank = m_rankingList.m_nodes[0].m_id + m_rankingList.m_nodes.Length - 1;
		for (int i = 0; i < resp.friends.Length; ++i)
		{
			if (resp.rank + i <= currLastRank)
				break;
			nodes.Add(new RankingNode { m_id = resp.rank + i, m_info = resp.friends[i], m_rankType = m_rankType });
		}
		m_rankingList.AppendNodes(nodes.ToArray());
	}

	/// <summary>
	/// Shows the tapped row's info in the panel and flashes that row.
	/// </summary>
	private void OnRankNode(GameObject go)
	{
		var ctrl = go.GetComponent<UIRankingNode>();
		m_uiFriendInfo.SetFriendInfo(ctrl.m_node.m_info, E_FriendDetailButtons.Apply);
		ctrl.PlayHighlight();
	}

	private void OnGoToTop()
	{
		// If the first row is already rank 1, it only scrolls; otherwise it reloads from rank 1.
		if (m_rankingList.m_nodes != null && m_rankingList.m_nodes.Length > 0 && m_rankingList.m_nodes[0].m_id == 1)
		{
			m_rankingList.JumpToIndex(0);
			return;
		}

		var json = new JsonObject();
		json.Add("nRank", 1);
		json.Add("nType", m_rankType);
		WWWConnect.ins.Request("rank.rankHandler.getRank", json, E_SignalType.OnPlayerRank, OnJumpToTop);
	}

	private void OnJumpToTop(JsonObject data)
	{
		if (ErrorCodeExtension.StandardErrorHandler(data))
			return;
		var resp = SerializerExtension.FromJSonString<RespPlayerRank>(data.ToString());
		if (resp == null || resp.friends == null || resp.friends.Length < 1)
		{
			Debug.LogWarning("resp error.");
			return;
		}

		m_lbNoRankHint.enabled = false;

		if (resp.rank == 1)
			m_topReached = true;
		m_bottomReached = false;

		// 更新页大小。
		m_pageSize = resp.count;

		// 更新Ranks。
		m_ranks = resp.ranks;

		// 将消息构造为Node结构。
		var nodes = new System.Collections.Generic.List<RankingNode>();
		for (int i = 0; i < resp.friends.Length; ++i)
			nodes.Add(new RankingNode { m_id = resp.rank + i, m_info = resp.friends[i], m_rankType = m_rankType });

		// 设置Nodes
		m_rankingList.SetNodes(nodes.ToArray());
		m_uiFriendInfo.SetFriendInfo(resp.friends[0], E_FriendDetailButtons.Apply);
		m_rankingList.JumpToIndex(0);
	}

	private void OnInfo()
	{
		MenuDynamicMessage.ins.Show("DynUI_RankDesc" + m_rankType);
	}

	private void OnBack()
	{
		Unload();
	}

	private void OnRankType()
	{
		var textRanksString = new System.Collections.Generic.List<string>();
		for (int i = 0; i < Ranks.Length; ++i)
			textRanksString.Add("PINFO_RankType" + Ranks[i]);

		MenuPopupWheel.ins.Show(textRanksString.ToArray(), 
		                        "PINFO_RankType" + m_rankType,
		                        OnRankTypeChanged);
	}

	private void OnRankTypeChanged(string rankTypeText)
	{
		int rankType;
		// Skips the 14-character "PINFO_RankType" prefix to recover the number, and an unparsable
		// rest becomes type 0. Picking the current type sends no request.
		if (!int.TryParse(rankTypeText.Substring(14), out rankType))
			rankType = 0;
		if (rankType == m_rankType)
			return;

		m_rankType = rankType;
		var p = PlayerInfoManager.ins.LocalPlayer;
		var json = new JsonObject();
		json.Add("nRank", 1);
		json.Add("nID", p.id);
		json.Add("nType", m_rankType);
		WWWConnect.ins.Request("rank.rankHandler.getTopRank", json, E_SignalType.OnPlayerRank, OnSwitchRankType);
	}

	private void OnSwitchRankType(JsonObject data)
	{
		if (ErrorCodeExtension.StandardErrorHandler(data))
			return;
		var resp = SerializerExtension.FromJSonString<RespPlayerRank>(data.ToString());
		InitializeNoRefreshList(resp, m_rankType);
	}

	#endregion
}
