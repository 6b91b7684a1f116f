/*
 * Runs a menu of assist bosses. It has a scrolling list built from the boss data shared on
 * PlayerInfoManager, plus detail, reward and message-log panels that each take the list's place in
 * turn. Initialize must run first: it binds the shared data and builds the list, and from then on
 * Update ticks the local player's relive countdown and stamina timer every frame. Clicking a row
 * stores that boss's player id and level in m_currPlayerId and m_currBossLv, and nearly every
 * later step finds its boss by that pair through GetAssistBossInfo. Server calls go through
 * WWWConnect with callbacks that rebuild the list or fill a panel when the reply arrives, while
 * m_currState and m_lastState record which panel is showing so the log panel can return to where
 * it came from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panels are switched by toggling the four *ABMgr roots. The attack tips, charge tips and info
/// window are raised over whichever panel is active, and each has its own close handlers.
/// </summary>
public class UIMenuAssistBoss : MenuRootController
{
    /// <summary>
    /// These sprite names are the same strings that GetBossElement returns for the gas, solid and
    /// liquid natures.
    /// </summary>
    private const string m_imgVapour = "img_element_Vapour";

    private const string m_imgSolid = "img_element_solid";

    private const string m_imgLiquid = "img_element_liquid";

    /// <summary>
    /// Set by Initialize and invoked by OnExit, which then clears it, so a second exit does not
    /// call it again.
    /// </summary>
    public Action m_onClose;

    public UITexture m_texBg;

    public UITexture m_texDetailBg;

    public UITexture m_texRewardBg;

    public UITexture m_infoBanner;

    /// <summary>
    /// Roots of the list, detail, log and reward panels. The click and back handlers activate one
    /// and deactivate another, and set m_currState to match.
    /// </summary>
    public GameObject m_objListABMgr;

    public GameObject m_objDetailABMgr;

    public GameObject m_objLogABMgr;

    public GameObject m_objRewardABMgr;

    public GameObject m_objInfoMgr;

    /// <summary>
    /// Templates for list and log rows. RefreshList and RefreshLog clone them for each row, and
    /// Initialize deactivates them so that only the clones appear.
    /// </summary>
    public GameObject m_listABItem;

    public GameObject m_logABItem;

    /// <summary>
    /// Holds children Monster0 to Monster4, each with spr_element and tex_monster. InitDetailAB
    /// fills Monster0 from the boss id and Monster1 to Monster4 from the four clone ids.
    /// </summary>
    public GameObject m_detailBossElement;

    public GameObject m_detailBossInfo;

    /// <summary>
    /// Holds Reward1, filled from the k* reward fields, and Reward2, filled from the p* fields of
    /// the reward configuration entry for the current boss level.
    /// </summary>
    public GameObject m_detailKillReward;

    /// <summary>
    /// Reward-panel counterparts of the detail widgets. InitRewardAB fills them the same way, and
    /// adds the killer block in Reward1.
    /// </summary>
    public GameObject m_rewardBossElement;

    public GameObject m_rewardBossInfo;

    public GameObject m_rewardKillReward;

    /// <summary>
    /// Attack tip window. It is shown when the player tries to attack with no SP, and it offers
    /// either an attack item (m_attackOk) or the store (m_attackBuy), depending on how many Attack
    /// items the player holds.
    /// </summary>
    public GameObject m_tipsAttackMgr;

    /// <summary>
    /// Charge tip window with two rows: spending SP (the point widgets) and using a Charge item
    /// (the item widgets). InitChargeTips shows the OK or Buy variant of each row.
    /// </summary>
    public GameObject m_tipsChargeMgr;

    public GameObject m_attackOk;

    public GameObject m_attackBuy;

    public GameObject m_chargePoint;

    public GameObject m_chargeItem;

    public GameObject m_chargeOkPoint;

    public GameObject m_chargeBuyPoint;

    public GameObject m_chargeOkItem;

    public GameObject m_chargeBuyItem;

    /// <summary>
    /// The GameObjects of these drag panels also carry the UIGrid components that Initialize caches
    /// to lay out the cloned rows.
    /// </summary>
    public UIDraggablePanel m_listDragePanel;

    public UIDraggablePanel m_logDragePanel;

    public UILabel m_tipsPoint;

    public UILabel m_infoContent;

    /// <summary>
    /// Caption on the SP charge button. InitChargeTips sets it to the OK text or the not-OK text,
    /// and leaves it untouched when the buy variant is shown.
    /// </summary>
    public UILabel m_btnChargePoint;

    /// <summary>
    /// Shows the time left until SP is full, refreshed every frame by UpdateSP.
    /// </summary>
    public UILabel m_lblSPTime;

    [HideInInspector]
    public FriendInfo m_friendInfoMe;

    /// <summary>
    /// List row pad tints: pink for any entry whose nState is not 2, and gray for nState 2.
    /// </summary>
    private Color32 m_colorPink = new Color32(248, 136, 136, 168);

    private Color32 m_colorGray = new Color32(128, 128, 128, 200);

    /// <summary>
    /// True after the last click was on row 0 (the player's own boss) and false after any other
    /// row. It is assigned only after the click handler has run.
    /// </summary>
    private bool m_isMeBoss;

    private UIGrid m_listGrid;

    private UIGrid m_logGrid;

    /// <summary>
    /// Row objects, index-aligned with bossInfo. A null bossInfo entry leaves its slot null and
    /// creates no row.
    /// </summary>
    private GameObject[] m_listItems;

    private GameObject[] m_logItems;

    /// <summary>
    /// The relive-countdown label of the player's own row. RefreshList resets it to null and sets
    /// it again only when row 0 has a future rebirth time, so Update ticks only in that case.
    /// </summary>
    private GameObject m_objReliveTime;

    private UILabel m_lblReliveTime;

    /// <summary>
    /// The absolute rebirth time of the player's own boss, taken from row 0 when the list is built.
    /// The countdown text is always recomputed against ServerTime.Now.
    /// </summary>
    private DateTime m_dtReliveTime;

    private int m_secReliveTime;

    /// <summary>
    /// Blocks a second reward request while the reward panel is open. OnRewardAB sets it, and
    /// BtnRewardBack clears it on the way back to the list.
    /// </summary>
    private bool m_isGetRewarded;

    /// <summary>
    /// Time.time at the last countdown tick, used to throttle UpdateReliveTime to about once a
    /// second.
    /// </summary>
    private float m_lastTime;

    private float m_lastTimeSP;

    /// <summary>
    /// Together with m_currPlayerId, this is the key that GetAssistBossInfo, the reward lookups and
    /// the server requests use for the selected boss. The reward lookups use it both as a reward
    /// config id and as a 1-based array index.
    /// </summary>
    private int m_currBossLv;

    private int m_currPlayerId;

    /// <summary>
    /// The panel now showing (List, Detail, Reward or Log) and the one shown before it. BtnLogBack
    /// and OnLeaveMessageList rely on these two values to decide which panel to restore.
    /// </summary>
    private StateAB m_currState;

    private StateAB m_lastState;

    /// <summary>
    /// Sends the attack and charge actions for the selected boss. It is created once in Initialize
    /// and reused across later Initialize calls.
    /// </summary>
    private AssistBossDetail m_assistBossDetail;

    /// <summary>
    /// Bound in Initialize to the shared PlayerInfoManager data. Server replies replace its
    /// m_assistBossInfoList, so every lookup sees the newest list.
    /// </summary>
    private AssistBossData m_assistBossData;

    /// <summary>
    /// Killer data from the last getKiller reply. InitRewardAB reads it, so OnKillerInfoAB must
    /// have run before the reward panel is filled.
    /// </summary>
    private KillFriendInfo m_killInfo;

    private RewardResultInfo m_rewardResultInfo;

    /// <summary>
    /// Filled by UpdateSP each frame through the ref parameters of IsSPFull. m_dtFullRecoverTime
    /// drives the SP timer label.
    /// </summary>
    private bool m_isCD;

    private DateTime m_dtNextRecoverTime;

    private DateTime m_dtFullRecoverTime;

    /// <summary>
    /// Reflects the most recent row click. Row 0 counts as the player's own boss.
    /// </summary>
    public bool IsMeBoss
    {
        get
        {
            return m_isMeBoss;
        }
    }

    /// <summary>
    /// Must be called before the menu is used. It stores the close callback, binds the shared boss
    /// data, caches the two grids, hides the row templates, resets the selection and reward flag,
    /// loads the backgrounds and banner, then builds the list.
    /// </summary>
    public void Initialize(Action onClose)
    {
        m_onClose = onClose;
        m_currState = StateAB.List;
        // The detail helper is kept across repeated Initialize calls rather than replaced.
        if (m_assistBossDetail == null)
        {
            m_assistBossDetail = new AssistBossDetail();
        }

        m_assistBossData = PlayerInfoManager.ins.AssistBossData;
        m_listGrid = m_listDragePanel.gameObject.GetComponent<UIGrid>();
        m_logGrid = m_logDragePanel.gameObject.GetComponent<UIGrid>();
        if (m_listABItem.activeSelf)
        {
            m_listABItem.SetActive(false);
        }

        if (m_logABItem.activeSelf)
        {
            m_logABItem.SetActive(false);
        }

        // Zero in both selection fields makes BtnGetOneReward return early until a row is clicked.
        m_currPlayerId = 0;
        m_currBossLv = 0;
        m_lastTime = Time.time;
        m_lastTimeSP = Time.time;
        m_isGetRewarded = false;
        // Built once per Initialize from the local player, so later profile changes show up in the
        // own-boss row only after the menu is initialized again.
        m_friendInfoMe = FriendInfo.CreateByPlayer(PlayerInfoManager.ins.LocalPlayer);
        UIBGTexture.SetTexture(m_texBg, "bg_17");
        UIBGTexture.SetTexture(m_texDetailBg, "bg_24");
        UIBGTexture.SetTexture(m_texRewardBg, "bg_24");
        // The banner comes from entry 0 of the reward configuration, so that array needs at least
        // one entry.
        UIActivityBanner.SetTexture(m_infoBanner, StaticConfigure.ins.assistBossRewardConfigure[0].bossBanner);
        RefreshList();
    }

    /// <summary>
    /// The countdown runs only while the own-boss relive label exists and is active. The SP timer
    /// runs every frame regardless of which panel is showing.
    /// </summary>
    private void Update()
    {
        if (m_objReliveTime != null && m_objReliveTime.activeSelf)
        {
            UpdateReliveTime();
        }

        UpdateSP();
    }

    /// <summary>
    /// Each tick recomputes the remaining time from ServerTime.Now rather than decrementing a
    /// counter, so a late frame cannot drift the display.
    /// </summary>
    private void UpdateReliveTime()
    {
        // Example: with m_lastTime at 9.1 and a frame at 10.2, the difference of 1.1 passes the
        // check and m_lastTime becomes 10.2. Frames up to 11.2 then skip the body.
        if (Time.time - m_lastTime > 1f)
        {
            m_lastTime = Time.time;
            m_dtReliveTime.AddSeconds(-1.0);
            // While the rebirth time is still ahead, the label shows the remaining span formatted
            // by FormatStringHour inside the ASSISTB_MeReliveTime text.
            if (m_dtReliveTime > ServerTime.Now)
            {
                m_lblReliveTime.text = string.Format(Localization.instance.Get("ASSISTB_MeReliveTime"),
                    (m_dtReliveTime - ServerTime.Now).FormatStringHour());
            }
            else
            {
                // Once the time has passed, the label shows a zero span and the list is requested
                // again. The label stays active until RefreshList clears it in the reply, so a
                // request can go out once per tick until then.
                m_lblReliveTime.text = string.Format(Localization.instance.Get("ASSISTB_MeReliveTime"),
                    (ServerTime.Now - ServerTime.Now).FormatStringHour());
                ReqBossListAgain();
            }
        }
    }

    /// <summary>
    /// Reads the SP state fresh each frame instead of caching it, so spending or gaining SP
    /// elsewhere shows up immediately.
    /// </summary>
    private void UpdateSP()
    {
        PlayerInfo local = PlayerInfoManager.ins.LocalPlayer;
        // IsSPFull returns whether SP is full and writes the next-recover and full-recover times
        // into the two fields through ref. m_isCD is the negation of that result.
        m_isCD = !local.profile.IsSPFull(ref m_dtNextRecoverTime, ref m_dtFullRecoverTime);
        if (m_isCD)
        {
            // Example: full at 12:30:00 with the server now at 12:27:15 gives a 2 minute 45 second
            // span for FormatStringMinute. When SP is full, the label is set directly to "00:00".
            TimeSpan ts = m_dtFullRecoverTime - ServerTime.Now;
            m_lblSPTime.text = ts.FormatStringMinute();
        }
        else
        {
            m_lblSPTime.text = "00:00";
        }
    }

    /// <summary>
    /// Rebuilds every list row from m_assistBossData. Call it after the boss array changes, because
    /// row names are indices into that array.
    /// </summary>
    private void RefreshList()
    {
        m_listDragePanel.ResetPosition();
        // Old rows are destroyed at once with DestroyImmediate, so the grid reposition at the end
        // sees only the new rows.
        if (m_listItems != null)
        {
            for (int i = 0; i < m_listItems.Length; i++)
            {
                UnityEngine.Object.DestroyImmediate(m_listItems[i]);
            }

            m_listItems = null;
        }

        // Clears the countdown label references so Update stops ticking. They are set again below
        // only for an own boss whose rebirth time is in the future.
        m_objReliveTime = null;
        m_lblReliveTime = null;
        // Shows SP as current over maximum, for example "3/5".
        m_tipsPoint.text = PlayerInfoManager.ins.LocalPlayer.profile.CurSP + "/" +
                           PlayerInfoManager.ins.LocalPlayer.profile.MaxSP;
        // The row array matches the boss array length exactly, keeping row index and boss index
        // aligned for OnClickItem.
        int num = m_assistBossData.m_assistBossInfoList.bossInfo.Length;
        m_listItems = new GameObject[num];
        for (int j = 0; j < num; j++)
        {
            if (m_assistBossData.m_assistBossInfoList.bossInfo[j] == null)
            {
                continue;
            }

            m_listItems[j] = UnityEngine.Object.Instantiate(m_listABItem) as GameObject;
            m_listItems[j].SetActive(true);
            // The row's name is its index, and OnClickItem parses it back to find the boss entry.
            m_listItems[j].name = j.ToString();
            m_listItems[j].transform.parent = m_listDragePanel.transform;
            m_listItems[j].transform.localPosition = Vector3.zero;
            m_listItems[j].transform.localScale = Vector3.one;
            Transform transform = m_listItems[j].transform.FindChild("Content");
            Transform transform2 = m_listItems[j].transform.FindChild("ContentMe");
            // Only row 0 with a rebirth time later than now gets the ContentMe layout. Any other
            // row, or row 0 with a past time, gets the normal Content layout.
            if (ServerTime.CPPTime2DateTime(m_assistBossData.m_assistBossInfoList.bossInfo[j].nRebirthTime) >
                ServerTime.Now && j == 0)
            {
                transform.gameObject.SetActive(false);
                if (m_friendInfoMe != null)
                {
                    // Row 0's own layout uses the local player's maid sprite, not the boss entry's
                    // MaidIcon.
                    UIMaidIcon128.SetTexture(
                        transform2.FindChild("icon_texture").GetComponent<UITexture>(),
                        m_friendInfoMe.CachedMaid.SpriteName
                    );
                    transform2.FindChild("lbl_bossNameLv").GetComponent<UILabel>().text =
                        string.Format(
                            Localization.instance.Get("ASSISTB_MeBossNameLv"),
                            Localization.instance.Get(AssistBossName(m_assistBossData.m_assistBossInfoList
                                .bossInfo[j].nBossID)),
                            m_assistBossData.m_assistBossInfoList.bossInfo[j].nLv
                        );
                    // Stores the rebirth time for UpdateReliveTime. The label itself is filled by
                    // the first countdown tick.
                    m_dtReliveTime =
                        ServerTime.CPPTime2DateTime(m_assistBossData.m_assistBossInfoList.bossInfo[j].nRebirthTime);
                    m_secReliveTime = (m_dtReliveTime - ServerTime.Now).Seconds;
                    m_objReliveTime = transform2.FindChild("lbl_reliveTime").gameObject;
                    m_lblReliveTime = m_objReliveTime.GetComponent<UILabel>();
                    // Shows the recalls already used today against the limit from
                    // GetRecallTimeMax, for example "1/3".
                    transform2.FindChild("RecallTimes").FindChild("lbl_recallTimes").GetComponent<UILabel>().text =
                        string.Format(Localization.instance.Get("ASSISTB_RecallTime"),
                            PlayerInfoManager.ins.LocalPlayer.profile.socBossFRTimes, GetRecallTimeMax());
                }
            }
            else
            {
                transform2.gameObject.SetActive(false);
                UIMaidIcon128.SetTexture(
                    transform.FindChild("icon_texture").GetComponent<UITexture>(),
                    m_assistBossData.m_assistBossInfoList.bossInfo[j].MaidIcon
                );
                transform.FindChild("lbl_bossNameLv").GetComponent<UILabel>().text = string.Format(
                    Localization.instance.Get("ASSISTB_BossNameLv"),
                    Localization.instance.Get(
                        AssistBossName(m_assistBossData.m_assistBossInfoList.bossInfo[j].nBossID)),
                    m_assistBossData.m_assistBossInfoList.bossInfo[j].nLv
                );
                transform.FindChild("lbl_nameLv").GetComponent<UILabel>().text = string.Format(
                    Localization.instance.Get("ASSISTB_NameLv"),
                    m_assistBossData.m_assistBossInfoList.bossInfo[j].sPlayerName,
                    m_assistBossData.m_assistBossInfoList.bossInfo[j].nPlayerLv
                );
                // The appear time is hidden only for an entry with nState 2 that belongs to the
                // local player. Every other entry shows its rebirth time as month, day and
                // HH:mm:ss.
                if (m_assistBossData.m_assistBossInfoList.bossInfo[j].nState == 2 &&
                    m_friendInfoMe.nDBID == m_assistBossData.m_assistBossInfoList.bossInfo[j].nPlayerID)
                {
                    transform.FindChild("lbl_appearTime").GetComponent<UILabel>().gameObject.SetActive(false);
                }
                else
                {
                    transform.FindChild("lbl_appearTime").GetComponent<UILabel>().gameObject.SetActive(true);
                    DateTime dateTime = ServerTime.CPPTime2DateTime(
                        m_assistBossData.m_assistBossInfoList.bossInfo[j].nRebirthTime
                    );
                    transform.FindChild("lbl_appearTime").GetComponent<UILabel>().text =
                        string.Format(Localization.instance.Get("ASSISTB_AppearTime"), dateTime.Month, dateTime.Day,
                            dateTime.ToString("HH:mm:ss"));
                }

                // The disappear label starts white. An nState 2 entry overrides it with a pale
                // yellow (255, 222, 135 in 0–255 terms) and the ASSISTB_NoRewarded text.
                transform.FindChild("lbl_disappearTime").GetComponent<UILabel>().color = Color.white;
                if (m_assistBossData.m_assistBossInfoList.bossInfo[j].nState == 2)
                {
                    transform.FindChild("lbl_disappearTime").GetComponent<UILabel>().color =
                        new Color(1f, 222f / 255f, 135f / 255f);
                    transform.FindChild("lbl_disappearTime").GetComponent<UILabel>().text =
                        Localization.instance.Get("ASSISTB_NoRewarded");
                }
                else if (m_assistBossData.m_assistBossInfoList.bossInfo[j].nEndTime == 0)
                {
                    transform.FindChild("lbl_disappearTime").GetComponent<UILabel>().text =
                        string.Format(Localization.instance.Get("ASSISTB_DisappearTime"), "00:00:00");
                }
                else
                {
                    DateTime dateTime2 = ServerTime.CPPTime2DateTime(
                        m_assistBossData.m_assistBossInfoList.bossInfo[j].nEndTime);
                    transform.FindChild("lbl_disappearTime").GetComponent<UILabel>().text =
                        string.Format(Localization.instance.Get("ASSISTB_DisappearTime"),
                            dateTime2.ToString("HH:mm:ss"));
                }

                transform.FindChild("lbl_clonedNum").GetComponent<UILabel>().text = string.Format(
                    Localization.instance.Get("ASSISTB_ClonedNum"),
                    m_assistBossData.m_assistBossInfoList.bossInfo[j].nClone
                );
                // Pad tint follows the same nState 2 test as the disappear label: gray for 2, pink
                // for anything else.
                if (m_assistBossData.m_assistBossInfoList.bossInfo[j].nState != 2)
                {
                    m_listItems[j].transform.FindChild("pad").GetComponent<UISprite>().color = m_colorPink;
                }
                else
                {
                    m_listItems[j].transform.FindChild("pad").GetComponent<UISprite>().color = m_colorGray;
                }
            }
        }

        // Lays the rows out in one pass after all of them have been parented and reset.
        m_listGrid.Reposition();
    }

    /// <summary>
    /// Rebuilds the log grid from scratch. An empty list destroys the old rows and creates none.
    /// </summary>
    private void RefreshLog(List<FriendMessageInfo> msgInfo_)
    {
        m_logDragePanel.ResetPosition();
        if (m_logItems != null)
        {
            for (int i = 0; i < m_logItems.Length; i++)
            {
                UnityEngine.Object.DestroyImmediate(m_logItems[i]);
            }

            m_logItems = null;
        }

        int num = msgInfo_.Count;
        m_logItems = new GameObject[num];
        for (int j = 0; j < num; j++)
        {
            m_logItems[j] = UnityEngine.Object.Instantiate(m_logABItem) as GameObject;
            m_logItems[j].SetActive(true);
            // Log rows are named by the friend's database id, unlike list rows, which are named by
            // index.
            m_logItems[j].name = msgInfo_[j].friend.nDBID.ToString();
            m_logItems[j].transform.parent = m_logDragePanel.transform;
            m_logItems[j].transform.localPosition = Vector3.zero;
            m_logItems[j].transform.localScale = Vector3.one;
            Transform transform = m_logItems[j].transform.FindChild("Content");
            UIMaidIcon128.SetTexture(transform.FindChild("icon_texture").GetComponent<UITexture>(),
                msgInfo_[j].friend.CachedMaid.SpriteName
            );
            transform.FindChild("lbl_tips").GetComponent<UILabel>().text = msgInfo_[j].words;
            transform.FindChild("lbl_nameLv").GetComponent<UILabel>().text = string.Format(
                Localization.instance.Get("ASSISTB_NameLv"), msgInfo_[j].friend.sName, msgInfo_[j].friend.nLv
            );
            // nTime is converted from server time and shown as month, day and HH:mm:ss in the
            // ASSISTB_AssistTime format.
            DateTime dateTime = ServerTime.CPPTime2DateTime(msgInfo_[j].nTime);
            transform.FindChild("lbl_appearTime").GetComponent<UILabel>().text = string.Format(
                Localization.instance.Get("ASSISTB_AssistTime"), dateTime.Month, dateTime.Day,
                dateTime.ToString("HH:mm:ss")
            );
        }

        m_logGrid.Reposition();
    }

    /// <summary>
    /// Maps a clicked row back to its boss through the row's name. This holds only while bossInfo
    /// keeps the order it had when RefreshList built the rows.
    /// </summary>
    private void OnClickItem(GameObject objGame_)
    {
        int num = int.Parse(objGame_.name);
        m_currPlayerId = m_assistBossData.m_assistBossInfoList.bossInfo[num].nPlayerID;
        m_currBossLv = m_assistBossData.m_assistBossInfoList.bossInfo[num].nLv;
        // Row 0 takes the own-boss path and every other row the friend path. IsMeBoss is updated
        // after the handler returns, so during the handler it still holds the previous click's
        // value.
        if (num == 0)
        {
            ClickItemMe();
            m_isMeBoss = true;
        }
        else
        {
            ClickItemFriend();
            m_isMeBoss = false;
        }
    }

    /// <summary>
    /// Always targets entry 0, the player's own boss, whatever row is currently selected, and
    /// overwrites the selection with that entry's id and level.
    /// </summary>
    private void BtnRecallTimes()
    {
        m_currPlayerId = m_assistBossData.m_assistBossInfoList.bossInfo[0].nPlayerID;
        m_currBossLv = m_assistBossData.m_assistBossInfoList.bossInfo[0].nLv;
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            // For nState 2 the player must confirm first; SureRecall continues only on yes. Other
            // states go straight to the cost prompt.
            if (assistBossInfo.nState == 2)
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ASSISTB_IsSureRecall"), null,
                    SureRecall);
            }
            else
            {
                ForceRecall();
            }
        }
        else
        {
            Debug.Log("RecallRelive...BossInfo..Error!!!!");
        }
    }

    private void SureRecall(bool bSure_)
    {
        if (bSure_)
        {
            ForceRecall();
        }
    }

    /// <summary>
    /// Checks the daily recall limit, then asks the player to confirm the gold cost.
    /// ClickForceRelive sends the request only if the player agrees.
    /// </summary>
    private void ForceRecall()
    {
        if (PlayerInfoManager.ins.LocalPlayer.profile.socBossFRTimes < GetRecallTimeMax())
        {
            // The cost scales with the seconds left until rebirth. Example: 3600 seconds left with
            // a factor of 0.01 gives 36. With 30 seconds left and the same factor, 0.3 floors to 0
            // and is raised to 1.
            int num = Mathf.FloorToInt(GetSurplusTime() * StaticConfigure.ins.playerAttr.bossCallRelive);
            // Cost never drops below 1. That also covers GetSurplusTime returning 0 (already
            // reborn) or -1 (no entry found).
            if (num < 1)
            {
                num = 1;
            }

            string content = string.Format(Localization.instance.Get("ASSISTB_RecallCost"), num,
                PlayerInfoManager.ins.LocalPlayer.profile.gold);
            Singleton<MenuMessageBox>.ins.Show(content, null, ClickForceRelive);
        }
        else
        {
            // At or above the limit only a notice is shown; the daily count itself is not changed
            // here.
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ASSISTB_RecallCostOver"), string.Empty,
                UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
        }
    }

    /// <summary>
    /// Own-boss routing by nState: 2 opens the reward panel and requests killer info, 0 or 1 opens
    /// the detail panel, and any other state (or a missing entry) leaves the list showing.
    /// </summary>
    private void ClickItemMe()
    {
        if (BossReward())
        {
            m_objListABMgr.SetActive(false);
            m_lastState = StateAB.List;
            m_objRewardABMgr.SetActive(true);
            m_currState = StateAB.Reward;
            // The reward panel is already active here, but its widgets are filled only when
            // OnKillerInfoAB receives the reply.
            OpenRewardUI();
        }
        else if (BossAttack())
        {
            m_objListABMgr.SetActive(false);
            m_lastState = StateAB.List;
            m_objDetailABMgr.SetActive(true);
            m_currState = StateAB.Detail;
            InitDetailAB();
        }
        else
        {
            Debug.Log("Boss ReLiveIng.....");
        }
    }

    /// <summary>
    /// Fills the detail panel for the selected boss. If the boss is no longer in the list, the
    /// player sees a notice and is sent back to the list instead.
    /// </summary>
    private void InitDetailAB()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            m_detailBossInfo.transform.FindChild("lbl_name").GetComponent<UILabel>().text = assistBossInfo.sPlayerName;
            m_detailBossInfo.transform.FindChild("lbl_lv").GetComponent<UILabel>().text =
                string.Format(Localization.instance.Get("ASSISTB_DetailBossLv"), assistBossInfo.nLv);
            m_detailBossInfo.transform.FindChild("lbl_clonedNum").GetComponent<UILabel>().text =
                string.Format(Localization.instance.Get("ASSISTB_ClonedNum"), assistBossInfo.nClone);
            DateTime dateTime = ServerTime.CPPTime2DateTime(assistBossInfo.nEndTime);
            m_detailBossInfo.transform.FindChild("lbl_disappear").GetComponent<UILabel>().text =
                string.Format(Localization.instance.Get("ASSISTB_DetailDisappearTime"),
                    dateTime.ToString("HH:mm:ss"));
            UIMaidIcon128.SetTexture(m_detailBossInfo.transform.FindChild("tex_head").GetComponent<UITexture>(),
                assistBossInfo.MaidIcon);
            // Each monster slot follows one pattern: an id of 0 hides the element badge and shows
            // the tombstone picture; otherwise the badge sprite comes from the configured nature
            // and the picture from the configured boss entry.
            if (assistBossInfo.nBossID == 0)
            {
                m_detailBossElement.transform.FindChild("Monster0").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster0").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_detailBossElement.transform.FindChild("Monster0").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_detailBossElement.transform.FindChild("Monster0").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(0, assistBossInfo.nBossID);
                m_detailBossElement.transform.FindChild("Monster0").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster0").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nBossID)
                );
            }

            // Slots Monster1 to Monster4 take nCloneID0 to nCloneID3 in that order.
            if (assistBossInfo.nCloneID0 == 0)
            {
                m_detailBossElement.transform.FindChild("Monster1").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster1").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_detailBossElement.transform.FindChild("Monster1").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_detailBossElement.transform.FindChild("Monster1").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(1, assistBossInfo.nCloneID0);
                m_detailBossElement.transform.FindChild("Monster1").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster1").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nCloneID0)
                );
            }

            if (assistBossInfo.nCloneID1 == 0)
            {
                m_detailBossElement.transform.FindChild("Monster2").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster2").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_detailBossElement.transform.FindChild("Monster2").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_detailBossElement.transform.FindChild("Monster2").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(2, assistBossInfo.nCloneID1);
                m_detailBossElement.transform.FindChild("Monster2").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster2").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nCloneID1)
                );
            }

            if (assistBossInfo.nCloneID2 == 0)
            {
                m_detailBossElement.transform.FindChild("Monster3").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster3").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_detailBossElement.transform.FindChild("Monster3").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_detailBossElement.transform.FindChild("Monster3").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(3, assistBossInfo.nCloneID2);
                m_detailBossElement.transform.FindChild("Monster3").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster3").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nCloneID2)
                );
            }

            if (assistBossInfo.nCloneID3 == 0)
            {
                m_detailBossElement.transform.FindChild("Monster4").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster4").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_detailBossElement.transform.FindChild("Monster4").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_detailBossElement.transform.FindChild("Monster4").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(4, assistBossInfo.nCloneID3);
                m_detailBossElement.transform.FindChild("Monster4").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_detailBossElement.transform.FindChild("Monster4").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nCloneID3)
                );
            }

            // Reward1 describes the kill reward (the k* fields) and Reward2 the participation
            // reward (the p* fields), both looked up by m_currBossLv.
            m_detailKillReward.transform.FindChild("Reward1").FindChild("lbl_killReward").GetComponent<UILabel>().text =
                Localization.instance.Get("ASSISTB_KillReward1");
            m_detailKillReward.transform.FindChild("Reward1").FindChild("lbl_killRewardName").GetComponent<UILabel>()
                    .text
                = Localization.instance.Get(KillRewardName());
            m_detailKillReward.transform.FindChild("Reward1").FindChild("lbl_killRewardNum").GetComponent<UILabel>()
                    .text
                = "X" + KillRewardNum();
            // -1 means the level is past the end of the reward configuration, so the "no further
            // reward" text replaces the next-level tip.
            if (KillRewardNextLv() == -1)
            {
                m_detailKillReward.transform.FindChild("Reward1").FindChild("lbl_killTips").GetComponent<UILabel>()
                    .text =
                    Localization.instance.Get("ASSISTB_KillRewardNo");
            }
            else
            {
                m_detailKillReward.transform.FindChild("Reward1").FindChild("lbl_killTips").GetComponent<UILabel>()
                        .text =
                    string.Format(Localization.instance.Get("ASSISTB_KillRewardTips1"), KillRewardNextLv());
            }

            UIItemIcon96.SetTexture(
                m_detailKillReward.transform.FindChild("Reward1").FindChild("tex_killReward").GetComponent<UITexture
                    >(),
                KillRewardIcon()
            );
            m_detailKillReward.transform.FindChild("Reward2").FindChild("lbl_inReward").GetComponent<UILabel>().text =
                Localization.instance.Get("ASSISTB_InReward1");
            m_detailKillReward.transform.FindChild("Reward2").FindChild("lbl_inRewardName").GetComponent<UILabel>()
                .text =
                Localization.instance.Get(InRewardName());
            m_detailKillReward.transform.FindChild("Reward2").FindChild("lbl_inRewardNum").GetComponent<UILabel>().text =
                "X" + InRewardNum();
            if (InRewardNextLv() == -1)
            {
                m_detailKillReward.transform.FindChild("Reward2").FindChild("lbl_inTips").GetComponent<UILabel>().text =
                    Localization.instance.Get("ASSISTB_KillRewardNo");
            }
            else
            {
                m_detailKillReward.transform.FindChild("Reward2").FindChild("lbl_inTips").GetComponent<UILabel>().text =
                    string.Format(Localization.instance.Get("ASSISTB_InRewardTips1"), InRewardNextLv());
            }

            UIItemIcon96.SetTexture(
                m_detailKillReward.transform.FindChild("Reward2").FindChild("tex_inReward").GetComponent<UITexture>(),
                InRewardIcon()
            );
        }
        else
        {
            // The entry disappeared, for example after the list was refreshed. BtnDetailBack hides
            // the detail panel and rebuilds the list.
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ASSISTB_TipsBossKilled"), string.Empty,
                UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            BtnDetailBack();
        }
    }

    /// <summary>
    /// Fills the reward panel for the selected boss from the list entry and from m_killInfo. If the
    /// entry is no longer found, the panel keeps whatever it showed before.
    /// </summary>
    private void InitRewardAB()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            m_rewardBossInfo.transform.FindChild("lbl_name").GetComponent<UILabel>().text = assistBossInfo.sPlayerName;
            m_rewardBossInfo.transform.FindChild("lbl_lv").GetComponent<UILabel>().text =
                string.Format(Localization.instance.Get("ASSISTB_DetailBossLv"), assistBossInfo.nLv);
            m_rewardBossInfo.transform.FindChild("lbl_clonedNum").GetComponent<UILabel>().text =
                string.Format(Localization.instance.Get("ASSISTB_ClonedNum"), assistBossInfo.nClone);
            UIMaidIcon128.SetTexture(m_rewardBossInfo.transform.FindChild("tex_head").GetComponent<UITexture>(),
                assistBossInfo.MaidIcon);
            // The killed text is set unconditionally; only the rewarded label depends on nState.
            m_rewardBossInfo.transform.FindChild("lbl_isKill").GetComponent<UILabel>().text =
                Localization.instance.Get("ASSISTB_Killed");
            // nState 2 shows the not-rewarded text. Any other state shows rewarded, which
            // OnRewardAB also sets directly after a successful claim.
            if (assistBossInfo.nState == 2)
            {
                m_rewardBossInfo.transform.FindChild("lbl_isReward").GetComponent<UILabel>().text =
                    Localization.instance.Get("ASSISTB_NoRewarded");
            }
            else
            {
                m_rewardBossInfo.transform.FindChild("lbl_isReward").GetComponent<UILabel>().text =
                    Localization.instance.Get("ASSISTB_Rewarded");
            }

            if (assistBossInfo.nBossID == 0)
            {
                m_rewardBossElement.transform.FindChild("Monster0").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster0").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_rewardBossElement.transform.FindChild("Monster0").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_rewardBossElement.transform.FindChild("Monster0").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(0, assistBossInfo.nBossID);
                m_rewardBossElement.transform.FindChild("Monster0").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster0").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nBossID)
                );
            }

            if (assistBossInfo.nCloneID0 == 0)
            {
                m_rewardBossElement.transform.FindChild("Monster1").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster1").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_rewardBossElement.transform.FindChild("Monster1").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_rewardBossElement.transform.FindChild("Monster1").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(1, assistBossInfo.nCloneID0);
                m_rewardBossElement.transform.FindChild("Monster1").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster1").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nCloneID0)
                );
            }

            if (assistBossInfo.nCloneID1 == 0)
            {
                m_rewardBossElement.transform.FindChild("Monster2").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster2").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_rewardBossElement.transform.FindChild("Monster2").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_rewardBossElement.transform.FindChild("Monster2").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(2, assistBossInfo.nCloneID1);
                m_rewardBossElement.transform.FindChild("Monster2").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster2").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nCloneID1)
                );
            }

            if (assistBossInfo.nCloneID2 == 0)
            {
                m_rewardBossElement.transform.FindChild("Monster3").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster3").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_rewardBossElement.transform.FindChild("Monster3").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_rewardBossElement.transform.FindChild("Monster3").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(3, assistBossInfo.nCloneID2);
                m_rewardBossElement.transform.FindChild("Monster3").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster3").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nCloneID2)
                );
            }

            if (assistBossInfo.nCloneID3 == 0)
            {
                m_rewardBossElement.transform.FindChild("Monster4").FindChild("spr_element").gameObject
                    .SetActive(false);
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster4").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    "tombstone"
                );
            }
            else
            {
                m_rewardBossElement.transform.FindChild("Monster4").FindChild("spr_element").gameObject
                    .SetActive(true);
                m_rewardBossElement.transform.FindChild("Monster4").FindChild("spr_element").GetComponent<UISprite>()
                        .spriteName =
                    GetBossElement(4, assistBossInfo.nCloneID3);
                m_rewardBossElement.transform.FindChild("Monster4").FindChild("spr_element").GetComponent<UISprite>()
                    .MakePixelPerfect();
                UIMaidIcon512Whole.SetTexture(
                    m_rewardBossElement.transform.FindChild("Monster4").FindChild("tex_monster").GetComponent<UITexture
                        >(),
                    GetBossPicture(assistBossInfo.nCloneID3)
                );
            }

            // The killer block is filled only when the killer's nDBID is non-zero. Otherwise the
            // Reward1 widgets keep their earlier content.
            if (m_killInfo.friend.nDBID != 0)
            {
                m_rewardKillReward.transform.FindChild("Reward1").FindChild("lbl_killer").GetComponent<UILabel>().text =
                    Localization.instance.Get("ASSISTB_RewardKiller");
                m_rewardKillReward.transform.FindChild("Reward1").FindChild("lbl_killName").GetComponent<UILabel>()
                        .text
                    = m_killInfo.friend.sName;
                m_rewardKillReward.transform.FindChild("Reward1").FindChild("lbl_killLv").GetComponent<UILabel>().text =
                    m_killInfo.friend.nLv.ToString();
                UIMaidIcon128.SetTexture(
                    m_rewardKillReward.transform.FindChild("Reward1").FindChild("tex_killReward").GetComponent<UITexture
                        >(),
                    m_killInfo.friend.CachedMaid.CachedConf.pic1
                );
            }
        }
    }

    /// <summary>
    /// Friend rows hide the list first. An nState 2 boss then waits for the killer reply, which
    /// activates the reward panel; any other state opens the detail panel straight away.
    /// </summary>
    private void ClickItemFriend()
    {
        m_objListABMgr.SetActive(false);
        m_lastState = StateAB.List;
        if (IsDeadBoss())
        {
            OpenRewardUI();
        }
        else
        {
            m_objDetailABMgr.SetActive(true);
            m_currState = StateAB.Detail;
            InitDetailAB();
        }
    }

    /// <summary>
    /// Requests the killer of the boss keyed by the current player id and level. The reply goes to
    /// OnKillerInfoAB.
    /// </summary>
    private void OpenRewardUI()
    {
        SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
        jsonObject.Add("nID", m_currPlayerId);
        jsonObject.Add("nLv", m_currBossLv);
        MonoSingleton<WWWConnect>.ins.Request("area.socbossHandler.getKiller", jsonObject,
            E_SignalType.OnKillerInfoAB, OnKillerInfoAB);
    }

    /// <summary>
    /// On a standard error the handler returns before changing panels or m_killInfo.
    /// </summary>
    private void OnKillerInfoAB(SimpleJson.JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }

        // Stores the killer data, then switches to the reward panel and fills it. The order
        // matters because InitRewardAB reads m_killInfo.
        m_killInfo = SerializerExtension.FromJSonString<KillFriendInfo>(data.ToString());
        m_objRewardABMgr.SetActive(true);
        m_currState = StateAB.Reward;
        InitRewardAB();
    }

    /// <summary>
    /// Sends the force-rebirth request for the selected boss after the player confirms the gold
    /// cost.
    /// </summary>
    private void ClickForceRelive(bool bSure_)
    {
        if (bSure_)
        {
            AssistBossInfo assistBossInfo = GetAssistBossInfo();
            if (assistBossInfo != null)
            {
                SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
                jsonObject.Add("nID", assistBossInfo.nPlayerID);
                jsonObject.Add("nLv", assistBossInfo.nLv);
                MonoSingleton<WWWConnect>.ins.Request("area.socbossHandler.forceRebirth",
                    jsonObject, E_SignalType.OnForceReLiveAB, OnForceReLiveAB);
            }
            else
            {
                Debug.Log("AssistBossInfo......Error!!!");
            }
        }
    }

    /// <summary>
    /// After a successful rebirth the whole list is fetched again, so the own row picks up its new
    /// state and times.
    /// </summary>
    private void OnForceReLiveAB(SimpleJson.JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }

        Debug.Log("Relive Success!!!");
        ReqBossListAgain();
    }

    /// <summary>
    /// Replaces the boss list with the server's reply and rebuilds the rows.
    /// </summary>
    private void RefreshListAB(SimpleJson.JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }

        // The write goes through m_assistBossData and the length check reads
        // PlayerInfoManager.ins.AssistBossData, the object Initialize bound m_assistBossData to.
        // SwitchArr12 runs only when there are at least two entries.
        m_assistBossData.m_assistBossInfoList = SerializerExtension.FromJSonString<AssistBossInfoList>(data.ToString());
        if (PlayerInfoManager.ins.AssistBossData.m_assistBossInfoList.bossInfo.Length > 1)
        {
            PlayerInfoManager.ins.AssistBossData.SwitchArr12(PlayerInfoManager.ins.AssistBossData.m_assistBossInfoList
                .bossInfo);
        }

        if (m_assistBossData.m_assistBossInfoList.bossInfo != null)
        {
            RefreshList();
        }
    }

    /// <summary>
    /// Fetches the boss list and rebuilds the list rows when the reply arrives.
    /// </summary>
    private void ReqBossListAgain()
    {
        SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
        MonoSingleton<WWWConnect>.ins.Request("area.socbossHandler.getSocBossList",
            jsonObject, E_SignalType.OnListAB, RefreshListAB);
    }

    /// <summary>
    /// Same endpoint and signal as ReqBossListAgain, but the reply only refreshes the data. The
    /// reward panel stays as it is and the rows are not rebuilt.
    /// </summary>
    private void ReqBossRewardAgain()
    {
        SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
        MonoSingleton<WWWConnect>.ins.Request("area.socbossHandler.getSocBossList",
            jsonObject, E_SignalType.OnListAB, RefreshRewardAB);
    }

    private void RefreshRewardAB(SimpleJson.JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }

        m_assistBossData.m_assistBossInfoList = SerializerExtension.FromJSonString<AssistBossInfoList>(data.ToString());
        if (PlayerInfoManager.ins.AssistBossData.m_assistBossInfoList.bossInfo.Length > 1)
        {
            PlayerInfoManager.ins.AssistBossData.SwitchArr12(PlayerInfoManager.ins.AssistBossData.m_assistBossInfoList
                .bossInfo);
        }
    }

    /// <summary>
    /// Shows the info window over the current panel; it does nothing if the window is already
    /// active.
    /// </summary>
    private void BtnInfo()
    {
        if (!m_objInfoMgr.activeSelf)
        {
            m_objInfoMgr.SetActive(true);
        }
    }

    private void BtnCloseInfo()
    {
        if (m_objInfoMgr.activeSelf)
        {
            m_objInfoMgr.SetActive(false);
        }
    }

    /// <summary>
    /// Requests page 0 of left messages with type 3. The log panel opens only when
    /// OnLeaveMessageList receives the reply.
    /// </summary>
    private void BtnLog()
    {
        SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
        jsonObject.Add("nPage", 0);
        jsonObject.Add("nType", 3);
        MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.requestLeaveMessage",
            jsonObject, E_SignalType.OnLeaveMessageList, OnLeaveMessageList);
    }

    /// <summary>
    /// Keeps only messages whose friend exists and has a non-zero nConfigID, then opens the log
    /// panel over the detail or reward panel.
    /// </summary>
    private void OnLeaveMessageList(SimpleJson.JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }

        FriendMessageResp friendMessageResp = SerializerExtension.FromJSonString<FriendMessageResp>(data.ToString());
        List<FriendMessageInfo> list = new List<FriendMessageInfo>();
        list.AddRange(StaticConfigureExtension.FindAll(friendMessageResp.leaveMsg,
            (FriendMessageInfo x) => x.friend != null && x.friend.nConfigID != 0));
        // Only the detail and reward panels can lead to the log. From any other state the log rows
        // are still rebuilt, but no panel is switched.
        if (m_currState == StateAB.Detail)
        {
            m_objDetailABMgr.SetActive(false);
            m_objLogABMgr.SetActive(true);
            m_lastState = StateAB.Detail;
            m_currState = StateAB.Log;
        }
        else if (m_currState == StateAB.Reward)
        {
            m_objRewardABMgr.SetActive(false);
            m_objLogABMgr.SetActive(true);
            m_lastState = StateAB.Reward;
            m_currState = StateAB.Log;
        }
        else
        {
            Debug.Log("CurrState....Error!!!");
        }

        RefreshLog(list);
    }

    /// <summary>
    /// With at least one SP the attack goes through the detail helper. With 0 SP the attack tips
    /// open instead, offering an attack item or the store.
    /// </summary>
    private void BtnAttack()
    {
        int curSP = PlayerInfoManager.ins.LocalPlayer.profile.CurSP;
        if (curSP > 0)
        {
            AssistBossInfo assistBossInfo = GetAssistBossInfo();
            if (assistBossInfo != null)
            {
                m_assistBossDetail.OnAttack(m_currPlayerId, m_currBossLv, assistBossInfo);
            }
            else
            {
                Debug.Log("Attack..AssistBossInfo...Error");
            }
        }
        else
        {
            InitAttackTips();
        }

        Debug.Log("BtnAttack");
    }

    private void BtnCharge()
    {
        InitChargeTips();
        Debug.Log("BtnCharge");
    }

    /// <summary>
    /// Counts Attack-type items across all inventory stacks. Example: stacks of 3 and 2 give 5,
    /// which shows the OK button; a total of 0 shows the buy button.
    /// </summary>
    private void InitAttackTips()
    {
        m_tipsAttackMgr.SetActive(true);
        int num = 0;
        for (int i = 0; i < PlayerInfoManager.ins.LocalPlayer.items.Length; i++)
        {
            if (PlayerInfoManager.ins.LocalPlayer.items[i].CachedConf.Type == E_ItemType.Attack)
            {
                num += PlayerInfoManager.ins.LocalPlayer.items[i].amount;
            }
        }

        if (num > 0)
        {
            m_attackOk.SetActive(true);
            m_attackBuy.SetActive(false);
        }
        else
        {
            m_attackOk.SetActive(false);
            m_attackBuy.SetActive(true);
        }

        m_tipsAttackMgr.transform.FindChild("lbl_tips1").GetComponent<UILabel>().text =
            Localization.instance.Get("ASSISTB_AttackTips1");
        m_tipsAttackMgr.transform.FindChild("lbl_tips2").GetComponent<UILabel>().text =
            string.Format(Localization.instance.Get("ASSISTB_AttackTips2"), num);
        m_tipsAttackMgr.transform.FindChild("lbl_tips3").GetComponent<UILabel>().text =
            Localization.instance.Get("ASSISTB_AttackTips3");
    }

    /// <summary>
    /// Sets up both charge rows. Which point variant appears depends on current SP; which item
    /// variant appears depends on the count of Charge items.
    /// </summary>
    private void InitChargeTips()
    {
        m_tipsChargeMgr.SetActive(true);
        m_tipsChargeMgr.transform.FindChild("lbl_tips1").GetComponent<UILabel>().text =
            Localization.instance.Get("ASSISTB_ChargeTips1");
        int curSP = PlayerInfoManager.ins.LocalPlayer.profile.CurSP;
        // More than 2 SP enables the plain SP charge. BtnOkPoint repeats the same limit as CurSP <
        // 3.
        if (curSP > 2)
        {
            m_chargeBuyPoint.SetActive(false);
            m_chargeOkPoint.SetActive(true);
            m_btnChargePoint.text = Localization.instance.Get("ASSISTB_OkCharge");
        }
        else if (IsUsePoint(curSP))
        {
            m_chargeBuyPoint.SetActive(true);
            m_chargeOkPoint.SetActive(false);
        }
        else
        {
            m_chargeBuyPoint.SetActive(false);
            m_chargeOkPoint.SetActive(true);
            m_btnChargePoint.text = Localization.instance.Get("ASSISTB_NoOkCharge");
        }

        m_chargePoint.transform.FindChild("lbl_pointNum").GetComponent<UILabel>().text =
            string.Format(Localization.instance.Get("ASSISTB_ChargePointNum"), curSP);
        m_chargePoint.transform.FindChild("lbl_pointAdd").GetComponent<UILabel>().text =
            Localization.instance.Get("ASSISTB_ChargePointAdd");
        UIItemIcon96.SetTexture(m_chargePoint.transform.FindChild("tex_icon").GetComponent<UITexture>(),
            "AssistPoint");
        // Same summing as in InitAttackTips, but for E_ItemType.Charge items.
        int num = 0;
        for (int i = 0; i < PlayerInfoManager.ins.LocalPlayer.items.Length; i++)
        {
            if (PlayerInfoManager.ins.LocalPlayer.items[i].CachedConf.Type == E_ItemType.Charge)
            {
                num += PlayerInfoManager.ins.LocalPlayer.items[i].amount;
            }
        }

        if (num > 0)
        {
            m_chargeBuyItem.SetActive(false);
            m_chargeOkItem.SetActive(true);
        }
        else
        {
            m_chargeBuyItem.SetActive(true);
            m_chargeOkItem.SetActive(false);
        }

        m_chargeItem.transform.FindChild("lbl_itemNum").GetComponent<UILabel>().text =
            string.Format(Localization.instance.Get("ASSISTB_ChargeItemNum"), num);
        m_chargeItem.transform.FindChild("lbl_itemAdd").GetComponent<UILabel>().text =
            Localization.instance.Get("ASSISTB_ChargeItemAdd");
        UIItemIcon96.SetTexture(m_chargeItem.transform.FindChild("tex_icon").GetComponent<UITexture>(), "chargeHorn");
    }

    /// <summary>
    /// Public so other code can return to the list. InitDetailAB also calls it when the boss has
    /// vanished. It always rebuilds the list rows.
    /// </summary>
    public void BtnDetailBack()
    {
        if (m_objDetailABMgr.activeSelf)
        {
            m_objDetailABMgr.SetActive(false);
        }

        m_lastState = StateAB.Detail;
        if (!m_objListABMgr.activeSelf)
        {
            m_objListABMgr.SetActive(true);
        }

        m_currState = StateAB.List;
        RefreshList();
    }

    /// <summary>
    /// Returns from the log to the panel recorded in m_lastState, which OnLeaveMessageList set when
    /// the log opened.
    /// </summary>
    private void BtnLogBack()
    {
        if (m_lastState == StateAB.Detail)
        {
            m_objLogABMgr.SetActive(false);
            m_objDetailABMgr.SetActive(true);
            m_lastState = StateAB.Log;
            m_currState = StateAB.Detail;
        }
        else if (m_lastState == StateAB.Reward)
        {
            m_objLogABMgr.SetActive(false);
            m_objRewardABMgr.SetActive(true);
            m_lastState = StateAB.Log;
            m_currState = StateAB.Reward;
        }
        else
        {
            Debug.Log("LastState....Error!!!");
        }
    }

    /// <summary>
    /// Confirms an item-based attack on the selected boss and closes the attack tips. If the boss
    /// is missing, the tips stay open.
    /// </summary>
    private void BtnOk()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            m_assistBossDetail.OnAttackItem(m_currPlayerId, m_currBossLv, assistBossInfo);
            m_tipsAttackMgr.SetActive(false);
        }
        else
        {
            Debug.Log("Attack..AssistBossInfo...Error");
        }
    }

    private void BtnCancel()
    {
        m_tipsAttackMgr.SetActive(false);
    }

    /// <summary>
    /// Opens the store's item page and closes the attack tips.
    /// </summary>
    private void BtnBuy()
    {
        Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, null);
        m_tipsAttackMgr.SetActive(false);
    }

    private void BtnCancelCharge()
    {
        m_tipsChargeMgr.SetActive(false);
    }

    /// <summary>
    /// Spends SP on a charge, but only with at least 3 SP. Below that the window stays open and
    /// nothing is sent.
    /// </summary>
    private void BtnOkPoint()
    {
        if (PlayerInfoManager.ins.LocalPlayer.profile.CurSP < 3)
        {
            return;
        }

        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            m_assistBossDetail.OnCharge(m_currPlayerId, m_currBossLv, assistBossInfo);
        }

        m_tipsChargeMgr.SetActive(false);
    }

    /// <summary>
    /// Sends the same OnCharge call as BtnOkPoint, without the SP check. This button appears only
    /// when InitChargeTips found enough friend points.
    /// </summary>
    private void BtnBuyPoint()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            m_assistBossDetail.OnCharge(m_currPlayerId, m_currBossLv, assistBossInfo);
        }

        m_tipsChargeMgr.SetActive(false);
    }

    /// <summary>
    /// Charges the selected boss with an item, then closes both tip windows.
    /// </summary>
    private void BtnOkItem()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            m_assistBossDetail.OnChargeItem(m_currPlayerId, m_currBossLv, assistBossInfo);
            m_tipsAttackMgr.SetActive(false);
        }
        else
        {
            Debug.Log("Attack..AssistBossInfo...Error");
        }

        m_tipsChargeMgr.SetActive(false);
    }

    private void BtnBuyItem()
    {
        Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, null);
        m_tipsChargeMgr.SetActive(false);
    }

    /// <summary>
    /// Claims the reward for the selected boss. A selection with id or level 0 is ignored, and a
    /// second claim on the same visit only shows the already-claimed notice.
    /// </summary>
    private void BtnGetOneReward()
    {
        if (m_currPlayerId == 0 || m_currBossLv == 0)
        {
            return;
        }

        if (m_isGetRewarded)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ASSISTB_GetRewardSuccessed"), string.Empty,
                UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return;
        }

        SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
        jsonObject.Add("nID", m_currPlayerId);
        jsonObject.Add("nLv", m_currBossLv);
        MonoSingleton<WWWConnect>.ins.Request("area.socbossHandler.getAttackReward",
            jsonObject, E_SignalType.OnRewardAB, OnRewardAB);

        Debug.Log("ClickOneReward");
    }

    /// <summary>
    /// Only logs; no request is made.
    /// </summary>
    private void BtnGetReward()
    {
        Debug.Log("ClickReward");
    }

    /// <summary>
    /// After a successful claim, copies the server's new state into every list entry that matches
    /// the reward's boss id and level, then marks the claim as done.
    /// </summary>
    private void OnRewardAB(SimpleJson.JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }

        m_rewardResultInfo = SerializerExtension.FromJSonString<RewardResultInfo>(data.ToString());
        for (int i = 0; i < m_assistBossData.m_assistBossInfoList.bossInfo.Length; i++)
        {
            if (m_assistBossData.m_assistBossInfoList.bossInfo[i] != null &&
                m_assistBossData.m_assistBossInfoList.bossInfo[i].nPlayerID == m_rewardResultInfo.bossFrom &&
                m_assistBossData.m_assistBossInfoList.bossInfo[i].nLv == m_rewardResultInfo.bossLv)
            {
                m_assistBossData.m_assistBossInfoList.bossInfo[i].nState = m_rewardResultInfo.state;
            }
        }

        m_isGetRewarded = true;
        m_rewardBossInfo.transform.FindChild("lbl_isReward").GetComponent<UILabel>().text =
            Localization.instance.Get("ASSISTB_Rewarded");
        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ASSISTB_GetRewardSuccess"), string.Empty,
            UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
        // Another player's boss is removed from the shared list locally. The player's own boss is
        // refetched from the server, because its entry stays in the list.
        if (m_rewardResultInfo.bossFrom != PlayerInfoManager.ins.LocalPlayer.id)
        {
            PlayerInfoManager.ins.AssistBossData.DeleteOneBossInfo(
                PlayerInfoManager.ins.AssistBossData.m_assistBossInfoList.bossInfo, m_rewardResultInfo.bossFrom,
                m_rewardResultInfo.bossLv);
        }
        else
        {
            ReqBossRewardAgain();
        }

        // Refills the reward panel from the updated data. If the entry was removed, InitRewardAB
        // finds nothing and leaves the panel as it is.
        InitRewardAB();
    }

    /// <summary>
    /// Leaves the reward panel, clears the claim flag so the next boss can be claimed, and rebuilds
    /// the list from the updated data.
    /// </summary>
    private void BtnRewardBack()
    {
        m_objRewardABMgr.SetActive(false);
        m_objListABMgr.SetActive(true);
        m_lastState = StateAB.Reward;
        m_currState = StateAB.List;
        m_isGetRewarded = false;
        RefreshList();
    }

    /// <summary>
    /// Returns the configured name key for a boss id, or a single space when no configuration
    /// matches. The caller passes the result to Localization.
    /// </summary>
    private string AssistBossName(int bossId_)
    {
        AssistBossConfigure assistBossConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossConfigure,
            (AssistBossConfigure x) => x.id == bossId_);
        if (assistBossConfigure != null)
        {
            return assistBossConfigure.name;
        }

        return " ";
    }

    /// <summary>
    /// True only when the selected entry exists and has nState 2. BossReward applies the same test.
    /// </summary>
    private bool IsDeadBoss()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null && assistBossInfo.nState == 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when the selected entry exists and has nState 3.
    /// </summary>
    private bool BossReLiveing()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null && assistBossInfo.nState == 3)
        {
            return true;
        }

        return false;
    }

    private bool BossReward()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null && assistBossInfo.nState == 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// States 0 and 1 both allow opening the detail panel for an attack.
    /// </summary>
    private bool BossAttack()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null && (assistBossInfo.nState == 0 || assistBossInfo.nState == 1))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the selected boss's id, or 0 when no entry matches.
    /// </summary>
    private int GetBossId()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            return assistBossInfo.nBossID;
        }

        return 0;
    }

    /// <summary>
    /// Returns the selected boss's level, or 0 when no entry matches.
    /// </summary>
    private int GetBossLv()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            return assistBossInfo.nLv;
        }

        return 0;
    }

    /// <summary>
    /// Daily recall limit: the base value, plus the bonus from the VIP entry at index vipLv minus
    /// 1. Example: base 2 with vipLv 3 adds vipConfigures[2].SbossForceRebornplus; vipLv 0 returns
    /// the base alone.
    /// </summary>
    private int GetRecallTimeMax()
    {
        if (PlayerInfoManager.ins.LocalPlayer.profile.vipLv > 0)
        {
            return StaticConfigure.ins.playerAttr.sBossDailyForceReborn
                   + StaticConfigure.ins.vipConfigures[PlayerInfoManager.ins.LocalPlayer.profile.vipLv - 1]
                       .SbossForceRebornplus;
        }

        return StaticConfigure.ins.playerAttr.sBossDailyForceReborn;
    }

    /// <summary>
    /// Maps a boss id to the element sprite for its configured nature. Any index_ outside 0 to 4,
    /// an id with no configuration, or any other nature yields a single space.
    /// </summary>
    private string GetBossElement(int index_, int bossId_)
    {
        AssistBossConfigure assistBossConfigure = null;
        if (index_ == 0)
        {
            assistBossConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossConfigure,
                (AssistBossConfigure x) => x.id == bossId_);
        }
        else if (index_ == 1)
        {
            assistBossConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossConfigure,
                (AssistBossConfigure x) => x.id == bossId_);
        }
        else if (index_ == 2)
        {
            assistBossConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossConfigure,
                (AssistBossConfigure x) => x.id == bossId_);
        }
        else if (index_ == 3)
        {
            assistBossConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossConfigure,
                (AssistBossConfigure x) => x.id == bossId_);
        }
        else if (index_ == 4)
        {
            assistBossConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossConfigure,
                (AssistBossConfigure x) => x.id == bossId_);
        }

        if (assistBossConfigure != null)
        {
            if (assistBossConfigure.Nature == E_MaidNature.Liquid)
            {
                return "img_element_liquid";
            }

            if (assistBossConfigure.Nature == E_MaidNature.Solid)
            {
                return "img_element_solid";
            }

            if (assistBossConfigure.Nature == E_MaidNature.Gas)
            {
                return "img_element_Vapour";
            }

            return " ";
        }

        return " ";
    }

    /// <summary>
    /// Returns the configured picture for a boss id, or a single space when no configuration
    /// matches.
    /// </summary>
    private string GetBossPicture(int bossId_)
    {
        AssistBossConfigure assistBossConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossConfigure,
            (AssistBossConfigure x) => x.id == bossId_);
        if (assistBossConfigure != null)
        {
            return assistBossConfigure.picture;
        }

        return " ";
    }

    /// <summary>
    /// Finds the reward entry whose id equals the boss level. When none matches and the level
    /// exceeds the array length, the last entry is used. Example: 10 entries and level 12 uses
    /// entry 9; level 5 with no matching id returns a single space.
    /// </summary>
    private string KillRewardName()
    {
        AssistBossReward assistBossReward = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossRewardConfigure,
            (AssistBossReward x) => x.id == m_currBossLv);
        if (assistBossReward == null && m_currBossLv > StaticConfigure.ins.assistBossRewardConfigure.Length)
        {
            assistBossReward = StaticConfigure.ins.assistBossRewardConfigure[
                StaticConfigure.ins.assistBossRewardConfigure.Length - 1];
        }

        if (assistBossReward != null)
        {
            // Types 1 and 2 resolve names through the item and maid configurations. Types 3 to 6
            // return fixed localization keys, and any other type falls through to a single space.
            switch (assistBossReward.kRewardType)
            {
                case 1:
                {
                    ItemConfigure itemConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.items,
                        (ItemConfigure x) => x.ItemId == assistBossReward.kRewardId);
                    if (itemConfigure != null)
                    {
                        return itemConfigure.ItemName;
                    }

                    break;
                }
                case 2:
                {
                    MaidConfigure maidConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.maids,
                        (MaidConfigure x) => x.id == assistBossReward.kRewardId);
                    if (maidConfigure != null)
                    {
                        return maidConfigure.name;
                    }

                    break;
                }
                case 3:
                    return "EXPLORE_Coin";
                case 4:
                    return "EXPLORE_Gold";
                case 5:
                    return "GACHA_Friend";
                case 6:
                    return "BAG_GachaTicket";
            }
        }

        return " ";
    }

    /// <summary>
    /// Same entry lookup and fallback as KillRewardName, but returns an icon name: the item icon,
    /// the maid's pic1, or a fixed currency icon for types 3 to 6.
    /// </summary>
    private string KillRewardIcon()
    {
        AssistBossReward assistBossReward = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossRewardConfigure,
            (AssistBossReward x) => x.id == m_currBossLv);
        if (assistBossReward == null && m_currBossLv > StaticConfigure.ins.assistBossRewardConfigure.Length)
        {
            assistBossReward = StaticConfigure.ins.assistBossRewardConfigure[
                StaticConfigure.ins.assistBossRewardConfigure.Length - 1];
        }

        if (assistBossReward != null)
        {
            switch (assistBossReward.kRewardType)
            {
                case 1:
                {
                    ItemConfigure itemConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.items,
                        (ItemConfigure x) => x.ItemId == assistBossReward.kRewardId);
                    if (itemConfigure != null)
                    {
                        return itemConfigure.ItemIcon;
                    }

                    break;
                }
                case 2:
                {
                    MaidConfigure maidConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.maids,
                        (MaidConfigure x) => x.id == assistBossReward.kRewardId);
                    if (maidConfigure != null)
                    {
                        return maidConfigure.pic1;
                    }

                    break;
                }
                case 3:
                    return "player_carriageCoin";
                case 4:
                    return "player_goldCoin";
                case 5:
                    return "player_friendPoint";
                case 6:
                    return "player_gachaTicket";
            }
        }

        return " ";
    }

    /// <summary>
    /// Kill reward count from the same entry lookup, or -1 when no entry is found.
    /// </summary>
    private int KillRewardNum()
    {
        AssistBossReward assistBossReward = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossRewardConfigure,
            (AssistBossReward x) => x.id == m_currBossLv);
        if (assistBossReward == null && m_currBossLv > StaticConfigure.ins.assistBossRewardConfigure.Length)
        {
            assistBossReward = StaticConfigure.ins.assistBossRewardConfigure[
                StaticConfigure.ins.assistBossRewardConfigure.Length - 1];
        }

        if (assistBossReward != null)
        {
            return assistBossReward.kRewardNum;
        }

        return -1;
    }

    /// <summary>
    /// Reads kReward from the entry at index m_currBossLv minus 1, so level 3 reads index 2. A
    /// level past the array length returns -1, which InitDetailAB shows as "no further reward".
    /// </summary>
    private int KillRewardNextLv()
    {
        if (m_currBossLv - 1 < StaticConfigure.ins.assistBossRewardConfigure.Length)
        {
            return StaticConfigure.ins.assistBossRewardConfigure[m_currBossLv - 1].kReward;
        }

        return -1;
    }

    /// <summary>
    /// The participation counterpart of KillRewardNextLv, reading pReward at the same index.
    /// </summary>
    private int InRewardNextLv()
    {
        if (m_currBossLv - 1 < StaticConfigure.ins.assistBossRewardConfigure.Length)
        {
            return StaticConfigure.ins.assistBossRewardConfigure[m_currBossLv - 1].pReward;
        }

        return -1;
    }

    /// <summary>
    /// Like KillRewardName, but keyed on the participation reward's pRewardType and pRewardId.
    /// </summary>
    private string InRewardName()
    {
        AssistBossReward assistBossReward = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossRewardConfigure,
            (AssistBossReward x) => x.id == m_currBossLv);
        if (assistBossReward == null && m_currBossLv > StaticConfigure.ins.assistBossRewardConfigure.Length)
        {
            assistBossReward = StaticConfigure.ins.assistBossRewardConfigure[
                StaticConfigure.ins.assistBossRewardConfigure.Length - 1];
        }

        if (assistBossReward != null)
        {
            switch (assistBossReward.pRewardType)
            {
                case 1:
                {
                    ItemConfigure itemConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.items,
                        (ItemConfigure x) => x.ItemId == assistBossReward.pRewardId);
                    if (itemConfigure != null)
                    {
                        return itemConfigure.ItemName;
                    }

                    break;
                }
                case 2:
                {
                    MaidConfigure maidConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.maids,
                        (MaidConfigure x) => x.id == assistBossReward.pRewardId);
                    if (maidConfigure != null)
                    {
                        return maidConfigure.name;
                    }

                    break;
                }
                case 3:
                    return "EXPLORE_Coin";
                case 4:
                    return "EXPLORE_Gold";
                case 5:
                    return "GACHA_Friend";
                case 6:
                    return "BAG_GachaTicket";
            }
        }

        return " ";
    }

    /// <summary>
    /// Like KillRewardIcon, but keyed on the participation reward fields.
    /// </summary>
    private string InRewardIcon()
    {
        AssistBossReward assistBossReward = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossRewardConfigure,
            (AssistBossReward x) => x.id == m_currBossLv);
        if (assistBossReward == null && m_currBossLv > StaticConfigure.ins.assistBossRewardConfigure.Length)
        {
            assistBossReward = StaticConfigure.ins.assistBossRewardConfigure[
                StaticConfigure.ins.assistBossRewardConfigure.Length - 1];
        }

        if (assistBossReward != null)
        {
            switch (assistBossReward.pRewardType)
            {
                case 1:
                {
                    ItemConfigure itemConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.items,
                        (ItemConfigure x) => x.ItemId == assistBossReward.pRewardId);
                    if (itemConfigure != null)
                    {
                        return itemConfigure.ItemIcon;
                    }

                    break;
                }
                case 2:
                {
                    MaidConfigure maidConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.maids,
                        (MaidConfigure x) => x.id == assistBossReward.pRewardId);
                    if (maidConfigure != null)
                    {
                        return maidConfigure.pic1;
                    }

                    break;
                }
                case 3:
                    return "player_carriageCoin";
                case 4:
                    return "player_goldCoin";
                case 5:
                    return "player_friendPoint";
                case 6:
                    return "player_gachaTicket";
            }
        }

        return " ";
    }

    /// <summary>
    /// Participation reward count, or -1 when no entry is found.
    /// </summary>
    private int InRewardNum()
    {
        AssistBossReward assistBossReward = StaticConfigureExtension.Find(StaticConfigure.ins.assistBossRewardConfigure,
            (AssistBossReward x) => x.id == m_currBossLv);
        if (assistBossReward == null && m_currBossLv > StaticConfigure.ins.assistBossRewardConfigure.Length)
        {
            assistBossReward = StaticConfigure.ins.assistBossRewardConfigure[
                StaticConfigure.ins.assistBossRewardConfigure.Length - 1];
        }

        if (assistBossReward != null)
        {
            return assistBossReward.pRewardNum;
        }

        return -1;
    }

    /// <summary>
    /// Whole seconds until the selected boss's rebirth time, clamped at 0. Example: 90.7 seconds
    /// left gives 90, and a time in the past gives 0. The result is -1 when there is no selected
    /// entry.
    /// </summary>
    private int GetSurplusTime()
    {
        AssistBossInfo assistBossInfo = GetAssistBossInfo();
        if (assistBossInfo != null)
        {
            DateTime dateTime = ServerTime.CPPTime2DateTime(assistBossInfo.nRebirthTime);
            TimeSpan ts = dateTime - ServerTime.Now;
            int num = (int) ts.TotalSeconds;
            Debug.Log("TotalSurplusSecond: " + num);
            if (num > 0)
            {
                return num;
            }

            return 0;
        }

        return -1;
    }

    /// <summary>
    /// Checks whether friend points cover the SP missing up to 3. Example: 1 SP with fP2SP 10 needs
    /// (3 − 1) × 10 = 20 FP, so 20 or more returns true.
    /// </summary>
    private bool IsUsePoint(int surplusPoint_)
    {
        if ((3 - surplusPoint_) * StaticConfigure.ins.playerAttr.fP2SP <=
            PlayerInfoManager.ins.LocalPlayer.profile.FP)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Linear search that returns the first non-null entry matching the current player id and
    /// level, or null. It works on whatever array the last server reply left.
    /// </summary>
    private AssistBossInfo GetAssistBossInfo()
    {
        for (int i = 0; i < m_assistBossData.m_assistBossInfoList.bossInfo.Length; i++)
        {
            if (m_assistBossData.m_assistBossInfoList.bossInfo[i] != null &&
                m_assistBossData.m_assistBossInfoList.bossInfo[i].nPlayerID == m_currPlayerId &&
                m_assistBossData.m_assistBossInfoList.bossInfo[i].nLv == m_currBossLv)
            {
                return m_assistBossData.m_assistBossInfoList.bossInfo[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as the parameterless overload, but with an explicit player id and level instead
    /// of the current selection.
    /// </summary>
    private AssistBossInfo GetAssistBossInfo(int plyaerId_, int bossLv_)
    {
        for (int i = 0; i < m_assistBossData.m_assistBossInfoList.bossInfo.Length; i++)
        {
            if (m_assistBossData.m_assistBossInfoList.bossInfo[i] != null &&
                m_assistBossData.m_assistBossInfoList.bossInfo[i].nPlayerID == plyaerId_ &&
                m_assistBossData.m_assistBossInfoList.bossInfo[i].nLv == bossLv_)
            {
                return m_assistBossData.m_assistBossInfoList.bossInfo[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Calls MsgReliveBossTime on the shared data, runs the close callback once and clears it, then
    /// unloads the menu.
    /// </summary>
    private void OnExit()
    {
        m_assistBossData.MsgReliveBossTime();
        if (m_onClose != null)
        {
            m_onClose();
            m_onClose = null;
        }

        Unload();
    }

    private void OnResumed()
    {
    }
}
