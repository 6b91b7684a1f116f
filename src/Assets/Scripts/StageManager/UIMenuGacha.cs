/*
 * Runs a gacha screen with four hunter panels and a store shortcut. Selecting a panel loads its
 * prices from StaticConfigure and rebuilds the banner list. The button handlers check bag room and
 * currency before sending a gacha request, and the server reply updates the counters and shows the
 * maids that were obtained. Most actions set one dirty flag, Torefesh, which Update consumes to
 * redraw the texts, colors and button visibility for the current panel. Initialize must run first,
 * since it resets the panel, the flags and MaidMax and reads the weekday that panel 2 depends on.
 */
using System.Collections.Generic;
using System;
using SimpleJson;
using System.Linq;
using UnityEngine;
using MobageUnity;
using Random = UnityEngine.Random;

public class UIMenuGacha : MenuRootController
{
    /// <summary>
    /// Callback passed to Initialize; OnExit invokes it at most once and then clears it.
    /// </summary>
    public System.Action m_onClose;

    // Main buttons
    public GameObject BPickButton;
    /// <summary>
    /// Update shows a subset of the four pick buttons per panel. The lone BPickButton serves the
    /// free or single-price pull on panels 1 to 3. Left and Right carry the single and multi pulls
    /// on panels 0 and 1. Middle is shown only with an unavailable or already-used text.
    /// </summary>
    public GameObject BPickButtonLeft;
    public GameObject BPickButtonMiddle;
    public GameObject BPickButtonRight;
    public GameObject LeftArray;
    public GameObject TopRightArray;

    // Title text
    public UITexture PlayerPic;
    public UILabel Gacha_Des;

    // Player text & SP Text
    public UILabel PlayerName;
    /// <summary>
    /// Single and multi pull caption pairs. Update fills them with price text and tints each
    /// description red when that pull cannot be paid for, white otherwise.
    /// </summary>
    public UILabel SinDelegateTitle;
    public UILabel SinDelegateDes;
    public UILabel TenDelegateTitle;
    public UILabel TenDelegateDes;
    public UILabel PlayerTalkName;
    public UILabel PlayerTalkDes;

    public GameObject BubbleObj;

    /// <summary>
    /// Currency counters, rewritten from the player profile at the end of Update, in GetGachaInfo
    /// and in RefreshBuy.
    /// </summary>
    public UILabel GoldPointCount;
    public UILabel FriendPointCount;
    public UILabel TicketPointCount;

    /// <summary>
    /// These are default costs that SelectPage0 to SelectPage3 overwrite from
    /// StaticConfigure.ins.hunters. NeedGoldPoint is shared by panels 0, 2 and 3, so it holds the
    /// price loaded by whichever of those pages was selected last.
    /// </summary>
    public int NeedGoldPoint = 150;
    public int NeedFriendPoint = 200;
    public int NeedTicketPoint = 1;
    /// <summary>
    /// Bag capacity, replaced by the profile's MaxMaidCount in Initialize and RefreshBuy, so 50
    /// only applies before Initialize runs.
    /// </summary>
    private int MaidMax = 50;

    public bool LobbyIn = true;

    public int SelectID;

    /// <summary>
    /// Starts at -1 so that the first assignment of 0 in Initialize differs from the stored value
    /// and triggers the banner rebuild in the setter.
    /// </summary>
    private int m_currentSelectPanel = -1;
    /// <summary>
    /// Dirty flag: when true, the next Update redraws the panel and clears it. Handlers set it
    /// instead of redrawing directly.
    /// </summary>
    private bool Torefesh;
    /// <summary>
    /// Panel index, which GetGachaUIConfigure also uses as the hunterID filter for banners. Setting
    /// the same value returns early, so banners are rebuilt only when the panel actually changes.
    /// </summary>
    private int CurrentSelectPannel
    {
        get { return m_currentSelectPanel; }
        set
        {
            if (m_currentSelectPanel == value)
            {
                return;
            }
            m_currentSelectPanel = value;

            List<GachaUIConfigure> gachaList = GetGachaUIConfigure(m_currentSelectPanel);

            // With no active banner the list is cleared with null and the bubble is shown instead.
            // Otherwise each configuration becomes one node keyed by its id, in the order
            // GetGachaUIConfigure sorted them.
            if (gachaList.Count > 0)
            {
                BubbleObj.SetActive(false);
                List<GachaBannerNode> nodes = new List<GachaBannerNode>();
                foreach (GachaUIConfigure conf in gachaList)
                {
                    nodes.Add(new GachaBannerNode() { m_id = conf.id, m_conf = conf });
                }
                m_bannerList.SetNodes(nodes.ToArray());
            }
            else
            {
                BubbleObj.SetActive(true);
                m_bannerList.SetNodes(null);
            }
        }
    }

    public Transform m_dynUIRoot;
    public UIGachaBannerList m_bannerList;

    public GameObject m_initHighlight;
    /// <summary>
    /// Resets state for a fresh opening. Assigning panel 0 before SelectPage0 matters: SelectPage0
    /// then finds panel 0 already set and only loads the prices, while Update still draws because
    /// Torefesh is set here.
    /// </summary>
    public void Initialize(System.Action onClose)
    {
        m_onClose = onClose;
        CurrentSelectPannel = 0;
        SelectID = 0;
        m_delegateTimesFP = 1;
        Torefesh = true;
        m_bFreeDelegated = false;
        m_bDelegatedCD = false;
        // Capacity is read once here; while the menu is open only RefreshBuy re-reads it.
        MaidMax = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxMaidCount;
        // The weekday is captured once as DayOfWeek's integer (0 for Sunday). Panel 2's day check
        // therefore keeps the day of the last Initialize even if the date changes while the menu
        // is open.
        Days = (int)ServerTime.Now.DayOfWeek;
        BPickButtonMiddle.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_CantGacha");
        // All pick buttons start hidden, and Update enables the right ones on its first pass.
        BPickButtonMiddle.SetActive(false);
        BPickButtonLeft.SetActive(false);
        BPickButtonRight.SetActive(false);
        BPickButton.SetActive(false);
        LobbyIn = true;
        SelectPage0();
        // Re-enabled after SelectPage0, whose CloseInitHighlight call hid it. The next page
        // selection hides it again.
        m_initHighlight.SetActive(true);
    }

    /// <summary>
    /// Response handler for the gacha request. When StandardErrorHandler returns true it ends here
    /// without touching the UI. Otherwise the reply is parsed again as RespPlayerChange, the
    /// counters are refreshed from the profile, and any added maids are collected by config id for
    /// the result menus.
    /// </summary>
    private void GetGachaInfo(JsonObject data)
    {

        if (data.StandardErrorHandler())
        {
            return;
        }
        var respPlayer = data.ToString().FromJSonString<RespPlayerChange>();

        GoldPointCount.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold + Localization.instance.Get("LOBBY_GoldUnit");
        FriendPointCount.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP.ToString();
        TicketPointCount.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket.ToString();
        // When maids_add is null no result menu opens, but the redraw flag at the end is still
        // set.
        RespMaidChange[] a_maidsChanged = respPlayer.maids_add;
        if (a_maidsChanged != null)
        {
            int[] maidsAdd = new int[a_maidsChanged.Length];
            bool find5StarMaid = false;
            for (int i = 0; i < a_maidsChanged.Length; ++i)
            {
                maidsAdd[i] = (a_maidsChanged[i].configid);

                // Each id is looked up in StaticConfigure; an id without a configuration is still
                // shown but cannot pass the rarity check. Example: added maids with rarities 3, 5
                // and 4 set find5StarMaid, so the mission hook fires once per response, not once
                // per 5-star maid.
                MaidConfigure maidCfg = StaticConfigure.ins.maids.Find(x => x.id == maidsAdd[i]);
                if (null != maidCfg)
                {
                    if (5 == maidCfg.rarity)
                    {
                        find5StarMaid = true;
                    }
                }
            }

            if (find5StarMaid)
            {
                ExecuteKnockKnockMission.Get5StarMaid();
            }

            // Both menus receive the same id array, in response order.
            Singleton<MenuGetMaid>.ins.Show(maidsAdd);
            Singleton<MenuGachaAnim>.ins.Show(maidsAdd);
        }
        // Forces Update to redraw, since the counters and the free-use flags read from the profile
        // may have changed.
        Torefesh = true;
    }

    /// <summary>
    /// Sends the pull request only when the connection state is not Local; otherwise the call does
    /// nothing and GetGachaInfo never runs. The second argument goes out as the "type" field, and
    /// the handlers pass the pull count there (1, 10 or m_delegateTimesFP).
    /// </summary>
    private void RequestGachaInfo(int HunterID, int CType)
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {

            JsonObject reqData = new JsonObject();
            reqData.Add("hunterid", HunterID);
            reqData.Add("type", CType);
            MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.gacha", reqData, E_SignalType.OnPlayerChange, GetGachaInfo);
        }
    }

    /////////////////////////////////   Main Panel button Controls   /////////////////////////////////
    private void PickButton()
    {
        // Handler for the lone centered button. Before any panel logic, the bag check compares the
        // length of the maids array with MaidMax. Panels 0 and 4 send nothing, but Torefesh is
        // still set.
        Debug.Log("PickButton!!!");
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Length >= MaidMax)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("GACHA_BagIsFull"),
                null,
                ExpaMaidTips);
            return;
        }

        // Panels 1 and 3 send the same hunter and count arguments.
        switch (CurrentSelectPannel)
        {
            case 0:
                break;
            case 1:
                RequestGachaInfo(5, 1);
                break;
            case 2:
                {
                    // Panel 2 checks bag room a second time, against maidList, and pays with gold
                    // only.
                    if (Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count >= MaidMax)
                    {
                        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("GACHA_BagIsFull"),
                            null,
                            ExpaMaidTips);
                        return;
                    }

                    // Gold must cover NeedGoldPoint as SelectPage2 last loaded it from hunters[3].
                    if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold >= NeedGoldPoint)
                    {
                        RequestGachaInfo(4, 1);
                    }
                    else
                    {
                        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_902"), String.Empty);
                    }
                }
                break;
            case 3:
                RequestGachaInfo(5, 1);
                break;
            case 4:
                break;
        }
        Torefesh = true;
    }

    /// <summary>
    /// Single-pull handler. Panel 0 spends a ticket first and falls back to gold; IsEnoughGold(1)
    /// has already ensured one of the two covers the cost, so one request is sent. Example: with 0
    /// tickets, 300 gold and a gold price of 150, the ticket test fails and RequestGachaInfo(2, 1)
    /// is sent.
    /// </summary>
    private void PickButtonLeft()
    {
        // The bag check counts the maids array before any panel-specific cost check.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Length >= MaidMax)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("GACHA_BagIsFull"),
                null,
                ExpaMaidTips);
            return;
        }

        switch (CurrentSelectPannel)
        {
            case 0:
                // When neither currency covers one pull, the message box offers the gold exchange
                // page through PayTips.
                if (IsEnoughGold(1))
                {
                    if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket >= NeedTicketPoint)
                    {
                        RequestGachaInfo(1,1);
                    }
                    else if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold >= NeedGoldPoint)
                    {
                        RequestGachaInfo(2, 1);
                    }
                }
                else
                {
                    // Pay
                    Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("GACHA_PayTips"),
                        null,
                        PayTips);
                }
                break;
            case 1:
                {
                    // On panel 1 one pull costs NeedFriendPoint friend points, loaded by
                    // SelectPage1.
                    if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP >= NeedFriendPoint*1)
                    {
                        RequestGachaInfo(3, 1);
                    }
                    else
                    {
                        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_900"), String.Empty);
                    }
                }
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
        }
        Torefesh = true;
    }

    /// <summary>
    /// Multi-pull handler. Unlike the other two handlers, it does no shared bag check before the
    /// switch; each panel checks room itself against the number of maids it would add.
    /// </summary>
    private void PickButtonRight()
    {
        switch (CurrentSelectPannel)
        {
            case 0:
                {
                    // Panel 0 needs eleven free slots. With MaidMax 50, a maidList count of 40 is
                    // rejected (40 > 39) while 39 passes. It also rejects when the maids array is
                    // already full.
                    if (Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count > MaidMax - 11 ||
                        Singleton<PlayerInfoManager>.ins.LocalPlayer.maids.Length >= MaidMax)
                    {
                        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("GACHA_BagIsFull"),
                            null,
                            ExpaMaidTips);
                        return;
                    }

                    // Ten tickets are preferred over ten gold prices, and the request sends 10 as
                    // the count either way.
                    if (IsEnoughGold(10))
                    {
                        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket >= NeedTicketPoint*10)
                        {
                            RequestGachaInfo(1, 10);
                        }
                        else if(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold >= NeedGoldPoint*10)
                        {
                            RequestGachaInfo(2, 10);
                        }
                    }
                    else
                    {
                        // Pay
                        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("GACHA_PayTips"),
                            null,
                            PayTips);
                    }
                }
                break;
            case 1:
                {
                    // m_delegateTimesFP comes from the last Update of panel 1, which sized it to
                    // the affordable pulls and the remaining room. Both checks here use that
                    // count. Example: FP 750 and a price of 200 give 3 pulls costing 600, which
                    // passes.
                    if (Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count > MaidMax - m_delegateTimesFP)
                    {
                        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("GACHA_BagIsFull"),
                            null,
                            ExpaMaidTips);
                        return;
                    }

                    if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP >= NeedFriendPoint*m_delegateTimesFP)
                    {
                        RequestGachaInfo(3, m_delegateTimesFP);
                    }
                    else
                    {
                        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_900"), String.Empty);
                    }
                }
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
        }
        Torefesh = true;
    }

    /// <summary>
    /// Only marks the view dirty so Update redraws.
    /// </summary>
    private void OnSortChanged(string sort)
    {
        Torefesh = true;
    }

    /// <summary>
    /// Hides the first-open highlight on the first page selection; later calls find it inactive and
    /// do nothing.
    /// </summary>
    private void CloseInitHighlight()
    {
        if (m_initHighlight.activeSelf)
        {
            m_initHighlight.SetActive(false);
        }
    }

    /////////////////////////////////////   Switch Menu Option   /////////////////////////////////////
    private void SelectPage0()
    {
        // Prices are loaded before the panel switch so the redraw uses the new values, and they
        // are reloaded even when panel 0 is already selected. The ticket cost comes from
        // hunters[0] and the gold cost from hunters[1].
        CloseInitHighlight();
        NeedTicketPoint = StaticConfigure.ins.hunters[0].Price;
        NeedGoldPoint = StaticConfigure.ins.hunters[1].Price;

        if (CurrentSelectPannel != 0)
        {
            CurrentSelectPannel = 0;
            Torefesh = true;
        }
    }

    private void SelectPage1()
    {
        CloseInitHighlight();
        // The friend-point price comes from hunters[2].
        NeedFriendPoint=StaticConfigure.ins.hunters[2].Price;
        if (CurrentSelectPannel != 1)
        {
            CurrentSelectPannel = 1;
            Torefesh = true;
        }
    }

    private void SelectPage2()
    {
        CloseInitHighlight();
        // Loads hunters[3]'s price into the gold price shared with panels 0 and 3.
        NeedGoldPoint =StaticConfigure.ins.hunters[3].Price;
        if (CurrentSelectPannel != 2)
        {
            CurrentSelectPannel = 2;
            Torefesh = true;
        }
    }

    private void SelectPage3()
    {
        CloseInitHighlight();

        // Loads hunters[4]'s price into the shared gold price.
        NeedGoldPoint = StaticConfigure.ins.hunters[4].Price;
        if (CurrentSelectPannel != 3)
        {
            CurrentSelectPannel = 3;
            Torefesh = true;

        }
    }

    private void SelectPage4()
    {
        // Opens the store buy page and leaves the current panel and Torefesh unchanged.
        Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem);
    }

    /// <summary>
    /// Weekday from Initialize, which panel 2 compares against 1, 3, 5 and 0 (Monday, Wednesday,
    /// Friday, Sunday).
    /// </summary>
    private int Days;
    /// <summary>
    /// Bit 0 of lastMysteryGachaTime as last read by Update for panel 1 or 3.
    /// </summary>
    private bool m_bFreeDelegated;
    /// <summary>
    /// Bit 1 (value 2) of lastMysteryGachaTime as last read by Update for panel 2.
    /// </summary>
    private bool m_bDelegatedCD;
    /// <summary>
    /// Number of friend-point pulls the right button offers on panel 1. Update keeps it between 1
    /// and 10, Initialize resets it to 1, and PickButtonRight uses it.
    /// </summary>
    private int m_delegateTimesFP;
    /////////////////////////////////////   Main updating Function   /////////////////////////////////////
    void Update()
    {
        // Does nothing unless something marked the view dirty. The flag is cleared before drawing,
        // so this runs once per change rather than every frame.
        if (!Torefesh)
        {
            return;
        }

        Torefesh = false;
        switch (CurrentSelectPannel)
        {
            case 0:
                {
                    // Panel 0: one pull costs NeedGoldPoint gold or NeedTicketPoint tickets, and
                    // the multi pull costs ten times either.
                    UINPCIcon512.SetTexture(PlayerPic, "npc_hunter_d_1");
                    Gacha_Des.text = Localization.instance.Get("GACHA_HUNTER1_Title");
                    PlayerName.text = Localization.instance.Get("GACHA_HUNTER1_Name");
                    PlayerTalkName.text = Localization.instance.Get("GACHA_HUNTER1_Name");
                    PlayerTalkDes.text = Localization.instance.Get("GACHA_HUNTER1_Des1");

                    SinDelegateTitle.gameObject.SetActive(true);
                    SinDelegateTitle.text = Localization.instance.Get("GACHA_GachaOne");
                    SinDelegateDes.gameObject.SetActive(true);
                    SinDelegateDes.text = Localization.instance.Get("GACHA_GoldDes") + NeedGoldPoint + Localization.instance.Get("LOBBY_GoldUnit") + "/" + Localization.instance.Get("GACHA_TicketDes") + NeedTicketPoint;
                    TenDelegateTitle.gameObject.SetActive(true);
                    TenDelegateTitle.text = Localization.instance.Get("GACHA_GachaEleven");
                    TenDelegateDes.gameObject.SetActive(true);
                    TenDelegateDes.text = Localization.instance.Get("GACHA_GoldDes") + (NeedGoldPoint * 10) + Localization.instance.Get("LOBBY_GoldUnit") + "/" + Localization.instance.Get("GACHA_TicketDes") + (NeedTicketPoint * 10);

                    BPickButtonMiddle.SetActive(false);
                    // A description turns red when neither currency covers its pull. Example: 5
                    // tickets and 900 gold with prices 1 and 150 leave the single pull white but
                    // the multi pull red, since 5 < 10 and 900 < 1500.
                    if ((Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket < NeedTicketPoint) &&
                        (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold < NeedGoldPoint))
                    {
                        BPickButton.SetActive(false);
                        BPickButtonLeft.SetActive(false);
                        BPickButtonRight.SetActive(false);
                        SinDelegateDes.color = new Color(1, 0, 0, 1);
                        TenDelegateDes.color = new Color(1, 0, 0, 1);
                    }
                    else
                    {
                        BPickButton.SetActive(false);
                        BPickButtonMiddle.SetActive(false);
                        SinDelegateDes.color = new Color(1, 1, 1, 1);
                        if ((Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket < NeedTicketPoint*10) &&
                            (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold < NeedGoldPoint*10))
                        {
                            BPickButtonRight.SetActive(false);
                            TenDelegateDes.color = new Color(1, 0, 0, 1);
                        }
                        else
                        {
                            TenDelegateDes.color = new Color(1, 1, 1, 1);
                        }
                    }

                    // Left and Right are shown here whatever the branches above decided, so those
                    // branches only affect the colors; the handlers repeat the affordability
                    // checks.
                    BPickButtonLeft.SetActive(true);
                    BPickButtonLeft.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_GachaOne");
                    BPickButtonRight.SetActive(true);
                    BPickButtonRight.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_GachaEleven");
                }
                break;
            case 1:
                {
                    // Panel 1: friend-point pulls, plus one free pull tracked in bit 0 of
                    // lastMysteryGachaTime.
                    UINPCIcon512.SetTexture(PlayerPic, "npc_hunter_b_1");
                    Gacha_Des.text = Localization.instance.Get("GACHA_HUNTER2_Title");
                    PlayerName.text = Localization.instance.Get("GACHA_HUNTER2_Name");
                    PlayerTalkName.text = Localization.instance.Get("GACHA_HUNTER2_Name");
                    PlayerTalkDes.text = Localization.instance.Get("GACHA_HUNTER2_Des2");

                    SinDelegateTitle.gameObject.SetActive(true);
                    SinDelegateTitle.text = Localization.instance.Get("GACHA_GachaOne");
                    SinDelegateDes.gameObject.SetActive(true);
                    SinDelegateDes.text = Localization.instance.Get("GACHA_Friend") + NeedFriendPoint;
                    TenDelegateTitle.gameObject.SetActive(true);
                    TenDelegateTitle.text = Localization.instance.Get("GACHA_GachaTen");
                    TenDelegateDes.gameObject.SetActive(true);
                    TenDelegateDes.text = Localization.instance.Get("GACHA_Friend") + (NeedFriendPoint*10);

                    // check free &cd
                    BPickButtonMiddle.SetActive(false);
                    // Bit 0 set means the free pull is used. While it is clear only the free
                    // button shows, and the return skips the counter labels at the end of Update
                    // for this pass.
                    m_bFreeDelegated = (1 == (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lastMysteryGachaTime & 1));
                    if (!m_bFreeDelegated)
                    {
                        BPickButton.SetActive(true);
                        BPickButton.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_FreeDelegate");
                        BPickButtonLeft.SetActive(false);
                        BPickButtonMiddle.SetActive(false);
                        BPickButtonRight.SetActive(false);
                        return;
                    }
                    else
                    {
                        // With fewer friend points than one pull, Left stays visible with red
                        // captions and the multi button is hidden.
                        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP < NeedFriendPoint)
                        {
                            BPickButton.SetActive(false);
                            BPickButtonMiddle.SetActive(false);
                            BPickButtonLeft.SetActive(true);
                            BPickButtonLeft.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_GachaOne");
                            BPickButtonRight.SetActive(false);
                            SinDelegateDes.color = new Color(1, 0, 0, 1);
                            TenDelegateDes.color = new Color(1, 0, 0, 1);
                        }
                        else
                        {
                            BPickButton.SetActive(false);
                            BPickButtonMiddle.SetActive(false);
                            BPickButtonLeft.SetActive(true);
                            BPickButtonLeft.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_GachaOne");
                            BPickButtonRight.SetActive(true);
                            SinDelegateDes.color = new Color(1, 1, 1, 1);
                            // With less than ten pulls' worth of friend points, the offered count
                            // is the number of affordable pulls, capped by free bag room. Example:
                            // FP 750, price 200, MaidMax 50 and 48 maids give 3, then 2 because
                            // only 2 slots remain. The cap applies only while room is positive, so
                            // a full bag keeps the affordable count.
                            if ((Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP < (NeedFriendPoint*10)))
                            {
                                m_delegateTimesFP = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP/NeedFriendPoint;
                                if (m_delegateTimesFP < 1)
                                {
                                    m_delegateTimesFP = 1;
                                    BPickButtonRight.SetActive(false);
                                    SinDelegateDes.color = new Color(1, 0, 0, 1);
                                }
                                else if (m_delegateTimesFP > (MaidMax - Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count) && MaidMax > Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count)
                                {
                                    m_delegateTimesFP = MaidMax - Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count;
                                }
                                BPickButtonRight.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("GACHA_MoreTimes"), m_delegateTimesFP);
                                TenDelegateDes.color = new Color(1, 0, 0, 1);
                            }
                            else
                            {
                                // With at least ten pulls affordable, the count starts at 10 and
                                // is capped by the same room rule; with 45 of 50 maids it becomes
                                // 5.
                                m_delegateTimesFP = 10;
                                if (m_delegateTimesFP > (MaidMax - Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count) && MaidMax > Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count)
                                {
                                    m_delegateTimesFP = MaidMax - Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count;
                                }
                                BPickButtonRight.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("GACHA_MoreTimes"), m_delegateTimesFP);
                                TenDelegateDes.color = new Color(1, 1, 1, 1);
                            }
                        }
                    }
                }
                break;
            case 2:
                {
                    // Panel 2: a gold pull allowed only on Monday, Wednesday, Friday and Sunday,
                    // and only when more than 24*60 = 1440 minutes have passed since the time
                    // decoded from lastMysteryGachaTime.
                    UINPCIcon512.SetTexture(PlayerPic, "npc_hunter_a_1");
                    Gacha_Des.text = Localization.instance.Get("GACHA_HUNTER3_Title");
                    BPickButtonLeft.SetActive(false);
                    PlayerName.text = Localization.instance.Get("GACHA_HUNTER3_Name");
                    PlayerTalkName.text = Localization.instance.Get("GACHA_HUNTER3_Name");
                    // lastMysteryGachaTime is converted as a timestamp here, while its low bits
                    // are read as flags further down and on panels 1 and 3.
                    TimeSpan span = ServerTime.Now - ServerTime.CPPTime2DateTime(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lastMysteryGachaTime);
                    BPickButtonMiddle.SetActive(false);

                    if (Days == 1 || Days == 3 || Days == 5 || Days == 0)
                    {
                        // Example: a last time 23 hours ago gives 1380 minutes, which fails this
                        // check and falls to the unavailable layout.
                        if (span.TotalMinutes > 24 * 60)
                        {
                            PlayerTalkDes.text = Localization.instance.Get("GACHA_HUNTER3_Des4");
                            SinDelegateTitle.gameObject.SetActive(true);
                            SinDelegateTitle.text = Localization.instance.Get("GACHA_GachaGold");
                            SinDelegateDes.gameObject.SetActive(true);
                            SinDelegateDes.text = Localization.instance.Get("GACHA_GoldDes") + NeedGoldPoint + Localization.instance.Get("LOBBY_GoldUnit");
                            TenDelegateTitle.gameObject.SetActive(true);
                            TenDelegateTitle.text = Localization.instance.Get("GACHA_HUNTER3_Name") + Localization.instance.Get("GACHA_Gacha0Limit");
                            TenDelegateDes.gameObject.SetActive(true);
                            TenDelegateDes.text = Localization.instance.Get("GACHA_Monday") + "," + Localization.instance.Get("GACHA_Wednesday") + "," +
                            Localization.instance.Get("GACHA_Friday") + "," + Localization.instance.Get("GACHA_SunDay");
                            TenDelegateDes.color = new Color(1, 1, 1, 1);

                            int temp2 = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lastMysteryGachaTime;
                            // Bit 1 set means the pull is on cooldown, so the middle button shows
                            // the used text instead of the pay button.
                            if (2 == (temp2 & 2))
                            {
                                m_bDelegatedCD = true;
                            }
                            else
                            {
                                m_bDelegatedCD = false;
                            }

                            if (!m_bDelegatedCD)
                            {
                                // When not on cooldown the pay button shows in both cases and only
                                // the price color differs; PickButton checks gold again before
                                // requesting.
                                if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold < NeedGoldPoint)
                                {
                                    BPickButton.SetActive(true);
                                    BPickButton.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_GachaOne");
                                    BPickButtonRight.SetActive(false);
                                    BPickButtonMiddle.SetActive(false);
                                    SinDelegateDes.color = new Color(1, 0, 0, 1);
                                }
                                else
                                {
                                    BPickButtonRight.SetActive(false);
                                    BPickButtonMiddle.SetActive(false);
                                    BPickButton.SetActive(true);
                                    BPickButton.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_GachaOne");

                                    SinDelegateDes.color = new Color(1, 1, 1, 1);
                                }
                            }
                            else
                            {
                                BPickButton.SetActive(false);
                                BPickButtonRight.SetActive(false);
                                BPickButtonMiddle.SetActive(true);
                                BPickButtonMiddle.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_FreeDelegated");
                                if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold < NeedGoldPoint)
                                {
                                    SinDelegateDes.color = new Color(1, 0, 0, 1);
                                }
                                else
                                {
                                    SinDelegateDes.color = new Color(1, 1, 1, 1);
                                }
                            }
                        }
                        else
                        {
                            // On an allowed day but within 1440 minutes, the layout matches the
                            // wrong-day branch below.
                            PlayerTalkDes.text = Localization.instance.Get("GACHA_HUNTER3_Des3");
                            BPickButton.SetActive(false);
                            BPickButtonRight.SetActive(false);
                            BPickButtonMiddle.SetActive(true);
                            BPickButtonMiddle.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_CantGacha");
                            TenDelegateTitle.gameObject.SetActive(false);
                            SinDelegateTitle.gameObject.SetActive(true);
                            SinDelegateTitle.text = Localization.instance.Get("GACHA_HUNTER3_Name") + Localization.instance.Get("GACHA_Gacha0Limit");
                            SinDelegateDes.gameObject.SetActive(true);
                            SinDelegateDes.text = Localization.instance.Get("GACHA_Gacha1Limit");
                            SinDelegateDes.color = new Color(1, 0, 0, 1);
                            TenDelegateDes.gameObject.SetActive(true);
                            TenDelegateDes.text = Localization.instance.Get("GACHA_Monday") + "," + Localization.instance.Get("GACHA_Wednesday") + "," +
                            Localization.instance.Get("GACHA_Friday") + "," + Localization.instance.Get("GACHA_SunDay");
                            TenDelegateDes.color = new Color(1, 0, 0, 1);
                            BPickButtonRight.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_CantGacha");
                        }
                    }
                    else
                    {
                        // Wrong weekday: only the disabled middle button, the limit text and the
                        // allowed-day list are shown, with both descriptions in red.
                        PlayerTalkDes.text = Localization.instance.Get("GACHA_HUNTER3_Des3");
                        BPickButton.SetActive(false);
                        BPickButtonRight.SetActive(false);
                        BPickButtonMiddle.SetActive(true);
                        BPickButtonMiddle.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_CantGacha");
                        TenDelegateTitle.gameObject.SetActive(false);
                        SinDelegateTitle.gameObject.SetActive(true);
                        SinDelegateTitle.text = Localization.instance.Get("GACHA_HUNTER3_Name") + Localization.instance.Get("GACHA_Gacha0Limit");
                        SinDelegateDes.gameObject.SetActive(true);
                        SinDelegateDes.text = Localization.instance.Get("GACHA_Gacha1Limit");
                        SinDelegateDes.color = new Color(1, 0, 0, 1);
                        TenDelegateDes.gameObject.SetActive(true);
                        TenDelegateDes.text = Localization.instance.Get("GACHA_Monday") + "," + Localization.instance.Get("GACHA_Wednesday") + "," +
                            Localization.instance.Get("GACHA_Friday") + "," + Localization.instance.Get("GACHA_SunDay");
                        TenDelegateDes.color = new Color(1, 0, 0, 1);
                        BPickButtonRight.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_CantGacha");
                    }
                }
                break;
            case 3:
                {
                    
                    // Panel 3: a free-only pull. Bit 0 of lastMysteryGachaTime decides between the
                    // free button and the used notice, and the captions are the same in both
                    // branches.
                    UINPCIcon512.SetTexture(PlayerPic, "npc_hunter_c_1");
                    Gacha_Des.text = Localization.instance.Get("GACHA_HUNTER4_Title");
                    BPickButtonLeft.SetActive(false);
                    PlayerName.text = Localization.instance.Get("GACHA_HUNTER4_Name");
                    PlayerTalkName.text = Localization.instance.Get("GACHA_HUNTER4_Name");
                    int temp = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lastMysteryGachaTime;
                    if (1 == (temp & 1))
                    {
                        m_bFreeDelegated = true;
                    }
                    else
                    {
                        m_bFreeDelegated = false;
                    }
                    BPickButtonMiddle.SetActive(false);
                    if (!m_bFreeDelegated)
                    {
                        PlayerTalkDes.text = Localization.instance.Get("GACHA_HUNTER3_Des3");
                        BPickButton.SetActive(true);
                        BPickButton.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_FreeDelegate");
                        BPickButtonLeft.SetActive(false);
                        BPickButtonMiddle.SetActive(false);
                        BPickButtonRight.SetActive(false);
                        SinDelegateTitle.gameObject.SetActive(true);
                        SinDelegateTitle.text = Localization.instance.Get("GACHA_FreeDes1");
                        SinDelegateDes.gameObject.SetActive(false);
                        TenDelegateTitle.gameObject.SetActive(true);
                        TenDelegateTitle.text = Localization.instance.Get("GACHA_FreeDes2");
                        TenDelegateDes.gameObject.SetActive(false);
                    }
                    else
                    {
                        PlayerTalkDes.text = Localization.instance.Get("GACHA_HUNTER3_Des3");
                        BPickButton.SetActive(false);
                        BPickButtonLeft.SetActive(false);
                        BPickButtonMiddle.SetActive(true);
                        BPickButtonMiddle.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.instance.Get("GACHA_FreeDelegated");
                        BPickButtonRight.SetActive(false);
                        SinDelegateTitle.gameObject.SetActive(true);
                        SinDelegateTitle.text = Localization.instance.Get("GACHA_FreeDes1");
                        SinDelegateDes.gameObject.SetActive(false);
                        TenDelegateTitle.gameObject.SetActive(true);
                        TenDelegateTitle.text = Localization.instance.Get("GACHA_FreeDes2");
                        TenDelegateDes.gameObject.SetActive(false);
                    }
                }
                break;
            case 4:
                break;
        }

        // Counters refresh after every panel except when panel 1 returns early in its free state.
        GoldPointCount.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold.ToString() + Localization.instance.Get("LOBBY_GoldUnit");
        FriendPointCount.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP.ToString();
        TicketPointCount.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket.ToString();
    }


    /// <summary>
    /// Returns false when neither currency covers one pull, and for a count of exactly 10 also when
    /// neither covers ten; any other count is checked as one pull. Each currency must cover the
    /// cost alone, so 5 tickets plus 750 gold with prices 1 and 150 still fail the ten-pull check.
    /// </summary>
    private bool IsEnoughGold(int delegateTimes_)
    {
        if ((Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket < NeedTicketPoint) &&
            (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold < NeedGoldPoint))
        {
            return false;
        }

        if (delegateTimes_ == 10 &&
            (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket < NeedTicketPoint * 10) &&
            (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold < NeedGoldPoint * 10))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Message box callback: only a confirmation opens the gold exchange store page.
    /// </summary>
    private void PayTips(bool bSure_)
    {
        if (bSure_)
        {
            Singleton<MenuStore>.ins.Show(MenuStore.StorePage.ExchangeGold);
        }
    }
    /// <summary>
    /// A confirmed bag-full message opens the buy page, with RefreshBuy passed as its callback.
    /// </summary>
    private void ExpaMaidTips(bool bSure_)
    {
        if (bSure_)
        {
            Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, RefreshBuy);
        }
    }
    /// <summary>
    /// Re-reads the counters and MaidMax after a store visit so the bag-full checks use the new
    /// capacity, then schedules a redraw.
    /// </summary>
    private void RefreshBuy()
    {
        GoldPointCount.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold.ToString() + Localization.instance.Get("LOBBY_GoldUnit");
        FriendPointCount.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP.ToString();
        TicketPointCount.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gachaticket.ToString();
        MaidMax = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxMaidCount;
        Torefesh = true;
    }

    /// <summary>
    /// m_onClose is cleared after the call, so a repeated exit does not invoke the caller twice. An
    /// open PVE battle result is confirmed before the menu unloads.
    /// </summary>
    private void OnExit()
    {
        if (m_onClose != null)
        {
            m_onClose();
            m_onClose = null;
        }

        if (Singleton<MenuBattleResultPVE>.ins.IsShown)
        {
            Singleton<MenuBattleResultPVE>.ins.m_menuCtrl.OnOK();
        }

        Unload();
        LobbyIn = true;
    }
    /// <summary>
    /// Collects the banners for one hunter that are active at server time: type 0 always, type 1
    /// only when dtBegin &lt;= now &lt; dtEnd. Other type values are excluded.
    /// </summary>
    public static List<GachaUIConfigure> GetGachaUIConfigure(int hunterID)
    {
        DateTime dtNow = ServerTime.Now;
        GachaUIConfigure[] arr = StaticConfigure.ins.gachaUIConfigures.
            FindAll(x => x.hunterID == hunterID && (x.type == 0 || (x.type == 1 && x.dtBegin <= dtNow && x.dtEnd > dtNow)));
        List<GachaUIConfigure> lst = new List<GachaUIConfigure>();
        lst.AddRange(arr);
        // Sort order: type 1 before type 0, then later dtBegin first, then lower id first.
        // Example: two type 0 banners with equal begin times and ids 7 and 3 are listed as 3, then
        // 7.
        lst.Sort (delegate(GachaUIConfigure x, GachaUIConfigure y) {
            if (x.type != y.type)
            {
                return y.type - x.type;
            }
            int xccts = ServerTime.DateTime2CPPTime(x.dtBegin);
            int yccts = ServerTime.DateTime2CPPTime(y.dtBegin);
            if (xccts != yccts)
            {
                // Begin times are compared as their converted int values, newest first.
                return yccts - xccts;
            }
            return x.id - y.id;
        });
        return lst;
    }
}
