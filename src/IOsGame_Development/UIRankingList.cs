/*
 * Ranking list types: a node holds friend info and a rank type, with m_id as the rank. SetNode
 * shows the rank and two scores for positive ids and an unranked text otherwise. It tints the
 * local player's row blue and the others grey, first disabling any colour tween.
 */
using UnityEngine;

// 玩家排行列表。
public class UIRankingList : UICKDraggableList<RankingNode>
{}

// 玩家排行节点。
[System.Serializable]
public class RankingNode : CKListNode
{
	#region 实例变量。

	public FriendInfo m_info;

	public int m_rankType;

	#endregion
}

// 玩家排行列表项。
public class UIRankingNode : UICKListItem<RankingNode>
{
	#region 实例变量。

	public UITexture m_texMaid;

	public UILabel m_lbRank;

	public UILabel m_lbScoreA;

	public UILabel m_lbScoreB;

	public UISprite m_spPad;

	private bool m_playingHighlight = false;

	#endregion

	#region 外部调用函数。

	public override void SetNode(RankingNode node)
	{
		m_initialized = true;
		m_node = node;
		// 名称。
		m_label.text = m_node.m_info.sName;

		if (m_node.m_id > 0)
		{
			m_lbRank.text = string.Format(Localization.instance.Get("PINFO_Ranking"), m_node.m_id);
			m_lbScoreA.text = string.Format(Localization.instance.Get("PINFO_RankScoreA" + m_node.m_rankType), m_node.m_info.nValueX);
			m_lbScoreB.text = string.Format(Localization.instance.Get("PINFO_RankScoreB" + m_node.m_rankType), m_node.m_info.nValueY);
		}
		else
		{
			m_lbRank.text = Localization.instance.Get("PINFO_NoRankNow");
			m_lbScoreA.text = string.Empty;
			m_lbScoreB.text = string.Empty;
		}

		// 头像。
		UIMaidIcon128.SetTexture(m_texMaid, m_node.m_info.CachedMaid.SpriteName);

		// 背景。
		PlayerInfo p = PlayerInfoManager.ins.LocalPlayer;
		if (p != null)
		{
			TweenColor tcomp = m_spPad.GetComponent<TweenColor>();
			if (tcomp != null)
				tcomp.enabled = false;
			if (m_node.m_info.nDBID == p.id)
				m_spPad.color = new Color(0.25f, 0.5f, 1f, 0.7f);
			else
				m_spPad.color = new Color(0.5f, 0.5f, 0.5f, 0.7f);
		}
	}

	/// <summary>
	/// Flashes the pad white and tweens it back to its earlier colour over 0.3 s. Clicks during the
	/// flash are ignored, so white is not captured as the colour to return to.
	/// </summary>
	public void PlayHighlight()
	{
		if (m_playingHighlight)
			return;
		m_playingHighlight = true;

		Color cachedColor = m_spPad.color;
		m_spPad.color = Color.white;
		TweenColor.Begin(m_spPad.cachedGameObject, 0.3f, cachedColor).onFinished = 
			x => m_playingHighlight = false;
	}

	#endregion
}
