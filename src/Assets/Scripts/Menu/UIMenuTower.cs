/*
 * Drives the tower-climbing screen: it builds a scrolling column of floor rows, lets the player
 * fight each floor's monster slots in order and open the floor's box, and shows box rewards.
 * Initialize runs first to set the background music, load the star prefab and fetch the TowerData
 * and SelectTowerData components. InitializeTower, or EnterTower from the tower-select page, then
 * loads the chosen tower's config array and progress, and RefreshLevel renders a ten-floor window
 * of rows cloned from a template. Progress is held as a floor (level) plus a slot (state): slots 1
 * to 5 are monsters and slot 6 is the box. Dragging past either end of the scroll bar rebuilds the
 * window five floors up or down, and server results come back through RefreshTower,
 * RefreshTowerData and OpenBoxResult.
 */
using Proto;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMenuTower : MenuRootController
{
    // 防卫塔 | Defense Tower
    #region Variables

    private const string m_imgVapour = "img_element_Vapour"; // 元素属性气icon
    private const string m_imgSolid = "img_element_solid";   // 元素属性土icon
    private const string m_imgLiquid = "img_element_liquid"; // 元素属性水icon

    /// <summary>
    /// Run once by OnExit and then cleared, so a second exit does not call it again.
    /// </summary>
    public Action m_onClose; // 关闭时的回调
    /// <summary>
    /// Set by OpenBoxResult and run once, then cleared, by BtnSureGet or MsgBoxSure, whichever
    /// closes the reward popup.
    /// </summary>
    public Action m_onCloseBox;
    /// <summary>
    /// Number of floor rows built per window. GetBottomLevel's five-floor steps and GetPerLevel's
    /// 0.122 scroll step per row both assume a window of ten rows.
    /// </summary>
    private int m_maxShowCount = 10;//最大显示楼层数
    private int m_maidMaxStart = 6;
    private UIDraggablePanel m_towerDragePanel;	// 塔滚动区域
    private UIGrid m_towerGrid;           // 塔滚动区域
    /// <summary>
    /// Rows of the current window: element idx shows floor m_currBottomLevel + idx, and each row's
    /// GameObject name is that floor number as text, which the button handlers parse back.
    /// </summary>
    private GameObject[] m_objLevelArr;   //区域items
    public UILabel m_lblTowerName; // 防卫塔名

    public GameObject m_towerMgr; // 防卫塔管理对象

    public GameObject m_towerLevelPanel; // 可滑动的关卡显示区域
    public GameObject m_towerLevelR;   // 关卡显示对象R

    //重置次数
    public GameObject m_resetTimesMgr;
    public GameObject m_resetTimesMoneyMgr;

    //奖励
    public GameObject m_boxResultMgr;  // 获得宝箱奖励界面
    public GameObject m_objBoxItem;    // 获得宝箱奖励对象
    public UITexture m_texBg;           //背景
    public UIGrid m_boxGrid;           // 宝箱奖励展示区域
    public UIDraggablePanel m_boxDraggablePanel; // 宝箱奖励展示区域的滑动

    public UILabel m_lblSurplusTimes; // 本日剩余次数
    public UILabel m_lblCurrAdvance;  // 当前进度

    public UIScrollBar m_srbLevel; //关卡拖动进度条
    private GameObject[] m_objBoxItems; // 奖励对象
    public UILabel m_lblVipLevel; // VIP等级描述
    public UILabel m_lblsurplusTimes; // 剩余次数
    public UILabel m_upVipDesc; // 购买次数描述
    public UILabel m_resetMoneyDesc; // 下一次重置花费描述
    public UILabel m_resetMoney; // 下一次重置花费
    public UILabel m_btnVipDesc; // 购买次数描述

	public TweenPosition m_leftCloud;//左拖动云
    public TweenPosition m_rightCloud;//右拖动云
    /// <summary>
    /// Set when a maid reward arrives with mail == 1; it is cleared only by InitializeTower, so
    /// after the first such box every later BtnSureGet also shows the maid-full message until the
    /// tower is re-entered.
    /// </summary>
    private bool m_bMaidFull;//女仆是否已满
    private bool m_bPlayCloudAni; //播放云动画

    /// <summary>
    /// While true, FixedUpdate eases the scroll bar toward the current floor's position;
    /// SetUpDateScrollValue sets it and FixedUpdate clears it once the bar arrives.
    /// </summary>
    private bool m_bUpdateSrlValue; //更新scroll值
    /// <summary>
    /// Time.time of the last drag that was acted on; DragRefreshLevel ignores drag ends within one
    /// second of it.
    /// </summary>
    private float m_dragLastTime; //上次拖动的时间

    // 当前通关深度数据
    private int m_currAdvanceLevel; //最高通关深度
    /// <summary>
    /// Floor the current window was built around and that the scroll bar is positioned on.
    /// </summary>
    private int m_currRefreshLevel; //当前刷新层数
    /// <summary>
    /// Highest and lowest floor in the current window; m_currTopLevel is always m_currBottomLevel +
    /// 9.
    /// </summary>
    private int m_currTopLevel;     //当前页面最高层
    private int m_currBottomLevel;  //当前页面最低层
    /// <summary>
    /// Floor of the box last sent to CheckCanFight by BtnOpenBox; RefreshTowerData uses it to find
    /// which row to switch to the opened-box look.
    /// </summary>
    private int m_openBoxLevel;     //当前选择的宝箱层数

    private int m_currTowerId; //当前塔id
    /// <summary>
    /// m_currLevel and m_currIndex hold the floor and slot only between TipsQBYes showing its
    /// prompt and MsgTipsQBYes starting the battle from its callback.
    /// </summary>
    private int m_currLevel; //当前关卡
    private int m_currIndex; //当前章节
    private TowerInfo m_currTowerInfo; // 当前塔信息

    /// <summary>
    /// Progress of tower 1 is kept apart because the restart-count label always reads tower 1's
    /// counters, whichever tower is shown.
    /// </summary>
    private TowerInfo m_curr1TowerInfo; // 当前第一座塔的信息

    private TowerData m_towerData;
    private SelectTowerData m_selectTowerData;
    
    public UILabel m_oneScore; //单次积分
    public UILabel m_activityScore; //活动期间积分
    public GameObject m_teamFlicker; //队伍闪烁
    public GameObject m_settingMgr; //设置管理
    public GameObject m_setOpen; //设置打开
    public GameObject m_setClose; //设置关闭

    private Transform m_starPref;

    public int CurrTowerId { get { return m_currTowerId; } set { m_currTowerId = value; } } //当前塔的id
    public TowerInfo CurrTowerInfo { get { return m_currTowerInfo; } set { m_currTowerInfo = value; } }//当前塔信息
    public Transform StarPref { get { return m_starPref; } }

    //奖励内容
    private List<TowerBoxInfo> m_boxInfo = new List<TowerBoxInfo>();
    /// <summary>
    /// Music playing before this menu opened, restored by OnExit.
    /// </summary>
    private string m_lastBGMName;

    /// <summary>
    /// Set by BtnOpenBox before asking for a box preview; ShowBoxInfo reads it to choose the tip
    /// text and then clears it.
    /// </summary>
    private bool m_bPreviewBox; //预览宝箱
    public bool BPreviewBox { get { return m_bPreviewBox; } set { m_bPreviewBox = value; } }


    /// <summary>
    /// Config rows for the active tower, indexed by floor minus one, so floor 1 is element 0.
    /// </summary>
    private TowerConfigure[] m_currTowerConfig;     //当前配置信息
    #endregion

    #region 事件回调

    //instantiate时调用
    public void Initialize(Action onClose)
    {
        // Must run before InitializeTower, EnterTower or BtnBack, since they use the components
        // fetched here.
        m_onClose = onClose;
        // The current track name is saved before switching so that OnExit can put it back.
        m_lastBGMName = MonoSingleton<AudioManager>.ins.GetCurBGMName();
        MonoSingleton<AudioManager>.ins.PlayBGM("BGM_ClimbPagoda");
        // The star prefab is loaded once and kept for ShowBoxInfo to draw maid rarity stars.
        if (null == m_starPref)
        {
            m_starPref = Resources.Load("SceneRes/UIPreFab/Stars13", typeof(Transform)) as Transform;
        }
        // The TowerSetting preference is 1 when the "close" toggle is on; only one of m_setOpen
        // and m_setClose is shown, matching what ClickSetting later flips.
        if (PlayerPrefs.GetInt("TowerSetting") == 1)
        {
            m_setClose.SetActive(true);
            m_setOpen.SetActive(false);
        }
        else
        {
            m_setClose.SetActive(false);
            m_setOpen.SetActive(true);
        }
        m_towerData = this.gameObject.GetComponent<TowerData>();
        m_selectTowerData = this.gameObject.GetComponent<SelectTowerData>();
        // The select-tower page is set up first; the tower view itself starts only when
        // InitializeTower is called.
        m_selectTowerData.InitializeSelectTower();
    }

    public void InitializeTower(int towerId_ = 1)
    {
        // The config array is chosen first because every later floor lookup, including
        // RefreshLevel's row building, indexes into it.
        m_currTowerConfig = GetTowerConfigure(towerId_);
        m_towerMgr.SetActive(true);
        m_currTowerInfo = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(towerId_);
        m_curr1TowerInfo = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(1);
        m_towerDragePanel = m_towerLevelPanel.GetComponent<UIDraggablePanel>();
        // Each drag end on the floor panel goes to DragRefreshLevel, which may page the window up
        // or down.
        m_towerDragePanel.onDragFinished = DragRefreshLevel;
        m_towerGrid = m_towerLevelPanel.GetComponent<UIGrid>();
        // The row template stays hidden; RefreshLevel clones it and activates each clone.
        m_towerLevelR.SetActive(false);
        if (m_boxResultMgr.activeSelf)
        {
            m_boxResultMgr.SetActive(false);
        }
        if (m_resetTimesMgr.activeSelf)
        {
            m_resetTimesMgr.SetActive(false);
        }
        if (m_objBoxItem.activeSelf)
        {
            m_objBoxItem.SetActive(false);
        }
        if (m_activityScore.gameObject.activeSelf)
        {
            m_activityScore.gameObject.SetActive(false);
        }
        // All view state is reset here so that re-entering a tower, or switching towers, starts
        // from clean flags and the player's current floor.
        m_currAdvanceLevel = m_currTowerInfo.level;
        m_currTopLevel = 1;
        m_currBottomLevel = 1;
        m_openBoxLevel = 1;
        // Set before TowerTotalFloor is used below, since that method picks the floor count from
        // m_currTowerId.
        m_currTowerId = towerId_;
        m_currIndex = 1;
        m_currLevel = 1;
        m_bMaidFull = false;
        m_bPlayCloudAni = false;
        m_bUpdateSrlValue = false;
        m_bPreviewBox = false;

        // The format gets tower 1's restart_times and the sum of remaining and used restarts; for
        // example 1 used and 2 remaining gives the values 1 and 3.
        m_lblSurplusTimes.text = string.Format(Localization.instance.Get("TOWER_SurplusTimes"), m_curr1TowerInfo.restart_times,
            m_curr1TowerInfo.remain_restart_times + m_curr1TowerInfo.restart_times); 
        m_lblCurrAdvance.text = string.Format(Localization.instance.Get("TOWER_CurrAdvance"), m_currAdvanceLevel, TowerTotalFloor());
        m_lblTowerName.text = Localization.instance.Get(m_selectTowerData.GetTowerName(towerId_));
        UIBGTexture.SetTexture(m_texBg, "bg_23");
        // The first window is built around the player's current floor, so the active floor is on
        // screen when the tower opens.
        RefreshLevel(m_currAdvanceLevel);

        // Score, tutorial and team hint run after the rows exist; CheckTutorial only reads
        // m_currTowerInfo and player data.
        RefreshScore();
        CheckTutorial();
        RefreshTeamFlicker();
    }

    //点击进入塔
    public void EnterTower()
    {
        // Hides the select page and opens the tower the player picked there, resetting all view
        // state through InitializeTower.
        m_selectTowerData.m_selectTowerMgr.SetActive(false);
        InitializeTower(m_selectTowerData.CurrSelectTowerId);
    }

    private void CheckTutorial()
    {
        //塔的教学
        if (!Singleton<TutorialManager>.ins.IsInTutorial && Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv >= StaticConfigure.ins.playerAttr.towerLv)
        {
            Singleton<TutorialManager>.ins.StartInClient(23);
        }
        //扫荡的教学
        if (!Singleton<TutorialManager>.ins.IsInTutorial && Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv >= StaticConfigure.ins.playerAttr.towerLv && 
            m_currTowerInfo.level_record > m_currTowerInfo.level && Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv >= StaticConfigure.ins.playerAttr.towerVipLv)
        {
            Singleton<TutorialManager>.ins.StartInClient(24);
        }
    }

    //刷新防卫塔等级
    public void ResetTower()
    {
        // Delegates the reset to SelectTowerData and only shows the success message here.
        m_selectTowerData.RefreshResetTower();
        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_ResetTowerSuccess"));
    }

    //刷新防卫塔关卡
    public void RefreshTower()
    {
        // Re-reads progress and rebuilds the whole window around the new current floor;
        // RefreshTowerData instead patches the existing rows in place.
        m_currTowerInfo = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(m_currTowerId);
        m_curr1TowerInfo = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(1);
        m_currAdvanceLevel = m_currTowerInfo.level;
        m_lblSurplusTimes.text = string.Format(Localization.instance.Get("TOWER_SurplusTimes"), m_curr1TowerInfo.restart_times,
            m_curr1TowerInfo.remain_restart_times + m_curr1TowerInfo.restart_times);
        m_lblCurrAdvance.text = string.Format(Localization.instance.Get("TOWER_CurrAdvance"), m_currAdvanceLevel, TowerTotalFloor());
        RefreshLevel(m_currAdvanceLevel);

        RefreshScore();
        RefreshTeamFlicker();
        CheckTutorial();
    }
    //刷新塔数据
    public void RefreshTowerData()
    {
        // Re-reads progress, then patches the already built rows instead of rebuilding them, so
        // the scroll position is kept and can then be eased.
        m_currTowerInfo = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(m_currTowerId);
        m_curr1TowerInfo = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(1);
        m_currAdvanceLevel = m_currTowerInfo.level;

        m_lblSurplusTimes.text = string.Format(Localization.instance.Get("TOWER_SurplusTimes"), m_curr1TowerInfo.restart_times,
             m_curr1TowerInfo.remain_restart_times + m_curr1TowerInfo.restart_times);
        m_lblCurrAdvance.text = string.Format(Localization.instance.Get("TOWER_CurrAdvance"), m_currAdvanceLevel, TowerTotalFloor());
        // The refresh level becomes the current floor, which SetUpDateScrollValue and FixedUpdate
        // then scroll toward.
        m_currRefreshLevel = m_currAdvanceLevel;
        for (int idx = 0; idx < m_objLevelArr.Length; idx++)
        {
            // Finds the row for the box just opened by matching its name against m_openBoxLevel;
            // if that floor is not in the window, nothing is patched.
            if (int.Parse(m_objLevelArr[idx].name) == m_openBoxLevel)
            {
                m_objLevelArr[idx].transform.FindChild("CloseBox").gameObject.SetActive(false);
                m_objLevelArr[idx].transform.FindChild("OpenBox").gameObject.SetActive(true);
                for (int size = 0; size < StaticConfigure.ins.boxTowerConfig.Length; size++)
                {
                    // The box picture is chosen by matching the floor's state6 box id against
                    // boxTowerConfig; the loop stops at the first match.
                    if (m_currTowerConfig[m_openBoxLevel - 1].state6 == StaticConfigure.ins.boxTowerConfig[size].BoxId)
                    {
                        UITowerBox128.SetTexture(m_objLevelArr[idx].transform.FindChild("OpenBox").FindChild("tex_OpenBox").GetComponent<UITexture>(), StaticConfigure.ins.boxTowerConfig[size].BoxPicOpen);
                        m_objLevelArr[idx].transform.FindChild("spr_maskQB").gameObject.SetActive(true);
                        break;
                    }
                }
                // idx + 1 is the row for the next floor up, since rows are stored in ascending
                // floor order; on the top row of the window there is no next row to highlight.
                if (idx + 1 < m_objLevelArr.Length)
                {
                    // Builds the child name of the next floor's first monster; for an offset floor
                    // the position digit is doubled, so position 3 gives MonsterPos33, matching
                    // the offset names SetMonsterPos uses.
                    string posName = "MonsterPos" + FirstMonsterName(m_currRefreshLevel);
                    if (m_currTowerConfig[m_currRefreshLevel - 1].posDirection != 0)
                    {
                        posName += FirstMonsterName(m_currRefreshLevel);
                    }
                    string texName = "tex_" + posName;
                    PlayFlickerDefault(m_objLevelArr[idx + 1].transform.FindChild(posName).FindChild(texName).gameObject, m_currRefreshLevel);
                }
                m_objLevelArr[idx].transform.FindChild("spr_mask").gameObject.SetActive(true);
                break;
            }
        }
        // The easing scroll is started only when the new floor is below the window's top row and
        // below the tower's top floor; otherwise the bar is left where it is.
        if (m_currRefreshLevel < int.Parse(m_objLevelArr[m_objLevelArr.Length - 1].name) && m_currRefreshLevel < TowerTotalFloor())
        {
            Invoke("SetUpDateScrollValue", 0.1f);
        }
    }
    //刷新关卡
    private void RefreshLevel(int currLevel_)
    {

        //超出最高层自动调成最高层
        if (currLevel_ > TowerTotalFloor())
        {
            currLevel_ = TowerTotalFloor();
        }

        // The drag panel is reset before the rows are replaced, so the new rows are laid out from
        // the panel's start position.
        m_towerDragePanel.ResetPosition();
        //销毁重置
        if (null != m_objLevelArr)
        {
            for (int idx = 0; idx < m_objLevelArr.Length; idx++)
            {
                if (null != m_objLevelArr[idx])
                {
                    // DestroyImmediate removes the old rows at once, before Reposition later in
                    // this method lays out the panel's children.
                    DestroyImmediate(m_objLevelArr[idx]);
                }
            }
            m_objLevelArr = null;
        }
        m_currRefreshLevel = currLevel_;
        // The window bottom comes from GetBottomLevel; for example floor 12 gives bottom 6, so
        // rows show floors 6 to 15.
        int firstLevel = GetBottomLevel(currLevel_);
        int showCount = m_maxShowCount;
        m_objLevelArr = new GameObject[showCount];

        m_currBottomLevel = firstLevel;
        m_currTopLevel = firstLevel + showCount - 1;

        // Rows are created from the top index down, but each is stored at the index of its floor,
        // so m_objLevelArr stays in ascending floor order.
        for (int idx = showCount - 1; idx >= 0; idx--)
        {
            m_objLevelArr[idx] = Instantiate(m_towerLevelR) as GameObject;
            m_objLevelArr[idx].SetActive(true);
            m_objLevelArr[idx].transform.parent = m_towerLevelPanel.transform;
            m_objLevelArr[idx].transform.localPosition = new Vector3(0, 0, 10);
            m_objLevelArr[idx].transform.localScale= Vector3.one;
            // The row name is its floor number; button handlers and RefreshTowerData parse it back
            // with int.Parse.
            m_objLevelArr[idx].name = (firstLevel + idx).ToString();
            m_objLevelArr[idx].transform.FindChild("CurrLevel").FindChild("lbl_currLevel").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("TOWER_Level"), firstLevel + idx);
            SetLevelElement(m_objLevelArr[idx], firstLevel + idx);
            // Each row reads its own config entry at floor minus one, so the config array must
            // reach the window's top floor, bottom + 9.
            SetMonsterPos(m_objLevelArr[idx], firstLevel + idx, m_currTowerConfig[firstLevel + idx -1].posDirection);
            SetBoxState(m_objLevelArr[idx], firstLevel + idx);
            SetQB(m_objLevelArr[idx], firstLevel + idx);
            UITowerBanner.SetTexture(m_objLevelArr[idx].transform.FindChild("tex_levelBanner").GetComponent<UITexture>(), m_currTowerConfig[firstLevel + idx - 1].towerBg);
            // Floors below the current one get the spr_mask overlay, and all others have it
            // hidden.
            if (IsPassLevel(firstLevel + idx))
            {
                m_objLevelArr[idx].transform.FindChild("spr_mask").gameObject.SetActive(true);
            }
            else
            {
                m_objLevelArr[idx].transform.FindChild("spr_mask").gameObject.SetActive(false);
            }
        }
		m_towerGrid.Reposition();
        // The scroll position is set 0.1 s later by name through Invoke, after the grid Reposition
        // of this call; renaming SetScrollValue would break this silently. At the tower's top
        // floor the bar is not moved.
        if (m_currRefreshLevel < TowerTotalFloor())
        {
            Invoke("SetScrollValue", 0.1f);
        }
    }

    private void SetScrollValue()
    {
        // Places the bar at the current floor's share of the window; for example floor 12 in
        // window 6 to 15 is row 6, giving 1 - 6 × 0.122 = 0.268.
        m_srbLevel.scrollValue = GetPerLevel(m_currRefreshLevel, GetBottomLevel(m_currRefreshLevel));
        Vector4 clipPanel = this.m_towerLevelPanel.GetComponent<UIPanel>().clipRange;
        // The panel's clip-range x is reset to 0, leaving y, width and height as they were.
        clipPanel.x = 0;
        this.m_towerLevelPanel.GetComponent<UIPanel>().clipRange = clipPanel;
    }

    private void SetUpDateScrollValue()
    {
        // Unlike SetScrollValue this does not jump; it lets FixedUpdate move the bar gradually.
        m_bUpdateSrlValue = true;
        Vector4 clipPanel = this.m_towerLevelPanel.GetComponent<UIPanel>().clipRange;
        clipPanel.x = 0;
        this.m_towerLevelPanel.GetComponent<UIPanel>().clipRange = clipPanel;
    }

    private void FixedUpdate()
    {
        // Each fixed step removes one fifteenth of the remaining gap; for example from 1.0 toward
        // 0.268 the first step moves about 0.049. Easing ends when the bar is at or below the
        // target or within 0.001 of it.
        if (m_bUpdateSrlValue)
        {
            float scrollValue = GetPerLevel(m_currRefreshLevel, GetBottomLevel(m_currRefreshLevel));
            float degression = m_srbLevel.scrollValue - GetPerLevel(m_currRefreshLevel, GetBottomLevel(m_currRefreshLevel));
            if (m_srbLevel.scrollValue > scrollValue && degression > 0.001f)
            {
                m_srbLevel.scrollValue = m_srbLevel.scrollValue - (degression / 15f);
            }
            else
            {
                m_bUpdateSrlValue = false;
            }
        }
    }

    private void RefreshScore()
    {
        // The one-run score is always shown; the activity score label is shown and filled only
        // while in_activity is 1 and is hidden again only by InitializeTower.
        m_oneScore.text = string.Format(Localization.instance.Get("TOWER_OneScore"), m_currTowerInfo.once_score);
        if (m_currTowerInfo.in_activity == 1)
        {
            if (!m_activityScore.gameObject.activeSelf)
            {
                m_activityScore.gameObject.SetActive(true);
            }
            m_activityScore.text = string.Format(Localization.instance.Get("TOWER_ActivityScore"), m_currTowerInfo.battle_score);
        }
    }

    private void UpRefreshLevel()
    {
        // At the top floor nothing happens, so dragging past the top of the last window is
        // ignored.
        if (m_currTopLevel >= TowerTotalFloor())
        {
            return;
        }

        // Rebuilds around the floor just above the window; for example with window 1 to 10, floor
        // 11 gives the window 6 to 15, so windows move in steps of five floors.
        RefreshLevel(m_currTopLevel + 1);
        Debug.Log("UpRefreshLevel: " + m_srbLevel.scrollValue);
    }
    private void DownRefreshLevel()
    {
        // At floor 1 nothing happens. Otherwise the window is rebuilt with the same steps as
        // RefreshLevel, but around the floor just below the current bottom.
        if (m_currBottomLevel <= 1)
        {
            return;
        }
        m_towerDragePanel.ResetPosition();
        //销毁重置
        if (null != m_objLevelArr)
        {
            for (int idx = 0; idx < m_objLevelArr.Length; idx++)
            {
                if (null != m_objLevelArr[idx])
                {
                    DestroyImmediate(m_objLevelArr[idx]);
                }
            }
            m_objLevelArr = null;
        }
        // For example a window from 11 to 20 gives refresh level 10, whose bottom is 1, so the new
        // window is 1 to 10.
        m_currRefreshLevel = m_currBottomLevel - 1;
        int firstLevel = GetBottomLevel(m_currRefreshLevel);
        int showCount = m_maxShowCount;
        m_objLevelArr = new GameObject[showCount];
        m_currBottomLevel = firstLevel;
        m_currTopLevel = firstLevel + showCount - 1;
        for (int idx = showCount - 1; idx >=0; idx--)
        {
            m_objLevelArr[idx] = Instantiate(m_towerLevelR) as GameObject;
            m_objLevelArr[idx].SetActive(true);
            m_objLevelArr[idx].transform.parent = m_towerLevelPanel.transform;
            m_objLevelArr[idx].transform.localPosition = new Vector3(0, 0, 10);
            m_objLevelArr[idx].transform.localScale = Vector3.one;
            m_objLevelArr[idx].name = (firstLevel + idx).ToString();
            m_objLevelArr[idx].transform.FindChild("CurrLevel").FindChild("lbl_currLevel").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("TOWER_Level"), firstLevel + idx);
            SetLevelElement(m_objLevelArr[idx], firstLevel + idx);
            SetMonsterPos(m_objLevelArr[idx], firstLevel + idx, m_currTowerConfig[firstLevel + idx -1].posDirection);
            SetBoxState(m_objLevelArr[idx], firstLevel + idx);
            SetQB(m_objLevelArr[idx], firstLevel + idx);
            UITowerBanner.SetTexture(m_objLevelArr[idx].transform.FindChild("tex_levelBanner").GetComponent<UITexture>(), m_currTowerConfig[firstLevel + idx - 1].towerBg);
            if (IsPassLevel(firstLevel + idx))
            {
                m_objLevelArr[idx].transform.FindChild("spr_mask").gameObject.SetActive(true);
            }
            else
            {
                m_objLevelArr[idx].transform.FindChild("spr_mask").gameObject.SetActive(false);
            }
        }
		m_towerGrid.Reposition();
        // Here m_currRefreshLevel is at least 1 because the bottom was above 1, so the scroll bar
        // is always repositioned.
        if (m_currRefreshLevel > 0)
        {
            Invoke("SetScrollValue", 0.1f);
        }
        Debug.Log("DownRefreshLevel: " + m_srbLevel.scrollValue);
    }

    private void DragRefreshLevel()
    {
        // At most one page change per second, measured from the last page change that was allowed.
        if (Time.time - m_dragLastTime > 1.0f)
        {
            m_dragLastTime = Time.time;
            // A bar at 1.0 is the bottom end, which pages to lower floors; a bar at 0 is the top
            // end, which pages higher.
            if (m_srbLevel.scrollValue >= 1.0f)
            {
                DownRefreshLevel();
            }
            else if (m_srbLevel.scrollValue <= 0f)
            {
                UpRefreshLevel();
            }
        }

    }

    private void BtnMonster1(GameObject objGame_)
    {
        // The clicked object's parent is the row, whose name is the floor number; each handler
        // passes its fixed slot number to CheckCanFight.
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 1);
        Debug.Log("Monster1");
    }
    private void BtnMonster2(GameObject objGame_)
    {
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 2);
        Debug.Log("Monster2");
    }
    private void BtnMonster3(GameObject objGame_)
    {
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 3);
        Debug.Log("Monster3");
    }
    private void BtnMonster4(GameObject objGame_)
    {
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 4);
        Debug.Log("Monster4");
    }
    private void BtnMonster5(GameObject objGame_)
    {
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 5);
        Debug.Log("Monster5");
    }
    //偏移
    private void BtnMonster11(GameObject objGame_)
    {
        // The doubled-digit handlers belong to the offset layout and send the same slot numbers as
        // the plain ones.
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 1);
        Debug.Log("Monster11");
    }
    private void BtnMonster22(GameObject objGame_)
    {
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 2);
        Debug.Log("Monster22");
    }
    private void BtnMonster33(GameObject objGame_)
    {
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 3);
        Debug.Log("Monster33");
    }
    private void BtnMonster44(GameObject objGame_)
    {
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 4);
        Debug.Log("Monster44");
    }
    private void BtnMonster55(GameObject objGame_)
    {
        int level = int.Parse(objGame_.transform.parent.name);
        CheckCanFight(level, 5);
        Debug.Log("Monster55");
    }
    private void BtnOpenBox(GameObject objGame_)
    {
        // The floor comes from the row name, as in the monster handlers.
        int level = int.Parse(objGame_.transform.parent.name);
        // A box not yet reached is only previewed: for a floor above the current one, or the
        // current floor before its slot 6. For example floor 8 at state 4 asks TowerData for a
        // preview.
        if (level > m_currTowerInfo.level || (level == m_currTowerInfo.level && m_currTowerInfo.state < 6))
        {
            m_bPreviewBox = true;
            m_towerData.PreviewBoxResult(level, m_currTowerId);
            return;
        }
        // The floor is remembered so RefreshTowerData can later show this row's box as opened;
        // slot 6 is the box in CheckCanFight.
        m_openBoxLevel = level;
        CheckCanFight(level, 6);
    }

    public void OpenBoxResult(BoxReward[] boxRewards, Action onCloseBox_ = null)
    {
        m_onCloseBox = onCloseBox_;
        // Each call replaces the previous reward list.
        m_boxInfo.Clear();
        for (int idx = 0; idx < boxRewards.Length;idx++)
        {
            // Reward types are compared as ints against ETowerBoxReward; a reward whose item or
            // maid id is missing from the static config is dropped.
            switch(boxRewards[idx].type)
            {
                case (int)ETowerBoxReward.ITEMS:
                    ItemConfigure temp = StaticConfigure.ins.items.Find(x => x.ItemId == boxRewards[idx].id);
                    if (temp != null)
                    {
                        TowerBoxInfo item = new TowerBoxInfo();
                        item.id = temp.ItemId;
                        item.name = temp.ItemName;
                        // Items carry quality -1; ShowBoxInfo draws stars only for maids, so
                        // quality is read only for maid rows.
                        item.quality = -1;
                        item.icon = temp.ItemIcon;
                        item.amount = boxRewards[idx].count;
                        item.type = ETowerBoxReward.ITEMS;
                        m_boxInfo.Add(item);
                    }
                    break;
                case (int)ETowerBoxReward.MAIDS:
                    MaidConfigure temp2 = StaticConfigure.ins.maids.Find(x => x.id == boxRewards[idx].id);
                    bool boo = false;
                    if (temp2 != null)
                    {
                        // A maid reward with mail == 1 sets the maid-full flag that BtnSureGet
                        // reports, while the maid is still listed.
                        if (boxRewards[idx].mail == 1)
                        {
                            m_bMaidFull = true;
                        }

                        // A maid already in the list is merged with it instead of added again; the
                        // loop does not stop at the first match.
                        for(int sz = 0;sz < m_boxInfo.Count;sz++)
                        {
                            if (m_boxInfo[sz].type == ETowerBoxReward.MAIDS && m_boxInfo[sz].id == temp2.id)
                            {
                                // Merging adds one per repeated reward, not that reward's count;
                                // for example the same maid twice with count 1 shows as one row
                                // with amount 2.
                                m_boxInfo[sz].amount++;
                                boo = true;
                               
                            }
                        }
                        if (!boo)
                        {
                            TowerBoxInfo item = new TowerBoxInfo();
                            item.id = temp2.id;
                            item.name = temp2.name;
                            item.quality = temp2.rarity;
                            item.icon = temp2.pic1;
                            item.amount = boxRewards[idx].count;
                            item.type = ETowerBoxReward.MAIDS;
                            m_boxInfo.Add(item);
                        }
                    }
                    break;
                // Silver, gold, friend points and tickets have no id; name and icon are fixed keys
                // and the amount is the reward count.
                case (int)ETowerBoxReward.SILVER:
                    TowerBoxInfo item3 = new TowerBoxInfo();
                    item3.amount = boxRewards[idx].count;
                    item3.name = "EXPLORE_Coin";
                    item3.icon = "player_carriageCoin";
                    item3.type = ETowerBoxReward.SILVER;
                    m_boxInfo.Add(item3);
                    break;
                case (int)ETowerBoxReward.GOLD:
                    TowerBoxInfo item4 = new TowerBoxInfo();
                    item4.amount = boxRewards[idx].count;
                    item4.name = "EXPLORE_Gold";
                    item4.icon = "player_goldCoin";
                    item4.type = ETowerBoxReward.GOLD;
                    m_boxInfo.Add(item4);
                    break;
                case (int)ETowerBoxReward.FP:
                    TowerBoxInfo item5 = new TowerBoxInfo();
                    item5.amount = boxRewards[idx].count;
                    item5.name = "GACHA_Friend";
                    item5.icon = "player_friendPoint";
                    item5.type = ETowerBoxReward.FP;
                    m_boxInfo.Add(item5);
                    break;
                case (int)ETowerBoxReward.TICKET:
                    TowerBoxInfo item6 = new TowerBoxInfo();
                    item6.amount = boxRewards[idx].count;
                    item6.name = "BAG_GachaTicket";
                    item6.icon = "player_gachaTicket";
                    item6.type = ETowerBoxReward.TICKET;
                    m_boxInfo.Add(item6);
                    break;
                case (int)ETowerBoxReward.RING:
                    // Ring rewards add no row, so a box holding only rings gives an empty list and
                    // goes to the message-box branch below.
                    break;
            }
        }
        // With rows, the reward panel opens; with none, a message box is shown whose confirm runs
        // MsgBoxSure, which still calls m_onCloseBox.
        if (m_boxInfo.Count > 0)
        {
            m_boxResultMgr.SetActive(true);
            ShowBoxInfo();
        }
        else
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_BoxMaidFull"), callbackEvent: MsgBoxSure);
        }
    }

    private void ShowBoxInfo()
    {
        // The tip text depends on whether the box was only previewed; the flag is cleared right
        // after, so each preview affects one display.
        if (!m_bPreviewBox)
        {
            m_boxResultMgr.transform.FindChild("lbl_tips").GetComponent<UILabel>().text = Localization.instance.Get("TOWER_BoxTips");
        }
        else
        {
            m_boxResultMgr.transform.FindChild("lbl_tips").GetComponent<UILabel>().text = Localization.instance.Get("TOWER_PreviewBoxTips");
        }
        m_bPreviewBox = false;
        m_boxDraggablePanel.ResetPosition();
        if (null != m_objBoxItems)
        {
            for (int idx = 0; idx < m_objBoxItems.Length; idx++)
            {
                // Old reward rows are removed at once so the grid does not lay them out with the
                // new ones.
                DestroyImmediate(m_objBoxItems[idx]);
            }
            m_objBoxItems = null;
        }
        // An empty list leaves the grid empty and stops here.
        int showCount = m_boxInfo.Count;
        if (showCount == 0)
        {
            return;
        }
        m_objBoxItems = new GameObject[showCount];
        for (int idx = 0; idx < m_objBoxItems.Length; idx++)
        {
            m_objBoxItems[idx] = Instantiate(m_objBoxItem) as GameObject;
            m_objBoxItems[idx].SetActive(true);
            m_objBoxItems[idx].transform.parent = m_boxGrid.transform;
            m_objBoxItems[idx].transform.localPosition = new Vector3(0, 0, -5);
            m_objBoxItems[idx].transform.localScale = Vector3.one;
            // The name field holds a localization key, which is resolved here; the count is shown
            // with an "x" prefix, for example x3.
            m_objBoxItems[idx].transform.FindChild("lbl_countX").GetComponent<UILabel>().text = "x" + m_boxInfo[idx].amount.ToString();
            m_objBoxItems[idx].transform.FindChild("lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(m_boxInfo[idx].name);
            // Maids get the 128 maid icon and a star row built from the rarity stored in quality;
            // every other type gets the 96 item icon.
            if (m_boxInfo[idx].type == ETowerBoxReward.MAIDS)
            {
                UIMaidIcon128.SetTexture(m_objBoxItems[idx].transform.FindChild("tex_icon").GetComponent<UITexture>(), m_boxInfo[idx].icon);
                UIMaidDetails.SetMaidStar(m_objBoxItems[idx].transform.FindChild("Stars").GetComponent<UIGrid>(), m_boxInfo[idx].quality, 0, m_starPref);
            }
            else
            {
                UIItemIcon96.SetTexture(m_objBoxItems[idx].transform.FindChild("tex_icon").GetComponent<UITexture>(), m_boxInfo[idx].icon);
            }
        }
        // The grid is flagged to lay out its new children instead of being repositioned at once.
        m_boxGrid.repositionNow = true;
    }

    private bool CheckCanFight(int level_, int index_)
    {
        // Rules for a click on floor level_ and slot index_ against progress (level, state): a
        // floor above the current one shows a tip, with a different one when the current floor's
        // box is waiting. For example at (5, 6), clicking floor 6 shows TOWER_NoClickBoxTips.
        if (level_ > m_currTowerInfo.level && m_currTowerInfo.state != 6)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_MonsterTips"));
            return false;
        }
        if (level_ > m_currTowerInfo.level && m_currTowerInfo.state == 6)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_NoClickBoxTips"));
            return false;
        }
        // On the current floor, a slot beyond the current state is not reachable yet; for example
        // at state 2, clicking slot 4 shows the monster tip.
        if (level_ == m_currTowerInfo.level && index_ > m_currTowerInfo.state)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_MonsterTips"));
            return false;
        }
        //战斗
        if (level_ == m_currTowerInfo.level && index_ == m_currTowerInfo.state)
        {
            // With enough VIP and a record floor above this one, the first time shows the
            // TipsQBYes prompt instead of starting, and the battle starts from its callback. After
            // that the last argument is 1 unless TowerSetting is 1.
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv >= StaticConfigure.ins.playerAttr.towerVipLv && m_currTowerInfo.level_record > level_)
            {
                //一个月只弹一次提示
                if (PlayerPrefs.GetInt("TipsQBYes") != 1)
                {
                    // Floor and slot are saved for MsgTipsQBYes, which starts the battle after the
                    // prompt is confirmed.
                    m_currIndex = index_;
                    m_currLevel = level_;
                    TipsQBYes();
                }
                else if (PlayerPrefs.GetInt("TowerSetting") != 1)
                {
                    Singleton<PlayerInfoManager>.ins.TowerEngine.StartOneNode(m_currTowerInfo.towerid, level_, index_, 1);
                }
                else
                {
                    Singleton<PlayerInfoManager>.ins.TowerEngine.StartOneNode(m_currTowerInfo.towerid, level_, index_, 0);
                }
            }
            else if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv < StaticConfigure.ins.playerAttr.towerVipLv && m_currTowerInfo.level_record > 1)
            {
                //一个月只弹一次提示
                if (PlayerPrefs.GetInt("TipsQBNo") != 1)
                {
                    TipsQBNo();
                }
                else
                {
                    Singleton<PlayerInfoManager>.ins.TowerEngine.StartOneNode(m_currTowerInfo.towerid, level_, index_, 0);
                }
            }
            else
            {
                // Every other case starts with 0 as the last argument.
                Singleton<PlayerInfoManager>.ins.TowerEngine.StartOneNode(m_currTowerInfo.towerid, level_, index_, 0);
            }
            return true;
        }
        return false;
    }
    //队伍调整
    private void BtnTeam()
    {
        // Opens the formation editor for tower teams; OnResumed later updates the team hint.
        Singleton<MenuMaidFormation>.ins.Show(E_FormationCategory.Tower);
    }
    //奖励内容确定领取
    private void BtnSureGet()
    {
        // The stored close callback runs once and is cleared before the panel is hidden.
        if (null != m_onCloseBox)
        {
            m_onCloseBox();
            m_onCloseBox = null;
        }
        m_boxResultMgr.SetActive(false);
        // A current floor above the top floor shows the game-over message; the maid-full message
        // may follow it.
        if (m_currTowerInfo.level > TowerTotalFloor())
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_GameOver"));
        }
        if (m_bMaidFull)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_BoxMaidFull"));
        }
    }

    private void MsgBoxSure()
    {
        // Confirm handler of the empty-reward message box; it runs the close callback once and
        // shows game over under the same rule as BtnSureGet, but never the maid-full message.
        if (null != m_onCloseBox)
        {
            m_onCloseBox();
            m_onCloseBox = null;
        }
        if (m_currTowerInfo.level > TowerTotalFloor())
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_GameOver"));
        }
    }

    private void BtnRank()
    {
        // Tower id 2 opens the Nightmare ranking; every other id opens the Tower ranking.
        if (m_currTowerId == 2)
        {
            Singleton<MenuRanking>.ins.Show((int)ERankingCategory.Nightmare);
        }
        else
        {
            Singleton<MenuRanking>.ins.Show((int)ERankingCategory.Tower);
        }
    }
    #endregion

    #region 辅助方法
    private void SetLevelElement(GameObject objGame_, int levelId_)
    {
        // All three element slots are hidden first, because only the ones filled below are
        // switched back on.
        objGame_.transform.FindChild("spr_element1").gameObject.SetActive(false);
        objGame_.transform.FindChild("spr_element2").gameObject.SetActive(false);
        objGame_.transform.FindChild("spr_element3").gameObject.SetActive(false);

        List<int> elementTemp = new List<int>();
        // Natures are gathered from each non-zero monster slot of the floor; SetElelmentList adds
        // each nature only once.
        if (m_currTowerConfig[levelId_-1].state1 != 0)
        {
            SetElelmentList(elementTemp, m_currTowerConfig[levelId_-1].state1);
        }
        if (m_currTowerConfig[levelId_ - 1].state2 != 0)
        {
            SetElelmentList(elementTemp, m_currTowerConfig[levelId_ - 1].state2);
        }
        if (m_currTowerConfig[levelId_ - 1].state3 != 0)
        {
            SetElelmentList(elementTemp, m_currTowerConfig[levelId_ - 1].state3);
        }
        if (m_currTowerConfig[levelId_ - 1].state4 != 0)
        {
            SetElelmentList(elementTemp, m_currTowerConfig[levelId_ - 1].state4);
        }
        if (m_currTowerConfig[levelId_ - 1].state5 != 0)
        {
            SetElelmentList(elementTemp, m_currTowerConfig[levelId_ - 1].state5);
        }
        // Icons are packed from the left in the order Air, Water, Earth; for example Water and
        // Earth fill slot 1 with the liquid icon and slot 2 with the solid icon, leaving slot 3
        // hidden.
        if (elementTemp.Contains((int)EInnerElement.Air))
        {
            objGame_.transform.FindChild("spr_element1").gameObject.SetActive(true);
            objGame_.transform.FindChild("spr_element1").GetComponent<UISprite>().spriteName = m_imgVapour;
            objGame_.transform.FindChild("spr_element1").GetComponent<UISprite>().MakePixelPerfect();
            if (elementTemp.Contains((int)EInnerElement.Water))
            {
                objGame_.transform.FindChild("spr_element2").gameObject.SetActive(true);
                objGame_.transform.FindChild("spr_element2").GetComponent<UISprite>().spriteName = m_imgLiquid;
                objGame_.transform.FindChild("spr_element2").GetComponent<UISprite>().MakePixelPerfect();
                if (elementTemp.Contains((int)EInnerElement.Earth))
                {
                    objGame_.transform.FindChild("spr_element3").gameObject.SetActive(true);
                    objGame_.transform.FindChild("spr_element3").GetComponent<UISprite>().spriteName = m_imgSolid;
                    objGame_.transform.FindChild("spr_element3").GetComponent<UISprite>().MakePixelPerfect();
                }
            }
            else if (elementTemp.Contains((int)EInnerElement.Earth))
            {
                objGame_.transform.FindChild("spr_element2").gameObject.SetActive(true);
                objGame_.transform.FindChild("spr_element2").GetComponent<UISprite>().spriteName = m_imgSolid;
                objGame_.transform.FindChild("spr_element2").GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        else if (elementTemp.Contains((int)EInnerElement.Water))
        {
            objGame_.transform.FindChild("spr_element1").gameObject.SetActive(true);
            objGame_.transform.FindChild("spr_element1").GetComponent<UISprite>().spriteName = m_imgLiquid;
            objGame_.transform.FindChild("spr_element1").GetComponent<UISprite>().MakePixelPerfect();
            if (elementTemp.Contains((int)EInnerElement.Earth))
            {
                objGame_.transform.FindChild("spr_element2").gameObject.SetActive(true);
                objGame_.transform.FindChild("spr_element2").GetComponent<UISprite>().spriteName = m_imgSolid;
                objGame_.transform.FindChild("spr_element2").GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        else if (elementTemp.Contains((int)EInnerElement.Earth))
        {
            objGame_.transform.FindChild("spr_element1").gameObject.SetActive(true);
            objGame_.transform.FindChild("spr_element1").GetComponent<UISprite>().spriteName = m_imgSolid;
            objGame_.transform.FindChild("spr_element1").GetComponent<UISprite>().MakePixelPerfect();
        }
    }

    private void SetElelmentList(List<int> elementTemp, int battleId_)
    {
        // Looks up the battle by id and adds the nature of each of its up to five NPCs, skipping
        // NPC ids of 0 and natures already in the list.
        int battlesCount = StaticConfigure.ins.towerBattles.Length;
        int npcsCount = StaticConfigure.ins.battlenpcs.Length;
        // The scan does not stop at the first match, so every battle entry with this id
        // contributes.
        for (int i = 0; i < battlesCount; i++)
        {
            if (StaticConfigure.ins.towerBattles[i].id == battleId_)
            {
                if (StaticConfigure.ins.towerBattles[i].battleNPC1 != 0)
                {
                    for (int j = 0; j < npcsCount; j++)
                    {
                        if (StaticConfigure.ins.battlenpcs[j].id == StaticConfigure.ins.towerBattles[i].battleNPC1 && !(elementTemp.Contains(StaticConfigure.ins.battlenpcs[j].nature)))
                        {
                            elementTemp.Add(StaticConfigure.ins.battlenpcs[j].nature);
                        }
                    }
                }
                if (StaticConfigure.ins.towerBattles[i].battleNPC2 != 0)
                {
                    for (int j = 0; j < npcsCount; j++)
                    {
                        if (StaticConfigure.ins.towerBattles[i].battleNPC2 == StaticConfigure.ins.battlenpcs[j].id && !(elementTemp.Contains(StaticConfigure.ins.battlenpcs[j].nature)))
                        {
                            elementTemp.Add(StaticConfigure.ins.battlenpcs[j].nature);
                        }
                    }
                }
                if (StaticConfigure.ins.towerBattles[i].battleNPC3 != 0)
                {
                    for (int j = 0; j < npcsCount; j++)
                    {
                        if (StaticConfigure.ins.towerBattles[i].battleNPC3 == StaticConfigure.ins.battlenpcs[j].id && !(elementTemp.Contains(StaticConfigure.ins.battlenpcs[j].nature)))
                        {
                            elementTemp.Add(StaticConfigure.ins.battlenpcs[j].nature);
                        }
                    }
                }
                if (StaticConfigure.ins.towerBattles[i].battleNPC4 != 0)
                {
                    for (int j = 0; j < npcsCount; j++)
                    {
                        if (StaticConfigure.ins.towerBattles[i].battleNPC4 == StaticConfigure.ins.battlenpcs[j].id && !(elementTemp.Contains(StaticConfigure.ins.battlenpcs[j].nature)))
                        {
                            elementTemp.Add(StaticConfigure.ins.battlenpcs[j].nature);
                        }
                    }
                }
                if (StaticConfigure.ins.towerBattles[i].battleNPC5 != 0)
                {
                    for (int j = 0; j < npcsCount; j++)
                    {
                        if (StaticConfigure.ins.towerBattles[i].battleNPC5 == StaticConfigure.ins.battlenpcs[j].id && !(elementTemp.Contains(StaticConfigure.ins.battlenpcs[j].nature)))
                        {
                            elementTemp.Add(StaticConfigure.ins.battlenpcs[j].nature);
                        }
                    }
                }
            }
        }
    }

    private void SetMonsterPos(GameObject objGame_, int levelId_, int direction_)
    {
        // All ten position children and the row mask are hidden first; only the children for this
        // floor's non-zero slots are turned back on.
        objGame_.transform.FindChild("MonsterPos1").gameObject.SetActive(false);
        objGame_.transform.FindChild("MonsterPos2").gameObject.SetActive(false);
        objGame_.transform.FindChild("MonsterPos3").gameObject.SetActive(false);
        objGame_.transform.FindChild("MonsterPos4").gameObject.SetActive(false);
        objGame_.transform.FindChild("MonsterPos5").gameObject.SetActive(false);
        objGame_.transform.FindChild("MonsterPos11").gameObject.SetActive(false);
        objGame_.transform.FindChild("MonsterPos22").gameObject.SetActive(false);
        objGame_.transform.FindChild("MonsterPos33").gameObject.SetActive(false);
        objGame_.transform.FindChild("MonsterPos44").gameObject.SetActive(false);
        objGame_.transform.FindChild("MonsterPos55").gameObject.SetActive(false);
        objGame_.transform.FindChild("spr_mask").gameObject.SetActive(false);
        // With direction 0 a slot uses the plain child MonsterPos plus its configured position;
        // otherwise it uses the offset names built below.
        if (direction_ == 0)
        {
            if (m_currTowerConfig[levelId_ - 1].state1 != 0)
            {
                // For example monsterPos1 = 3 uses the children MonsterPos3, tex_MonsterPos3 and
                // spr_MonsterPos3.
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos1;
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 1);
                // A defeated monster shows its spr_ overlay and has its texture tinted gray (88 of
                // 255 per channel); a live one has the overlay hidden.
                if (IsDeadMonster(levelId_, 1))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f/255.0f,88.0f / 255.0f,88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                // The monster picture comes from the towerBattles entry whose id equals the slot's
                // battle id; the loop does not break, so a later duplicate id wins.
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state1)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
            if (m_currTowerConfig[levelId_ - 1].state2 != 0)
            {
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos2;
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 2);
                if (IsDeadMonster(levelId_, 2))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f / 255.0f, 88.0f / 255.0f, 88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state2)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
            if (m_currTowerConfig[levelId_ - 1].state3 != 0)
            {
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos3;
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 3);
                if (IsDeadMonster(levelId_, 3))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f / 255.0f, 88.0f / 255.0f, 88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state3)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
            if (m_currTowerConfig[levelId_ - 1].state4 != 0)
            {
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos4;
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 4);
                if (IsDeadMonster(levelId_, 4))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f/ 255.0f, 88.0f / 255.0f, 88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state4)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
            if (m_currTowerConfig[levelId_ - 1].state5 != 0)
            {
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos5;
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 5);
                if (IsDeadMonster(levelId_, 5))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f / 255.0f, 88.0f / 255.0f, 88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state5)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
        }
        else
        {
            if (m_currTowerConfig[levelId_ - 1].state1 != 0)
            {
                // Offset names append the slot number to the position, so slot 1 at position 1
                // gives MonsterPos11; only MonsterPos11 to MonsterPos55 are reset above, so the
                // position and slot must form one of those names.
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos1.ToString() + "1";
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 1);
                if (IsDeadMonster(levelId_, 1))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f / 255.0f, 88.0f / 255.0f, 88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state1)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
            if (m_currTowerConfig[levelId_ - 1].state2 != 0)
            {
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos2.ToString() + "2";
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 2);
                if (IsDeadMonster(levelId_, 2))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f / 255.0f, 88.0f / 255.0f, 88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state2)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
            if (m_currTowerConfig[levelId_ - 1].state3 != 0)
            {
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos3.ToString() + "3";
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 3);
                if (IsDeadMonster(levelId_, 3))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f / 255.0f, 88.0f / 255.0f, 88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state3)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
            if (m_currTowerConfig[levelId_ - 1].state4 != 0)
            {
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos4.ToString() + "4";
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 4);
                if (IsDeadMonster(levelId_, 4))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f / 255.0f, 88.0f / 255.0f, 88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state4)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
            if (m_currTowerConfig[levelId_ - 1].state5 != 0)
            {
                string posName = "MonsterPos" + m_currTowerConfig[levelId_ - 1].monsterPos5.ToString() + "5";
                string texName = "tex_" + posName;
                string sprName = "spr_" + posName;
                objGame_.transform.FindChild(posName).gameObject.SetActive(true);
                PlayFlicker(objGame_.transform.FindChild(posName).FindChild(texName).gameObject, levelId_, 5);
                if (IsDeadMonster(levelId_, 5))
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(true);
                    objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>().color = new Color(88.0f / 255.0f, 88.0f / 255.0f, 88.0f / 255.0f, 255.0f);
                }
                else
                {
                    objGame_.transform.FindChild(posName).FindChild(sprName).gameObject.SetActive(false);
                }
                for (int idx = 0; idx < StaticConfigure.ins.towerBattles.Length; idx++)
                {
                    if (StaticConfigure.ins.towerBattles[idx].id == m_currTowerConfig[levelId_ - 1].state5)
                    {
                        UITowerMonster.SetTexture(objGame_.transform.FindChild(posName).FindChild(texName).GetComponent<UITexture>(), StaticConfigure.ins.towerBattles[idx].monsterPic);
                    }
                }
            }
        }
    }
    private void PlayFlicker(GameObject objGame_, int levelId_, int index_)
    {
        // The arrow is a sibling of the texture, under the same position child.
        GameObject objArrow = objGame_.transform.parent.FindChild("spr_arrow").gameObject;
        // Only the slot the player must fight next flickers and shows its arrow; slot 6 never does
        // here, since the box arrow is handled by SetBoxState.
        if (m_currTowerInfo.level == levelId_ && m_currTowerInfo.state == index_ && index_ != 6)
        {
            // An existing TweenColor is reused so repeated refreshes do not stack components.
            TweenColor tc = objGame_.GetComponent<TweenColor>();
            if (null == tc)
            {
                tc = objGame_.AddComponent<TweenColor>();
            }
            // Ping-pongs toward light gray (190 of 255 per channel) over 0.8 s.
            tc.to = new Color(190.0f / 255.0f, 190.0f / 255.0f, 190.0f / 255.0f, 255.0f);
            tc.style = UITweener.Style.PingPong;
            tc.duration = 0.8f;
            objArrow.SetActive(true);
        }
        else
        {
            objArrow.SetActive(false);
        }
    }

    private void PlayFlickerDefault(GameObject objGame_, int levelId_)
    {
        GameObject objArrow = objGame_.transform.parent.FindChild("spr_arrow").gameObject;
        // Unlike PlayFlicker this ignores the slot and flickers whenever the floor is the current
        // one; RefreshTowerData uses it for the next floor's first monster after a box opens.
        if (m_currTowerInfo.level == levelId_)
        {
            TweenColor tc = objGame_.GetComponent<TweenColor>();
            if (null == tc)
            {
                tc = objGame_.AddComponent<TweenColor>();
            }
            tc.to = new Color(190.0f / 255.0f, 190.0f / 255.0f, 190.0f / 255.0f, 255.0f);
            tc.style = UITweener.Style.PingPong;
            tc.duration = 0.8f;
            objArrow.SetActive(true);
        }
        else
        {
            objArrow.SetActive(false);
        }
    }

    private void StopFlicker(GameObject objGame_)
    {
        // Removes the flicker tween if present; Destroy takes effect at the end of the frame.
        if (null != objGame_.GetComponent<TweenColor>())
        {
            Destroy(objGame_.GetComponent<TweenColor>());
        }
    }

    private void SetBoxState(GameObject objGame_, int levelId_)
    {
        // Both box states are hidden and then exactly one is shown.
        objGame_.transform.FindChild("OpenBox").gameObject.SetActive(false);
        objGame_.transform.FindChild("CloseBox").gameObject.SetActive(false);
        // Floors below the current one show the opened picture (BoxPicOpen); the current and
        // higher floors show the closed one (BoxPic).
        if (m_currTowerInfo.level > levelId_)
        {
            objGame_.transform.FindChild("OpenBox").gameObject.SetActive(true);
            for (int idx = 0; idx < StaticConfigure.ins.boxTowerConfig.Length; idx++)
            {
                if (m_currTowerConfig[levelId_ - 1].state6 == StaticConfigure.ins.boxTowerConfig[idx].BoxId)
                {
                    UITowerBox128.SetTexture(objGame_.transform.FindChild("OpenBox").FindChild("tex_OpenBox").GetComponent<UITexture>(), StaticConfigure.ins.boxTowerConfig[idx].BoxPicOpen);
                }
            }
        }
        else
        {
            objGame_.transform.FindChild("CloseBox").gameObject.SetActive(true);
            for (int idx = 0; idx < StaticConfigure.ins.boxTowerConfig.Length; idx++)
            {
                if (m_currTowerConfig[levelId_ - 1].state6 == StaticConfigure.ins.boxTowerConfig[idx].BoxId)
                {
                    UITowerBox128.SetTexture(objGame_.transform.FindChild("CloseBox").FindChild("tex_CloseBox").GetComponent<UITexture>(), StaticConfigure.ins.boxTowerConfig[idx].BoxPic);
                }
            }
            // The closed box's arrow shows only on the current floor once its monsters are done
            // (state 6).
            if (m_currTowerInfo.level == levelId_ && m_currTowerInfo.state == 6)
            {
                objGame_.transform.FindChild("CloseBox/spr_arrow").gameObject.SetActive(true);
            }
            else
            {
                objGame_.transform.FindChild("CloseBox/spr_arrow").gameObject.SetActive(false);
            }
        }
    }

    private void SetQB(GameObject objGame_, int levelId_)
    {
        // The spr_maskQB overlay is shown on floors below the record floor; RefreshTowerData also
        // turns it on for a box it has just opened.
        if (m_currTowerInfo.level_record > levelId_)
        {
            objGame_.transform.FindChild("spr_maskQB").gameObject.SetActive(true);
        }
        else
        {
            objGame_.transform.FindChild("spr_maskQB").gameObject.SetActive(false);
        }
    }

    private int ShowLevelCount(int currLevel_)
    {
        // Floors left above currLevel_, capped at the window size; for example 30 floors and floor
        // 25 gives 5, and floor 10 gives 10.
        int totalLevel = TowerTotalFloor();
        if ((totalLevel - currLevel_) > m_maxShowCount)
        {
            return m_maxShowCount;
        }
        return (totalLevel - currLevel_);
    }

    private int GetBottomLevel(int currLevel_)
    {
        // Maps a floor to its window bottom in steps of five: 1 to 10 give 1, 11 to 15 give 6, 16
        // to 20 give 11, 21 to 25 give 16, 26 to 30 give 21. The checks run in order, so the first
        // matching range wins, and a floor outside 1 to 30 gives 1.
        int firstLevel = 1;

        if (currLevel_ > 0 && currLevel_ < 11)
        {
            return 1;
        }
        if (currLevel_ > 5 && currLevel_ < 16)
        {
            return 6;
        }
        if (currLevel_ > 10 && currLevel_ < 21)
        {
            return 11;
        }
        if (currLevel_ > 15 && currLevel_ < 26)
        {
            return 16;
        }
        if (currLevel_ > 20 && currLevel_ <= 30)
        {
            return 21;
        }
        return firstLevel;
    }
    private int GetTopLevel(int currLevel_)
    {
        // Floor plus half the window; for example floor 12 gives 17, but if that passes the top
        // floor the window size 10 is returned instead.
        int middleLevel = (m_maxShowCount / 2) + currLevel_;
        if (middleLevel > TowerTotalFloor())
        {
            return m_maxShowCount;
        }
        return middleLevel;
    }

    private float GetPerLevel(int currLevel_, int firstLevel)
    {
        // Lists the window's floors from the bottom and returns 1 minus 0.122 per row above the
        // bottom; for example row 3 gives 0.634. A floor outside the window gives 1.0, the bottom
        // end.
        List<int> A = new List<int>();
        //居中：找出当前关在第几位，根据其在ScrollBar中的百分比找出当前应该定位在哪
        for (int idx = 0; idx < m_maxShowCount; idx++)
        {
            A.Add(firstLevel + idx);
        }
        for (int idx = 0; idx < m_maxShowCount; idx++)
        {
            if (A[idx] == currLevel_)
            {
                return 1 - idx * 0.122f;
            }
        }
        return 1.0f;
    }

    //是否已经死亡
    private bool IsDeadMonster(int level_, int index_)
    {
        // A slot counts as defeated on a floor below the current one, or on the current floor when
        // the state has moved past it; for example at state 3, slots 1 and 2 are defeated and slot
        // 3 is not.
        if (m_currTowerInfo.level < level_)
        {
            return false;
        }
        if (m_currTowerInfo.level == level_ && m_currTowerInfo.state <= index_)
        {
            return false;
        }
        return true;
    }
    //层数是否小于当前层数
    private bool IsPassLevel(int level_)
    {
        // True only for floors strictly below the current one.
        if (m_currTowerInfo.level > level_)
        {
            return true;
        }
        return false;
    }
    //得到每层第一个状态的怪物
    private int FirstMonsterName(int level_)
    {
        // Returns the position of the first non-zero slot on the floor, checking slots 1 to 5 in
        // order; a floor with no monsters, or beyond the top floor, gives position 1.
        if (TowerTotalFloor() > (level_ - 1))
        {
            if (m_currTowerConfig[level_ - 1].state1 != 0)
            {
                return m_currTowerConfig[level_ - 1].monsterPos1;
            }
            else if (m_currTowerConfig[level_ - 1].state2 != 0)
            {
                return m_currTowerConfig[level_ - 1].monsterPos2;
            }
            else if (m_currTowerConfig[level_ - 1].state3 != 0)
            {
                return m_currTowerConfig[level_ - 1].monsterPos3;
            }
            else if (m_currTowerConfig[level_ - 1].state4 != 0)
            {
                return m_currTowerConfig[level_ - 1].monsterPos4;
            }
            else if (m_currTowerConfig[level_ - 1].state5 != 0)
            {
                return m_currTowerConfig[level_ - 1].monsterPos5;
            }
        }
        return 1;
    }
    //服务器错误
    public void TowerTips(ETowerTips tipsType_, string key_)
    {
        // Both server error types show the localized text for key_; any other type shows nothing.
        switch (tipsType_)
        {
            case ETowerTips.EMPTYMAIDS:
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get(key_));
                break;
            case ETowerTips.DEADMAIDS:
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get(key_));
                break;
        }
    }
    //tips提示对话框
    private void TipsQBYes()
    {
        Debug.Log("Tips: " + PlayerPrefs.GetInt("TipsQBYes"));
        // Sets the TipsQBYes preference before showing the prompt, so the prompt is skipped on
        // later clicks; the text is formatted with the player's VIP level.
        if (PlayerPrefs.GetInt("TipsQBYes") != 1)
        {
            PlayerPrefs.SetInt("TipsQBYes", 1); //一个月只弹一次提示
            Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("TOWER_TipsQBYes"),
                Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv), callbackEvent: MsgTipsQBYes);
        }
    }

    private void MsgTipsQBYes()
    {
        // Starts the battle saved by CheckCanFight with last argument 1, using the tower id, floor
        // and slot stored before the prompt.
        Singleton<PlayerInfoManager>.ins.TowerEngine.StartOneNode(m_currTowerId, m_currLevel, m_currIndex, 1);
    }

    private void TipsQBNo()
    {
        // Sets the TipsQBNo preference and shows the prompt with the required VIP level; its
        // answer goes to BuyMoneyTips, and no battle is started from it.
        if (PlayerPrefs.GetInt("TipsQBNo") != 1)
        {
            PlayerPrefs.SetInt("TipsQBNo", 1); //一个月只弹一次提示
            Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("TOWER_TipsQBNo"),
                StaticConfigure.ins.playerAttr.towerVipLv), string.Empty, BuyMoneyTips);
        }
    }

    private void BuyMoneyTips(bool bSure_)
    {
        // Only a confirm opens the store on the gold exchange page; a cancel does nothing.
        if (bSure_)
        {
            Singleton<MenuStore>.ins.Show(MenuStore.StorePage.ExchangeGold);
        }
    }

    //点击手动拖动
    private void BeginCloudAni()
    {
        // Starts both cloud tweens and raises the flag; StopCloudAni only disables the tweens
        // without resetting them.
        m_bPlayCloudAni = true;
        m_leftCloud.Play(true);
        m_rightCloud.Play(true);
    }
    //拖动完成
    private void StopCloudAni()
    {
        // Also tells DragTower that dragging ended, then halts both cloud tweens.
        DragTower.SetDragingTower(false);
        m_bPlayCloudAni = false;
        m_leftCloud.enabled = false;
        m_rightCloud.enabled = false;
    }

    #region 队伍调整闪烁

    private void PlayTeamFlicker()
    {
        // The hint is shown and its alpha tween restarted only when hidden, so repeated calls do
        // not restart a running tween.
        if (!m_teamFlicker.activeSelf)
        {
            m_teamFlicker.SetActive(true);
            m_teamFlicker.GetComponent<TweenAlpha>().Play(true);
        }
    }

    private void StopTeamFlicker()
    {
        if (m_teamFlicker.activeSelf)
        {
            m_teamFlicker.SetActive(false);
        }
    }

    private void RefreshTeamFlicker()
    {
        // Only the first four formation slots are checked, so tower_formation must have at least
        // four entries; any empty slot (0) shows the hint, otherwise it is hidden.
        for (int i = 0; i < 4; i++)
        {
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tower_formation[i] == 0)
            {
                PlayTeamFlicker();
                return;
            }
        }
        StopTeamFlicker();
    }
    #endregion

    //点击设置
    private void BtnSetting()
    {
        // Only shows or hides the settings panel; the preference is changed by ClickSetting.
        m_settingMgr.SetActive(true);
    }

    //关闭设置
    private void BtnCloseSetting()
    {
        m_settingMgr.SetActive(false);
    }

    //战斗时是否隐藏动画和特效
    private void ClickSetting()
    {
        // Flips the TowerSetting preference between 0 and 1 and swaps the two toggles to match;
        // CheckCanFight reads this preference when it picks the last argument of StartOneNode.
        if (PlayerPrefs.GetInt("TowerSetting") == 1)
        {
            PlayerPrefs.SetInt("TowerSetting", 0);
            m_setOpen.SetActive(true);
            m_setClose.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("TowerSetting", 1);
            m_setOpen.SetActive(false);
            m_setClose.SetActive(true);
        }
    }

    private int TowerTotalFloor()
    {
        // Floor count is the length of the tower's config array; an id other than 1 or 2 gives -1.
        if (m_currTowerId == 1)
        {
            return StaticConfigure.ins.towerConfigures.Length;
        }
        else if (m_currTowerId == 2)
        {
            return StaticConfigure.ins.towerConfigures2.Length;
        }
        return -1;
    }
    private TowerConfigure[] GetTowerConfigure(int towerId_)
    {
        // Tower 1 and tower 2 have separate config arrays; any other id gives null.
        if (towerId_ == 1)
        {
            return StaticConfigure.ins.towerConfigures;
        }
        else if (towerId_ == 2)
        {
            return StaticConfigure.ins.towerConfigures2;
        }
        return null;
    }
    #endregion

    #region override
    private void OnExit()
    {
        // Restores the music saved by Initialize, runs the close callback once and then unloads
        // the menu.
        MonoSingleton<AudioManager>.ins.PlayBGM(m_lastBGMName);
        if (null != m_onClose)
        {
            m_onClose();
            m_onClose = null;
        }
        Unload();
    }

    //dobackwardstack时调用
    private void BtnBack()
    {
        // Returns to the tower-select page and refreshes it for the tower just left, keeping this
        // menu loaded.
        m_towerMgr.SetActive(false);
        m_selectTowerData.m_selectTowerMgr.SetActive(true);
        m_selectTowerData.RefreshSelectTowerMenu(m_currTowerId);
    }
    private void OnResumed()
    {
        // Rechecks the team hint on return, for example after BtnTeam's formation editor closes.
        RefreshTeamFlicker();
    }
    #endregion
}
