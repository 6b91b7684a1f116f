/*
 * Builds the enemy side for each kind of battle, checks that the battle can be fought, and hands
 * everything to a battle-prepare menu that the player sees next. Every Start method follows the
 * same path. It records the current background music, then looks up or picks the enemies. At the
 * first failed check it returns a StartBattleResult with error set and shows a message box;
 * otherwise it sends any needed server requests and calls Show on MenuBattlePrepare or
 * MenuBattlePrepareLadder. The static fields carry state between calls, and the menu is shown
 * right after the requests are sent, without waiting for their replies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

/// <summary>
/// Start battle and display battle view.
/// </summary>
public class BattleProxy
{
	/// <summary>
	/// Opponent drawn by the latest StartPVPBattle or StartLadderBattle call. It stays set after
	/// the battle and is replaced even when a later check in that call fails.
	/// </summary>
	public static PVPEntity s_lastPVPEnemy;
	/// <summary>
	/// Music name captured when a battle starts so ResumeBGM can play it again. StartPVPBattle and
	/// StartLadderBattle leave it unchanged when updateBGM is false.
	/// </summary>
	static string s_lastBGMName;

	/// <summary>
	/// Opponent details keyed by opponent id and filled from getTsukkomi replies. Entries are never
	/// removed here, so an opponent whose reply has arrived is not requested again.
	/// </summary>
	static Dictionary<long, PlayerDetails> s_spellDict = new Dictionary<long, PlayerDetails>();
	/// <summary>
	/// Details of the current enemy as read by the battle screens. PVE, tutorial, tower and boss
	/// starts reset it to an empty PlayerDetails, while PVP and ladder starts take it from
	/// s_spellDict or from the getTsukkomi reply.
	/// </summary>
	public static PlayerDetails s_curEnemyDetails = new PlayerDetails();

    /// <summary>
    /// Starts a PVE stage from pveBattles by id. Enemy levels are raised according to the stage
    /// type and the local player's level, and an optional NPC or friend assist is added. The
    /// prepare menu gets the stage's background, music and boss flag, plus the optional texture and
    /// revengeFlag.
    /// </summary>
    public static StartBattleResult StartPVEBattle(
		int battleID, 
		Action<BattleLog> onFinished, 
		E_BattleAssistType assistType,
		int assistID,
		Texture texBattle = null,
		int revengeFlag = 0)
    {
		// for resume BGM purpose
		s_lastBGMName = MonoSingleton<AudioManager>.ins.GetCurBGMName();

        // Returned unchanged on success. Each failure branch sets error and message on it and also
        // shows the message in a system-layer message box.
        var result = new StartBattleResult();

        // An unknown battleID ends here, with the id appended to the localized error text.
        var bConfig = StaticConfigure.ins.pveBattles.Find(x => x.id == battleID);
        if (bConfig == null)
        {
            result.error = true;
            result.message = Localization.instance.Get("ERR_InvalidBattleID") + battleID;
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return result;
        }
		// The default delta cancels the player's level in the formula below, so ordinary stages
		// keep the configured NPC levels. Types 7, 8 and 9 replace it with a fixed offset.
		int battleLvDelta = -Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv;
		switch(bConfig.type)
		{
		case 7:	// 精英关
		case 8:	// 活动关.
			battleLvDelta = -StaticConfigure.ins.playerAttr.openActivityLv;
			break;
		case 9: // 冒险关.
			battleLvDelta = -30;
			break;
		}

		// Create NPCs.
		List<BattleUnit> npcs = new List<BattleUnit>();
        // The stage config names up to five enemies. Ids with no matching battlenpcs entry are
        // skipped, so a stage may field fewer than five.
        int[] npcIDs = new int[]
        {
            bConfig.battleNPC1,
            bConfig.battleNPC2,
            bConfig.battleNPC3,
            bConfig.battleNPC4,
            bConfig.battleNPC5
        };
        for (int i = 0; i < npcIDs.Length; i++)
        {
            int id = npcIDs[i];
            NPCConfigure npcConfig = StaticConfigure.ins.battlenpcs.Find(x => x.id == id);
            if (npcConfig != null)
            {
				// Slot i goes to position i + 5, so enemies fill positions 5 to 9 in config order,
				// and the third argument runs from 1 to 5.
				int position = i + 5;
                var npc = npcConfig.GetBattleUnit(position, 1, i + 1, E_BattleUnitType.NPC); // Temp uid.

				// The level becomes configured level + player level + delta, but never less than
				// the configured level. In the default case delta is minus the player level, so
				// the sum equals the configured level. For type 7 or 8 with NPC level 10, player
				// level 40 and openActivityLv 25: 10 + 40 - 25 = 25. With player level 20 the sum
				// is 5, and Max keeps 10. For type 9 with player level 45: 10 + 45 - 30 = 25.
				npc.m_level = Mathf.Max(npc.m_level, npc.m_level + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv + battleLvDelta);

				npcs.Add(npc);
            }
        }

        // Validation.
        if (npcs.Count < 1)
        {
            // Reached when none of the five ids matched a battlenpcs entry; the message ends with
            // the battle id.
            result.error = true;
            result.message = Localization.instance.Get("ERR_NoNPC") + battleID;
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return result;
        }

		// Get enemy details.
		if(Singleton<PlayerInfoManager>.ins.PlayerDetails == null)
		{
			var param1 = new SimpleJson.JsonObject();
			param1.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.uid);
			// Player details are fetched only when PlayerInfoManager holds none. A valid reply is
			// parsed into PlayerDetails and stored there. A null or error reply leaves it null, so
			// the next battle start asks again.
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getPlayerDetails", param1, E_SignalType.OnPlayerDetails,
				delegate(SimpleJson.JsonObject data)
			{
				if(data != null && !data.IsError())
				{
					Singleton<PlayerInfoManager>.ins.PlayerDetails = data.ToString().FromJSonString<PlayerDetails>();
				}
			});
		}

		// Get assist info.
		s_curEnemyDetails = new PlayerDetails();
		// Stays null for any assistType other than NPC or Friend, for an unknown NPC id, and when
		// no friend assist is cached. The menu then receives null.
		BattleUnit assist = null;
        if (assistType == E_BattleAssistType.NPC)
        {
            var npc = StaticConfigure.ins.battlenpcs.Find(x=>x.id==assistID);
            if (npc != null)
            {
				// Assist units use position -1 and 5 as third argument. NPC assists carry both the
				// NPC and Assist flags, while friend assists carry only Assist.
				assist = npc.GetBattleUnit(-1,0,5, E_BattleUnitType.NPC | E_BattleUnitType.Assist);
            }
        }
		else if (assistType == E_BattleAssistType.Friend)
		{
			if(Singleton<PlayerInfoManager>.ins.AssistInfo == null)
			{
				Debug.LogWarning("Battle assist not found.");
			}
			else
			{
				// A friend assist comes from the maid cached in AssistInfo, which must be set
				// before this call. Without it only a warning is logged and the battle starts with
				// no assist.
				assist = Singleton<PlayerInfoManager>.ins.AssistInfo.CachedMaid.GetBattleUnit(-1, 0, 5, E_BattleUnitType.Assist);
			}
		}
		// A nonzero boss value marks a boss stage; background and music come from the stage
		// config.
		Singleton<MenuBattlePrepare>.ins.Show(
			battleID,
			E_BattleType.PVE,
			npcs,
			assist,
			assistType,
			texBattle,
			bConfig.boss != 0,
			bConfig.BGPath,
			bConfig.BGM,
			onFinished,
			revengeFlag);

        return result;
    }

    /// <summary>
    /// Starts a PVP battle against a random opponent from PVPInfo, whose cached battle units form
    /// the enemy team. With updateBGM false, ResumeBGM later returns to the music recorded by an
    /// earlier call.
    /// </summary>
    public static StartBattleResult StartPVPBattle(Action<BattleLog> onFinished, bool updateBGM = true)
    {
		// for resume BGM purpose
		if (updateBGM)
		{
			s_lastBGMName = MonoSingleton<AudioManager>.ins.GetCurBGMName();
		}

        var result = new StartBattleResult();

		s_lastPVPEnemy = Singleton<PlayerInfoManager>.ins.PVPInfo.GetRandomPVPEntity();
        if (s_lastPVPEnemy == null)
        {
            result.error = true;
            result.message = Localization.instance.Get("ERR_NoPVPEntity");
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return result;
        }

		var npcs = s_lastPVPEnemy.CachedBattleUnits;

		// An opponent with no cached units fails here, after s_lastPVPEnemy has already been
		// replaced.
		if (npcs == null || npcs.Count < 1)
		{
			result.error = true;
			result.message = Localization.instance.Get("ERR_PVPNoMaid");
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return result;
		}

		// Get enemy details.
		if (Singleton<PlayerInfoManager>.ins.PlayerDetails == null)
		{
			var param = new SimpleJson.JsonObject();
			param.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.uid);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getPlayerDetails", param, E_SignalType.OnPlayerDetails,
				delegate(SimpleJson.JsonObject data)
			{
				if (data != null && !data.IsError())
				{
					Singleton<PlayerInfoManager>.ins.PlayerDetails = data.ToString().FromJSonString<PlayerDetails>();
				}
			});
		}

		// Opponent details are looked up by nDBID. On a hit, the cached object becomes
		// s_curEnemyDetails at once. On a miss, getTsukkomi is requested, and s_curEnemyDetails is
		// replaced only when a valid reply arrives.
		if (!s_spellDict.ContainsKey(s_lastPVPEnemy.nDBID))
		{
			var param2 = new SimpleJson.JsonObject();
			param2.Add("nID", s_lastPVPEnemy.nDBID);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getTsukkomi", param2, E_SignalType.OnGetTsukkomi,
				delegate(SimpleJson.JsonObject data)
			{
				if (data == null || data.IsError()) return;

				// The reply's own id is the cache key. A later reply for the same id overwrites
				// the entry instead of throwing, as Add would on a duplicate key.
				var resp = data.ToString().FromJSonString<RespGetTsukkomi>();
				s_curEnemyDetails = new PlayerDetails() {tsukkomi = resp.tsukkomi};
				if (s_spellDict.ContainsKey(resp.id))
				{
					s_spellDict[resp.id] = s_curEnemyDetails;
				}
				else
				{
					s_spellDict.Add(resp.id, s_curEnemyDetails);
				}
			});
		}
		else
		{
			s_curEnemyDetails = s_spellDict[s_lastPVPEnemy.nDBID];
		}

		// PVP battles pass stage id 0 and no assist, texture or boss flag, and always use the bg_9
		// background with BGM_Battle.
		Singleton<MenuBattlePrepare>.ins.Show(
			0,
			E_BattleType.PVP,
			npcs,
			null,
			E_BattleAssistType.None,
			null,
			false,
			"bg_9",
			"BGM_Battle",
			onFinished,
			0);
        return result;
    }

    /// <summary>
    /// Replays a prepared BattleLog using the log's own background and music; redoBattle and
    /// onFinished go straight to the menu. A null log is the only failure.
    /// </summary>
    public static StartBattleResult StartTutorialBattle(BattleLog battleLog, bool redoBattle = false, Action<BattleLog> onFinished = null)
    {
        // for resume BGM purpose
		s_lastBGMName = MonoSingleton<AudioManager>.ins.GetCurBGMName();

        var result = new StartBattleResult();

		if(battleLog == null)
        {
            result.error = true;
            result.message = Localization.instance.Get("ERR_EmptyBattleLog");
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return result;
        }

		// Get enemy details.
		s_curEnemyDetails = new PlayerDetails();

		Singleton<MenuBattlePrepare>.ins.Show(
			battleLog,
			redoBattle,
			null,
			battleLog.m_BGPath,
			battleLog.m_BGM,
			onFinished);
        return result;
    }

    /// <summary>
    /// Uses the same opponent selection, validation and detail caching as StartPVPBattle. The units
    /// go to MenuBattlePrepareLadder, which receives only the team and the callback.
    /// </summary>
    public static StartBattleResult StartLadderBattle(Action<BattleLog> onFinished, bool updateBGM = true)
    {
		// for resume BGM purpose
		if (updateBGM)
		{
			s_lastBGMName = MonoSingleton<AudioManager>.ins.GetCurBGMName();
		}

        var result = new StartBattleResult();

		s_lastPVPEnemy = Singleton<PlayerInfoManager>.ins.PVPInfo.GetRandomPVPEntity();
        if (s_lastPVPEnemy == null)
        {
            result.error = true;
            result.message = Localization.instance.Get("ERR_NoPVPEntity");
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return result;
        }

		var npcs = s_lastPVPEnemy.CachedBattleUnits;

		if (npcs == null || npcs.Count < 1)
		{
			result.error = true;
			result.message = Localization.instance.Get("ERR_PVPNoMaid");
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return result;
		}

		// Get enemy details.
		if (Singleton<PlayerInfoManager>.ins.PlayerDetails == null)
		{
			var param = new SimpleJson.JsonObject();
			param.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.uid);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getPlayerDetails", param, E_SignalType.OnPlayerDetails,
				delegate(SimpleJson.JsonObject data)
			{
				if (data != null && !data.IsError())
				{
					Singleton<PlayerInfoManager>.ins.PlayerDetails = data.ToString().FromJSonString<PlayerDetails>();
				}
			});
		}

		if (!s_spellDict.ContainsKey(s_lastPVPEnemy.nDBID))
		{
			var param2 = new SimpleJson.JsonObject();
			param2.Add("nID", s_lastPVPEnemy.nDBID);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getTsukkomi", param2, E_SignalType.OnGetTsukkomi,
				delegate(SimpleJson.JsonObject data)
			{
				if (data == null || data.IsError()) return;

				var resp = data.ToString().FromJSonString<RespGetTsukkomi>();
				s_curEnemyDetails = new PlayerDetails() {tsukkomi = resp.tsukkomi};
				if (s_spellDict.ContainsKey(resp.id))
				{
					s_spellDict[resp.id] = s_curEnemyDetails;
				}
				else
				{
					s_spellDict.Add(resp.id, s_curEnemyDetails);
				}
			});
		}
		else
		{
			s_curEnemyDetails = s_spellDict[s_lastPVPEnemy.nDBID];
		}

		Singleton<MenuBattlePrepareLadder>.ins.Show(npcs, onFinished);
        return result;
    }

	/// <summary>
	/// Starts a tower floor from towerBattles. Enemies are built as in PVE but keep their
	/// configured levels, and the local player needs at least one maid in the Tower front
	/// formation. quickBattle and towerInfo are stored on the prepare menu.
	/// </summary>
	public static StartBattleResult StartTowerBattle(
		int battleID,
		int quickBattle,
		TowerInfo towerInfo,
		Action<BattleLog> onFinished)
	{
		// for resume BGM purpose
		s_lastBGMName = MonoSingleton<AudioManager>.ins.GetCurBGMName();
		
		var result = new StartBattleResult();
		
		var bConfig = StaticConfigure.ins.towerBattles.Find(x => x.id == battleID);
		if (bConfig == null)
		{
			result.error = true;
			result.message = Localization.instance.Get("ERR_InvalidBattleID") + battleID;
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return result;
		}

		// Create NPCs.
		List<BattleUnit> npcs = new List<BattleUnit>();
		int[] npcIDs = new int[]
		{
			bConfig.battleNPC1,
			bConfig.battleNPC2,
			bConfig.battleNPC3,
			bConfig.battleNPC4,
			bConfig.battleNPC5
		};
		for (int i = 0; i < npcIDs.Length; i++)
		{
			int id = npcIDs[i];
			NPCConfigure npcConfig = StaticConfigure.ins.battlenpcs.Find(x => x.id == id);
			if (npcConfig != null)
			{
				int position = i + 5;
				var npc = npcConfig.GetBattleUnit(position, 1, i + 1, E_BattleUnitType.NPC); // Temp uid.
				npcs.Add(npc);
			}
		}
		
		// Validation.
		if (npcs.Count < 1)
		{
			result.error = true;
			result.message = Localization.instance.Get("ERR_NoNPC") + battleID;
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return result;
		}

		// Checked only after the enemy list is built, so an unknown or empty floor reports its own
		// error first.
		List<MaidInfo> maids = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetFrontMaids(E_FormationCategory.Tower);
		if (maids.Count < 1)
		{
			result.error = true;
			result.message = Localization.instance.Get("ERR_NoAliveMaids");
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return result;
		}
		
		// Get enemy details.
		if(Singleton<PlayerInfoManager>.ins.PlayerDetails == null)
		{
			var param1 = new SimpleJson.JsonObject();
			param1.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.uid);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getPlayerDetails", param1, E_SignalType.OnPlayerDetails,
			                                      delegate(SimpleJson.JsonObject data)
			{
				if(data != null && !data.IsError())
				{
					Singleton<PlayerInfoManager>.ins.PlayerDetails = data.ToString().FromJSonString<PlayerDetails>();
				}
			});
		}
		
		s_curEnemyDetails = new PlayerDetails();
		// Boss floors play BGM_Boss and other floors BGM_Battle; the background is always bg_13.
		Singleton<MenuBattlePrepare>.ins.Show(
			battleID,
			E_BattleType.Tower,
			npcs,
			null,
			E_BattleAssistType.None,
			null,
			bConfig.boss != 0,
			"bg_13",
			bConfig.boss == 0 ? "BGM_Battle" : "BGM_Boss",
			onFinished,
			0);
		
		// These are written after Show returns, so Show itself still sees the values the menu held
		// before.
		Singleton<MenuBattlePrepare>.ins.m_quickBattle = quickBattle;
		Singleton<MenuBattlePrepare>.ins.m_towerInfo = towerInfo;

		return result;
	}

	/// <summary>
	/// 冒险BOSS战
	/// </summary>
	/// <param name="bossPlayerId_">Boss player identifier.</param>
	/// <param name="bossLv_">Boss lv.</param>
	/// <param name="bossInfo_">Boss info.</param>
	/// <param name="onFinished">On finished.</param>
	public static StartBattleResult StartBossBattle(int bossPlayerId_, int bossLv_, AssistBossInfo bossInfo_, Action<BattleLog> onFinished)
	{
		// for resume BGM purpose
		s_lastBGMName = MonoSingleton<AudioManager>.ins.GetCurBGMName();

        // Starts the boss battle for bossPlayerId_. The boss and up to four clones are built from
        // assistBossConfigure at level bossLv_, and the local player needs a maid in the Explore
        // front formation.
        var result = new StartBattleResult();
		
		if(bossInfo_.nBossID == 0 && bossInfo_.nCloneID0 == 0 && bossInfo_.nCloneID1 == 1 && bossInfo_.nCloneID2 == 2 && bossInfo_.nCloneID3 == 3)
        {
            result.error = true;
            result.message = Localization.instance.Get("ERR_InvalidBossPlayerID") + bossPlayerId_;
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return result;
        }
		
		// Create NPCs.
		List<BattleUnit> npcs = new List<BattleUnit>();
        // The boss takes position 5 and clones 0 to 3 take positions 6 to 9. Ids missing from
        // assistBossConfigure are skipped.
        int[] bossIDs = new int[]
        {
            bossInfo_.nBossID,
            bossInfo_.nCloneID0,
            bossInfo_.nCloneID1,
            bossInfo_.nCloneID2,
            bossInfo_.nCloneID3
        };
        for (int i = 0; i < bossIDs.Length; i++)
        {
            int id = bossIDs[i];
			AssistBossConfigure bossConfig = StaticConfigure.ins.assistBossConfigure.Find(x => x.id == id);
            if (bossConfig != null)
            {
				int position = i + 5;
				// Unlike PVE, the level is handed to GetBattleUnit as bossLv_ instead of being
				// adjusted here.
				var npc = bossConfig.GetBattleUnit(position, 1, i + 1, E_BattleUnitType.NPC, bossLv_); // Temp uid.
				npcs.Add(npc);
            }
        }
		
        // Validation.
        if (npcs.Count < 1)
        {
            result.error = true;
            result.message = Localization.instance.Get("ERR_NoBossPlayerId") + bossPlayerId_;
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return result;
        }

		// Boss battles check the Explore formation, whereas tower battles check Tower.
		List<MaidInfo> Maids = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetFrontMaids(E_FormationCategory.Explore);
		if (Maids.Count < 1)
		{
			result.error = true;
			result.message = Localization.instance.Get("ERR_NoAliveMaids");
			Singleton<MenuMessageBox>.ins.Show(result.message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return result;
		}
		
		// Get enemy details.
		if(Singleton<PlayerInfoManager>.ins.PlayerDetails == null)
		{
			var param1 = new SimpleJson.JsonObject();
			param1.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.uid);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getPlayerDetails", param1, E_SignalType.OnPlayerDetails,
                                                  delegate(SimpleJson.JsonObject data)
			{
				if(data != null && !data.IsError())
				{
					Singleton<PlayerInfoManager>.ins.PlayerDetails = data.ToString().FromJSonString<PlayerDetails>();
				}
			});
		}
		
		s_curEnemyDetails = new PlayerDetails();
		// ShowBoss receives the boss player id and level in place of a stage id, with the fixed
		// bg_13 background and BGM_Battle.
		Singleton<MenuBattlePrepare>.ins.ShowBoss(
			bossPlayerId_,
			bossLv_,
			E_BattleType.Boss,
			npcs,
			"bg_13",
			"BGM_Battle",
			onFinished);

		return result;
	}

	/// <summary>
	/// Plays the name recorded by the latest Start call that captured it. Before any such call the
	/// name is null.
	/// </summary>
	public static void ResumeBGM()
	{
		MonoSingleton<AudioManager>.ins.PlayBGM(s_lastBGMName);
	}
}

/// <summary>
/// Shape of a getTsukkomi reply. id becomes the key in s_spellDict, and tsukkomi is copied into the
/// new PlayerDetails.
/// </summary>
[JSonSerializable]
public class RespGetTsukkomi
{
	[JSonMember] public long id;
	[JSonMember] public string tsukkomi = string.Empty;
}
