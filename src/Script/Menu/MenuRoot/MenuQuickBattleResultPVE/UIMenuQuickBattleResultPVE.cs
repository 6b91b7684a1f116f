/*
 * Shows the result of a quick PVE sweep. Initialize compares the before-battle snapshots kept on
 * Singleton<MenuQuickBattleResultPVE> with the current local profile to animate player and maid
 * experience; after the win animation, PlayAward lists the items and money gained. OnOK first
 * reports the stage items that were obtained to the server and then runs EndBattleProcess, which
 * plays the player level-up, maid level-up and maid evolve animations in turn before OnExit fires
 * the close callback and unloads. RequestFinishInfo reads whatever PlayAward has put in
 * m_rewardItemIDList, and m_achievementCompeleted is seeded from the selected world map stage.
 */
using MobageNative;
using SimpleJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeTitans.JSon;

public class UIMenuQuickBattleResultPVE : MenuRootController
{
    /// <summary>
    /// One row of the award list; id is left unset for money rows.
    /// </summary>
    public class Award
    {
        public E_AwardType type;
        public int id;
        public int count;
    }

    /// <summary>
    /// Of these, only Item and Money rows are built here.
    /// </summary>
    public enum E_AwardType
    {
        Chip = 1,
        Item = 3,
        Money = 4,
        AP = 5,
        BP = 6,
    }

    public UIAnimController m_winAnim;
    public UITexture m_texPlayerWin;
    public UILevelExpAnimation m_playerLvExp;
    public UIGrid m_maidLvExpGrid;
    public UICenterGrid m_centerGrid;

    public GameObject m_goItemGroup;
    public UILabel m_lbItem;
    public GameObject m_over10RoundsObj;

    public UIPanel m_awardPanel;
    public Transform m_awardTrans;
    public BoxCollider m_awardCollider;

    /// <summary>
    /// Config ids of the items shown as awards; RequestFinishInfo matches them against the stage's
    /// five item ids.
    /// </summary>
    List<int> m_rewardItemIDList = new List<int>();
    List<Award> m_awardList = new List<Award>();

    RespPlayerChange m_respPlayerChange;
    public Action m_onClose;

    List<MaidInfo> m_maidsAfterBattle = new List<MaidInfo>();
    ProfileInfo m_profileAfterBattle = new ProfileInfo();
    /// <summary>
    /// One flag per stage item slot, copied from the stage, set to 1 for items gained in this sweep
    /// and sent as the achievement array.
    /// </summary>
    int[] m_achievementCompeleted = new int[5];

    //给服务器发送请求的接口调用
    #region

    //战斗完后获取的所有东西
    public void Initialize(Action onClose, RespPlayerChange respPlayerChange_)
    {
        m_onClose = onClose;

        Singleton<MenuQuickBattleResultPVE>.ins.BlockInput();
        m_respPlayerChange = respPlayerChange_;

        //设置玩家等级经验条
        m_profileAfterBattle = SerializerExtension.FromJSonString<ProfileInfo>(SerializerExtension.ToJSonString<ProfileInfo>(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile));
        // The gain is after exp minus before exp, animated from the old level; for example, 120
        // before and 200 after animates a gain of 80.
        this.m_playerLvExp.Init(PlayerInfo.GetLevelExpAnimData(Singleton<MenuQuickBattleResultPVE>.ins.m_profileBeforeBattle.lv, Singleton<MenuQuickBattleResultPVE>.ins.m_profileBeforeBattle.exp, this.m_profileAfterBattle.exp - Singleton<MenuQuickBattleResultPVE>.ins.m_profileBeforeBattle.exp));

        //设置n个女仆等级经验条（一个4格，没有的情况下不显示）
        long[] maids = StaticConfigureExtension.FindAll<long>(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.formation.SubArray(0, 4), (long x) => x > 0);
        m_maidsAfterBattle = MaidInfo.GetMaidsByID(new List<MaidInfo>(Singleton<PlayerInfoManager>.ins.LocalPlayer.maids), maids);
        int count = Mathf.Min(4, maids.Length);
        MonoUtil.SetChildCount(m_maidLvExpGrid.transform, null, count);
        for (int i = 0; i < count; i++)
        {
            // Bars are matched by index, so m_maidsBeforeBattle has to list the same maids in the
            // same order as the formation ids used here.
            UILevelExpAnimation maidScrollBar = m_maidLvExpGrid.transform.GetChild(i).GetComponent<UILevelExpAnimation>();
            //头像icon
            UIMaidIcon128.SetTexture(maidScrollBar.m_texArray[0], m_maidsAfterBattle[i].SpriteName);
            //经验条
            maidScrollBar.Init(MaidInfo.GetLevelExpAnimData(Singleton<MenuQuickBattleResultPVE>.ins.m_maidsBeforeBattle[i].CachedConf.rarity, Singleton<MenuQuickBattleResultPVE>.ins.m_maidsBeforeBattle[i].lv, Singleton<MenuQuickBattleResultPVE>.ins.m_maidsBeforeBattle[i].CurMaxLevel, Singleton<MenuQuickBattleResultPVE>.ins.m_maidsBeforeBattle[i].exp, m_maidsAfterBattle[i].exp - Singleton<MenuQuickBattleResultPVE>.ins.m_maidsBeforeBattle[i].exp));
        }
        // Both grids are flagged to lay out again now that the number of children has changed.
        this.m_maidLvExpGrid.repositionNow = true;
        this.m_centerGrid.m_recenterNow = true;

        //设置头像
        int career = Singleton<PlayerInfoManager>.ins.LocalPlayer != null ? Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career : 1;
        UIRolePhoto512.SetTexture(m_texPlayerWin, career, NPCExpression.Common);

        //播动画
        m_winAnim.Play(() =>
        {
            // Input stays blocked from Initialize until the win animation ends, and the award rows
            // start only then.
            Singleton<MenuQuickBattleResultPVE>.ins.OpenInput();

            //启动奖励播放协程
            StartCoroutine(PlayAward());
        });

        // Achievement flags are seeded from the selected stage only on non-activity maps;
        // otherwise the array is left as it is.
        if (null != Singleton<MenuWorldMap>.ins.m_menuWorldMap && null != Singleton<MenuWorldMap>.ins.m_menuWorldMap.LevelInfo
            && Singleton<MenuWorldMap>.ins.m_menuWorldMap.CurrType != (int)E_WorldMapType.Activity)
        {
            for (int i = 0; i < Singleton<MenuWorldMap>.ins.m_menuWorldMap.LevelInfo.stages[Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectId].achievementCompeleted.Length; i++)
            {
                m_achievementCompeleted[i] = Singleton<MenuWorldMap>.ins.m_menuWorldMap.LevelInfo.stages[Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectId].achievementCompeleted[i];
            }
        }
        else
        {
            Debug.Log("Init LevelInfo....Error");
        }
    }

    IEnumerator PlayAward()
    {
        //播放奖励动画
        m_awardCollider.enabled = false;
        m_awardPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        MonoUtil.SetChildCount(m_awardPanel.transform, null, 0);

        m_awardList.Clear();
        m_rewardItemIDList.Clear();

        //如果服务器返回了新物品
        if (m_respPlayerChange.items_add != null && m_respPlayerChange.items_add.Length > 0)
        {
            // New items are shown with the amount from the reply; AP and BP items are skipped here
            // and in items_mod.
            foreach (RespItemChange newItem in m_respPlayerChange.items_add)
            {
                //跳过体力
                if (GetItemType(newItem.configid) == E_ItemType.AP)
                {
                    continue;
                }

                //跳过精力
                if (GetItemType(newItem.configid) == E_ItemType.BP)
                {
                    continue;
                }

                m_awardList.Add(new Award()
                {
                    type = E_AwardType.Item,
                    id = newItem.configid,
                    count = newItem.amount
                });
                m_rewardItemIDList.Add(newItem.configid);
            }
        }
        //如果服务器返回了已经拥有物品的情况
        if (m_respPlayerChange.items_mod != null && m_respPlayerChange.items_mod.Length > 0)
        {
            foreach (RespItemChange newItem in m_respPlayerChange.items_mod)
            {
                //跳过体力
                if (GetItemType(newItem.configid) == E_ItemType.AP)
                {
                    continue;
                }
                //跳过精力
                if (GetItemType(newItem.configid) == E_ItemType.BP)
                {
                    continue;
                }

                // For items already held, the count shown is the gain over the pre-battle amount:
                // 3 before and 7 now shows 4. An item missing from the snapshot gives -1 and, like
                // a zero gain, is logged rather than listed.
                if (GetItemsCount(newItem.configid, newItem.amount) > 0)
                {
                    m_awardList.Add(new Award()
                    {
                        type = E_AwardType.Item,
                        id = newItem.configid,
                        count = GetItemsCount(newItem.configid, newItem.amount),
                    });
                    m_rewardItemIDList.Add(newItem.configid);
                }
                else
                {
                    Debug.Log("ERROR.....configid: " + newItem.configid);
                }
            }
        }
        //钱
        if (m_profileAfterBattle.money - Singleton<MenuQuickBattleResultPVE>.ins.m_profileBeforeBattle.money > 0)
        {
            // Money only appears when it went up; 1000 before and 1250 after adds a row of 250.
            m_awardList.Add(new Award()
            {
                type = E_AwardType.Money,
                count = m_profileAfterBattle.money - Singleton<MenuQuickBattleResultPVE>.ins.m_profileBeforeBattle.money,
            });
        }

        for (int i = 0; i < m_awardList.Count; i++)
        {
            // Each row is created 100 below its slot at -50 times i and tweens up to it; the row
            // at i = 2 starts at y -200 and ends at -100.
            Transform awdTrans = MonoUtil.CreatePrefab(m_awardTrans.gameObject, "Award", m_awardPanel.transform, new Vector3(0f, i*-50 - 100, 0f));
            awdTrans.gameObject.SetActive(true);
            awdTrans.GetComponent<UIBattleAward>().SetAward(m_awardList[i]);
            TweenPosition.Begin(awdTrans.gameObject, 0.3f, new Vector3(0f, i*-50, 0f));
            // From the third row on, the panel springs up so the newest row stays visible; at i =
            // 2 the target is y 130.
            if (i > 1)
            {
                SpringPanel.Begin(this.m_awardPanel.gameObject, new Vector3(0f, (i - 1) * 50 + 80, 0f), 13f);
            }

            // Half-second pause between rows.
            yield return new WaitForSeconds(0.5f);
        }
        m_awardCollider.enabled = true;
    }

    void GetLevelUpMaidList(ref List<MaidInfo> maidsBefore, ref List<MaidInfo> maidsAfter)
    {
        // Pairs each pre-battle maid with its current record by id and keeps those whose level
        // rose; the two output lists stay aligned by index.
        maidsBefore.Clear();
        maidsAfter.Clear();
        foreach (MaidInfo maidBefore in Singleton<MenuQuickBattleResultPVE>.ins.m_maidsBeforeBattle)
        {
            MaidInfo maidNow = StaticConfigureExtension.Find<MaidInfo>(Singleton<PlayerInfoManager>.ins.LocalPlayer.maids, (MaidInfo x) => x.id == maidBefore.id);
            if (maidNow.lv > maidBefore.lv)
            {
                maidsBefore.Add(maidBefore);
                maidsAfter.Add(maidNow);
            }
        }
    }

    //获取进化后的女仆
    void GetEvolveMaidList(ref List<MaidInfo> maidsBefore, ref List<MaidInfo> maidsAfter)
    {
        // Same pairing as the level-up list, but keeps maids whose form value increased.
        maidsBefore.Clear();
        maidsAfter.Clear();
        foreach (MaidInfo maidBefore in Singleton<MenuQuickBattleResultPVE>.ins.m_maidsBeforeBattle)
        {
            MaidInfo maidNow = StaticConfigureExtension.Find<MaidInfo>(Singleton<PlayerInfoManager>.ins.LocalPlayer.maids, (MaidInfo x) => x.id == maidBefore.id);
            if (maidNow.form > maidBefore.form)
            {
                maidsBefore.Add(maidBefore);
                maidsAfter.Add(maidNow);
            }
        }
    }

    //获取玩家当前拥有的框，为了判断能否跳转召唤
    int[] GetPVEChipsForSummon()
    {
        List<int> result = new List<int>();
        PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        if (localPlayer == null)
        {
            return result.ToArray();
        }
        // Collects each chip id whose held count reaches its requireChips; with no local player
        // the array is empty.
        foreach (PVEChipConfigure pveChipInfo in StaticConfigure.ins.pveChips)
        {
            if (localPlayer.GetItemCount(pveChipInfo.pveChipID) >= pveChipInfo.requireChips)
            {
                result.Add(pveChipInfo.pveChipID);
            }
        }
        return result.ToArray();
    }
    
    //获取战斗前后的物品和芯片数量以后方便处理
    int GetItemsCount(int itemID_, int itemCount_)
    {
        // Returns the gain measured against the first snapshot entry with this config id.
        foreach (ItemInfo beforeItem in Singleton<MenuQuickBattleResultPVE>.ins.m_itemInfoBeforeBattle)
        {
            if (itemID_ == beforeItem.configid)
            {
                return itemCount_ - beforeItem.amount;
            }
        }
        return -1;
    }

    int GetABPCount(int type_, int cout_)
    {
        return -1;
    }
    
    /// <summary>
    /// Sets the flag for each of the five stage item slots whose item appeared among this sweep's
    /// awards; flags that are already 1 are never cleared. In the local connection state, no
    /// request is sent.
    /// </summary>
    void RequestFinishInfo()
    {

        if (m_rewardItemIDList.Contains(Singleton<MenuQuickBattleResultPVE>.ins.m_currSceneConfig.LevelItem1ID))
        {
            m_achievementCompeleted[0] = 1;
        }
        if (m_rewardItemIDList.Contains(Singleton<MenuQuickBattleResultPVE>.ins.m_currSceneConfig.LevelItem2ID))
        {
            m_achievementCompeleted[1] = 1;
        }
        if (m_rewardItemIDList.Contains(Singleton<MenuQuickBattleResultPVE>.ins.m_currSceneConfig.LevelItem3ID))
        {
            m_achievementCompeleted[2] = 1;
        }
        if (m_rewardItemIDList.Contains(Singleton<MenuQuickBattleResultPVE>.ins.m_currSceneConfig.LevelItem4ID))
        {
            m_achievementCompeleted[3] = 1;
        }
        if (m_rewardItemIDList.Contains(Singleton<MenuQuickBattleResultPVE>.ins.m_currSceneConfig.LevelItem5ID))
        {
            m_achievementCompeleted[4] = 1;
        }
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            JsonObject reqData = new JsonObject();
            reqData.Add("levelId", Singleton<MenuQuickBattleResultPVE>.ins.m_levelID);
            reqData.Add("stageId", Singleton<MenuQuickBattleResultPVE>.ins.m_stageID);
            reqData.Add("achievement", m_achievementCompeleted);
            MonoSingleton<WWWConnect>.ins.Request("area.mapHandler.finishSweep", reqData, E_SignalType.OnPlayerChange, AckStandLevelInfo);
        }
    }

    void AckStandLevelInfo(JsonObject data_)
    {
        // On success, non-activity maps get the updated flags written back to the selected stage
        // and the stage view refreshed; activity maps refresh their sweep points instead.
        if (ErrorCodeExtension.StandardErrorHandler(data_, null))
        {
            return;
        }
        if (Singleton<MenuWorldMap>.ins.m_menuWorldMap.CurrType != (int)E_WorldMapType.Activity)
        {
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.LevelInfo.stages[Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectId].achievementCompeleted = m_achievementCompeleted;
            MonoSingleton<LoadMap>.ins.GetStandLevelInfo(data_, Singleton<MenuQuickBattleResultPVE>.ins.m_levelID);
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.ShowSelectStage(Singleton<MenuQuickBattleResultPVE>.ins.m_stageID);
        }
        else
        {
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.RefreshActySweepPoint();
            MonoSingleton<LoadMap>.ins.GetActivityStandLevelInfo(data_, Singleton<MenuQuickBattleResultPVE>.ins.m_levelID);
        }
    }
    #endregion
    
    void OnOK()
    {
        // The finish request is sent without waiting for a reply; the result animations run
        // alongside it.
        RequestFinishInfo();
        StartCoroutine(EndBattleProcess());
    }

    IEnumerator EndBattleProcess()
    {
        // Each animation sets waiting and clears it in its close callback, and each loop holds the
        // coroutine one frame at a time so the three animations play in order; a non-server battle
        // skips straight to exit.
        bool waiting = false;
        if (!Singleton<MenuQuickBattleResultPVE>.ins.m_isServerBattle)
        {
            OnExit();
            yield break;
        }

        //判断玩家升级
        int levelBefore = Singleton<MenuQuickBattleResultPVE>.ins.m_profileBeforeBattle.lv;
        int levelNow = m_profileAfterBattle.lv;
        if (levelNow > levelBefore)
        {
            waiting = true;
            Singleton<MenuPlayerLevelUpAnim>.ins.Show(levelBefore, levelNow, () => waiting = false);
        }
        while (waiting)
        {
            yield return null;
        }

        {
            //判断女仆升级
            List<MaidInfo> maidsBefore = new List<MaidInfo>();
            List<MaidInfo> maidsAfter = new List<MaidInfo>();
            GetLevelUpMaidList(ref maidsBefore, ref maidsAfter);
            if (maidsBefore.Count > 0)
            {
                waiting = true;
                Singleton<MenuMaidLevelUpAnim>.ins.Show(maidsBefore, maidsAfter, () => waiting = false);
            }
        }
        while (waiting)
        {
            yield return null;
        }

        {
            List<MaidInfo> maidsBefore = new List<MaidInfo>();
            List<MaidInfo> maidsAfter = new List<MaidInfo>();
            //判断女仆进化
            GetEvolveMaidList(ref maidsBefore, ref maidsAfter);
            if (maidsBefore.Count > 0)
            {
                waiting = true;
                Singleton<MenuEvolveAnim>.ins.Show(maidsBefore, maidsAfter, () => waiting = false);
            }
        }
        while (waiting)
        {
            yield return null;
        }


        OnExit();
    }

    E_ItemType GetItemType(int itemId_)
    {
        // Unknown config ids map to None, so they are never filtered out as AP or BP.
        ItemConfigure itemConf_ = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == itemId_);
        if (itemConf_ != null)
        {
            return itemConf_.Type;
        }
        return E_ItemType.None;
    }

    public void OnExit()
    {
        //调用出来的回调函数
        if (m_onClose != null)
        {
            m_onClose();
            m_onClose = null;
        }
        Unload();
    }
}
