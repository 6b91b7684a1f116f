/*
 * Builds the ladder prepare screen from one list of units that mixes both sides, split by player
 * id. Initialize fills my slots and the foe's slots. OnBattle then goes one of two ways. Online,
 * it sends my formation and waits for OnBattleLog. Locally, it runs JFBattle at once. Both paths
 * store the log on MenuBattlePrepareLadder, so its Unload can hand the log on, and then go through
 * PlayOneBattle. m_battleStarted keeps a second press from starting another battle until a server
 * error clears it.
 */
using SimpleJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen before a ladder battle (MenuBattlePrepareLadder): my front maids against the ladder enemy's,
/// with the same majou slots as the other prepare screen. OnBattle asks the server for the battle against
/// the enemy BattleProxy picked (PVPInfo.m_lastUsedPVPID) and plays it as a Ladder battle; without a server
/// the battle is computed here with JFBattle.
/// </summary>
public class UIMenuBattlePrepareLadder : MenuRootController
{
    /// <summary>
    /// Indexed by unit position minus one, as are m_myTextures.
    /// </summary>
    public UITexture[] m_foeTextures;

    public UITexture[] m_myTextures;

    /// <summary>
    /// Enabled while a battle is being started, and disabled again only when the server answers
    /// with an error.
    /// </summary>
    public Collider m_screenCollider;

    public List<BattleUnit> m_units;

    public long m_myPlayerID;

    public long m_foePlayerID;

    private bool m_battleStarted;

    /// <summary>
    /// MenuBattlePrepareLadder passes 0 for me and 1 for the foe. Any unit whose id is not mine is
    /// drawn on the foe side.
    /// </summary>
    public void Initialize(List<BattleUnit> allUnits, long myPlayerID, long foePlayerID)
    {
        m_units = allUnits;
        m_myPlayerID = myPlayerID;
        m_foePlayerID = foePlayerID;
        m_battleStarted = false;
        List<BattleUnit> list = m_units.FindAll((BattleUnit x) => x.m_playerID == m_myPlayerID);
        InitMajouTextures(m_myTextures, list);
        foreach (BattleUnit item in list)
        {
            // Positions start at 1, so a unit at position 1 goes into slot 0. Each of my slots
            // also gets its unit for dragging.
            m_myTextures[item.m_position - 1].GetComponent<UIDragableMajou>().m_unit = item;
        }
        list = m_units.FindAll((BattleUnit x) => x.m_playerID != m_myPlayerID);
        InitMajouTextures(m_foeTextures, list);
        MonoSingleton<AudioManager>.ins.PlayBGM("BGM_BattlePrepare");
    }

    private void InitMajouTextures(UITexture[] textures, List<BattleUnit> units)
    {
        // Records which slots received a unit. Slots that received none are hidden and their info
        // is cleared with null.
        bool[] shown = new bool[textures.Length];
        foreach (BattleUnit unit in units)
        {
            UITexture uiTexture = textures[unit.m_position - 1];
            UIMaidIcon128.SetTexture(uiTexture, unit.Conf.spriteName);
            shown[unit.m_position - 1] = true;
            uiTexture.cachedTransform.parent.GetComponent<UIMajouInfo>().UpdateMajouInfo(unit, false);
        }
        for (int i = 0; i < textures.Length; i++)
        {
            textures[i].enabled = shown[i];
            if (!shown[i])
            {
                textures[i].cachedTransform.parent.GetComponent<UIMajouInfo>().UpdateMajouInfo(null, false);
            }
        }
    }

    private void OnBattle()
    {
        if (m_battleStarted)
        {
            return;
        }
        m_battleStarted = true;
        if (m_screenCollider != null)
        {
            m_screenCollider.enabled = true;
        }
        List<BattleUnit> myUnits = m_units.FindAll((BattleUnit x) => x.m_playerID == m_myPlayerID);
        // Any connection state other than Local asks the server for the battle. The reply arrives
        // in OnBattleLog, so this method returns here without a log.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            BattleFormation battleFormation = myUnits.GetFormation();
            JsonObject jsonObject = new JsonObject();
            jsonObject.Add("formation", battleFormation.formation.ToJsonArray());
            // The enemy is the one stored in PVPInfo.m_lastUsedPVPID, not taken from m_units.
            jsonObject.Add("enemy_player_id", Singleton<PlayerInfoManager>.ins.PVPInfo.m_lastUsedPVPID);
            MonoSingleton<WWWConnect>.ins.Request("area.fightHandler.requestOneBattlePvP", jsonObject, E_SignalType.OnBattleResult, OnBattleLog);
            return;
        }
        BattleLog battleLog = new BattleLog
        {
            m_init = new BattleInitInfo
            {
                m_randomSeed = Random.Range(0, int.MaxValue),
                m_team1Init = new BattleInitTeam(),
                m_team2Init = new BattleInitTeam()
            },
            m_battleType = E_BattleType.Ladder
        };
        battleLog.m_init.m_team1Init.SetFighters(myUnits);
        // Team 2 takes only units whose id equals m_foePlayerID, while Initialize drew every id
        // other than mine on the foe side.
        battleLog.m_init.m_team2Init.SetFighters(m_units.FindAll((BattleUnit x) => x.m_playerID == m_foePlayerID));
        JFBattle battle = new JFBattle();
        // Init must come before DoBattle, because it seeds the battle's random source and builds
        // both teams.
        battle.Init(battleLog.m_init);
        battle.DoBattle(battleLog);
        // Stored so that MenuBattlePrepareLadder.Unload passes this log to its onFinished
        // callback.
        Singleton<MenuBattlePrepareLadder>.ins.m_battleLog = battleLog;
        PlayOneBattle(battleLog);
    }

    private void OnBattleLog(JsonObject data)
    {
        // An error reported by the handler clears the started flag and the collider, so the player
        // can press battle again.
        if (data.StandardErrorHandler())
        {
            m_battleStarted = false;
            if (m_screenCollider != null)
            {
                m_screenCollider.enabled = false;
            }
            return;
        }
        BattleLog battleLog = SerializerExtension.FromJSonString<BattleLog>(data.ToString());
        battleLog.m_isServerBattle = true;
        battleLog.m_battleType = E_BattleType.Ladder;
        Singleton<MenuBattlePrepareLadder>.ins.m_battleLog = battleLog;
        PlayOneBattle(battleLog);
    }

    private void OnBack()
    {
        Unload();
    }

    private void PlayOneBattle(BattleLog report)
    {
        // The battle scene root is created from Resources only when no BattleManager exists yet.
        if (BattleManager.ins == null)
        {
            GameObject rootPrefab = Resources.Load("Prefabs/BattleRoot") as GameObject;
            MonoUtil.CreatePrefab(rootPrefab, "BattleRoot", null);
        }
        // The background, music and playback are set only after the fade to black, and then this
        // screen hides.
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, delegate
        {
            report.m_BGPath = "bg_9";
            report.m_BGM = "BGM_Battle";
            // m_battleResult is read here. On the local path it exists because DoBattle creates it
            // when it is null. A nonzero m_quickBattle shows only the result instead of the played
            // battle.
            if (report.m_battleResult.m_quickBattle == 0)
            {
                BattleView.Play(report, m_myPlayerID);
            }
            else
            {
                BattleView.PlayBattleResult(report, m_myPlayerID);
            }
            Hide();
        }, true);
    }
}
