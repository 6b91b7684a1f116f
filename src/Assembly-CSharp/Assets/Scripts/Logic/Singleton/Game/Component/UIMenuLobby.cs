/*
 * Drives the lobby screen. Button handlers either open other menus or slide groups of lobby
 * buttons in and out with position tweens. Two repeating timers keep the order entries and the
 * assist boss button in step with server time and player level. Initialize must run first: it
 * clears the order flags, shows any queued login messages, caches the assist boss child widgets,
 * and only then starts CheckOrder every 5 seconds and CheckAssistBoss every 0.5 seconds. Login
 * messages come from a queue on MenuLobby, which ShowLoginMessage drains one box at a time, and
 * LoginMessage is the entry type of that queue.
 */
using System;
using UnityEngine;
using Mobage;

public class UIMenuLobby : MenuRootController
{
    /// <summary>
    /// Values index m_objOrder and are compared with OrderConfigure.entranceType. SIZE is not an
    /// entry but the count, so the array below gets one slot per entry, two here.
    /// </summary>
    private enum OrderType
    {
        Filler = 0,
        MysteriousTent,

        SIZE,
    }

    public GameObject m_objAssistBoss;
    public UIDraggableLobby m_pageCtrl;

    public GameObject m_goGachaButtons;

    public GameObject m_goPage0Buttons;
    public GameObject m_goPage1Buttons;
    public GameObject m_goPage2Buttons;
    public GameObject m_goSoulButtons;
    public GameObject m_goAdvButtons;
    public GameObject m_goTrainButtons;

    public UILobbyCharacter m_stone;

    public UIButtonLock[] ButtonLocks;

    /// <summary>
    /// Order entrance objects, one per OrderType, looked up by entranceType in CheckOrder. A
    /// configured entranceType outside 0 to SIZE-1 would index past the array.
    /// </summary>
    public GameObject[] m_objOrder = new GameObject[(int)OrderType.SIZE];

    /// <summary>
    /// Id of the current Filler order, set by CheckOrder and passed to MenuOrder by OnOrder. It
    /// stays -1 until an order inside its time window has been seen.
    /// </summary>
    private int m_currOrderAcitvityId = -1;
    private int m_MysteriousTentID = -1;

    /// <summary>
    /// Set by CheckOrder when an entry of that type is live, and cleared only by Initialize. While
    /// set, CheckOrder will not hide that entry, even for configurations whose window has passed.
    /// </summary>
    private bool m_bShowOrder;
    private bool m_bShowMysteriousTent;

    /// <summary>
    /// Player level recorded at Initialize. CheckAssistBoss compares against it to notice the
    /// player crossing openLvAB.
    /// </summary>
    private int m_currPlayerLv;

    private GameObject m_objTimeMgr;
    private GameObject m_appearBoss;
    private UILabel m_lblBtnName;
    private UILabel m_lblBtnTime;

    /// <summary>
    /// Tween targets for the button groups: visible is the origin, and invisible is 400 units along
    /// x.
    /// </summary>
    private Vector3 m_ButtonsVisiblePos = Vector3.zero;
    private Vector3 m_ButtonsInvisiblePos = new Vector3(400.0f, 0.0f, 0.0f);

    #region root method

    public void Initialize()
    {
        // Both flags go false before the timers start, so CheckOrder may hide stale entries on its
        // first pass.
        m_bShowOrder = false;
        m_bShowMysteriousTent = false;

        MonoSingleton<GameHintManager>.ins.UpdateNotifyFlags();
        ShowLoginMessage();

        Singleton<MenuBusyText>.ins.Show();

        UILobbyTip.s_current.UpdateLabel();

        MonoSingleton<GameStageData>.ins.Init();  // preload all stage to memory

        // Requests the assist boss relive time up front; CheckAssistBoss waits on IsReqResponse
        // before it shows any countdown.
        Singleton<PlayerInfoManager>.ins.AssistBossData.MsgReliveBossTime();
        // These lookups need the assist boss button to have children named TimeMgr, lbl_name and
        // AppearBoss, with lbl_time under TimeMgr. They come before the InvokeRepeating calls
        // because CheckAssistBoss reads the cached fields.
        m_objTimeMgr = m_objAssistBoss.transform.FindChild("TimeMgr").gameObject;
        m_lblBtnName = m_objAssistBoss.transform.FindChild("lbl_name").GetComponent<UILabel>();
        m_lblBtnTime = m_objTimeMgr.transform.FindChild("lbl_time").GetComponent<UILabel>();
        m_appearBoss = m_objAssistBoss.transform.FindChild("AppearBoss").gameObject;
        m_currPlayerLv = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv;
        // Both timers start with no delay. Orders are rechecked every 5 seconds, and the boss
        // countdown label is refreshed twice a second.
        InvokeRepeating("CheckOrder", 0.0f, 5.0f);
        InvokeRepeating("CheckAssistBoss", 0.0f, 0.5f);
    }

    public void OnClickAddGolden()
    {
        Singleton<MenuStore>.ins.Show(MenuStore.StorePage.ExchangeGold);
    }
    #endregion

    /// <summary>
    /// Pops the first queued login message and shows it; an empty queue does nothing. The
    /// announcement entry, and messages without their own close callback, pass ShowLoginMessage
    /// back as the close callback, so the queue drains one box after another. A message with
    /// m_onClose uses that callback instead, and the chain stops there. Example: the queue
    /// [_announce, A] shows the announcement, then A, then finds the queue empty.
    /// </summary>
    private void ShowLoginMessage()
    {
        if ( Singleton<MenuLobby>.ins.m_loginMessage.Count > 0 )
        {
            LoginMessage loginMessage = Singleton<MenuLobby>.ins.m_loginMessage[0];
            Singleton<MenuLobby>.ins.m_loginMessage.RemoveAt(0);
            // _announce is a marker, not text to display. StateConnectToGameServerWithUserID
            // queues it on login so the announcement menu opens first.
            if ( loginMessage.m_message == "_announce")
            {
                Singleton<MenuAnnounce>.ins.Show(ShowLoginMessage);
            }
            else
            {
                if (loginMessage.m_onClose != null)
                {
                    Singleton<MenuMessageBox>.ins.Show(loginMessage.m_message, string.Empty, loginMessage.m_onClose);
                }
                else
                {
                    Singleton<MenuMessageBox>.ins.Show(loginMessage.m_message, string.Empty, UIWidget.Pivot.Center, ShowLoginMessage);
                }
            }

        }
    }

    #region generated callback
    private void OnResumed()
    {
        UILobbyTip.s_current.UpdateLabel();
    }

    private void OnSwitch()
    {

    }
    #endregion

    #region button callback

    private void OnGacha()
    {
        Singleton<MenuGacha>.ins.Show();
    }

    private void OnOpenStore()
    {
        Singleton<MenuStore>.ins.Show(MenuStore.StorePage.ExchangeGold);
    }

    private void OnOpenCDKey()
    {
        Singleton<MenuCDKey>.ins.Show();
    }

    /// <summary>
    /// Returns from the gacha sub-menu. The gacha, soul, adventure and training groups slide out,
    /// and pages 0 to 2 slide back; every tween takes 0.3 seconds.
    /// </summary>
    private void OnSubBack()
    {
        TweenPosition.Begin(m_goGachaButtons, 0.3f, m_ButtonsInvisiblePos);

        TweenPosition.Begin(m_goPage0Buttons, 0.3f, m_ButtonsVisiblePos);
        TweenPosition.Begin(m_goPage1Buttons, 0.3f, m_ButtonsVisiblePos);
        TweenPosition.Begin(m_goPage2Buttons, 0.3f, m_ButtonsVisiblePos);
        TweenPosition.Begin(m_goSoulButtons, 0.3f, m_ButtonsInvisiblePos);
        TweenPosition.Begin(m_goAdvButtons, 0.3f, m_ButtonsInvisiblePos);
        TweenPosition.Begin(m_goTrainButtons, 0.3f, m_ButtonsInvisiblePos);
    }

    private void OnAP()
    {
        Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.AP);
    }

    private void OnBP()
    {
        Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.BP);
    }

    private void OnPublicInfo()
    {
        Singleton<MenuAnnounce>.ins.Show();
    }

    #region Order and Sign
    private void OnOrder()
    {
        // Opens MenuOrder for the Filler order CheckOrder last found. Before one is found, the id
        // passed is -1.
        Singleton<MenuOrder>.ins.Show( null,m_currOrderAcitvityId);
    }

    private void OnSign()
    {
        Debug.Log( "OnSign" );
        Singleton<Assets.Scripts.Menu.MenuDailyReward.MenuDailyReward>.ins.Show();
    }

    private void OnLoginReward()
    {
        Debug.Log( "OnLoginReward" );
        Singleton<Assets.Scripts.Menu.MenuAchievement.MenuAchievement>.ins.Show();
    }

    private void OnMysticalTent()
    {
        // Uses the configured MysticalID directly, not an id tracked by CheckOrder.
        Singleton<MenuOrder>.ins.Show( null,StaticConfigure.ins.playerAttr.MysticalID );
    }
    #endregion

    private void OnAssistBoss()
    {
        Singleton<MenuAssistBoss>.ins.Show();
    }

    private void OnFriend()
    {
        Singleton<MenuFriendList>.ins.Show();
    }

    private void OnPlayerInfo()
    {
        Singleton<MenuPlayerInfo>.ins.Show();
    }

    private void OnHelp()
    {
        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_NotImplemented"), string.Empty, UIWidget.Pivot.Center, null);
    }

    private void OnMaidCollection(GameObject go)
    {
        Singleton<MenuMaidCollection>.ins.Show();
    }

    private void OnRanking()
    {
        Singleton<MenuRanking>.ins.Show(12);
    }
    #region Adv

    private void OnSwitchAdv()
    {
        // Swaps the page 1 buttons for the adventure group; OnSubBackAdv reverses exactly these
        // two tweens.
        TweenPosition.Begin(m_goPage1Buttons, 0.3f, m_ButtonsInvisiblePos);
        TweenPosition.Begin(m_goAdvButtons, 0.3f, m_ButtonsVisiblePos);
    }

    private void OnMap()
    {
        Singleton<MenuWorldMap>.ins.Show();
    }

    private void OnTower()
    {
        Singleton<MenuTower>.ins.Show();
    }

    private void OnSubBackAdv()
    {
        TweenPosition.Begin(m_goPage1Buttons, 0.3f, m_ButtonsVisiblePos);
        TweenPosition.Begin(m_goAdvButtons, 0.3f, m_ButtonsInvisiblePos);
    }
    #endregion

    private void OnBattle()
    {
        // Player-versus-player needs the server, so in local connection mode only an error box is
        // shown.
        E_ConnectionState state = MonoSingleton<WWWConnect>.ins.State;

        if (state == E_ConnectionState.Local)
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_LocalModeNotSupported"), string.Empty, UIWidget.Pivot.Center, null);
        else
            Singleton<MenuPVP>.ins.Show();
    }

    #region Soul
    private void OnMission()
    {
        Singleton<MenuTutorial>.ins.Show();
    }

    private void OnFormation()
    {
        Singleton<MenuMaidFormation>.ins.Show(E_FormationCategory.Explore);
    }

    private void OnAlchemy()
    {
        Singleton<MenuMetallurge>.ins.Show();
    }

    //inner ones
    private void OnSoulSub()
    {
        // Page 2 slides out and the soul group slides in. The training group is pushed out as
        // well, so whichever sub-group was open, only the soul group ends up visible.
        TweenPosition.Begin(m_goPage2Buttons, 0.3f, m_ButtonsInvisiblePos);
        TweenPosition.Begin(m_goSoulButtons, 0.3f, m_ButtonsVisiblePos);
        TweenPosition.Begin(m_goTrainButtons, 0.3f, m_ButtonsInvisiblePos);
    }

    private void OnSoulUpgrade()
    {
        Singleton<MenuMaidStrengthen>.ins.Show();
    }

    private void OnSoulGive()
    {
        Singleton<MenuMaidGive>.ins.Show();
    }

    private void OnSoulCombine()
    {
        Singleton<MenuMaidCombine>.ins.Show();
    }

    private void OnSoulSell()
    {
        Singleton<MenuMaidSell>.ins.Show();
    }

    private void OnSoulDedication()
    {
        Singleton<MenuMaidDedication>.ins.Show();
    }

    private void OnSoulBack()
    {
        // Restores page 2 and hides both sub-groups, the same three tweens as OnTrainBack.
        TweenPosition.Begin(m_goPage2Buttons, 0.3f, m_ButtonsVisiblePos);
        TweenPosition.Begin(m_goSoulButtons, 0.3f, m_ButtonsInvisiblePos);
        TweenPosition.Begin(m_goTrainButtons, 0.3f, m_ButtonsInvisiblePos);
    }
    #endregion

    #region train
    private void OnTrainSub()
    {
        // Training is gated by collectLv. If LocalPlayer is null, the check is skipped and the
        // group opens. The refusal message formats collectLv into the localized text.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer != null
            && Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv
                < StaticConfigure.ins.playerAttr.collectLv)
        {
            Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("CRG_PlayerLevel"), StaticConfigure.ins.playerAttr.collectLv), string.Empty, UIWidget.Pivot.Center, null);
        }
        else
        {
            // A client-side tutorial is started before the training group slides in.
            Singleton<TutorialManager>.ins.StartInClient(25);
            TweenPosition.Begin(m_goPage2Buttons, 0.3f, m_ButtonsInvisiblePos);
            TweenPosition.Begin(m_goTrainButtons, 0.3f, m_ButtonsVisiblePos);
            TweenPosition.Begin(m_goSoulButtons, 0.3f, m_ButtonsInvisiblePos);
        }
    }

    private void OnCarriage()
    {
        Singleton<MenuCarriage>.ins.Show();
    }

    private void OnTraining()
    {
        Singleton<MenuMaidEnhance>.ins.Show();
    }

    private void OnKizuna()
    {

    }

    private void OnTrainBack()
    {
        TweenPosition.Begin(m_goPage2Buttons, 0.3f, m_ButtonsVisiblePos);
        TweenPosition.Begin(m_goTrainButtons, 0.3f, m_ButtonsInvisiblePos);
        TweenPosition.Begin(m_goSoulButtons, 0.3f, m_ButtonsInvisiblePos);
    }
    #endregion

    #region kuangbiao bag

    private void OnOpenBag()
    {
        Singleton<MenuBag>.ins.Show();
    }
    #endregion

    #endregion

    private void OnDialogueEnd()
    {
        Debug.Log("OnDialogueEnd");
        // Hides the plot dialogue, then re-enters the GS_Lobby game state.
        SingletonProvider<PlotDialogue>.Instance.Hide();
        MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Lobby));
    }

    #region private method
    /// <summary>
    /// Runs every 5 seconds. Each configuration whose window holds the server time (after start, up
    /// to and including end) activates the entry for its entranceType and labels it with the
    /// localized EventName. A configuration outside its window hides its entry only if no live
    /// configuration of that type has set the flag. If several Filler orders are live, the last one
    /// in the array sets the id and icon. Example: with [ended Filler, live Filler], the first pass
    /// may hide the entry, then the live one shows it again; later passes leave it shown.
    /// </summary>
    private void CheckOrder()
    {
        OrderConfigure[] arrOrderConfigure = StaticConfigure.ins.orderConfigures;
        for (int i = 0; i < arrOrderConfigure.Length; i++)
        {
            OrderConfigure temp = StaticConfigure.ins.orderConfigures[i];
            if (temp != null && ServerTime.Now > temp.OrderStartTime && ServerTime.Now <= temp.OrderEndTime)
            {

                int type = temp.entranceType;
                GameObject go = m_objOrder[type];
                go.SetActive(true);
                go.transform.Find("Label").GetComponent<UILabel>().text = Localization.instance.Get(temp.EventName);
                // Only Filler entries carry an activity id and an icon; every other type counts as
                // the mysterious tent.
                if (type == (int)OrderType.Filler)
                {
                    m_bShowOrder = true;
                    m_currOrderAcitvityId = temp.Id;
                    UITexture order = go.transform.FindChild("tex_order").GetComponent<UITexture>();
                    UIOrderIcon128.SetTexture(order, temp.EventIcon);
                }
                else
                {
                    m_bShowMysteriousTent = true;
                }
            }
            else
            {
                if (temp.entranceType == (int)OrderType.Filler && m_objOrder[temp.entranceType].activeSelf && !m_bShowOrder)
                {

                    m_objOrder[temp.entranceType].SetActive(false);
                }

                if (temp.entranceType == (int)OrderType.MysteriousTent && m_objOrder[temp.entranceType].activeSelf && !m_bShowMysteriousTent)
                {
                    m_objOrder[temp.entranceType].SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Runs every half second. First it shows or hides the assist boss button against openLvAB.
    /// Until the relive time request has answered, it only watches for the player reaching openLvAB
    /// since the recorded level; when that happens, it requests the relive time again and records
    /// the new level. After the answer, a positive time left while the boss is not shown gives a
    /// countdown, and anything else shows the boss as appeared.
    /// </summary>
    private void CheckAssistBoss()
    {
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv >= StaticConfigure.ins.playerAttr.openLvAB)
        {
            // SetActive is only called when the state actually differs; the same pattern holds for
            // the timer and appear widgets below.
            if (!m_objAssistBoss.activeSelf)
                m_objAssistBoss.SetActive(true);
        }
        else
        {
            if (m_objAssistBoss.activeSelf)
                m_objAssistBoss.SetActive(false);
        }
        if (!Singleton<PlayerInfoManager>.ins.AssistBossData.IsReqResponse)
        {
            if (m_currPlayerLv < StaticConfigure.ins.playerAttr.openLvAB &&
                Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv >= StaticConfigure.ins.playerAttr.openLvAB)
            {
                Singleton<PlayerInfoManager>.ins.AssistBossData.MsgReliveBossTime();
                m_currPlayerLv = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv;
            }

            return;
        }

        // ReliveBossTime is converted with CPPTime2DateTime before subtracting server time.
        // Example: relive at 12:30:00 with now 12:00:00 leaves 30 minutes.
        TimeSpan ts = ServerTime.CPPTime2DateTime(Singleton<PlayerInfoManager>.ins.AssistBossData.ReliveBossTime) - ServerTime.Now;
        if (ts.TotalSeconds > 0 && !Singleton<PlayerInfoManager>.ins.AssistBossData.IsShowBoss)
        {
            if (!m_objTimeMgr.activeSelf)
                m_objTimeMgr.SetActive(true);
            if (m_appearBoss.activeSelf)
                m_appearBoss.SetActive(false);

            m_lblBtnTime.text = ts.FormatStringHour();
            m_lblBtnName.text = Localization.instance.Get("LOBBY_NoBossAppear");
        }
        else
        {
            if (m_objTimeMgr.activeSelf)
                m_objTimeMgr.SetActive(false);
            if (!m_appearBoss.activeSelf)
                m_appearBoss.SetActive(true);

            m_lblBtnName.text = Localization.instance.Get("LOBBY_BossAppear");
        }
    }
    #endregion
}

/// <summary>
/// Entry in MenuLobby.m_loginMessage, holding the text or the _announce marker. m_onClose, when
/// set, becomes the message box close callback in place of continuing the queue.
/// </summary>
public class LoginMessage
{
    public string m_message;
    public System.Action<bool> m_onClose;
}
