/*
 * Runs a sweep of one stage and shows its result panel. The two level/stage Show overloads first
 * deep-copy the local player's explore front maids, item list and profile into public fields, then
 * ask the server to sweep the stage. The reply is parsed into a player-change response and routed
 * to the third Show overload. That overload opens the panel with the stored close callback. The
 * copies let the result view compare the state before and after the sweep.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJson;


public class MenuQuickBattleResultPVE : MenuBase<MenuQuickBattleResultPVE>
{
    /// <summary>
    /// Holds the close callback between the sweep request and the server reply. The overload
    /// without a callback resets it to null, so a callback from an earlier call is not reused.
    /// </summary>
    private Action onCloseTemp;
    public UIMenuQuickBattleResultPVE m_menuCtrl;
    public bool m_isServerBattle;
    public SceneConfigure m_currSceneConfig;
    public int m_levelID = -1;
    public int m_stageID = -1;
    public List<MaidInfo> m_maidsBeforeBattle = new List<MaidInfo>();
    public List<ItemInfo> m_itemInfoBeforeBattle = new List<ItemInfo>();
    public ProfileInfo m_profileBeforeBattle = new ProfileInfo();

    public override bool IsFullScreen
    {
        get { return false; }
    }

    public void Show(int levelID_,int stageID_)
    {
        BattelBeforeMaids();
        m_itemInfoBeforeBattle.Clear();
        foreach (var item in Singleton<PlayerInfoManager>.ins.LocalPlayer.itemList)
        {
            // Serializing to a JSON string and parsing it back creates new objects, so later
            // changes to the live items leave the copy untouched.
            m_itemInfoBeforeBattle.Add(item.ToJSonString().FromJSonString<ItemInfo>());
        }
        m_profileBeforeBattle = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.ToJSonString().FromJSonString<ProfileInfo>();
        onCloseTemp = null;
        RequestBattleResult(levelID_,stageID_);
    }

    public void Show(Action onClose,int levelID_,int stageID_)
    {
        BattelBeforeMaids();
        m_itemInfoBeforeBattle.Clear();
        foreach (var item in Singleton<PlayerInfoManager>.ins.LocalPlayer.itemList)
        {
            m_itemInfoBeforeBattle.Add(item.ToJSonString().FromJSonString<ItemInfo>());
        }
        m_profileBeforeBattle = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.ToJSonString().FromJSonString<ProfileInfo>();
        onCloseTemp = onClose;
        RequestBattleResult(levelID_, stageID_);
    }

    public void Show(Action onClose,RespPlayerChange respPlayerChange_)
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuQuickBattleResultPVE;
        m_menuCtrl.Initialize(onClose, respPlayerChange_);
    }

    //战前女仆备份
    void BattelBeforeMaids()
    {
        m_maidsBeforeBattle.Clear();
        var frontMaids = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetFrontMaids(E_FormationCategory.Explore);
        foreach (MaidInfo maidBefore in frontMaids)
        {
            // The protobuf round trip produces a separate MaidInfo for each front maid.
            MaidInfo maidbefore = maidBefore.ToProtoBuff().FromProtoBuff<MaidInfo>();
            m_maidsBeforeBattle.Add(maidbefore);
        }
    }

    //向服务器请求扫荡战报
    void RequestBattleResult(int levelID_, int stageID_)
    {
        // A missing scene config is only logged; the request is still sent, with m_currSceneConfig
        // left null.
        if (!SetSceneConfigure(levelID_, stageID_))
        {
            Debug.Log("Init SceneConfigure......Error!!!");
        }

        JsonObject dataObj = new JsonObject();
        m_levelID = levelID_;
        m_stageID = stageID_;
        dataObj.Add("levelId", m_levelID);
        dataObj.Add("stageId", m_stageID);

        MonoSingleton<WWWConnect>.ins.Request("area.mapHandler.sweepStage", dataObj, E_SignalType.OnPlayerChange,OnBattleResult);
    }

    void OnBattleResult(JsonObject data)
    {
        // Stops when StandardErrorHandler returns true, so the panel does not open on that reply.
        if(data.StandardErrorHandler())
        {
            return;
        }

        RespPlayerChange respPlayerChange = data.ToString().FromJSonString<RespPlayerChange>();
        
        if (respPlayerChange == null)
        {
            return;
        }

        m_isServerBattle = true;
        Singleton<MenuQuickBattleResultPVE>.ins.Show(onCloseTemp, respPlayerChange);
    }

    bool SetSceneConfigure(int LevelID, int StageID)
    {
        // Linear search for an entry matching both the level and the stage ID. If several entries
        // match, the first one wins.
        for (int i = 0; i < StaticConfigure.ins.sceneConfig.Length; i++)
        {
            if (StaticConfigure.ins.sceneConfig[i].LevelID == LevelID &&
                StaticConfigure.ins.sceneConfig[i].StageId == StageID)
            {
                m_currSceneConfig = StaticConfigure.ins.sceneConfig[i];
                return true;
            }
        }

        m_currSceneConfig = null;
        return false;
    }
}
