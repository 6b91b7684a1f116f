/*
 * Keeps the client's tower progress records and sends tower actions to the server. Records arrive
 * either through SetAllTowerInfo or the getTowerInfo response, and both paths fill the array plus
 * a towerid-keyed dictionary that GetTowerInfo, StartOneNode and GetTowerNewTips read. Each action
 * builds a JsonObject and sends it through WWWConnect with a callback. The callbacks then tell the
 * MenuTower controller to open, enter, refresh or reset the tower view. StartOneNode needs records
 * to be loaded first.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;
using ProtoBuf;
using SimpleJson;

public class CTowerEngine
{
    /// <summary>
    /// The most recently loaded list; its length is what GetTowerCount reports.
    /// </summary>
    private TowerInfo[] m_towerInfoArray;

    /// <summary>
    /// Lookup by towerid. It is never cleared, so an id missing from a later list keeps its old
    /// record; with duplicate ids, the last one in the array wins.
    /// </summary>
    private Dictionary<int, TowerInfo> m_towerInfoDic = new Dictionary<int, TowerInfo>();

    public CTowerEngine()
    {

    }

    /// <summary>
    /// Stores the caller's array reference itself and indexes every entry by towerid.
    /// </summary>
    public void SetAllTowerInfo(TowerInfo[] tower_info)
    {
        Debug.Log("CTowerEngine.SetTowerInfo tower_info : " + tower_info);

        m_towerInfoArray = tower_info;
        for ( int i = 0; i < m_towerInfoArray.Length; ++i )
        {
            m_towerInfoDic[m_towerInfoArray[i].towerid] = m_towerInfoArray[i];
        }
    }

    // 进入活动界面

    public void EnterTowerMenu()
    {
        Debug.Log("CTowerEngine.EnterTowerMenu");

        JsonObject data = new JsonObject();

        MonoSingleton<WWWConnect>.ins.Request("area.towerHandler.getTowerInfo", data,
            E_SignalType.OnTowerInfo, OnTowerInfo);
    }

    private void OnTowerInfo(JsonObject data)
    {
        Debug.Log("CTowerEngine.OnTowerInfo");

        // When the error handler reports a failure, the stored records stay as they were and the
        // menu is not opened.
        if (data.StandardErrorHandler())
        {
            return;
        }

        // Turns the response back into a JSON string and parses it as TowerInfoArray to get typed
        // records.
        m_towerInfoArray = data.ToString().FromJSonString<TowerInfoArray>().towerInfoArray;
        for (int i = 0; i < m_towerInfoArray.Length; ++i)
        {
            m_towerInfoDic[m_towerInfoArray[i].towerid] = m_towerInfoArray[i];
        }

        // The menu opens only after the dictionary is filled, so it reads the fresh records.
        Singleton<MenuTower>.ins.OpenTower();
    }

    // 开始对应塔
    public void StartTower(int tower_id)
    {
        Debug.Log("CTowerEngine.StartTower");

        JsonObject data = new JsonObject();
        data["towerid"] = tower_id;

        MonoSingleton<WWWConnect>.ins.Request("area.towerHandler.requestStartTower", data,
            E_SignalType.OnStartTower, OnStartTower);
    }

    private void OnStartTower(JsonObject data)
    {
        Debug.Log("CTowerEngine.OnStartTower");

        if (data.StandardErrorHandler())
        {
            return;
        }

        Singleton<MenuTower>.ins.m_menuCtrl.EnterTower();
    }

    // 活动进度&活动信息
    public TowerInfo GetTowerInfo(int tower_id)
    {
        TowerInfo info;
        // TryGetValue leaves info null for an unknown id, so callers get null instead of an
        // exception.
        m_towerInfoDic.TryGetValue(tower_id, out info);
        return info;
    }

    public int GetTowerCount()
    {
        return m_towerInfoArray.Length;
    }

    // 地图配置
    // 某个活动地图配置
    public TowerConfigure[] GetTowerConfig(int tower_id)
    {
        // Only tower id 2 has its own table; every other id, including unknown ones, uses the
        // default table.
        if ( tower_id == 2 )
        {
            return StaticConfigure.ins.towerConfigures2;
        }
        else
        {
            return StaticConfigure.ins.towerConfigures;
        }
    }

    // 点击屏幕 : 挑战，宝箱
    // qucik_battle : 是否扫荡
    public void StartOneNode(int tower_id, int level, int state, int quick_battle=0)
    {
        // Precondition: the tower must already be loaded, because the indexer throws for an
        // unknown id.
        TowerInfo ti = m_towerInfoDic[tower_id];

        // The clicked node must match the stored progress. For example, if the stored record is
        // level 3, state 2 and the click is for level 3, state 1, the method only logs and
        // returns.
        if ( ti.level != level || ti.state != state )
        {
            Debug.LogError("CTowerEngine.StartOneNode : level = " + level + ", state = " + state +
                ", info level = " + ti.level + ", info state = " + ti.state);
            return ;
        }

        // Picks the configure entry whose ID equals the current level.
        TowerConfigure tc = GetTowerConfig(tower_id).Find( x => x.ID == level );
        if ( tc == null )
        {
            Debug.LogError("CTowerEngine.StartOneNode tc : level = " + level + ", state = " + state +
                ", info level = " + ti.level + ", info state = " + ti.state);
            return;
        }

        // state is 1-based and indexes two parallel arrays. State 2 reads element 1 of both
        // levelTypes and levelStates.
        int state_type = tc.levelTypes[state - 1];
        int state_id = tc.levelStates[state - 1];

        // Type 1 starts a battle with state_id as the battle id, and type 2 opens a box with
        // state_id as box_id. Any other type does nothing.
        if ( state_type == 1 )
        {
            // With no tower captain set (0), a tip is shown instead of starting the battle.
            if ( Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tower_captain == 0 )
            {
                Singleton<MenuTower>.ins.m_menuCtrl.TowerTips(ETowerTips.EMPTYMAIDS, "TOWER_EmptyMaids");
            }
            else
            {
                // When the battle ends, the static handler refreshes the tower view.
                BattleProxy.StartTowerBattle(state_id, quick_battle, ti, CTowerEngine.StaticFinishBattleHandler);
            }
        }
        else if ( state_type == 2 )
        {
            JsonObject data = new JsonObject();
            data["towerid"] = tower_id;
            data["box_id"] = state_id;

            MonoSingleton<WWWConnect>.ins.Request("area.towerHandler.openTowerBox", data,
                E_SignalType.OnOpenTowerBox, OnOpenTowerBox);
        }
    }

    private void OnOpenTowerBox(JsonObject data)
    {
        Debug.Log("CTowerEngine.OnOpenTowerBox");

        if (data.StandardErrorHandler())
        {
            return;
        }

        BoxReward[] box = data.ToString().FromJSonString<BoxRewardArray>().boxRewardArray;

        // StaticFinishBoxHandler is passed in so the tower data gets refreshed once the box result
        // finishes.
        Singleton<MenuTower>.ins.m_menuCtrl.OpenBoxResult(box, StaticFinishBoxHandler);

        MonoSingleton<AudioManager>.ins.PlaySFX("SFX_TreasureGet");
    }

    public static void StaticFinishBattleHandler(BattleLog battleLog)
    {
        Debug.Log("CTowerEngine.StaticFinishBattleHandler");

        Singleton<MenuTower>.ins.m_menuCtrl.RefreshTower();
    }

    private static void StaticFinishBoxHandler()
    {
        Debug.Log("CTowerEngine.StaticFinishBoxHandler");

        Singleton<MenuTower>.ins.m_menuCtrl.RefreshTowerData();
    }

    // 重开对应活动
    // tower_id : 塔ID
    public void RestartTower(int tower_id)
    {
        Debug.Log("CTowerEngine.RestartTower");

        JsonObject data = new JsonObject();
        data["towerid"] = tower_id;

        MonoSingleton<WWWConnect>.ins.Request("area.towerHandler.requestRestartTower", data,
            E_SignalType.OnTowerChange, OnRestartTower);
    }

    private void OnRestartTower(JsonObject data)
    {
        Debug.Log("CTowerEngine.OnRestartTower");

        Singleton<MenuTower>.ins.m_menuCtrl.ResetTower();
    }

    public bool GetTowerNewTips()
    {
        // Checked first because the profile of LocalPlayer is read in the next step.
        if ( Singleton<PlayerInfoManager>.ins.LocalPlayer == null )
        {
            return false;
        }

        if ( Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < StaticConfigure.ins.playerAttr.towerLv )
        {
            return false;
        }

        if ( Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(1) == null )
        {
            return false;
        }

        // Only tower 1 is checked. The tip shows when its current_tower is 0 and the player meets
        // the configured level.
        return ( Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(1).current_tower == 0 );
    }
}
