/*
 * Runs the pre-battle screen: Initialize or InitializeBoss fills five slot textures per side from
 * the unit list and sets buttons and music, and must run before OnBattle, OnSearch or
 * PlayOneBattle read the stored units and player ids. OnBattle either sends the player's formation
 * to the server, whose reply arrives in OnBattleLog, or builds and simulates a battle on the
 * device. Both routes end in PlayOneBattle, which shows the two leaders, waits, and hands the log
 * to BattleView under a black fade. The shared MenuBattlePrepare singleton carries the battle log,
 * flags and background settings between these steps, and m_battleStarted blocks a second start
 * until a server error clears it.
 */
using SimpleJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMenuBattlePrepare : MenuRootController
{
	/// <summary>
	/// Slot textures for the foe, indexed by position minus one; InitMajouTextures reads the first
	/// five.
	/// </summary>
	public UITexture[] m_foeTextures;

	/// <summary>
	/// Slot textures for the local player, same layout; each slot also carries a UIDragableMajou
	/// that Initialize points at its unit.
	/// </summary>
	public UITexture[] m_myTextures;

	public UIAnimController m_fadeInAnim;

	public UIAnimController m_exploreAnim;

	public UIAnimController m_vsAnim;

	/// <summary>
	/// Enabled once a battle starts; only the error branch of OnBattleLog disables it again.
	/// </summary>
	public Collider m_screenCollider;

	public UITexture m_texMe;

	public UITexture m_texFoe;

	public UILabel m_lbMyLeader;

	public UILabel m_lbFoeLeader;

	public UITexture m_texFG;

	public Texture m_renderTexture;

	public Transform m_btnBackTrans;

	public Transform m_btnSearchTrans;

	public UILabel m_lbRefresh;

	public int m_battleID;

	public int m_bossPlayerId;

	public int m_bossLv;

	public E_BattleType m_battleType;

	/// <summary>
	/// Units of both sides; a unit's side is decided by comparing its m_playerID with m_myPlayerID
	/// or m_foePlayerID.
	/// </summary>
	public List<BattleUnit> m_units;

	public long m_myPlayerID;

	public long m_foePlayerID;

	/// <summary>
	/// Helper unit for PVE; null means no helper was picked, which OnBattle sends as id and
	/// position 0.
	/// </summary>
	private BattleUnit m_assistUnit;

	private E_BattleAssistType m_assistType;

	/// <summary>
	/// Guards OnBattle against a second start; reset by Initialize, InitializeBoss and a failed
	/// server reply.
	/// </summary>
	private bool m_battleStarted;

	/// <summary>
	/// Stores the battle setup, fills both sides' slots and sets the buttons for the battle type; a
	/// null renderTexture leaves m_texFG's current texture in place, and m_bossPlayerId and
	/// m_bossLv keep whatever values they had.
	/// </summary>
	public void Initialize(int battleID, E_BattleType battleType, List<BattleUnit> allUnits, long myPlayerID, long foePlayerID, BattleUnit assistUnit, E_BattleAssistType assistType, Texture renderTexture)
	{
		m_battleID = battleID;
		m_battleType = battleType;
		m_units = allUnits;
		m_myPlayerID = myPlayerID;
		m_foePlayerID = foePlayerID;
		m_assistUnit = assistUnit;
		m_assistType = assistType;
		m_battleStarted = false;
		m_renderTexture = renderTexture;
		if (renderTexture != null)
		{
			m_texFG.mainTexture = renderTexture;
		}
		List<BattleUnit> list = m_units.FindAll((BattleUnit x) => x.m_playerID == m_myPlayerID);
		InitMajouTextures(m_myTextures, list);
		foreach (BattleUnit item in list)
		{
			// Positions are 1-based, so a unit at position 3 lands in m_myTextures[2]; a position
			// outside 1 to 5 throws.
			m_myTextures[item.m_position - 1].GetComponent<UIDragableMajou>().m_unit = item;
		}
		// Everything not owned by the local player counts as foe here, while PlayOneBattle matches
		// foes by m_foePlayerID instead.
		list = m_units.FindAll((BattleUnit x) => x.m_playerID != m_myPlayerID);
		InitMajouTextures(m_foeTextures, list);
		// PVE hides both buttons, PVP shows both, Tower shows Back only, Tutorial hides both; any
		// other type leaves them as they were.
		switch (m_battleType)
		{
		case E_BattleType.PVE:
			m_btnBackTrans.gameObject.SetActive(false);
			m_btnSearchTrans.gameObject.SetActive(false);
			break;
		case E_BattleType.PVP:
			m_btnBackTrans.gameObject.SetActive(true);
			m_btnSearchTrans.gameObject.SetActive(true);
			break;
		case E_BattleType.Tower:
			m_btnBackTrans.gameObject.SetActive(true);
			m_btnSearchTrans.gameObject.SetActive(false);
			break;
		case E_BattleType.Tutorial:
			m_btnBackTrans.gameObject.SetActive(false);
			m_btnSearchTrans.gameObject.SetActive(false);
			break;
		}
		if (m_battleType == E_BattleType.PVP)
		{
			// The label shows the same level-based cost that OnSearch checks against the player's
			// money.
			int pVPCostByLevel = PlayerInfo.GetPVPCostByLevel(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv);
			m_lbRefresh.text = pVPCostByLevel + "cc";
		}
		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_BattlePrepare");
	}

	/// <summary>
	/// Boss variant of Initialize: stores boss id and level instead of a battle id, always hides
	/// both buttons and sets no refresh cost; m_battleID keeps its earlier value.
	/// </summary>
	public void InitializeBoss(int bossPlayerId_, int bossLv_, E_BattleType battleType, List<BattleUnit> allUnits, long myPlayerID, long foePlayerID, BattleUnit assistUnit, E_BattleAssistType assistType, Texture renderTexture)
	{
		m_bossPlayerId = bossPlayerId_;
		m_bossLv = bossLv_;
		m_battleType = battleType;
		m_units = allUnits;
		m_myPlayerID = myPlayerID;
		m_foePlayerID = foePlayerID;
		m_assistUnit = assistUnit;
		m_assistType = assistType;
		m_battleStarted = false;
		m_renderTexture = renderTexture;
		if (renderTexture != null)
		{
			m_texFG.mainTexture = renderTexture;
		}
		List<BattleUnit> list = m_units.FindAll((BattleUnit x) => x.m_playerID == m_myPlayerID);
		InitMajouTextures(m_myTextures, list);
		foreach (BattleUnit item in list)
		{
			m_myTextures[item.m_position - 1].GetComponent<UIDragableMajou>().m_unit = item;
		}
		list = m_units.FindAll((BattleUnit x) => x.m_playerID != m_myPlayerID);
		InitMajouTextures(m_foeTextures, list);
		m_btnBackTrans.gameObject.SetActive(false);
		m_btnSearchTrans.gameObject.SetActive(false);
		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_BattlePrepare");
	}

	/// <summary>
	/// Shows each unit's sprite and info in the slot at its position, then hides the texture and
	/// clears the info of each of the first five slots left empty. Units sharing a position
	/// overwrite one another, the last in the list winning.
	/// </summary>
	private void InitMajouTextures(UITexture[] textures, List<BattleUnit> units)
	{
		bool[] array = new bool[5];
		foreach (BattleUnit unit in units)
		{
			UITexture uITexture = textures[unit.m_position - 1];
			UIMaidIcon128.SetTexture(uITexture, unit.Conf.spriteName);
			array[unit.m_position - 1] = true;
			uITexture.cachedTransform.parent.GetComponent<UIMajouInfo>().UpdateMajouInfo(unit, false);
		}
		for (int i = 0; i < 5; i++)
		{
			textures[i].enabled = array[i];
			if (!array[i])
			{
				textures[i].cachedTransform.parent.GetComponent<UIMajouInfo>().UpdateMajouInfo(null, false);
			}
		}
	}

	/// <summary>
	/// Starts the battle once: the tutorial replays a stored log, an online connection sends the
	/// formation to the server, and a local connection simulates the fight on the device.
	/// </summary>
	private void OnBattle()
	{
		if (m_battleStarted)
		{
			return;
		}
		m_battleStarted = true;
		m_screenCollider.enabled = true;
		if (m_battleType == E_BattleType.Tutorial)
		{
			BattleLog battleLog = Singleton<MenuBattlePrepare>.ins.m_battleLog;
			// On a redo the tutorial log is simulated again with a fixed seed of 0 and the
			// player's current lineup, so team 1 reflects the units now on this screen.
			if (Singleton<MenuBattlePrepare>.ins.m_redoBattle)
			{
				battleLog.m_init.m_randomSeed = 0;
				battleLog.m_init.m_team1Init.SetFighters(m_units.FindAll((BattleUnit x) => x.m_playerID == m_myPlayerID));
				JFBattle jFBattle = new JFBattle();
				jFBattle.Init(battleLog.m_init);
				jFBattle.DoBattle(battleLog);
			}
			StartCoroutine(PlayOneBattle(battleLog));
			return;
		}
		// Any connection state other than Local goes through the server; the battle log then comes
		// back in OnBattleLog.
		if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
		{
			// Assist units are left out of the formation; the helper is sent separately as friend
			// id and position.
			List<BattleUnit> units = m_units.FindAll((BattleUnit x) => x.m_playerID == m_myPlayerID && !x.HasAttribute(E_BattleUnitType.Assist));
			BattleFormation battleFormation = units.GetFormation();
			if (m_battleType == E_BattleType.PVE)
			{
				// With no helper chosen the request still carries zero id and position, and
				// m_assistType picks between the NPC and maid endpoints.
				if (m_assistUnit == null)
				{
					JsonObject jsonObject = new JsonObject();
					jsonObject.Add("formation", battleFormation.formation.ToJsonArray());
					jsonObject.Add("enemy_id", m_battleID);
					if (m_assistType == E_BattleAssistType.NPC)
					{
						jsonObject.Add("friend_npcid", 0);
						jsonObject.Add("friend_npcpos", 0);
						jsonObject.Add("revenge_flag", Singleton<MenuBattlePrepare>.ins.m_revengeFlag);
						MonoSingleton<WWWConnect>.ins.Request("area.fightHandler.requestOneBattleNPCHelp", jsonObject, E_SignalType.OnBattleResult, OnBattleLog);
					}
					else
					{
						jsonObject.Add("friend_maidid", 0);
						jsonObject.Add("friend_maidpos", 0);
						jsonObject.Add("revenge_flag", Singleton<MenuBattlePrepare>.ins.m_revengeFlag);
						MonoSingleton<WWWConnect>.ins.Request("area.fightHandler.requestOneBattleMaidHelp", jsonObject, E_SignalType.OnBattleResult, OnBattleLog);
					}
					// pos holds the helper's position, or -1 when no helper joins, and travels
					// with the formation stored on the singleton below.
					battleFormation.pos = -1;
				}
				else if (!m_assistUnit.HasAttribute(E_BattleUnitType.NPC))
				{
					JsonObject jsonObject2 = new JsonObject();
					jsonObject2.Add("formation", battleFormation.formation.ToJsonArray());
					jsonObject2.Add("friend_maidid", m_assistUnit.m_cardID);
					jsonObject2.Add("friend_maidpos", m_assistUnit.m_position);
					jsonObject2.Add("enemy_id", m_battleID);
					jsonObject2.Add("revenge_flag", Singleton<MenuBattlePrepare>.ins.m_revengeFlag);
					MonoSingleton<WWWConnect>.ins.Request("area.fightHandler.requestOneBattleMaidHelp", jsonObject2, E_SignalType.OnBattleResult, OnBattleLog);
					battleFormation.pos = m_assistUnit.m_position;
				}
				else
				{
					JsonObject jsonObject3 = new JsonObject();
					jsonObject3.Add("formation", battleFormation.formation.ToJsonArray());
					jsonObject3.Add("friend_npcid", m_assistUnit.m_cardID);
					jsonObject3.Add("friend_npcpos", m_assistUnit.m_position);
					jsonObject3.Add("enemy_id", m_battleID);
					jsonObject3.Add("revenge_flag", Singleton<MenuBattlePrepare>.ins.m_revengeFlag);
					MonoSingleton<WWWConnect>.ins.Request("area.fightHandler.requestOneBattleNPCHelp", jsonObject3, E_SignalType.OnBattleResult, OnBattleLog);
					battleFormation.pos = m_assistUnit.m_position;
				}
			}
			else if (m_battleType == E_BattleType.PVP)
			{
				JsonObject jsonObject4 = new JsonObject();
				jsonObject4.Add("formation", battleFormation.formation.ToJsonArray());
				// PVP targets the last opponent id kept in PVPInfo, not m_foePlayerID.
				jsonObject4.Add("enemy_player_id", Singleton<PlayerInfoManager>.ins.PVPInfo.m_lastUsedPVPID);
				MonoSingleton<WWWConnect>.ins.Request("area.fightHandler.requestOneBattlePvP", jsonObject4, E_SignalType.OnBattleResult, OnBattleLog);
				battleFormation.pos = -1;
			}
			else if (m_battleType == E_BattleType.Tower)
			{
				JsonObject jsonObject5 = new JsonObject();
				jsonObject5.Add("formation", battleFormation.formation.ToJsonArray());
				jsonObject5.Add("enemy_id", m_battleID);
				jsonObject5.Add("quick_battle", Singleton<MenuBattlePrepare>.ins.m_quickBattle);
				jsonObject5.Add("towerid", Singleton<MenuBattlePrepare>.ins.m_towerInfo.towerid);
				MonoSingleton<WWWConnect>.ins.Request("area.towerHandler.requestOneBattleTower", jsonObject5, E_SignalType.OnBattleResult, OnBattleLog);
				battleFormation.pos = -1;
			}
			else if (m_battleType == E_BattleType.Boss)
			{
				JsonObject jsonObject6 = new JsonObject();
				jsonObject6.Add("formation", battleFormation.formation.ToJsonArray());
				jsonObject6.Add("enemy_player_id", m_bossPlayerId);
				jsonObject6.Add("enemy_boss_lv", m_bossLv);
				MonoSingleton<WWWConnect>.ins.Request("area.fightHandler.requestOneBattleSocialBoss", jsonObject6, E_SignalType.OnBattleResult, OnBattleLog);
				battleFormation.pos = -1;
			}
			// Stored whichever online branch ran, including types that matched no branch and sent
			// no request.
			Singleton<MenuBattlePrepare>.ins.m_lastBattleFormation = battleFormation;
			return;
		}
		// Local mode: a fresh log with a random seed in [0, int.MaxValue) is simulated by JFBattle
		// and then played.
		Singleton<MenuBattlePrepare>.ins.m_battleLog = new BattleLog
		{
			m_init = new BattleInitInfo
			{
				m_randomSeed = UnityEngine.Random.Range(0, int.MaxValue),
				m_team1Init = new BattleInitTeam(),
				m_team2Init = new BattleInitTeam()
			}
		};
		// Team 1 is the local player's units and team 2 the foe's, matched by the two stored
		// player ids.
		Singleton<MenuBattlePrepare>.ins.m_battleLog.m_init.m_team1Init.SetFighters(m_units.FindAll((BattleUnit x) => x.m_playerID == m_myPlayerID));
		Singleton<MenuBattlePrepare>.ins.m_battleLog.m_init.m_team2Init.SetFighters(m_units.FindAll((BattleUnit x) => x.m_playerID == m_foePlayerID));
		JFBattle jFBattle2 = new JFBattle();
		jFBattle2.Init(Singleton<MenuBattlePrepare>.ins.m_battleLog.m_init);
		jFBattle2.DoBattle(Singleton<MenuBattlePrepare>.ins.m_battleLog);
		StartCoroutine(PlayOneBattle(Singleton<MenuBattlePrepare>.ins.m_battleLog));
	}

	/// <summary>
	/// Rerolls the PVP opponent: refuses when money is below the level cost, otherwise asks the
	/// server for page 0 of opponents and, on success, reloads into a new PVP battle behind a black
	/// fade.
	/// </summary>
	private void OnSearch()
	{
		PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		int pVPCostByLevel = PlayerInfo.GetPVPCostByLevel(localPlayer.profile.lv);
		if (localPlayer.profile.money < pVPCostByLevel)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("PVP_MoneyNotEnough"), string.Empty, UIWidget.Pivot.Center);
			return;
		}
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("nPage", 0);
		MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.refreshPVPEntity", jsonObject, E_SignalType.OnPVP, delegate(JsonObject data)
		{
			if (!data.StandardErrorHandler())
			{
				// The menu is unloaded and the new battle started while the screen is black, then
				// the fade is lifted.
				Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, delegate
				{
					Singleton<MenuBattlePrepare>.ins.UnloadAndKeepBGM();
					BattleProxy.StartPVPBattle(delegate(BattleLog battlelog)
					{
						if (battlelog != null)
						{
							// The started flag is set only when a battle log actually arrives.
							Singleton<PlayerInfoManager>.ins.PVPInfo.m_isBattleStarted = true;
						}
					}, false);
					Singleton<MenuBlackScreen>.ins.FadeOut();
				}, false);
			}
		});
	}

	private void OnBack()
	{
		Unload();
	}

	/// <summary>
	/// Fills the VS banner with both leaders, plays it for 1.5 s, then under a black fade copies
	/// background and music from MenuBattlePrepare into the report and starts playback. Each side
	/// needs at least one unit, or myLeader or enemyLeader is null when its Conf is read.
	/// </summary>
	private IEnumerator PlayOneBattle(BattleLog report)
	{
		// The battle scene root is created from its prefab only when no BattleManager exists yet.
		if (BattleManager.ins == null)
		{
			GameObject rootPrefab = Resources.Load("Prefabs/BattleRoot") as GameObject;
			MonoUtil.CreatePrefab(rootPrefab, "BattleRoot", null);
		}
		BattleUnit myLeader = m_units.Find((BattleUnit x) => x.m_playerID == m_myPlayerID && x.HasAttribute(E_BattleUnitType.Leader));
		// Without a unit flagged Leader, the first unit of that player in m_units is shown
		// instead.
		if (myLeader == null)
		{
			myLeader = m_units.Find((BattleUnit x) => x.m_playerID == m_myPlayerID);
		}
		UIMaidIcon512.SetTexture(m_texMe, myLeader.Conf.spriteName);
		m_lbMyLeader.text = myLeader.Conf.name;
		BattleUnit enemyLeader = m_units.Find((BattleUnit x) => x.m_playerID == m_foePlayerID && x.HasAttribute(E_BattleUnitType.Leader));
		if (enemyLeader == null)
		{
			enemyLeader = m_units.Find((BattleUnit x) => x.m_playerID == m_foePlayerID);
		}
		UIMaidIcon512.SetTexture(m_texFoe, enemyLeader.Conf.spriteName);
		m_lbFoeLeader.text = enemyLeader.Conf.name;
		m_vsAnim.Play();
		yield return new WaitForSeconds(1.5f);
		Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, delegate
		{
			report.m_BGPath = Singleton<MenuBattlePrepare>.ins.m_BGPath;
			report.m_BGM = Singleton<MenuBattlePrepare>.ins.m_BGM;
			// A quick-battle value of 0 plays the full fight; any other value goes straight to the
			// result view.
			if (report.m_battleResult.m_quickBattle == 0)
			{
				BattleView.Play(report);
			}
			else
			{
				BattleView.PlayBattleResult(report);
			}
			Hide();
		}, true);
	}

	/// <summary>
	/// Handles the reply to every OnBattle request. A true result from StandardErrorHandler is
	/// treated as failure: the start guard and screen collider are reset so the player can press
	/// battle again.
	/// </summary>
	private void OnBattleLog(JsonObject data)
	{
		if (data.StandardErrorHandler())
		{
			m_battleStarted = false;
			m_screenCollider.enabled = false;
			if (m_battleType == E_BattleType.PVP)
			{
				Singleton<PlayerInfoManager>.ins.PVPInfo.m_isBattleStarted = true;
			}
			return;
		}
		// The reply is parsed from its JSON text into a BattleLog, then tagged as a server battle
		// of this screen's type before playback.
		Singleton<MenuBattlePrepare>.ins.m_battleLog = SerializerExtension.FromJSonString<BattleLog>(data.ToString());
		Singleton<MenuBattlePrepare>.ins.m_battleLog.m_isServerBattle = true;
		Singleton<MenuBattlePrepare>.ins.m_battleLog.m_battleType = m_battleType;
		StartCoroutine(PlayOneBattle(Singleton<MenuBattlePrepare>.ins.m_battleLog));
	}
}
