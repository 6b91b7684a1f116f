/*
 * Keeps the local player's view of the assist boss list. Two request paths fetch the same server
 * list: one opens the assist boss menu, and the other refreshes the revival time and the
 * visibility flags. Both move the local player's boss to index 0, and AssistBossDetail writes into
 * m_assistBossInfoList after a battle.
 */
using UnityEngine;
using SimpleJson;
using CodeTitans.JSon;
using CodeTitans.JSon.Linq;


public class AssistBossData
{
	private int								m_reliveBossTime;
	private bool							m_isReqResponse = false;
	private bool							m_isShowBoss;

	public AssistBossInfoList				m_assistBossInfoList;


	public int ReliveBossTime
	{
		get { return m_reliveBossTime; }
		set { m_reliveBossTime = value; }
	}
	
	public bool IsReqResponse
	{
		get { return m_isReqResponse; }
	}
	
	public bool IsShowBoss
	{
		get { return m_isShowBoss; }
	}


	public void MsgAssistBossList()
	{
		JsonObject jsBoss = new JsonObject();
		WWWConnect.ins.Request("area.socbossHandler.getSocBossList", jsBoss, E_SignalType.OnListAB, OnListAB);
	}

	/// <summary>
	/// Opens the menu only when the reply carries a bossInfo array; a reply without it still
	/// replaces the stored list but leaves the menu closed.
	/// </summary>
	void OnListAB(JsonObject data)
	{
		if (data.StandardErrorHandler())
		{
			return;
		}
		m_assistBossInfoList = data.ToString().FromJSonString<AssistBossInfoList>();
		if (null != m_assistBossInfoList.bossInfo)
		{
			if (m_assistBossInfoList.bossInfo.Length > 1)
				SwitchArr12(m_assistBossInfoList.bossInfo);
			MenuAssistBoss.ins.OpenAssistBoss ();
		}
	}


	public void MsgReliveBossTime()
	{
		// Both flags are cleared before sending, so they read false until OnBossInfo has run on a
		// successful reply.
		m_isReqResponse = false;
		m_isShowBoss = false;
		JsonObject jsBoss = new JsonObject();
		WWWConnect.ins.Request("area.socbossHandler.getSocBossList", jsBoss, E_SignalType.OnListAB, this.OnBossInfo);
	}


	void OnBossInfo(JsonObject data)
	{
		if (data.StandardErrorHandler())
		{
			return;
		}
		m_assistBossInfoList = data.ToString().FromJSonString<AssistBossInfoList>();
		if (null != m_assistBossInfoList.bossInfo)
		{
			if (m_assistBossInfoList.bossInfo.Length > 1)
				SwitchArr12(m_assistBossInfoList.bossInfo);

			// IsReqResponse turns true only if the list holds the local player's own boss, whose
			// revival time is then copied.
			AssistBossInfo assistBossInfo = m_assistBossInfoList.bossInfo.Find(x => x.nPlayerID == PlayerInfoManager.ins.LocalPlayer.id);
			if (null != assistBossInfo)
			{
				m_isReqResponse = true;
				m_reliveBossTime = assistBossInfo.nRebirthTime;
			}
			
			// IsShowBoss turns true when any boss is in the Rebirth or Open state.
			for (int i = 0; i < m_assistBossInfoList.bossInfo.Length; i++)
			{
				if (m_assistBossInfoList.bossInfo[i].nState == (int)AssistBossInfoState.Rebirth
				    || m_assistBossInfoList.bossInfo[i].nState == (int)AssistBossInfoState.Open)
				{
					m_isShowBoss = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Example: 50 maids, a newCount_ of 2 and a maximum of 48 give 48 &gt;= 48, so the result is
	/// true.
	/// </summary>
	public static bool IsFullMaidBag(int newCount_)
	{
		if (PlayerInfoManager.ins.LocalPlayer.maids.Length - newCount_ >= PlayerInfoManager.ins.LocalPlayer.profile.MaxMaidCount)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Swaps the first entry that belongs to the local player into index 0. If there is no such
	/// entry, or it is already at 0, the array is unchanged.
	/// </summary>
	public void SwitchArr12(AssistBossInfo[] info_)
	{
		if (info_[0].nPlayerID != PlayerInfoManager.ins.LocalPlayer.id)
		{
			AssistBossInfo temp = info_[0];
			for (int i = 0; i < info_.Length; i++)
			{
				if (info_[i].nPlayerID == PlayerInfoManager.ins.LocalPlayer.id)
				{
					info_[0] = info_[i];
					info_[i] = temp;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clears the first slot matching both player and level, skipping empty slots; the array keeps
	/// its length.
	/// </summary>
	public void DeleteOneBossInfo(AssistBossInfo[] info_, int playerId_, int bossLv_)
	{
		for (int i = 0; i < info_.Length; i++)
		{
			if(info_[i] == null)
				continue;
			else
			{
				if (info_[i].nPlayerID == playerId_ && info_[i].nLv ==bossLv_)
				{
					info_[i] = null;
					break;
				}
			}
		}
	}
}
