/*
 * Sends attack requests against a chosen assist boss and, once the server accepts, starts the
 * battle and then refreshes the shared boss list. The four public entry points differ only in the
 * loot type they send. Each stores the player ID, level and boss info so that OnAttackAB can start
 * the battle with them when the reply arrives. After the battle the list is refetched into
 * PlayerInfoManager's AssistBossData and the detail view is closed.
 */
using UnityEngine;
using SimpleJson;
using CodeTitans.JSon;


public class AssistBossDetail
{
	/// <summary>
	/// Holds the context of the last requested attack; a second request before the first reply
	/// overwrites it.
	/// </summary>
	private int m_playerId;
	private int m_bossLv;
	private AssistBossInfo m_assistBossInfo;

	
	public void Init()
	{}

	/// <summary>
	/// The server identifies the boss by its owner's player ID and level, sent as nBossFrom and
	/// nBossLv.
	/// </summary>
	public void OnAttack(int playerId_, int bossLv_, AssistBossInfo bossInfo_)
	{
		m_playerId = playerId_;
		m_bossLv = bossLv_;
		m_assistBossInfo = bossInfo_;
		JsonObject js = new JsonObject();
		js.Add("nType", (int)LootType.InstanceMaid);
		js.Add("nBossFrom", playerId_);
		js.Add("nBossLv", bossLv_);

		WWWConnect.ins.Request("area.socbossHandler.attack", js, E_SignalType.OnAttackAB, OnAttackAB);
		Debug.Log("OnAttack");
	}

	public void OnAttackItem(int playerId_, int bossLv_, AssistBossInfo bossInfo_)
	{
		m_playerId = playerId_;
		m_bossLv = bossLv_;
		m_assistBossInfo = bossInfo_;
		JsonObject js = new JsonObject();
		js.Add("nType", (int)LootType.InstanceItem);
		js.Add("nBossFrom", playerId_);
		js.Add("nBossLv", bossLv_);

		WWWConnect.ins.Request("area.socbossHandler.attack", js, E_SignalType.OnAttackAB, OnAttackAB);
		Debug.Log("OnAttack");
	}

	/// <summary>
	/// Same request as OnAttack, but with the charity maid loot type.
	/// </summary>
	public void OnCharge(int playerId_, int bossLv_, AssistBossInfo bossInfo_)
	{
		m_playerId = playerId_;
		m_bossLv = bossLv_;
		m_assistBossInfo = bossInfo_;
		JsonObject js = new JsonObject();
		js.Add("nType", (int)LootType.CharityMaid);
		js.Add("nBossFrom", playerId_);
		js.Add("nBossLv", bossLv_);
				
		WWWConnect.ins.Request("area.socbossHandler.attack", js, E_SignalType.OnAttackAB, OnAttackAB);
		Debug.Log("OnCharge");
	}

	public void OnChargeItem(int playerId_, int bossLv_, AssistBossInfo bossInfo_)
	{
		m_playerId = playerId_;
		m_bossLv = bossLv_;
		m_assistBossInfo = bossInfo_;
		JsonObject js = new JsonObject();
		js.Add("nType", (int)LootType.CharityItem);
		js.Add("nBossFrom", playerId_);
		js.Add("nBossLv", bossLv_);
		
		WWWConnect.ins.Request("area.socbossHandler.attack", js, E_SignalType.OnAttackAB, OnAttackAB);
		Debug.Log("OnCharge");
	}

	/// <summary>
	/// Any error caught by StandardErrorHandler stops here, so no battle starts.
	/// </summary>
	void OnAttackAB(JsonObject data)
	{
		if (data.StandardErrorHandler())
		{
			return;
		}

		BattleProxy.StartBossBattle(m_playerId, m_bossLv, m_assistBossInfo, StaticFinishBattleHandler);

		Debug.Log("Attack Success!!!");
	}

	/// <summary>
	/// The battle log is not read; finishing the battle only triggers the refresh.
	/// </summary>
	void StaticFinishBattleHandler(BattleLog battleLog)
	{
		MsgReqBossInfo();
		Debug.Log("AssistBossData....StaticFinishBattleHandler");
	}

	void MsgReqBossInfo()
	{
		JsonObject jsBoss = new JsonObject();
		WWWConnect.ins.Request("area.socbossHandler.getSocBossList", jsBoss, E_SignalType.OnListAB, OnBossInfo);
	}

	/// <summary>
	/// Writes the fresh list into the AssistBossData held by PlayerInfoManager so the menus that
	/// read it see the result. It then reorders the list and returns the menu from the detail view.
	/// </summary>
	void OnBossInfo(JsonObject data)
	{
		if (data.StandardErrorHandler())
		{
			return;
		}
		
		PlayerInfoManager.ins.AssistBossData.m_assistBossInfoList = data.ToString().FromJSonString<AssistBossInfoList>();
		if (PlayerInfoManager.ins.AssistBossData.m_assistBossInfoList.bossInfo != null
		    && PlayerInfoManager.ins.AssistBossData.m_assistBossInfoList.bossInfo.Length > 1)
			PlayerInfoManager.ins.AssistBossData.SwitchArr12(PlayerInfoManager.ins.AssistBossData.m_assistBossInfoList.bossInfo);
		MenuAssistBoss.ins.m_menuCtrl.BtnDetailBack();
	}
}
