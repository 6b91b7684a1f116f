/*
 * Runs the world-map exploration menu. It pairs a scrollable chapter list with a map of chapter
 * marks, then shows a stage list and details panel for the chosen chapter, plus a separate
 * activity flow with event banners, difficulty buttons and time or entry-count limits. Initialize
 * builds the map marks once, then either lists chapters through ShowLevel or restores the last
 * selection from the LoadMap singleton through AutoSelectStage. Picking a chapter tweens
 * WorldMapObj toward its mark in OnStagePress; Update notices arrival and calls ShowStage, which
 * asks GameStageData for level info whose callback rebuilds the stage list. ShowSelectStage or
 * ShowSelectActivityStage fill the details, and OnConfirm or BtnEnter check level, AP and limits
 * before enterStage tells the server and switches game state, with LevelId, StageId, SelectId,
 * Currenttype and the two RespLevelInfo fields as the state all these steps share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mobage;
using UnityEngine;

/// <summary>
/// Public GameObject and label fields are scene references; private fields hold the selection
/// state. Awake must run before the first ShowSelectStage, because the stage panel layout is
/// computed from positions Awake caches.
/// </summary>
public class UIMenuWorldMap : MenuRootController
{
    /// <summary>
    /// One-shot switch read only by enterStage for non-activity stages. When set, enterStage clears
    /// it and shows MenuVrJoyBox with ChangeToLearnScene as the callback, so the stage starts with
    /// SceneType.LenrnType instead of SceneType.NormalType.
    /// </summary>
    public bool LenrnMode;
    /// <summary>
    /// Selected position, with -1 meaning none. While SelectLevel is true it indexes
    /// LevelMarkObject and LevelMarkStartPos on the map. Once a chapter is open it indexes
    /// ListObject and LevelInfo.stages and is passed to GetStageId. ShowStage and ShowSelectStage
    /// return early on -1, and ShowLevel resets it.
    /// </summary>
    public int SelectId = -1;
    /// <summary>
    /// Index into LevelInfoActivity.stages of the entry whose configid equals StageId, found by the
    /// scans in ShowSelectActivityStage and UpdateActivityStageTime. A value of -1 means no match.
    /// enterStage indexes stages with it for activity entry, so it must be valid by the time a
    /// stage is entered.
    /// </summary>
    public int SelectActivityId = -1;
    /// <summary>
    /// Raw chapter index over the full GetLevelCount(0) range, fed to GetLevelIdFromIndex and
    /// GetStageType by Update and AutoSelectStage. It can differ from SelectId, which counts only
    /// the chapters kept by the type filter in ShowLevel.
    /// </summary>
    public int SelectArrayIdIndex = -1; //比存表的数量多一个
    /// <summary>
    /// True while the chapter list and map are the active view, false once ShowStage opens a
    /// chapter's stages. OnBack, OnStagePress and UpdateStageTime branch on it to decide between
    /// map behaviour and stage-list behaviour.
    /// </summary>
    public bool SelectLevel = true; //选中的是章节的地图
    /// <summary>
    /// Guards the one-time block in Initialize, so map marks and the fixed-size buffers are built
    /// on the first call only and later opens reuse them.
    /// </summary>
    private bool first = true;
    /// <summary>
    /// Close callback supplied to Initialize. OnExit, OnBack and enterStage each invoke it and then
    /// null it, so it fires at most once per Initialize.
    /// </summary>
    public Action m_onClose;

    /// <summary>
    /// Background of the stage details panel; its y scale read in Awake is the base for the shrink
    /// factors applied in ShowSelectStage.
    /// </summary>
    public GameObject StagePannelBG;
    /// <summary>
    /// Root of the normal stage details. ShowActivitySelect hides it while the activity selector is
    /// open, and ShowSelectStage hides it for market stages.
    /// </summary>
    public GameObject StagePannelRoot;

    /// <summary>
    /// Sections of the stage details panel. ShowSelectStage moves the first two vertically from the
    /// positions cached in Awake, and shows the third only for stages not yet cleared.
    /// </summary>
    public GameObject StagePannel0;
    public GameObject StagePannel1;
    public GameObject StagePannel2;

    /// <summary>
    /// Scrollable UIGrid that holds either chapter rows or stage rows, depending on which builder
    /// last filled ListObject.
    /// </summary>
    public GameObject LevelList;
    public GameObject LevelScrollBar;
    /// <summary>
    /// Row template cloned by ShowLevel and the stage list builders; Initialize deactivates it so
    /// only clones appear.
    /// </summary>
    public GameObject StageItemSrc;
    public GameObject LevelBack;
    /// <summary>
    /// Confirm button. It is hidden whenever the view returns to chapters or activities, and shown
    /// again once ShowSelectStage has a stage.
    /// </summary>
    public GameObject LevelConfirm;

    /// <summary>
    /// AP display whose ApCurrent, ApLimit and Background children Update rewrites every frame; the
    /// fill is CurAP over MaxAP, so 30 of 120 AP fills a quarter.
    /// </summary>
    public GameObject ApObject;
    /// <summary>
    /// Map root, moved so the selected mark sits at its origin. Its local position becomes the
    /// negated mark position, set directly in Initialize and AutoSelectStage or by tween in
    /// OnStagePress and BtnActivity.
    /// </summary>
    public GameObject WorldMapObj;
    public UILabel WorldName;
    /// <summary>
    /// Mark template cloned once per included chapter in Initialize; the clones share its parent,
    /// and the template is hidden afterwards.
    /// </summary>
    public GameObject LevelMarkSrcObj;

    /// <summary>
    /// Sweep point counter shown in the normal stage panel only for cleared stages that allow
    /// sweeping, drawn as current/max and green for players with a VIP level above 0.
    /// </summary>
    public GameObject SweepPointObj;
    public UILabel SweepPointName;

    /// <summary>
    /// Current stage id, -1 when none. ShowLevel resets it, and OnConfirm, BtnEnter and
    /// OnQuickBattle return without acting while it or LevelId is -1.
    /// </summary>
    private int StageId = -1;
    /// <summary>
    /// Current chapter id. ShowStage sets it for normal and market chapters;
    /// ShowSelectActivityStage sets it from the server-side mapping of the stage id.
    /// </summary>
    private int LevelId = -1;
    /// <summary>
    /// Rows currently under LevelList: chapter rows from ShowLevel, or stage rows from
    /// CreatNewStageList and CreatMarketStageList. CleanList destroys them and nulls the field
    /// before each rebuild.
    /// </summary>
    private GameObject[] ListObject;

    /// <summary>
    /// Grid and template for the bonus rows that ShowSelectStage builds for stages not yet cleared.
    /// </summary>
    public GameObject BonusListPanel;
    public GameObject BonusObjSrc;
    /// <summary>
    /// Bonus rows plus three parallel arrays that GetStageBonusItem fills with id, drop type and
    /// count per slot. The arrays get five slots in Initialize and are reset to -1 by
    /// CleanBonusList.
    /// </summary>
    private GameObject[] BonusListObject;
    private int[] BonusListObjectID;
    private int[] BonusListObjectType;
    private int[] BonusListObjectCount;

    public GameObject ItemListPanel;
    public GameObject ItemObjSrc;
    /// <summary>
    /// Achievement item rows and the ids GetStageItem writes, five slots. An id of 0 or less leaves
    /// its row with the icon disabled.
    /// </summary>
    private GameObject[] ItemListObject;
    private int[] ItemListObjectID;

    public GameObject SecItemListPanel;
    public GameObject SecItemObjSrc;
    /// <summary>
    /// Secondary drop rows, with ids and drop types filled by GetStageSecItem, eight slots.
    /// ShowSelectActivityStage reuses the same two arrays for its icon slots.
    /// </summary>
    private GameObject[] SecItemListObject;
    private int[] SecItemListObjectID;
    private int[] SecItemListObjectType;

    /// <summary>
    /// Container of the coin, FP and gold reward labels in the normal stage panel.
    /// </summary>
    public GameObject BonusDesListObj;

    /// <summary>
    /// Latest level info for the opened normal chapter. GetJustLevelInfo and GetLevelInfo replace
    /// it, and the stage list, completion marks and achievement icons read its stages by row index.
    /// </summary>
    public RespLevelInfo LevelInfo;
    /// <summary>
    /// Latest level info for activity stages, stored when the level id maps to
    /// ExploreType.ActivityType. The difficulty, timer and entry-count logic looks its stages up by
    /// configid rather than by index.
    /// </summary>
    public RespLevelInfo LevelInfoActivity;

    /// <summary>
    /// Animated walker on the map. Its UISpriteAnimation prefix switches with movement direction
    /// and with whether tutorialIndex is 3 or less.
    /// </summary>
    public GameObject MoveTown;
    /// <summary>
    /// Direction of the last map move, chosen in OnStagePress and BtnActivity and read by Update to
    /// pick the idle sprite prefix on arrival.
    /// </summary>
    public bool Left = false;

    /// <summary>
    /// Map marks in chapter order, with their local positions at creation. Those stored positions
    /// are what the map centers on, so a selected mark's later 1.3 scale does not shift the target.
    /// </summary>
    private GameObject[] LevelMarkObject;
    /// <summary>
    /// Mark currently highlighted. OnStagePress and BtnActivity shrink the previous one back to
    /// scale 1 before replacing it.
    /// </summary>
    private GameObject SelectLevelMark;
    private Vector3[] LevelMarkStartPos;

    /// <summary>
    /// Stage ids for the general, elite and hell difficulties of the open activity.
    /// ShowSelectActivityStage sets them from the server mapping, and they are zeroed when the
    /// details close.
    /// </summary>
    private int m_generalStageId;
    private int m_eliteStageId;
    private int m_hellStageId;

    /// <summary>
    /// True while WorldMapObj is tweening toward EndX. Update polls it and, on arrival, opens the
    /// chapter or activity view and clears it.
    /// </summary>
    public bool Move = false;
    public float StartX;
    public float EndX;
    private Vector3 LevelListPos;
    private Vector3 StagePannel0Pos;
    private Vector3 StagePannel1Pos;
    /// <summary>
    /// Original y scale of StagePannelBG, the base for the 0.8 and 0.85 factors in ShowSelectStage.
    /// </summary>
    private float StagePannelHeight;
    /// <summary>
    /// ExploreType of the current selection stored as int, -1 before any. It decides which branch
    /// ShowStage, OnConfirm, BtnEnter and both periodic refreshes take.
    /// </summary>
    private int Currenttype = -1;
    /// <summary>
    /// Activity state code 0 to 6, set by the classification in ShowSelectActivityStage and
    /// UpdateActivityStageTime. In activity mode, BtnEnter allows entry for 0, 2, 3, 4 and 5,
    /// refuses 6 as out of entries, and refuses anything else as closed.
    /// </summary>
    private int CurrentActivityType = -1;
    /// <summary>
    /// Weekday number from ServerTime.Now, 0 for Sunday to 6 for Saturday. Activity marks whose
    /// GetLevelKind differs from it are hidden.
    /// </summary>
    private int NowKind = -1;
    /// <summary>
    /// Set when entry starts in OnConfirm or BtnEnter, cleared by enterStage or OnBack. While it is
    /// true, ShowSelectStage ignores presses, which covers the time an assist menu is open.
    /// </summary>
    public bool OnEnterStage = false;

    public int CurrType
    {
        get { return Currenttype; }
    }

    /// <summary>
    /// Seconds accumulated toward the next two-second refresh in UpdateStageTime and
    /// UpdateActivityStageTime; Initialize zeroes both.
    /// </summary>
    private float DelayTime = 0;
    private float DelayActivityTime = 0;

    /// <summary>
    /// Set by BtnActivity and AutoSelectStage. It makes Update open the activity selector on
    /// arrival, and makes GetLevelInfo send activity data to the banner builder, after which
    /// GetLevelInfo clears it.
    /// </summary>
    private bool m_bClickActivity = false;
    //活动关卡选择画面
    public GameObject m_activitySelect;
    /// <summary>
    /// Grid parent for the activity banners built by ShowActivityLevel and
    /// CreatNewActivityStageList; GetActivityBanner sorts its children.
    /// </summary>
    public GameObject m_activitySelectPanel;
    public GameObject m_activityDetails;
    public GameObject m_activitySelectItem;
    public GameObject m_scrollBar;
    public GameObject m_activityDetailsItem;
    /// <summary>
    /// Banner clones, each named with its stage id so BtnActivityDetails can parse the id back from
    /// the clicked object.
    /// </summary>
    private GameObject[] ActivitySelectObject;

    //活动难易度选择
    public GameObject m_btnGeneralBg;
    /// <summary>
    /// Highlight backgrounds of the three difficulty buttons. Their parents also hold the New and
    /// Clear markers, and a visible highlight is how BtnGeneral, BtnElite and BtnHell detect a
    /// repeat press.
    /// </summary>
    public GameObject m_btnEliteBg;
    public GameObject m_btnHellBg;

    //活动详细
    public GameObject m_btnQuickBattle;
    /// <summary>
    /// Labels of the activity details panel, refilled by ShowSelectActivityStage and every two
    /// seconds by UpdateActivityStageTime.
    /// </summary>
    public UILabel m_lblQuickTimes;
    public UILabel m_lblOpenTime;
    public UILabel m_lblOpenLimit;
    public UILabel m_lblCompleteCondition;
    public UILabel m_lblRequestlv;
    public UILabel m_lblActivityDesc;
    public UILabel m_lblCostAPDetails;
    public UILabel m_lblStageName;
    public UILabel m_activityGoalDesc;
    /// <summary>
    /// Star prefab loaded once in Awake and passed to SetMaidStar wherever rarity stars are drawn.
    /// </summary>
    private Transform m_starPref;
    public UITexture m_texActyDetailsBg;

    /// <summary>
    /// Caches the panel and list layout before anything moves it. The offsets ShowSelectStage
    /// applies are therefore measured from the original positions and do not pile up over repeated
    /// selections.
    /// </summary>
    void Awake()
    {
        StagePannel0Pos = StagePannel0.transform.localPosition;
        StagePannel1Pos = StagePannel1.transform.localPosition;
        StagePannelHeight = StagePannelBG.transform.localScale.y;
        LevelListPos = LevelList.transform.localPosition;
        OnEnterStage = false;
        SweepPointObj.SetActive(false);

        // The banner template starts hidden so only its clones appear in the grid.
        if (m_activitySelectItem.activeSelf)
        {
            m_activitySelectItem.SetActive(false);
        }

        // The null check keeps a prefab that is already assigned, so the Resources lookup runs
        // only when the field is empty.
        if (null == m_starPref)
        {
            m_starPref = Resources.Load("SceneRes/UIPreFab/Stars13", typeof(Transform)) as Transform;
        }
    }

    /// <summary>
    /// Opens the AP menu; OnQuickBattle, OnConfirm and BtnEnter open the same menu when current AP
    /// is below the stage's requirement.
    /// </summary>
    void OnApPress()
    {
        Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.AP);
    }

    /// <summary>
    /// Callback for refresh requests that must not rebuild any list. It only swaps in the new data,
    /// choosing the field by the type of data.levelId, and ignores null.
    /// </summary>
    void GetJustLevelInfo(RespLevelInfo data)
    {
        if (data == null) return;
        if (MonoSingleton<GameStageData>.ins.GetStageTypeFromLevelID(data.levelId) == (int)ExploreType.ActivityType)
        {
            LevelInfoActivity = data;
        }
        else
        {
            LevelInfo = data;
        }
    }
    
    /// <summary>
    /// Callback for requests that rebuild a list. Activity data goes to the banner list only while
    /// m_bClickActivity is set. Activity data arriving without the flag falls through to the else
    /// branch, is stored in LevelInfo and rebuilds the normal stage list.
    /// </summary>
    void GetLevelInfo(RespLevelInfo data)
    {
        if (data == null) return;
        if (MonoSingleton<GameStageData>.ins.GetStageTypeFromLevelID(data.levelId) == (int)ExploreType.ActivityType && m_bClickActivity)
        {
            LevelInfoActivity = data;
            // Cleared before the rebuild, so later callbacks take the normal path until
            // BtnActivity or AutoSelectStage sets the flag again.
            m_bClickActivity = false;
            CreatNewActivityStageList(LevelInfoActivity.levelId);
        }
        else
        {
            LevelInfo = data;
            CreatNewStageList();
        }
    }

    /// <summary>
    /// Picks GetLevelInfo or GetJustLevelInfo as the callback. Activity, Force and LevelID go
    /// unchanged to RequestSingleLeveInfo; the activity paths pass -1 as LevelID.
    /// </summary>
    void RequestLevelInfo(bool Activity, bool Force, int LevelID, bool CreateNewList)
    {
         if (CreateNewList) 
             MonoSingleton<GameStageData>.ins.RequestSingleLeveInfo(Activity, Force, LevelID, (data) => GetLevelInfo(data)); //Update Stage State
         else
             MonoSingleton<GameStageData>.ins.RequestSingleLeveInfo(Activity, Force, LevelID, (data) => GetJustLevelInfo(data)); //Update Stage State
    }

    /// <summary>
    /// Tells the server which level and stage are being entered. It is skipped in Local connection
    /// state, and the reply is only signalled as OnPlayerChange, with no callback here.
    /// </summary>
    void RequestEnterStage()
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            SimpleJson.JsonObject parms = new SimpleJson.JsonObject { { "levelId", LevelId }, { "stageId", StageId } };
            Debug.Log("RequestEnterStage..Level: " + LevelId + " Stage: " + StageId);
            MonoSingleton<WWWConnect>.ins.Request("area.mapHandler.enterStage", parms, E_SignalType.OnPlayerChange, null);
        }
    }

    /// <summary>
    /// Translates a position among visible rows into that row's UIMenySelectList, skipping rows
    /// hidden by ShowLevel. Example: rows A visible, B hidden, C visible; IndexOnShowList 1 steps
    /// past A, ignores B and returns C. Returns null without a list or when the position is past
    /// the last visible row.
    /// </summary>
    public UIMenySelectList GetShowIndexID(int IndexOnShowList)
    {
        if (ListObject == null)
            return null;

        int Index = 0;
        for (int i = 0; i < ListObject.Length; i++)
        {
            if (ListObject[i].activeInHierarchy)
            {//隐藏里没算
                if (IndexOnShowList == (Index))
                {
                    return ListObject[i].GetComponent<UIMenySelectList>();
                }
                else
                {
                    Index++;
                }
            }

        }
        return null;
    }

    /// <summary>
    /// Runs each time the menu opens. The first call builds map marks and buffers. Every call
    /// resets the refresh timers, stores the close callback, may trigger the activity tutorial, and
    /// then either restores the last selection or lists chapters.
    /// </summary>
    public void Initialize(Action onClose = null)
    {

        // Timers restart so the first periodic refresh after opening waits two full seconds.
        DelayTime = 0;
        DelayActivityTime = 0;
        m_onClose = onClose;
        if (first)
        {
            #region first
            first = false;

            // Templates are hidden so that only their clones ever appear in the grids.
            StageItemSrc.SetActive(false);
            BonusObjSrc.SetActive(false);
            ItemObjSrc.SetActive(false);
            SecItemObjSrc.SetActive(false);

            // Fixed buffers that GetStageBonusItem, GetStageItem and GetStageSecItem fill. Their
            // returned counts size the row arrays and index these buffers, so those counts are
            // assumed to fit five and eight slots.
            BonusListObjectID = new int[5];
            BonusListObjectType = new int[5];
            BonusListObjectCount = new int[5];
            ItemListObjectID = new int[5];
            SecItemListObjectID = new int[8];
            SecItemListObjectType = new int[8];

            // Both arrays are sized by the NormalType chapter count, while the loop below walks
            // all GetLevelCount(0) chapters. LevelMarkObjectIndex advances only for chapters of
            // the four listed types, so marks stay packed in list order.
            LevelMarkObject = new GameObject[(int)MonoSingleton<GameStageData>.ins.GetLevelCount((int)ExploreType.NormalType)];
            LevelMarkStartPos = new Vector3[(int)MonoSingleton<GameStageData>.ins.GetLevelCount((int)ExploreType.NormalType)];
            int LevelMarkObjectIndex = 0;
            // Convert.ToInt16 on DayOfWeek gives 0 for Sunday up to 6 for Saturday.
            NowKind = Convert.ToInt16(ServerTime.Now.DayOfWeek);
            for (int i = 0; i < MonoSingleton<GameStageData>.ins.GetLevelCount(0); i++)
            {
                if (MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.NormalType ||
                    MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.ActivityType ||
                    MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.MarketType ||
                    MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.SPVPType)
                {
                    LevelMarkObject[LevelMarkObjectIndex] = Instantiate(LevelMarkSrcObj) as GameObject;
                    LevelMarkObject[LevelMarkObjectIndex].transform.parent = LevelMarkSrcObj.transform.parent;
                    LevelMarkObject[LevelMarkObjectIndex].transform.localScale = new Vector3(1, 1, 1);
                    // The mark is placed at the chapter's configured map coordinates, truncated to
                    // whole units by the int casts.
                    LevelMarkObject[LevelMarkObjectIndex].transform.localPosition = new Vector3((int)MonoSingleton<GameStageData>.ins.GetLevelX(MonoSingleton<GameStageData>.ins.GetLevelIdFromIndex(i)), (int)MonoSingleton<GameStageData>.ins.GetLevelY(MonoSingleton<GameStageData>.ins.GetLevelIdFromIndex(i)), 0);
                    UIItemIcon96.SetTexture(LevelMarkObject[LevelMarkObjectIndex].transform.FindChild("Background").GetComponent<UITexture>(), MonoSingleton<GameStageData>.ins.GetItemIcon(MonoSingleton<GameStageData>.ins.GetLevelIdFromIndex(i)));
                    // Stored so the map can later be centered on this mark by moving WorldMapObj
                    // to the negated position.
                    LevelMarkStartPos[LevelMarkObjectIndex] = LevelMarkObject[LevelMarkObjectIndex].transform.localPosition;
                    LevelMarkObject[LevelMarkObjectIndex].SetActive(true);
                    // An activity chapter's mark shows only on the weekday its GetLevelKind
                    // matches; for example, kind 3 shows only when NowKind is 3, a Wednesday.
                    if (MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.ActivityType && MonoSingleton<GameStageData>.ins.GetLevelKind(MonoSingleton<GameStageData>.ins.GetLevelIdFromIndex(i)) != NowKind)
                    {
                        LevelMarkObject[LevelMarkObjectIndex].SetActive(false);
                    }
                    LevelMarkObjectIndex++;
                }
            }
            LevelMarkSrcObj.SetActive(false);

            // Starts centered on the mark stored at index 9 by placing WorldMapObj at that mark's
            // negated x and y, which needs at least ten included chapters. StartX and EndX both
            // take the map's world x and Move is false, so Update does nothing until a selection
            // starts a tween.
            WorldMapObj.transform.localPosition = new Vector3(-LevelMarkStartPos[9].x, -LevelMarkStartPos[9].y, 0);
            StartX = WorldMapObj.transform.position.x;
            EndX = WorldMapObj.transform.position.x;
            Left = true;
            Move = false;

            // The initial sprite prefix is built from the player's career while tutorialIndex is 3
            // or less, and is a fixed prefix afterwards.
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
            {
                MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "P0" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career + "R";
            }
            else
            {
                MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "TuIL";
            }
            #endregion first
        }
        // The walker is reactivated on every open, not only the first.
        MoveTown.SetActive(true);
        DoActivityTutorial();
        // BackWorldMap is consumed here, so only the first open after the flag is set restores the
        // previous selection.
        if (MonoSingleton<LoadMap>.ins.BackWorldMap)
        {
            MonoSingleton<LoadMap>.ins.BackWorldMap = false;
            AutoSelectStage();
        }
        else
        {
            ShowLevel();
        }     
    }

    /// <summary>
    /// Re-checks the activity tutorial trigger when the menu comes back to the front.
    /// </summary>
    void OnResume()
    {
        DoActivityTutorial();
    }

    /// <summary>
    /// Asks TutorialManager to start the ClosedActivity client tutorial when no tutorial is running
    /// and the player has reached openActivityLv; whether it plays again is decided by
    /// TutorialManager.
    /// </summary>
    void DoActivityTutorial()
    {
        if (!Singleton<TutorialManager>.ins.IsInTutorial)
        {
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv >= StaticConfigure.ins.playerAttr.openActivityLv)
            {
                Singleton<TutorialManager>.ins.StartInClient((int)TutorialManager.TriggerClientTutorialID.ClosedActivity);
            }
        }
    }


    /// <summary>
    /// Fires the close callback once, then unloads without clearing the row list, unlike the close
    /// branch of OnBack.
    /// </summary>
    void OnExit()
    {
        if (m_onClose != null)
        {
            m_onClose();
            m_onClose = null;
        }
        Unload();
    }

    /// <summary>
    /// Backs out one view at a time: activity selector to chapter list, open chapter to chapter
    /// list, and from the chapter list it closes the menu. OnEnterStage is cleared first, so a
    /// cancelled entry no longer blocks stage presses.
    /// </summary>
    void OnBack()
    {
        OnEnterStage = false;
        // Restores the list and scrollbar that BtnActivity hid before showing the chapters again.
        if (m_activitySelect.activeSelf)
        {
            LevelList.SetActive(true);
            LevelScrollBar.SetActive(true);
            ShowLevel();
            m_activitySelect.SetActive(false);
            m_scrollBar.SetActive(false);
        }
        else if (!SelectLevel)
        {
            ShowLevel();
        }
        else
        {
            CleanList();
            if (m_onClose != null)
            {
                m_onClose();
                m_onClose = null;
            }
            Unload();
        }
    }

    /// <summary>
    /// Starts a sweep of the selected stage. It does nothing without a selection, yields when the
    /// FirstKillGoblin tutorial starts, and acts only outside Local state.
    /// </summary>
    void OnQuickBattle()
    {
        if (LevelId == -1 || StageId == -1)
            return;
        if (LevelId == -1 || StageId == -1)
        {
            return;
        }
        // A non-null result from StartInClient means a tutorial took over, so the sweep waits for
        // a later press.
        if (Singleton<TutorialManager>.ins.StartInClient((int)TutorialManager.TriggerClientTutorialID.FirstKillGoblin) != null)
        {
            return;
        }
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, StageId))
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_RequireLevel") + ": " +
                    MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, StageId), string.Empty, UIWidget.Pivot.Center, null);
            }
            else
            {
                // Checks run in the order level, AP, sweep points. Zero or fewer sweep points
                // opens MenuSP with RefreshActySweepPoint as its callback, so the counter is
                // redrawn afterwards.
                if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP < MonoSingleton<GameStageData>.ins.GetrequireAP(LevelId, StageId))
                {
                    Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.AP);
                }
                else if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint <=0)
                {
                    Singleton<MenuSP>.ins.Show(new Action(RefreshActySweepPoint));
                }
                else
                {
                    Singleton<MenuQuickBattleResultPVE>.ins.Show(LevelId, StageId);
                }
            }
        }
    }

    /// <summary>
    /// Confirm handler for normal and market stages; BtnEnter is the activity counterpart.
    /// </summary>
    void OnConfirm()
    {
        // The player's level at confirm time is stored first. AutoSelectStage compares it with the
        // level after returning to decide whether to look for newly unlocked quests.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer != null)
        {
            MonoSingleton<GameStageData>.ins.GetNewStoryLV = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv;        //未解锁关卡功能使用该默认等级
        }

        if (LevelId == -1 || StageId == -1)
            return;
        if (LevelId == -1 || StageId == -1)
        {
            return;
        }
        // Market stages open a shop instead of a battle: row 0 opens gacha once tutorialIndex
        // reaches 1, and any other row opens the item store.
        if (Currenttype == (int)ExploreType.MarketType)
        {
            if (SelectId == 0)
            {
                if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex < 1)
                {
                    Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_CantEnter"), string.Empty, UIWidget.Pivot.Center, null);
                }
                else
                {
                    Singleton<MenuGacha>.ins.Show();
                    Singleton<MenuGacha>.ins.m_menuCtrl.LobbyIn = false;
                }
            }
            else
            {
                Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem);
            }

        }
        else
        {

        // Level and AP are checked before entering; when both fail, the level message is the one
        // shown.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {

            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, StageId))
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_RequireLevel") + ": " +
                    MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, StageId), string.Empty, UIWidget.Pivot.Center, null);
                return;
            }
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP < MonoSingleton<GameStageData>.ins.GetrequireAP(LevelId, StageId))
            {
                Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.AP);
                return;
            }
        }

        // Stages without assist enter right away after clearing AssistInfo. Otherwise the assist
        // menu opens, with the stage's event value when the event type is SuitableMaidAssist. In
        // the assist branches OnEnterStage stays true and this method does not call enterStage.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            OnEnterStage = true;
            if (MonoSingleton<GameStageData>.ins.GetStageIsAssist(LevelId, StageId) == 0)
            {
                Singleton<PlayerInfoManager>.ins.AssistInfo = null;
                enterStage();
            }
            else if(MonoSingleton<GameStageData>.ins.GetStageEventType(LevelId, StageId)== (int)AssitsType.SuitableMaidAssist)
            {
                Singleton<MenuAssist>.ins.Show(MonoSingleton<GameStageData>.ins.GetStageEventValue(LevelId, StageId));
            }
            else
            {
                Singleton<MenuAssist>.ins.Show();
            }
        }
        }
    }

    /// <summary>
    /// Final entry step, public so other menus can call it. It clears the list and fires the close
    /// callback, aligns LevelId with the level the stage id maps to on the server, sends the enter
    /// request, and switches GameStateManager to GS_Explore with GS_Lobby as the return state.
    /// </summary>
    public void enterStage()
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            CleanList();
            if (m_onClose != null)
            {
                m_onClose();
                m_onClose = null;
            }
            // When LevelId differs from the server mapping of StageId, the mapped id replaces it,
            // unless the mapping returns -1; in that case LevelId is kept and only a log is
            // written.
            if (LevelId != (MonoSingleton<GameStageData>.ins.GetLevelIdByServer(StageId)))
            {
                if (MonoSingleton<GameStageData>.ins.GetLevelIdByServer(StageId) == -1)
                {
                    Debug.Log("Level....ERROR!!!!!!");
                }
                else
                {
                    LevelId = MonoSingleton<GameStageData>.ins.GetLevelIdByServer(StageId);
                }
            }
            else
            {
                Debug.Log("Level != Server...ERROR!!!");
            }

            RequestEnterStage();
            OnEnterStage = false;
            // Activity entry passes the LevelInfoActivity entry at SelectActivityId, and normal
            // entry passes the LevelInfo entry at SelectId, so the matching index must be valid
            // here.
            if (Currenttype == (int)ExploreType.ActivityType)
            {
                if (StageId != LevelInfoActivity.stages[SelectActivityId].configid)
                {
                    Debug.Log("SelectActivityId.....Error");
                }
                MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Explore), LevelId, StageId, LevelInfoActivity.stages[SelectActivityId], typeof(GS_Lobby), null, 0, SceneType.ActivityType);
            }
            else
            {
                if (LenrnMode)
                {
                    LenrnMode = false;
                    Singleton<MenuVrJoyBox>.ins.Show(ChangeToLearnScene);
                }
                else
                {
                    MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Explore), LevelId, StageId, LevelInfo.stages[SelectId], typeof(GS_Lobby), null, 0,
                    SceneType.NormalType);
                }
            }
        }
    }

    /// <summary>
    /// Callback given to MenuVrJoyBox in learn mode. It starts the same stage as the normal path,
    /// but with SceneType.LenrnType.
    /// </summary>
    void ChangeToLearnScene()
    {
        MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Explore), LevelId, StageId, LevelInfo.stages[SelectId], typeof(GS_Lobby), null, 0, SceneType.LenrnType);
    }

    /// <summary>
    /// On the map, starts a tween toward the mark at SelectId and lets Update finish the selection
    /// on arrival. Inside a chapter, closes the activity selector and shows the details of the
    /// stage in row SelectId.
    /// </summary>
    void OnStagePress()
    {
        if (SelectLevel)
        {
            Move = true;
            // The map's x is the negated mark x, so a current x above the target means the map
            // moves left. Example: map at 100 and mark at 300 give target -300; since 100 > -300,
            // Left is true and EndX is -300.
            if (WorldMapObj.transform.localPosition.x > -LevelMarkStartPos[SelectId].x)
            {
                if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
                {
                    MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "P0" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career + "R";
                }
                else
                {
                    MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "TuL";
                }
                EndX = -LevelMarkStartPos[SelectId].x;
                Left = true;
            }
            else
            {
                if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
                {
                    MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "P0" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career + "L";
                }
                else
                {
                    MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "TuR";
                }
                EndX = -LevelMarkStartPos[SelectId].x;
                Left = false;
            }
            // The tween lasts 0.7 s while tutorialIndex is 3 or less, and 1.0 s after.
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
            {
                TweenPosition.Begin(WorldMapObj, (float)0.7, new Vector3(-LevelMarkStartPos[SelectId].x, -LevelMarkStartPos[SelectId].y, 0));
            }
            else
            {
                TweenPosition.Begin(WorldMapObj, (float)1.0, new Vector3(-LevelMarkStartPos[SelectId].x, -LevelMarkStartPos[SelectId].y, 0));
            }

            // The previous highlight shrinks back to normal size now; the new mark is only
            // enlarged by Update when the tween ends.
            if (SelectLevelMark != null)
            {
                SelectLevelMark.transform.localScale = new Vector3(1, 1, 1);
            }
            SelectLevelMark = LevelMarkObject[SelectId];

        }
        else
        {
            // Inside a chapter, the row index is turned into a stage id through GetStageId.
            ShowActivitySelect(false);
            ShowSelectStage(MonoSingleton<GameStageData>.ins.GetStageId(LevelId, SelectId));
        }
    }

    /// <summary>
    /// Each frame either finishes a map move or runs the two-second refreshes, then rewrites the AP
    /// display.
    /// </summary>
    void Update()
    {
        if (Move)
        {
            StartX = WorldMapObj.transform.localPosition.x;
            // Arrival test: the map counts as arrived when its local x is strictly within 2 units
            // of EndX. Example: x -298.5 with EndX -300 gives 1.5, inside the band; -297 gives 3
            // and keeps waiting.
            if (StartX - EndX < 2 & StartX - EndX > -2)
            {
                if (Left)
                {
                    if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
                    {
                        MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "P0" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career + "R";
                    }
                    else
                    {
                        MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "TuIL";
                    }
                }
                else
                {
                    if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
                    {
                        MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "P0" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career + "L";
                    }
                    else
                    {
                        MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "TuIR";
                    }
                }
                // Arrival enlarges the selected mark to 1.3 over 0.2 s and clears Move, so this
                // block runs once per move.
                TweenScale.Begin(SelectLevelMark, (float)0.2, new Vector3((float)1.3, (float)1.3, (float)1.3));
                Move = false;
                // Activity moves open the activity selector. Chapter moves pass the raw chapter
                // index through GetLevelIdFromIndex and GetStageType to ShowStage.
                if (m_bClickActivity)
                {
                    ShowStage_Activity(-1);
                }
                else
                {
                    ShowStage(MonoSingleton<GameStageData>.ins.GetLevelIdFromIndex(SelectArrayIdIndex), MonoSingleton<GameStageData>.ins.GetStageType(SelectArrayIdIndex));
                }
            }
        }
        else
        {
            // The periodic refreshes run only while no move is in progress.
            UpdateStageTime();
            UpdateActivityStageTime();
        }

        ((ApObject.transform.FindChild("ApCurrent")).gameObject.GetComponent<UILabel>()).text = (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP).ToString();
        ((ApObject.transform.FindChild("ApLimit")).gameObject.GetComponent<UILabel>()).text = "/" + (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxAP).ToString();
        ((ApObject.transform.FindChild("Background")).gameObject.GetComponent<UISprite>()).fillAmount = (float)((float)Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP / (float)Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxAP);

    }

    /// <summary>
    /// Message box callback from AutoSelectStage; the tutorial menu opens only when go is true.
    /// </summary>
    void PopMenuStory(bool go)
    {
        if (go)
        {
            Singleton<MenuTutorial>.ins.Show();
        }
    }

    /// <summary>
    /// Restores the view the player left, by reading the selection fields from LoadMap and jumping
    /// the map without a tween. Normal chapters reopen through ShowStage; activity stages reopen
    /// the selector and then, after a short delay, the details panel.
    /// </summary>
    void AutoSelectStage()
    {
        StagePannelRoot.SetActive(false);
        LevelConfirm.SetActive(false);

        SelectLevel = MonoSingleton<LoadMap>.ins.SelectLevel;
        SelectId = MonoSingleton<LoadMap>.ins.SelectId;
        // For activity levels SelectArrayIdIndex keeps its current value; the LoadMap value in
        // that case is the weekday number written by CreatNewActivityStageList, not a chapter
        // index.
        if (MonoSingleton<GameStageData>.ins.GetStageTypeFromLevelID(MonoSingleton<LoadMap>.ins.LevelID) == (int)ExploreType.ActivityType)
        {
        }
        else
        {
            SelectArrayIdIndex = MonoSingleton<LoadMap>.ins.SelectArrayIdIndex;
        }
        LevelId = MonoSingleton<LoadMap>.ins.LevelID;
        StageId = MonoSingleton<LoadMap>.ins.StageID;

        // Jumps straight to the mark and highlights it at 1.3, the same end state Update reaches
        // after a tween.
        WorldMapObj.transform.localPosition = new Vector3(-LevelMarkStartPos[MonoSingleton<LoadMap>.ins.SelectId].x, -LevelMarkStartPos[MonoSingleton<LoadMap>.ins.SelectId].y, 0);
        SelectLevelMark = LevelMarkObject[MonoSingleton<LoadMap>.ins.SelectId];
        SelectLevelMark.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        Move = false;
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
        {
            MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "P0" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career + "R";
        }
        else
        {
            MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "TuIL";
        }

        // Activity restore: the flag routes later callbacks to the banner list. The first request
        // only refreshes LevelInfoActivity, ShowStage_Activity requests again and rebuilds the
        // banners, and the coroutine then opens the details for StageId.
        if (MonoSingleton<GameStageData>.ins.GetStageTypeFromLevelID(MonoSingleton<LoadMap>.ins.LevelID) == (int)ExploreType.ActivityType)
        {
            m_bClickActivity = true;
            RequestLevelInfo(true, false, -1, false);
            ShowStage_Activity(-1);
            StartCoroutine(BtnActyDetailsByStageId(StageId));
        }
        else
        {
            ShowStage(MonoSingleton<GameStageData>.ins.GetLevelIdFromIndex(SelectArrayIdIndex), MonoSingleton<GameStageData>.ins.GetStageType(SelectArrayIdIndex));
        }

        // Outside tutorials, a level different from the one stored at confirm triggers
        // GetNewLevel. If a quest unlocked between the two levels, a message appears whose answer
        // goes to PopMenuStory. Example: confirmed at level 10 and back at level 11 checks for
        // quests unlocked from 10 to 11.
        if (!Singleton<TutorialManager>.ins.IsInTutorial)
        {
            if (MonoSingleton<GameStageData>.ins.GetNewStoryLV != Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
            {
                MonoSingleton<GameStageData>.ins.GetNewLevel();

                if (Singleton<PlayerInfoManager>.ins.LocalPlayer.HasUnlockedQuest(MonoSingleton<GameStageData>.ins.GetNewStoryLV, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv))
                {
                    Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_MissionUnlock"), null,
                        PopMenuStory, UIWidget.Pivot.Center);
                }
            }
        }
    }

    /// <summary>
    /// DestroyImmediate removes the rows at once rather than at frame end, so a list rebuilt right
    /// after does not share LevelList with the old rows when the grid repositions.
    /// </summary>
    void CleanList()
    {
        if (ListObject != null)
        {
            for (int i = 0; i < ListObject.Length; i++)
            {
                ListObject[i].SetActive(false);
                DestroyImmediate(ListObject[i]);
                ListObject[i] = null;
            }
            ListObject = null;
        };
    }

    /// <summary>
    /// Resets the id buffer to -1, then destroys the rows with Destroy, which completes at frame
    /// end; deactivating them first makes them disappear immediately.
    /// </summary>
    void CleanItemList()
    {
        for (int i = 0; i < ItemListObjectID.Length; i++)
        {
            ItemListObjectID[i] = -1;
        }
        if (ItemListObject != null)
        {
            for (int i = 0; i < ItemListObject.Length; i++)
            {
                ItemListObject[i].SetActive(false);
                Destroy(ItemListObject[i]);
            }
            ItemListObject = null;
        };
    }

    /// <summary>
    /// Skips null slots, which ShowSelectStage leaves for drop entries with a negative id.
    /// </summary>
    void CleanSecItemList()
    {
        for (int i = 0; i < SecItemListObjectID.Length; i++)
        {
            SecItemListObjectID[i] = -1;
            SecItemListObjectType[i] = -1;
        }
        if (SecItemListObject != null)
        {
            for (int i = 0; i < SecItemListObject.Length; i++)
            {
                if (SecItemListObject[i] == null) continue;
                SecItemListObject[i].SetActive(false);
                Destroy(SecItemListObject[i]);
            }
            SecItemListObject = null;
        };
    }

    /// <summary>
    /// Resets the three bonus buffers to -1 before the next GetStageBonusItem fill, and destroys
    /// the rows.
    /// </summary>
    void CleanBonusList()
    {
        for (int i = 0; i < BonusListObjectID.Length; i++)
        {
            BonusListObjectID[i] = -1;
            BonusListObjectType[i] = -1;
            BonusListObjectCount[i] = -1;
        }
        if (BonusListObject != null)
        {
            for (int i = 0; i < BonusListObject.Length; i++)
            {
                BonusListObject[i].SetActive(false);
                Destroy(BonusListObject[i]);
            }
            BonusListObject = null;
        }
    }

    /// <summary>
    /// Returns the raw index of the first NormalType chapter, or 8 when none is found.
    /// </summary>
    public int GetSelectArrayIdIndex1()
    {
        int No = 0;
        for (int i = 0; i < MonoSingleton<GameStageData>.ins.GetLevelCount(0); i++)
        {
            if (MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.NormalType)
            {
                return i;
            }
        }

        return 8;//GetSelectArrayIdIndex1
    }

    /// <summary>
    /// No increases on every pass, so the result equals the raw index of the first NormalType
    /// chapter here too; 7 is returned when none is found.
    /// </summary>
    public int GetSelectId1()
    {
        int No = 0;
        for (int i = 0; i < MonoSingleton<GameStageData>.ins.GetLevelCount(0); i++)
        {
            if (MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.NormalType)
            {
                return No;
            }
            No++;
        }
        return 7;//GetSelectId1
    }

    /// <summary>
    /// Returns to the chapter view. It clears the selection, hides the stage panels and rebuilds
    /// one row per chapter of the four listed types, in the same order Initialize built the marks.
    /// </summary>
    public void ShowLevel()
    {
        SelectArrayIdIndex = -1;
        SelectId = -1;
        StageId = -1;
        LevelId = -1;
        SelectLevel = true;

        WorldName.text = Localization.instance.Get("LOBBY_Explore");
        SweepPointObj.SetActive(false);
        StagePannelRoot.SetActive(false);
        LevelConfirm.SetActive(false);
        LevelList.GetComponent<UIDraggablePanel>().ResetPosition();
        CleanList();
        // Sized by the NormalType count like LevelMarkObject, while ListObjectIndex advances only
        // for included chapters.
        ListObject = new GameObject[MonoSingleton<GameStageData>.ins.GetLevelCount((int)ExploreType.NormalType)];
        int ListObjectIndex = 0;
        for (int i = 0; i < MonoSingleton<GameStageData>.ins.GetLevelCount(0); i++)
        {
            if (MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.NormalType ||
                    MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.ActivityType ||
                    MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.MarketType ||
                    MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.SPVPType)
            {
                ListObject[ListObjectIndex] = Instantiate(StageItemSrc) as GameObject;
                ListObject[ListObjectIndex].transform.parent = LevelList.transform;
                ListObject[ListObjectIndex].transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                ListObject[ListObjectIndex].transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                // Each row records its position among the rows and its raw chapter index, the same
                // pair this class holds as SelectId and SelectArrayIdIndex.
                ListObject[ListObjectIndex].GetComponent<UIMenySelectList>().IndexID = ListObjectIndex;
                ListObject[ListObjectIndex].GetComponent<UIMenySelectList>().LevelArrayIndexID = i;
                ListObject[ListObjectIndex].GetComponent<UIMenySelectList>().Level = true;

                ((ListObject[ListObjectIndex].transform.FindChild("Label")).GetComponent<UILabel>()).text =
                MonoSingleton<GameStageData>.ins.GetLevelName(MonoSingleton<GameStageData>.ins.GetLevelIdFromIndex(i));

                (ListObject[ListObjectIndex].transform.FindChild("Select").gameObject).SetActive(false);
                (ListObject[ListObjectIndex].transform.FindChild("TimeLabel").gameObject).SetActive(false);
                (ListObject[ListObjectIndex].transform.FindChild("New").gameObject).SetActive(false);
                (ListObject[ListObjectIndex].transform.FindChild("Clean").gameObject).SetActive(false);
                (ListObject[ListObjectIndex].transform.FindChild("CleanGo").gameObject).SetActive(false);
                // Only normal chapters get a New marker, set up by RefLevelPoint.
                if (MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.NormalType)
                {
                    MonoSingleton<GameStageData>.ins.RefLevelPoint(i, ListObject[ListObjectIndex].transform.FindChild("New").gameObject);
                }

                // Market and SPVP rows show no level requirement text.
                if (MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.MarketType
                    || MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.SPVPType)
                {
                    ((ListObject[ListObjectIndex].transform.FindChild("WarningLabel")).GetComponent<UILabel>()).text =
                        string.Empty;
                }
                else
                {
                    ((ListObject[ListObjectIndex].transform.FindChild("WarningLabel")).GetComponent<UILabel>()).text =
                     Localization.instance.Get("EXPLORE_RequireLevel") + ": " +
                     MonoSingleton<GameStageData>.ins.GetLevelReqLv(MonoSingleton<GameStageData>.ins.GetLevelIdFromIndex(i));
                }

                // A chapter whose required level is above the player's is tinted red with the lock
                // shown; for example, requirement 15 at player level 12 locks it, while
                // requirement 12 does not.
                if (MonoSingleton<GameStageData>.ins.GetLevelReqLv(MonoSingleton<GameStageData>.ins.GetLevelIdFromIndex(i)) > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
                {
                    (ListObject[ListObjectIndex].transform.FindChild("Lock").gameObject).SetActive(true);
                    (ListObject[ListObjectIndex].transform.FindChild("Background").GetComponent<UISprite>()).color = new Color(0.9411765f, 0.19607843f, 0.19607843f, 0.627451f);
                    if (MonoSingleton<GameStageData>.ins.GetStageType(i) != (int)ExploreType.MarketType && MonoSingleton<GameStageData>.ins.GetStageType(i) != (int)ExploreType.SPVPType)
                    {
                        (ListObject[ListObjectIndex].transform.FindChild("WarningLabel").GetComponent<UILabel>()).color = new Color(1f, 0, 0, 1f);
                    }
                }
                else
                {
                    (ListObject[ListObjectIndex].transform.FindChild("Lock").gameObject).SetActive(false);
                    (ListObject[ListObjectIndex].transform.FindChild("Background").GetComponent<UISprite>()).color = new Color(0.07058824f, 0.54509807f, 0.9411765f, 0.627451f);
                    // The market stays locked until tutorialIndex reaches 1, even when the level
                    // is met.
                    if (MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.MarketType && Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex < 1)
                    {
                        (ListObject[ListObjectIndex].transform.FindChild("Lock").gameObject).SetActive(true);
                        (ListObject[ListObjectIndex].transform.FindChild("Background").GetComponent<UISprite>()).color = new Color(0.9411765f, 0.19607843f, 0.19607843f, 0.627451f);
                    }
                    if (MonoSingleton<GameStageData>.ins.GetStageType(i) != (int)ExploreType.MarketType
                        && MonoSingleton<GameStageData>.ins.GetStageType(i) != (int)ExploreType.SPVPType)
                    {
                        (ListObject[ListObjectIndex].transform.FindChild("WarningLabel").GetComponent<UILabel>()).color = new Color(1f, 1f, 1f, 1f);
                    }
                }

                ListObject[ListObjectIndex].SetActive(true);
                // Hidden rows still occupy ListObject slots, which is why GetShowIndexID and
                // UpdateStageTime look only at active rows.
                if (MonoSingleton<GameStageData>.ins.GetStageType(i) == (int)ExploreType.ActivityType)
                {
                    ListObject[ListObjectIndex].SetActive(false);   //活动入口在活动选择关卡面板
                }
                ListObjectIndex++;
            }
        }
        // The grid lays out the new rows on its next update.
        LevelList.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Stores a weekday-based selection in LoadMap, then rebuilds one banner per stage id in
    /// g_stageIdGroup; CreatNewActivityStageList runs the same steps.
    /// </summary>
    void ShowActivityLevel(int levelId_)
    {
        // DayOfWeek is shifted so Monday is 0, and Sunday's -1 wraps to 6. Example: Monday gives
        // SelectId 0 and SelectArrayIdIndex 1; Sunday gives 6 and 0.
        MonoSingleton<LoadMap>.ins.SelectId = Convert.ToInt16(ServerTime.Now.DayOfWeek) - 1;
        if (MonoSingleton<LoadMap>.ins.SelectId == -1)
            MonoSingleton<LoadMap>.ins.SelectId = 6;
        MonoSingleton<LoadMap>.ins.SelectArrayIdIndex = Convert.ToInt16(ServerTime.Now.DayOfWeek);
        MonoSingleton<LoadMap>.ins.SelectLevel = true;
        m_activitySelectPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        // Old banners are destroyed immediately, before new ones join the same grid.
        if (ActivitySelectObject != null)
        {
            for (int i = 0; i < ActivitySelectObject.Length; i++)
            {
                ActivitySelectObject[i].SetActive(false);
                DestroyImmediate(ActivitySelectObject[i]);
                ActivitySelectObject[i] = null;
            }
            ActivitySelectObject = null;
        }
        ActivitySelectObject = new GameObject[MonoSingleton<GameStageData>.ins.g_stageIdGroup.Length];
        int ActivitySelectObjectIndex = 0;
        for (int i = 0; i < ActivitySelectObject.Length; i++)
        {            
            ActivitySelectObject[ActivitySelectObjectIndex] = Instantiate(m_activitySelectItem) as GameObject;
            ActivitySelectObject[ActivitySelectObjectIndex].transform.parent = m_activitySelectPanel.transform;
            ActivitySelectObject[ActivitySelectObjectIndex].transform.localScale = new UnityEngine.Vector3(1, 1, 1);
            ActivitySelectObject[ActivitySelectObjectIndex].transform.localPosition = new UnityEngine.Vector3(0, 0, -3);
            // The stage id as the object's name is what BtnActivityDetails parses on click.
            ActivitySelectObject[ActivitySelectObjectIndex].name = (MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]).ToString();
            (ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("costAP").FindChild("lbl_costAP")).GetComponent<UILabel>().text = ((MonoSingleton<GameStageData>.ins.GetrequireAP(levelId_, MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]))).ToString();
            (ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("lbl_activityName")).GetComponent<UILabel>().text = MonoSingleton<GameStageData>.ins.GetStageName(levelId_, MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]);
            // Cost, name, banner texture and open-time text all come from GameStageData for the
            // same stage id; the open-time value is a localization key.
            UIActivityBanner.SetTexture(ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("tex_icon").GetComponent<UITexture>(), MonoSingleton<GameStageData>.ins.GetStageActIcon(MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]));
            ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("lbl_activityTime").gameObject.SetActive(true);
            (ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("lbl_activityTime")).GetComponent<UILabel>().text = Localization.instance.Get(MonoSingleton<GameStageData>.ins.GetStageOpenTimeTxt(MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]));
            ActivitySelectObject[ActivitySelectObjectIndex].SetActive(true);
            ActivitySelectObjectIndex++;          
        }
        m_activitySelectPanel.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Builds one row per stage of LevelId with lock marks. No level info is involved, so the clean
    /// and new marks stay off.
    /// </summary>
    void CreatMarketStageList()
    {
        LevelList.GetComponent<UIDraggablePanel>().ResetPosition();
        CleanList();
        ListObject = new GameObject[MonoSingleton<GameStageData>.ins.GetStageCount(LevelId)];

        for (int i = 0; i < ListObject.Length; i++)
        {

            ListObject[i] = Instantiate(StageItemSrc) as GameObject;
            ListObject[i].transform.parent = LevelList.transform;
            ListObject[i].transform.localScale = new UnityEngine.Vector3(1, 1, 1);
            ListObject[i].transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
            ((ListObject[i].transform.FindChild("Label")).GetComponent<UILabel>()).text = MonoSingleton<GameStageData>.ins.GetStageName(LevelId, MonoSingleton<GameStageData>.ins.GetStageId(LevelId, i));
            (ListObject[i].transform.FindChild("Select").gameObject).SetActive(false);
            // ShowStage sets Currenttype to MarketType before calling this, so on that path the
            // level warning is hidden.
            if (Currenttype == (int)ExploreType.MarketType)
            {
                (ListObject[i].transform.FindChild("WarningLabel").gameObject).SetActive(false);
            }
            else
            {
                (ListObject[i].transform.FindChild("WarningLabel").gameObject).SetActive(true);
                (ListObject[i].transform.FindChild("WarningLabel").GetComponent<UILabel>()).text = Localization.instance.Get("EXPLORE_RequireLevel") + ": " +
                    MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, MonoSingleton<GameStageData>.ins.GetStageId(LevelId, i));
            }
            ListObject[i].GetComponent<UIMenySelectList>().IndexID = i;
            ListObject[i].GetComponent<UIMenySelectList>().Level = false;

            (ListObject[i].transform.FindChild("New").gameObject).SetActive(false);
            (ListObject[i].transform.FindChild("Clean").gameObject).SetActive(false);
            (ListObject[i].transform.FindChild("CleanGo").gameObject).SetActive(false);
            (ListObject[i].transform.FindChild("TimeLabel").gameObject).SetActive(false);



            // Locks a stage whose required level is above the player's; the warning colour changes
            // only where the label is shown.
            if (MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, MonoSingleton<GameStageData>.ins.GetStageId(LevelId, i)) > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
            {
                (ListObject[i].transform.FindChild("Lock").gameObject).SetActive(true);
                (ListObject[i].transform.FindChild("Background").GetComponent<UISprite>()).color = new Color(0.9411765f, 0.19607843f, 0.19607843f, 0.627451f);
                if (Currenttype != (int)ExploreType.MarketType)
                {
                    (ListObject[i].transform.FindChild("WarningLabel").GetComponent<UILabel>()).color = new Color(1f, 0, 0, 1f);
                }
            }
            else
            {
                (ListObject[i].transform.FindChild("Lock").gameObject).SetActive(false);
                (ListObject[i].transform.FindChild("Background").GetComponent<UISprite>()).color = new Color(0.07058824f, 0.54509807f, 0.9411765f, 0.627451f);
                if (Currenttype != (int)ExploreType.MarketType)
                {
                    (ListObject[i].transform.FindChild("WarningLabel").GetComponent<UILabel>()).color = new Color(1f, 1f, 1f, 1f);
                }
            }

            ListObject[i].SetActive(true);
        }
        LevelList.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Rebuilds the stage rows for LevelId from static data, then overlays completion state from
    /// LevelInfo, matching rows to stages by position.
    /// </summary>
    void CreatNewStageList()
    {
        LevelList.GetComponent<UIDraggablePanel>().ResetPosition();
        CleanList();
        ListObject = new GameObject[MonoSingleton<GameStageData>.ins.GetStageCount(LevelId)];
        for (int i = 0; i < ListObject.Length; i++)
        {

            ListObject[i] = Instantiate(StageItemSrc) as GameObject;
            ListObject[i].transform.parent = LevelList.transform;
            ListObject[i].transform.localScale = new UnityEngine.Vector3(1, 1, 1);
            ListObject[i].transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
            ((ListObject[i].transform.FindChild("Label")).GetComponent<UILabel>()).text = MonoSingleton<GameStageData>.ins.GetStageName(LevelId, MonoSingleton<GameStageData>.ins.GetStageId(LevelId, i));
            (ListObject[i].transform.FindChild("Select").gameObject).SetActive(false);
            (ListObject[i].transform.FindChild("WarningLabel").GetComponent<UILabel>()).text = Localization.instance.Get("EXPLORE_RequireLevel") + ": " +
                MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, MonoSingleton<GameStageData>.ins.GetStageId(LevelId, i));

            ListObject[i].GetComponent<UIMenySelectList>().IndexID = i;
            // Level false marks these as stage rows rather than chapter rows.
            ListObject[i].GetComponent<UIMenySelectList>().Level = false;

            (ListObject[i].transform.FindChild("New").gameObject).SetActive(false);
            (ListObject[i].transform.FindChild("Clean").gameObject).SetActive(false);
            (ListObject[i].transform.FindChild("CleanGo").gameObject).SetActive(false);

            // Lock colouring uses the same red and blue tints as the chapter rows.
            if (MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, MonoSingleton<GameStageData>.ins.GetStageId(LevelId, i)) > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
            {
                (ListObject[i].transform.FindChild("Lock").gameObject).SetActive(true);
                (ListObject[i].transform.FindChild("WarningLabel").GetComponent<UILabel>()).color = new Color(1f, 0, 0, 1f);
                (ListObject[i].transform.FindChild("Background").GetComponent<UISprite>()).color = new Color(0.9411765f, 0.19607843f, 0.19607843f, 0.627451f);
            }
            else
            {
                (ListObject[i].transform.FindChild("Lock").gameObject).SetActive(false);
                (ListObject[i].transform.FindChild("WarningLabel").GetComponent<UILabel>()).color = new Color(1f, 1f, 1f, 1f);
                (ListObject[i].transform.FindChild("Background").GetComponent<UISprite>()).color = new Color(0.07058824f, 0.54509807f, 0.9411765f, 0.627451f);
            }

            (ListObject[i].transform.FindChild("TimeLabel").gameObject).SetActive(false);

            // Completion marks need LevelInfo and a stage at the same index; rows beyond
            // stages.Length keep only their lock state.
            if (LevelInfo != null)
            {
                if (LevelInfo.stages.Length > i)
                {
                    // Cleared stages show both clean marks; uncleared ones show New only when the
                    // player meets the level requirement.
                    if (LevelInfo.stages[i].firstCompeleted == 1)
                    {
                        (ListObject[i].transform.FindChild("Clean").gameObject).SetActive(true);
                        (ListObject[i].transform.FindChild("CleanGo").gameObject).SetActive(true);
                        (ListObject[i].transform.FindChild("TimeLabel").gameObject).SetActive(false);
                    }
                    else if (MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, MonoSingleton<GameStageData>.ins.GetStageId(LevelId, i)) > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
                    {
                        (ListObject[i].transform.FindChild("New").gameObject).SetActive(false);//没开放不显示New
                    }
                    else
                        (ListObject[i].transform.FindChild("New").gameObject).SetActive(true);
                }
            }

            ListObject[i].SetActive(true);
        }
        LevelList.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Called from GetLevelInfo when activity data arrives for the selector. It follows the same
    /// steps as ShowActivityLevel, rebuilding the banners for levelId_.
    /// </summary>
    void CreatNewActivityStageList(int levelId_)
    {
        MonoSingleton<LoadMap>.ins.SelectId = Convert.ToInt16(ServerTime.Now.DayOfWeek) - 1;
        if (MonoSingleton<LoadMap>.ins.SelectId == -1)
            MonoSingleton<LoadMap>.ins.SelectId = 6;
        MonoSingleton<LoadMap>.ins.SelectArrayIdIndex = Convert.ToInt16(ServerTime.Now.DayOfWeek);
        MonoSingleton<LoadMap>.ins.SelectLevel = true;
        m_activitySelectPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        if (ActivitySelectObject != null)
        {
            for (int i = 0; i < ActivitySelectObject.Length; i++)
            {
                ActivitySelectObject[i].SetActive(false);
                DestroyImmediate(ActivitySelectObject[i]);
                ActivitySelectObject[i] = null;
            }
            ActivitySelectObject = null;
        }
        ActivitySelectObject = new GameObject[MonoSingleton<GameStageData>.ins.g_stageIdGroup.Length];
        int ActivitySelectObjectIndex = 0;
        for (int i = 0; i < ActivitySelectObject.Length; i++)
        {
            ActivitySelectObject[ActivitySelectObjectIndex] = Instantiate(m_activitySelectItem) as GameObject;
            ActivitySelectObject[ActivitySelectObjectIndex].transform.parent = m_activitySelectPanel.transform;
            ActivitySelectObject[ActivitySelectObjectIndex].transform.localScale = new UnityEngine.Vector3(1, 1, 1);
            ActivitySelectObject[ActivitySelectObjectIndex].transform.localPosition = new UnityEngine.Vector3(0, 0, -3);
            ActivitySelectObject[ActivitySelectObjectIndex].name = (MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]).ToString();
            (ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("costAP").FindChild("lbl_costAP")).GetComponent<UILabel>().text = ((MonoSingleton<GameStageData>.ins.GetrequireAP(levelId_, MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]))).ToString();
            (ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("lbl_activityName")).GetComponent<UILabel>().text = MonoSingleton<GameStageData>.ins.GetStageName(levelId_, MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]);
            UIActivityBanner.SetTexture(ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("tex_icon").GetComponent<UITexture>(), MonoSingleton<GameStageData>.ins.GetStageActIcon(MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]));
            ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("lbl_activityTime").gameObject.SetActive(true);
            (ActivitySelectObject[ActivitySelectObjectIndex].transform.FindChild("lbl_activityTime")).GetComponent<UILabel>().text = Localization.instance.Get(MonoSingleton<GameStageData>.ins.GetStageOpenTimeTxt(MonoSingleton<GameStageData>.ins.g_stageIdGroup[ActivitySelectObjectIndex]));
            ActivitySelectObject[ActivitySelectObjectIndex].SetActive(true);
            ActivitySelectObjectIndex++;
        }
        m_activitySelectPanel.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Returns the banner at a position counted from the top. Immediate children, inactive ones
    /// included, are sorted by descending local y; the comparer truncates the difference to int, so
    /// banners less than one unit apart compare equal. Example: y 0, -120 and -240 give indices 0,
    /// 1 and 2. Out of range returns null.
    /// </summary>
    public Transform GetActivityBanner(int index)
    {
        List<Transform> children = new List<Transform>();
        children.AddRange(m_activitySelectPanel.GetComponentsInImmediateChildren<Transform>(true));
        children.Sort((x, y) => { return (int)(y.localPosition.y - x.localPosition.y); });

        if (index < 0 || index >= children.Count)
        {
            return null;
        }
        return children[index];
    }
    /// <summary>
    /// Every two seconds while a normal chapter's stage list is open, re-requests its level info
    /// without rebuilding, then redraws the lock, clean and new marks and the sweep counter.
    /// </summary>
    void UpdateStageTime()
    {
        // The guards exit quietly unless a normal chapter is open with rows and level info
        // present.
        if (Currenttype != (int)ExploreType.NormalType)
            return;
        if (SelectLevel)
            return;
        if (ListObject == null)
            return;
        if (LevelInfo == null)
            return;
        if (LevelInfo.stages == null)
            return;
        if (ListObject.Length <= 0)
            return;
        // Rows are matched to LevelInfo.stages by index, so the refresh is skipped when there are
        // more rows than stages.
        if (ListObject.Length > LevelInfo.stages.Length)
            return;
        // DelayTime adds frame time until it reaches 2, then resets; at 60 frames per second that
        // is about 120 frames between refreshes.
        if (DelayTime < 2)
        {
            DelayTime += Time.deltaTime;
            return;
        }
        DelayTime = 0;

        // GetJustLevelInfo stores the answer whenever its callback runs; the marks below use
        // whatever LevelInfo holds at this moment.
        if (Currenttype != (int)ExploreType.ActivityType)
        {
            RequestLevelInfo(false, false, LevelId, false);
        }
        else
        {
            RequestLevelInfo(true, false, LevelId, false);
        }
        // Sweep counter shown as current/max, in green for players with a VIP level above 0.
        if (SweepPointObj.activeInHierarchy)
        {
            SweepPointName.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint + "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint;
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
                SweepPointName.color = Color.green;
        }

        for (int i = 0; i < ListObject.Length; i++)
        {        
            if (ListObject[i].activeInHierarchy)
            {//隐藏里没算
                if (Currenttype != (int)ExploreType.ActivityType)
                {
                    (ListObject[i].transform.FindChild("TimeLabel").gameObject).SetActive(false);
                }

                // Lock state is recomputed on each pass, so a level-up while the menu is open
                // unlocks rows without a rebuild.
                if (MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, MonoSingleton<GameStageData>.ins.GetStageId(LevelId, i)) > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
                {
                    (ListObject[i].transform.FindChild("Lock").gameObject).SetActive(true);
                    (ListObject[i].transform.FindChild("WarningLabel").GetComponent<UILabel>()).color = new Color(1f, 0, 0, 1f);
                    (ListObject[i].transform.FindChild("Background").GetComponent<UISprite>()).color = new Color(0.9411765f, 0.19607843f, 0.19607843f, 0.627451f);
                }
                else
                {
                    (ListObject[i].transform.FindChild("Lock").gameObject).SetActive(false);
                    (ListObject[i].transform.FindChild("WarningLabel").GetComponent<UILabel>()).color = new Color(1f, 1f, 1f, 1f);
                    (ListObject[i].transform.FindChild("Background").GetComponent<UISprite>()).color = new Color(0.07058824f, 0.54509807f, 0.9411765f, 0.627451f);
                }
                // Same clean/new rule as CreatNewStageList, applied to visible rows only.
                if (LevelInfo.stages[i].firstCompeleted == 1)
                {
                    (ListObject[i].transform.FindChild("Clean").gameObject).SetActive(true);
                    (ListObject[i].transform.FindChild("CleanGo").gameObject).SetActive(true);
                }
                else if (MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, MonoSingleton<GameStageData>.ins.GetStageId(LevelId, i)) > Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
                {
                    (ListObject[i].transform.FindChild("New").gameObject).SetActive(false);
                }
                else
                {
                    (ListObject[i].transform.FindChild("New").gameObject).SetActive(true);
                }
            }

        }
    }
    /// <summary>
    /// Every two seconds while the activity details panel is open, re-requests activity info,
    /// reclassifies the selected stage into CurrentActivityType, and redraws the limit text and
    /// quick battle button.
    /// </summary>
    void UpdateActivityStageTime()
    {
        // Runs only in activity mode with the details panel open and activity info loaded.
        if (Currenttype != (int)ExploreType.ActivityType)
        {//!Activity
            return;
        }
        if (!m_activityDetails.activeSelf)
        {
            return;
        }
        if (LevelInfoActivity == null)
            return;
        if (LevelInfoActivity.stages == null)
            return;

        // Same two-second accumulator pattern as UpdateStageTime, with its own timer.
        if (DelayActivityTime < 2)
        {
            DelayActivityTime += Time.deltaTime;
            return;
        }
        DelayActivityTime = 0;

        // Refresh-only request, so GetJustLevelInfo stores the answer and the banners are not
        // rebuilt.
        RequestLevelInfo(true, false, LevelId, false);
        
        RefreshActySweepPoint();

        if (LevelInfoActivity != null)
        {
            // Finds the entry for StageId; SelectActivityId and CurrentActivityType keep their
            // previous values when no entry matches.
            for (int i = 0; i < LevelInfoActivity.stages.Length; i++)
            {
                if (LevelInfoActivity.stages[i].configid == StageId)
                {
                    SelectActivityId = i;
                    // Classification order: no time limit and no entry limit gives 5; no time
                    // limit with entries left gives 4; no time limit with entries used up gives 6.
                    // Otherwise, an enterTime of 0 gives 0, and the minutes elapsed since
                    // enterTime give 2 inside the limit, 1 up to a day past it, and 3 beyond that.
                    if (MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) == 0 && MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId) == 0)
                    {
                        CurrentActivityType = 5; //OpenTime:全天候
                        break;
                    }
                    else if (MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) == 0 && MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId) >= 1 && LevelInfoActivity.stages[SelectActivityId].enterCount < MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId))
                    {
                        CurrentActivityType = 4; //OpenTime:次数
                        break;
                    }
                    else if (MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) == 0 && MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId) >= 1 && LevelInfoActivity.stages[SelectActivityId].enterCount >= MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId))
                    {
                        CurrentActivityType = 6; //EnterTimes已到上限
                        break;
                    }

                    // An enterTime of 0 is read as not yet started.
                    if (LevelInfoActivity.stages[i].enterTime == 0)
                    {
                        CurrentActivityType = 0;
                    }
                    else
                    {
                        int time2 = MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId);
                        // Example with a 120-minute limit: entered 90 minutes ago gives 2, 200
                        // minutes ago gives 1, and 1600 minutes ago gives 3, because 1600 exceeds
                        // 120 + 1440.
                        TimeSpan timeSpan = ServerTime.Now - ServerTime.CPPTime2DateTime(LevelInfoActivity.stages[i].enterTime);
                        if (timeSpan.TotalMinutes > time2)
                        {
                            if (timeSpan.TotalMinutes > time2 + 1440) //1天回归
                            {
                                CurrentActivityType = 3;
                            }
                            else
                            {
                                CurrentActivityType = 1;
                            }
                        }
                        else
                        {
                            CurrentActivityType = 2;
                        }
                    }
                    break;
                }
            }

            // Default colour for the limit label; cases 1 and 2 override it with red and green.
            m_lblOpenLimit.color = new Color(255f, 213f, 109f);
            // Codes 0, 1, 3, 4, 5 and 6 are assigned only inside a matched entry. Code 2 is also
            // the default ShowSelectActivityStage sets before its scan, which is why its case
            // checks SelectActivityId.
            switch (CurrentActivityType)
            {
                case 0:
                    //尚未开启作战
                    if (MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                    {
                        m_btnQuickBattle.SetActive(true);
                        RefreshActySweepPoint();
                        m_lblQuickTimes.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint + "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint;
                        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
                            m_lblQuickTimes.color = Color.green;
                    }
                    else
                    {
                        m_btnQuickBattle.SetActive(false);
                    }
                    // The limit is shown in whole hours by integer division; for example, 150
                    // minutes shows 2.
                    m_lblOpenLimit.text = string.Format(Localization.instance.Get("EXPLORE_StageNoOpen"), MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) / 60);
                    break;
                case 1:
                    //作战结束
                    m_lblOpenLimit.color = Color.red;
                    m_btnQuickBattle.SetActive(false);
                    m_lblOpenLimit.text = Localization.instance.Get("EXPLORE_StageIsClose");
                    break;
                case 2:
                    //作战开启
                    m_lblOpenLimit.color = Color.green;
                    if (MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                    {
                        m_btnQuickBattle.SetActive(true);
                        RefreshActySweepPoint();
                        m_lblQuickTimes.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint + "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint;
                        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
                            m_lblQuickTimes.color = Color.green;
                    }
                    else
                    {
                        m_btnQuickBattle.SetActive(false);
                    }
                    if (SelectActivityId != -1)
                    {
                        int time2 = MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId);
                        TimeSpan timeSpan = ServerTime.Now - ServerTime.CPPTime2DateTime(LevelInfoActivity.stages[SelectActivityId].enterTime);
                        // Remaining minutes are the limit minus elapsed time, truncated, then
                        // split into hours and minutes. Example: a limit of 200 with 45.5 minutes
                        // elapsed gives 154, shown as 2 hours 34 minutes; 59 or fewer is shown in
                        // minutes only.
                        int time1 = (int)(time2 - timeSpan.TotalMinutes);
                        if (time1 >= 60)
                        {
                            int m_hour = time1 / 60;
                            int m_minute = time1 - m_hour * 60;
                            m_lblOpenLimit.text = Localization.instance.Get("EXPLORE_TimeLimit") + "   " + m_hour + Localization.instance.Get("EXPLORE_Hours") + m_minute + Localization.instance.Get("EXPLORE_Minutes");
                        }
                        else
                        {
                            m_lblOpenLimit.text = Localization.instance.Get("EXPLORE_TimeLimit") + "   " + time1 + Localization.instance.Get("EXPLORE_Minutes");
                        }
                    }
                    else
                    {
                        // With no matched entry the timer text is blanked.
                        m_lblOpenLimit.text = " ";
                    }
                    break;
                case 3:
                    //尚未开启，提示回归后开启
                    if (SelectActivityId != -1 && MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                    {
                        m_btnQuickBattle.SetActive(true);

                        RefreshActySweepPoint();
                        m_lblQuickTimes.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint + "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint;
                        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
                            m_lblQuickTimes.color = Color.green;
                    }
                    else
                    {
                        m_btnQuickBattle.SetActive(false);
                    }
                    m_lblOpenLimit.text = string.Format(Localization.instance.Get("EXPLORE_StageNoOpen"), MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) / 60);
                    break;
                case 4:
                    //OpenTime:次数
                    if (SelectActivityId != -1)
                    {
                        if (MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                        {
                            m_btnQuickBattle.SetActive(true);
                            RefreshActySweepPoint();
                        }
                        else
                        {
                            m_btnQuickBattle.SetActive(false);
                        }
                        // The entry count is capped at the limit for display; for example, 5
                        // entries against a limit of 3 shows 3 of 3.
                        int enterCountFix = LevelInfoActivity.stages[SelectActivityId].enterCount;
                        if (enterCountFix > MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId))
                        {
                            enterCountFix = MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId);
                        }
                        m_lblOpenLimit.text = string.Format(Localization.instance.Get("eventscommon_StageSurplusTimes"), enterCountFix, MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId));
                    }
                    break;
                case 5:
                    //OpenTime:全天候
                    if (SelectActivityId != -1 && MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                    {
                        m_btnQuickBattle.SetActive(true);
                        RefreshActySweepPoint();
                    }
                    else
                    {
                        m_btnQuickBattle.SetActive(false);
                    }
                    m_lblOpenLimit.text = Localization.instance.Get("eventscommon_WholeDayEvents");
                    break;
                // Code 6 shows the same capped count as code 4; BtnEnter is where it refuses
                // entry.
                case 6:
                    if (SelectActivityId != -1)
                    {
                        if (MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                        {
                            m_btnQuickBattle.SetActive(true);
                            RefreshActySweepPoint();
                        }
                        else
                        {
                            m_btnQuickBattle.SetActive(false);
                        }
                        int enterCountFix = LevelInfoActivity.stages[SelectActivityId].enterCount;
                        if (enterCountFix > MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId))
                        {
                            enterCountFix = MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId);
                        }
                        m_lblOpenLimit.text = string.Format(Localization.instance.Get("eventscommon_StageSurplusTimes"), enterCountFix, MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId));
                    }
                    break;
            }
        }

    }

    /// <summary>
    /// Opens the chapter reached on the map according to its type. Normal and activity chapters
    /// check the level and request their level info, so the callback builds the list; market
    /// chapters build their list locally; SPVP opens the PVP temple without leaving the map view.
    /// Currenttype is updated even when entry is refused.
    /// </summary>
    void ShowStage(int LevelID0, int Stype)//一共两种情况：1.选中了张 2.选中了关
    {

        // Both selection indexes must be set before a chapter can open.
        if (SelectId == -1)
            return;
        if (SelectArrayIdIndex == -1)
            return;
        SweepPointObj.SetActive(false);

        Currenttype = Stype;
        if (Currenttype == (int)ExploreType.NormalType)//选主线
        {
            // Compares the player's level with GetLevelReqLv for the chapter; for example, player
            // 12 against requirement 15 shows the cannot-enter message.
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < MonoSingleton<GameStageData>.ins.GetLevelReqLv(LevelID0))
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_CantEnter"), string.Empty, UIWidget.Pivot.Center, null);
            }
            else
            {
                // SelectLevel false switches OnBack, OnStagePress and UpdateStageTime to their
                // inside-chapter behaviour.
                SelectLevel = false;
                LevelId = LevelID0;
                WorldName.text = MonoSingleton<GameStageData>.ins.GetLevelName(LevelId);
                RequestLevelInfo(false, false, LevelId, true);//进入一个章节里面所有选择场景的具体信息
            }
        }
        else if (Currenttype == (int)ExploreType.ActivityType)
        {//活动
            // Activity chapters also need openActivityLv, and their request passes Force true.
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < MonoSingleton<GameStageData>.ins.GetLevelReqLv(LevelID0) || Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < StaticConfigure.ins.playerAttr.openActivityLv) 
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_CantEnter"), string.Empty, UIWidget.Pivot.Center, null);
            }
            else
            {
                SelectLevel = false;
                LevelId = LevelID0;
                WorldName.text = MonoSingleton<GameStageData>.ins.GetLevelName(LevelId);

                RequestLevelInfo(true, true, LevelId, true);//进入一个章节里面所有选择场景的具体信息
            }
        }
        else if (Currenttype == (int)ExploreType.MarketType)
        {//集市永远开放，不需要判断时间
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex < 1)//不判断等级，剧情从第一章开始可选，第二个仍然限制
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_CantEnter"), string.Empty, UIWidget.Pivot.Center, null);
            }
            else
            {
                SelectLevel = false;
                LevelId = LevelID0;
                WorldName.text = MonoSingleton<GameStageData>.ins.GetLevelName(LevelId);

                CreatMarketStageList();
            }
        }
        else if (Currenttype == (int)ExploreType.SPVPType)
        {
            // SelectLevel stays true here, so OnBack still closes the menu from this state.
            Singleton<MenuPVPTemple>.ins.Show();
        }
    }

    /// <summary>
    /// Switches to activity mode and shows the selector. The rebuild request's callback goes
    /// through GetLevelInfo, which builds banners only while m_bClickActivity is set.
    /// </summary>
    void ShowStage_Activity(int levelId_)
    {
        Currenttype = (int)ExploreType.ActivityType;
        ShowActivitySelect(true);
        RequestLevelInfo(true, true, levelId_, true);
    }
    /// <summary>
    /// Fills the details for the stage in row SelectId: highlight, name, AP cost, rewards, bonus
    /// list, achievement items and secondary drops. Returns early while an entry is in progress.
    /// </summary>
    public void ShowSelectStage(int StageID0)
    {

        if (SelectId == -1)
            return;
        if (LevelId == -1)
            return;
        if (OnEnterStage)
            return;
        SweepPointObj.SetActive(false);
        // Any type other than market is reset to NormalType here, so the item section below reads
        // LevelInfo and SelectId.
        if (Currenttype != (int)ExploreType.MarketType) Currenttype = (int)ExploreType.NormalType;

        // Only the chosen row keeps its Select marker; ListObject is indexed by SelectId, so
        // SelectId must be below the row count.
        for (int i = 0; i < ListObject.Length; i++)
        {
            (ListObject[i].transform.FindChild("Select").gameObject).SetActive(false);
        }
        (ListObject[SelectId].transform.FindChild("Select").gameObject).SetActive(true);

        StageId = StageID0;

        if (Currenttype != (int)ExploreType.MarketType)
        {
            StagePannelRoot.SetActive(true);
            ((StagePannelRoot.transform.FindChild("StageName")).GetComponent<UILabel>()).text = MonoSingleton<GameStageData>.ins.GetStageName(LevelId, StageId);
            ((StagePannelRoot.transform.FindChild("requireAP")).GetComponent<UILabel>()).text = ((MonoSingleton<GameStageData>.ins.GetrequireAP(LevelId, StageId))).ToString();

            ((BonusDesListObj.transform.FindChild("LevelRewardsCoin")).GetComponent<UILabel>()).text = (MonoSingleton<GameStageData>.ins.GetLevelRewardsCoin(LevelId, StageId)).ToString();
            ((BonusDesListObj.transform.FindChild("LevelRewardsFP")).GetComponent<UILabel>()).text = (MonoSingleton<GameStageData>.ins.GetLevelRewardsFP(LevelId, StageId)).ToString();
            ((BonusDesListObj.transform.FindChild("LevelRewardsGold")).GetComponent<UILabel>()).text = (MonoSingleton<GameStageData>.ins.GetLevelRewardsGold(LevelId, StageId)).ToString();
        }
        else
        {
            StagePannelRoot.SetActive(false);
        }

        // LevelConfirm is shown in both cases; market stages skip the details.
        if (Currenttype == (int)ExploreType.MarketType)
        {
            LevelConfirm.SetActive(true);
        }
        else
        {
            LevelConfirm.SetActive(true);
            if (LevelInfo != null)
            {
                // The details need a LevelInfo entry at SelectId; without one the panel sections
                // are left as they were.
                if (LevelInfo.stages.Length > SelectId)
                {
                    StagePannel0.SetActive(true);

                    ((StagePannelRoot.transform.FindChild("GoalDescription")).GetComponent<UILabel>()).text = MonoSingleton<GameStageData>.ins.GetGoalDescription(LevelId, StageId);
                    // Layout depends on state. Cleared stages hide the bonus section, raise both
                    // sections by 140 and shrink the background to 0.8 of its height. Uncleared
                    // stages keep the original layout when they have bonuses, or raise by 100 and
                    // shrink to 0.85 when they have none. Example: height 400 gives 320, 400 or
                    // 340.
                    if (LevelInfo.stages[SelectId].firstCompeleted == 1)
                    {
                        StagePannel2.SetActive(false);
                        //SweepPoint
                        if (MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1)
                        {
                            SweepPointObj.SetActive(true);
                            SweepPointName.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint + "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint;
                            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
                                SweepPointName.color = Color.green;
                        }
                        else
                        {
                            SweepPointObj.SetActive(false);
                        }

                        StagePannel0.transform.localPosition = new Vector3(StagePannel0Pos.x, StagePannel0Pos.y + 140, StagePannel0Pos.z);
                        StagePannel1.transform.localPosition = new Vector3(StagePannel1Pos.x, StagePannel1Pos.y + 140, StagePannel1Pos.z);
                        StagePannelBG.transform.localScale = new Vector3(StagePannelBG.transform.localScale.x, StagePannelHeight * 0.8f, StagePannelBG.transform.localScale.z);
                    }
                    else
                    {
                        StagePannel2.SetActive(true);
                        SweepPointObj.SetActive(false);
                        CleanBonusList();
                        // GetStageBonusItem fills the three bonus buffers, and its return value is
                        // the number of rows.
                        BonusListObject = new GameObject[MonoSingleton<GameStageData>.ins.GetStageBonusItem(LevelId, StageId, BonusListObjectID, BonusListObjectType, BonusListObjectCount)];
                        if (BonusListObject.Length > 0)
                        {

                            StagePannel0.transform.localPosition = new Vector3(StagePannel0Pos.x, StagePannel0Pos.y, StagePannel0Pos.z);
                            StagePannel1.transform.localPosition = new Vector3(StagePannel1Pos.x, StagePannel1Pos.y, StagePannel1Pos.z);
                            StagePannelBG.transform.localScale = new Vector3(StagePannelBG.transform.localScale.x, StagePannelHeight, StagePannelBG.transform.localScale.z);
                        }
                        else
                        {
                            StagePannel0.transform.localPosition = new Vector3(StagePannel0Pos.x, StagePannel0Pos.y + 100, StagePannel0Pos.z);
                            StagePannel1.transform.localPosition = new Vector3(StagePannel1Pos.x, StagePannel1Pos.y + 100, StagePannel1Pos.z);
                            StagePannelBG.transform.localScale = new Vector3(StagePannelBG.transform.localScale.x, StagePannelHeight * 0.85f, StagePannelBG.transform.localScale.z);
                        }

                        for (int i = 0; i < BonusListObject.Length; i++)
                        {
                            BonusListObject[i] = Instantiate(BonusObjSrc) as GameObject;
                            BonusListObject[i].transform.parent = BonusListPanel.transform;
                            BonusListObject[i].transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                            BonusListObject[i].transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                            // Only positive ids are filled in: type 1 is an item, 2 a maid with
                            // rarity stars, 3 a PVP piece, and the DropType values use fixed
                            // icons. An entry whose config lookup finds nothing keeps the
                            // template's look.
                            if (BonusListObjectID[i] > 0)
                            {
                                (BonusListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = true;
                                ((BonusListObject[i].transform.FindChild("Count")).GetComponent<UILabel>()).text = "x" + BonusListObjectCount[i];
                                if (BonusListObjectType[i] == 1)
                                {
                                    ItemConfigure cItem = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, delegate(ItemConfigure xitem)
                                    { return xitem.ItemId == BonusListObjectID[i]; });
                                    if (cItem != null)
                                    {
                                        (BonusListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get(cItem.ItemName);
                                        UIItemIcon96.SetTexture((BonusListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), cItem.ItemIcon);
                                    }
                                }
                                else if (BonusListObjectType[i] == 2)
                                {
                                    MaidConfigure cMaid = StaticConfigureExtension.Find<MaidConfigure>(StaticConfigure.ins.maids, delegate(MaidConfigure xmaid)
                                    { return xmaid.id == BonusListObjectID[i]; });

                                    if (cMaid != null)
                                    {
                                        UIMaidDetails.SetMaidStar(BonusListObject[i].transform.FindChild("Stars").GetComponent<UIGrid>(), (int)(cMaid.rarity), 0, m_starPref);
                                        (BonusListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get(cMaid.name);
                                        UIMaidIcon128.SetTexture((BonusListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), cMaid.pic1);
                                    }
                                }
                                else if (BonusListObjectType[i] == 3)
                                {
                                    PVPMaidConfigure cPVPMaid = StaticConfigureExtension.Find<PVPMaidConfigure>(StaticConfigure.ins.pvpMaidConf, delegate(PVPMaidConfigure xpvpmaid)
                                    { return xpvpmaid.id == BonusListObjectID[i]; });
                                    if (cPVPMaid != null)
                                    {
                                        (BonusListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get(cPVPMaid.name);
                                        UIChipIcon128.SetTexture((BonusListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), cPVPMaid.pieceIcon);
                                    }
                                }
                                else if (BonusListObjectType[i] == (int)DropType.Gacha)
                                {
                                    (BonusListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get("BAG_GetGacha");
                                    UIItemIcon96.SetTexture((BonusListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), "player_gachaTicket");
                                }
                                else if (BonusListObjectType[i] == (int)DropType.BuyAp)
                                {
                                    (BonusListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = "AP";
                                    UIItemIcon96.SetTexture((BonusListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), "ap");
                                }
                                else if (BonusListObjectType[i] == (int)DropType.Bp)
                                {
                                    (BonusListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = "BP";
                                    UIItemIcon96.SetTexture((BonusListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), "bp");
                                }
                            }
                            BonusListObject[i].SetActive(true);
                        }
                        // The grid repositions and scroll resets after the rows are added.
                        BonusListPanel.GetComponent<UIGrid>().repositionNow = true;
                        BonusListPanel.GetComponent<UIDraggablePanel>().ResetPosition();
                    }
                }
            }
        }
        // Each achievement slot shows an unknown mark until achievementCompeleted for that slot is
        // 1 in the stage's level info.
        CleanItemList();
        ItemListObject = new GameObject[MonoSingleton<GameStageData>.ins.GetStageItem(LevelId, StageId, ItemListObjectID)];
        for (int i = 0; i < ItemListObject.Length; i++)
        {
            ItemListObject[i] = Instantiate(ItemObjSrc) as GameObject;
            ItemListObject[i].transform.parent = ItemListPanel.transform;
            ItemListObject[i].transform.localScale = new UnityEngine.Vector3(1, 1, 1);
            ItemListObject[i].transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
            // Ids of 0 or less only disable the icon.
            if (ItemListObjectID[i] > 0)
            {
                if (Currenttype != (int)ExploreType.ActivityType)
                {
                    if (LevelInfo != null)
                    {
                        if (LevelInfo.stages.Length > SelectId)
                        {
                            if (LevelInfo.stages[SelectId].achievementCompeleted[i] == 1)
                            {
                                (ItemListObject[i].transform.FindChild("UnkonwMark").gameObject).SetActive(false);
                                (ItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = true;
                                ItemConfigure cItem = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, delegate(ItemConfigure xitem)
                                { return xitem.ItemId == ItemListObjectID[i]; });
                                (ItemListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get(cItem.ItemName);
                                UIItemIcon96.SetTexture((ItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), cItem.ItemIcon);
                            }
                        }
                    }
                }
                else
                {
                    // The activity branch reads LevelInfoActivity at SelectActivityId instead.
                    if (LevelInfoActivity != null)
                    {
                        if (LevelInfoActivity.stages.Length > SelectActivityId)
                        {
                            if (LevelInfoActivity.stages[SelectActivityId].achievementCompeleted[i] == 1)
                            {
                                (ItemListObject[i].transform.FindChild("UnkonwMark").gameObject).SetActive(false);
                                (ItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = true;
                                ItemConfigure cItem = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, delegate(ItemConfigure xitem)
                                { return xitem.ItemId == ItemListObjectID[i]; });
                                (ItemListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get(cItem.ItemName);
                                UIItemIcon96.SetTexture((ItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), cItem.ItemIcon);
                            }
                        }
                    }
                }
            }
            else
            {
                (ItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = false;
            }
            ItemListObject[i].SetActive(true);
        }
        ItemListPanel.GetComponent<UIGrid>().repositionNow = true;
        ItemListPanel.GetComponent<UIDraggablePanel>().ResetPosition();

        CleanSecItemList();
        // GetStageSecItem fills ids and types. Entries with a negative id get no row and their
        // slot stays null; a row whose config lookup fails is hidden.
        SecItemListObject = new GameObject[MonoSingleton<GameStageData>.ins.GetStageSecItem(LevelId, StageId, SecItemListObjectID, SecItemListObjectType)];


        for (int i = 0; i < SecItemListObject.Length; i++)
        {
            if (SecItemListObjectID[i] >= 0)
            {
                SecItemListObject[i] = Instantiate(SecItemObjSrc) as GameObject;
                SecItemListObject[i].transform.parent = SecItemListPanel.transform;
                SecItemListObject[i].transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                SecItemListObject[i].transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                // Types are compared after a byte cast: 1 maid, 2 gold, 3 item, 4 PVP piece, then
                // the DropType coin and friend point values.
                if ((byte)SecItemListObjectType[i] == 1)
                {
                    (SecItemListObject[i].transform.FindChild("Mark").gameObject).SetActive(false);
                    MaidConfigure cMaid = StaticConfigureExtension.Find<MaidConfigure>(StaticConfigure.ins.maids, delegate(MaidConfigure xmaid)
                    { return xmaid.id == SecItemListObjectID[i]; });
                    if (cMaid != null)
                    {
                        SecItemListObject[i].SetActive(true);
                        (SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = true;
                        (SecItemListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get(cMaid.name);
                        UIMaidIcon128.SetTexture((SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), cMaid.pic1);
                        UIMaidDetails.SetMaidStar(SecItemListObject[i].transform.FindChild("Stars").GetComponent<UIGrid>(), (int)(cMaid.rarity), 0, m_starPref);
                    }
                    else
                    {
                        SecItemListObject[i].SetActive(false);
                        (SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = false;
                    }
                }
                else if ((byte)SecItemListObjectType[i] == 2)
                {
                    SecItemListObject[i].SetActive(true);
                    (SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = true;
                    UIItemIcon96.SetTexture((SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), "player_goldCoin");
                    (SecItemListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get("EXPLORE_Gold");
                }
                else if ((byte)SecItemListObjectType[i] == 3)
                {
                    (SecItemListObject[i].transform.FindChild("Mark").gameObject).SetActive(false);
                    ItemConfigure cItem = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, delegate(ItemConfigure xitem)
                    { return xitem.ItemId == SecItemListObjectID[i]; });
                    if (cItem != null)
                    {
                        SecItemListObject[i].SetActive(true);
                        (SecItemListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get(cItem.ItemName);
                        UIItemIcon96.SetTexture((SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), cItem.ItemIcon);
                    }
                    else
                    {
                        SecItemListObject[i].SetActive(false);
                        (SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = false;
                    }
                }
                else if ((byte)SecItemListObjectType[i] == 4)
                {
                    (SecItemListObject[i].transform.FindChild("Mark").gameObject).SetActive(false);
                    PVPMaidConfigure cPVPMaid = StaticConfigureExtension.Find<PVPMaidConfigure>(StaticConfigure.ins.pvpMaidConf, delegate(PVPMaidConfigure xpvpmaid)
                    { return xpvpmaid.id == SecItemListObjectID[i]; });
                    if (cPVPMaid != null)
                    {
                        SecItemListObject[i].SetActive(true);
                        (SecItemListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get(cPVPMaid.name);
                        UIChipIcon128.SetTexture((SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), cPVPMaid.pieceIcon);
                    }
                    else
                    {
                        SecItemListObject[i].SetActive(false);
                        (SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = false;
                    }
                }
                else if ((byte)SecItemListObjectType[i] == (int)DropType.Coin)
                {
                    SecItemListObject[i].SetActive(true);
                    (SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = true;
                    UIItemIcon96.SetTexture((SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), "player_carriageCoin");
                    (SecItemListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get("EXPLORE_Coin");
                }
                else if ((byte)SecItemListObjectType[i] == (int)DropType.Fp)
                {
                    SecItemListObject[i].SetActive(true);
                    (SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()).enabled = true;
                    UIItemIcon96.SetTexture((SecItemListObject[i].transform.FindChild("Icon").GetComponent<UITexture>()), "player_friendPoint");
                    (SecItemListObject[i].transform.FindChild("Name").GetComponent<UILabel>()).text = Localization.instance.Get("GACHA_Friend");
                    Debug.Log("Drop...FP!!!");
                }
            }
        }
        SecItemListPanel.GetComponent<UIGrid>().repositionNow = true;
        SecItemListPanel.GetComponent<UIDraggablePanel>().ResetPosition();
    }

    /// <summary>
    /// Fills the activity details for one stage: labels, banner, difficulty stage ids, open state,
    /// quick battle button, level requirement and up to eight drop icons. LevelId and StageId end
    /// up as the shown stage, ready for BtnEnter.
    /// </summary>
    void ShowSelectActivityStage(int levelId_, int stageId_, int diffLv_)
    {
        //显示选中的地图详细信息
        m_btnQuickBattle.SetActive(false);
        // The passed level id is replaced by the level the server mapping gives for the stage, so
        // callers may pass a LevelId left from a previous stage.
        if (MonoSingleton<GameStageData>.ins.GetLevelIdByServer(stageId_) != levelId_)
        {
            levelId_ = MonoSingleton<GameStageData>.ins.GetLevelIdByServer(stageId_);
        }
        LevelId = levelId_;
        StageId = stageId_;
        m_lblCostAPDetails.text = ((MonoSingleton<GameStageData>.ins.GetrequireAP(levelId_, stageId_))).ToString();
        m_lblOpenTime.text = Localization.instance.Get(MonoSingleton<GameStageData>.ins.GetStageOpenTimeTxt(StageId));
        m_lblActivityDesc.text = Localization.instance.Get(MonoSingleton<GameStageData>.ins.GetStageActDetailsTxt(StageId));
        m_activityGoalDesc.text = Localization.instance.Get("eventscommon_EventsDrop");
        UIActivityBanner.SetTexture(m_activityDetailsItem.transform.FindChild("tex_headIcon").GetComponent<UITexture>(), MonoSingleton<GameStageData>.ins.GetStageActIcon(StageId));
        UIBGTexture.SetTexture(m_texActyDetailsBg, "bg_11");


        // Difficulty stage ids of the same group, used later by BtnGeneral, BtnElite and BtnHell.
        m_generalStageId = MonoSingleton<GameStageData>.ins.GetGeneralIdByServer(stageId_);
        m_eliteStageId = MonoSingleton<GameStageData>.ins.GetEliteIdByServer(stageId_);
        m_hellStageId = MonoSingleton<GameStageData>.ins.GetHellIdByServer(stageId_);

        // Defaults before the scan: state 2 with no matched entry, which case 2 below handles by
        // blanking the timer text.
        CurrentActivityType = 2;
        SelectActivityId = -1;
        if (LevelInfoActivity != null)
        {
            for (int i = 0; i < LevelInfoActivity.stages.Length; i++)
            {
                if (LevelInfoActivity.stages[i].configid == StageId)
                {
                    SelectActivityId = i;
                    // Same classification as UpdateActivityStageTime, so the panel agrees with
                    // what the periodic refresh will show.
                    if (MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) == 0 && MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId) == 0)
                    {
                        CurrentActivityType = 5; //OpenTime:全天候
                        break;
                    }
                    else if (MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) == 0 && MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId) >= 1 && LevelInfoActivity.stages[SelectActivityId].enterCount < MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId))
                    {
                        CurrentActivityType = 4; //OpenTime:次数
                        break;
                    }
                    else if (MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) == 0 && MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId) >= 1 && LevelInfoActivity.stages[SelectActivityId].enterCount >= MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId))
                    {
                        CurrentActivityType = 6; //EnterTimes已到上限
                        break;
                    }
                    if (LevelInfoActivity.stages[i].enterTime == 0)
                    {
                        CurrentActivityType = 0;
                    }
                    else
                    {
                        int time2 = MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId);
                        TimeSpan timeSpan = ServerTime.Now - ServerTime.CPPTime2DateTime(LevelInfoActivity.stages[i].enterTime);
                        if (timeSpan.TotalMinutes > time2)
                        {
                            if (timeSpan.TotalMinutes > time2 + 1440) //1天回归
                            {
                                CurrentActivityType = 3;
                            }
                            else
                            {
                                CurrentActivityType = 1;
                            }
                        }
                        else
                        {
                            CurrentActivityType = 2;
                        }
                    }
                    break;
                }
            }

            m_lblOpenLimit.color = new Color(255f, 213f, 109f);
            switch (CurrentActivityType)
            {
                case 0:
                    //尚未开启作战
                    if (MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                    {
                        m_btnQuickBattle.SetActive(true);
                        RefreshActySweepPoint();
                        m_lblQuickTimes.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint + "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint;
                        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
                            m_lblQuickTimes.color = Color.green;
                    }
                    else
                    {
                        m_btnQuickBattle.SetActive(false);
                    }
                    m_lblOpenLimit.text = string.Format(Localization.instance.Get("EXPLORE_StageNoOpen"), MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) / 60);
                    break;
                case 1:
                    //作战结束
                    m_lblOpenLimit.color = Color.red;
                    m_btnQuickBattle.SetActive(false);
                    m_lblOpenLimit.text = Localization.instance.Get("EXPLORE_StageIsClose");
                    break;
                case 2:
                    //作战开启
                    m_lblOpenLimit.color = Color.green;
                    if (SelectActivityId != -1 && MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                    {
                        m_btnQuickBattle.SetActive(true);
                        RefreshActySweepPoint();
                        m_lblQuickTimes.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint + "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint;
                        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
                            m_lblQuickTimes.color = Color.green;
                    }
                    else
                    {
                        m_btnQuickBattle.SetActive(false);
                    }
                    if (SelectActivityId != -1)
                    {
                        int time2 = MonoSingleton<GameStageData>.ins.GetStageTimeLimit(levelId_, stageId_);
                        TimeSpan timeSpan = ServerTime.Now - ServerTime.CPPTime2DateTime(LevelInfoActivity.stages[SelectActivityId].enterTime);
                        int time1 = (int)(time2 - timeSpan.TotalMinutes);
                        if (time1 >= 60)
                        {
                            int m_hour = time1 / 60;
                            int m_minute = time1 - m_hour * 60;
                            m_lblOpenLimit.text = Localization.instance.Get("EXPLORE_TimeLimit") + "   " + m_hour + Localization.instance.Get("EXPLORE_Hours") + m_minute + Localization.instance.Get("EXPLORE_Minutes");
                        }
                        else
                        {
                            m_lblOpenLimit.text = Localization.instance.Get("EXPLORE_TimeLimit") + "   " + time1 + Localization.instance.Get("EXPLORE_Minutes");
                        }
                    }
                    else
                    {
                        m_lblOpenLimit.text = " ";
                    }
                    break;
                case 3:
                    //尚未开启，提示回归后开启
                    if (SelectActivityId != -1 && MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                    {
                        m_btnQuickBattle.SetActive(true);
                        RefreshActySweepPoint();
                        m_lblQuickTimes.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint + "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint;
                        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
                            m_lblQuickTimes.color = Color.green;
                    }
                    else
                    {
                        m_btnQuickBattle.SetActive(false);
                    }
                    m_lblOpenLimit.text = string.Format(Localization.instance.Get("EXPLORE_StageNoOpen"), MonoSingleton<GameStageData>.ins.GetStageTimeLimit(LevelId, StageId) / 60);
                    break;
                case 4:
                    //OpenTime:次数
                    if (SelectActivityId != -1)
                    {
                        if (MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                        {
                            m_btnQuickBattle.SetActive(true);
                            RefreshActySweepPoint();
                        }
                        else
                        {
                            m_btnQuickBattle.SetActive(false);
                        }
                        int enterCountFix = LevelInfoActivity.stages[SelectActivityId].enterCount;
                        if (enterCountFix > MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId))
                        {
                            enterCountFix = MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId);
                        }
                        m_lblOpenLimit.text = string.Format(Localization.instance.Get("eventscommon_StageSurplusTimes"), enterCountFix, MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId));
                    }
                    break;
                case 5:
                    //OpenTime:全天候
                    if (SelectActivityId != -1 && MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                    {
                        m_btnQuickBattle.SetActive(true);
                        RefreshActySweepPoint();
                    }
                    else
                    {
                        m_btnQuickBattle.SetActive(false);
                    }
                    m_lblOpenLimit.text = Localization.instance.Get("eventscommon_WholeDayEvents");
                    break;
                case 6:
                    if (SelectActivityId != -1)
                    {
                        if (MonoSingleton<GameStageData>.ins.GetCanSweep(LevelId, StageId) == 1 && LevelInfoActivity.stages[SelectActivityId].firstCompeleted == 1)
                        {
                            m_btnQuickBattle.SetActive(true);
                            RefreshActySweepPoint();
                        }
                        else
                        {
                            m_btnQuickBattle.SetActive(false);
                        }
                        int enterCountFix = LevelInfoActivity.stages[SelectActivityId].enterCount;
                        if (enterCountFix > MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId))
                        {
                            enterCountFix = MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId);
                        }
                        m_lblOpenLimit.text = string.Format(Localization.instance.Get("eventscommon_StageSurplusTimes"), enterCountFix, MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId));
                    }
                    break;
            }
        }
        m_lblCompleteCondition.text = MonoSingleton<GameStageData>.ins.GetGoalDescription(levelId_, stageId_);
        m_lblRequestlv.text = Localization.instance.Get("EXPLORE_RequireLevel") + ": " + MonoSingleton<GameStageData>.ins.GetrequireLv(levelId_, stageId_);
        // The requirement label turns red when the player's level is below the requirement.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv >= MonoSingleton<GameStageData>.ins.GetrequireLv(levelId_, stageId_))
        {
            m_lblRequestlv.color = new Color(255f, 213f, 109f);
        }
        else
        {
            m_lblRequestlv.color = Color.red;
        }
        m_lblStageName.text = MonoSingleton<GameStageData>.ins.GetStageName(levelId_, stageId_);
        // All eight icon slots are hidden first, so slots from a previous stage do not linger.
        for (int i = 0; i < 8; i++)
        {
            var iconname = "icon" + i;
            (m_activityDetailsItem.transform.FindChild(iconname)).gameObject.SetActive(false);
        }
        int countIcon = 0;
        // The count call sits in the loop condition and runs before every pass, refilling the
        // secondary drop buffers shared with ShowSelectStage each time.
        for (int i = 0; i < MonoSingleton<GameStageData>.ins.GetStageSecItem(levelId_, stageId_, SecItemListObjectID, SecItemListObjectType); i++)
        {
            if (SecItemListObjectID[i] < 0)
            {
                continue;
            }
            // countIcon packs shown drops into consecutive slots; for example, ids 5, -1 and 7
            // fill icon0 and icon1.
            var iconname = "icon" + countIcon;
            countIcon++;
            (m_activityDetailsItem.transform.FindChild(iconname)).gameObject.SetActive(true);
            // Same type codes as the secondary drop list; non-maid drops get a zero-star row.
            if ((byte)SecItemListObjectType[i] == 1)
            {
                MaidConfigure cMaid = StaticConfigureExtension.Find<MaidConfigure>(StaticConfigure.ins.maids, delegate(MaidConfigure xmaid)
                { return xmaid.id == SecItemListObjectID[i]; });
                if (cMaid != null)
                {
                    (m_activityDetailsItem.transform.FindChild(iconname).FindChild("tex_icon0").GetComponent<UITexture>()).enabled = true;
                    (m_activityDetailsItem.transform.FindChild(iconname).FindChild("name").GetComponent<UILabel>()).text = Localization.instance.Get(cMaid.name);
                    UIMaidIcon128.SetTexture((m_activityDetailsItem.transform.FindChild(iconname).FindChild("tex_icon0").GetComponent<UITexture>()), cMaid.pic1);
                    UIMaidDetails.SetMaidStar(m_activityDetailsItem.transform.FindChild(iconname).FindChild("Stars").GetComponent<UIGrid>(), (int)(cMaid.rarity), 0, m_starPref);
                }
            }
            else if ((byte)SecItemListObjectType[i] == 2)
            {
                (m_activityDetailsItem.transform.FindChild(iconname).FindChild("tex_icon0").GetComponent<UITexture>()).enabled = true;
                UIItemIcon96.SetTexture((m_activityDetailsItem.transform.FindChild(iconname).FindChild("tex_icon0").GetComponent<UITexture>()), "player_goldCoin");
                (m_activityDetailsItem.transform.FindChild(iconname).FindChild("name").GetComponent<UILabel>()).text = Localization.instance.Get("EXPLORE_Gold");
                UIMaidDetails.SetMaidStar(m_activityDetailsItem.transform.FindChild(iconname).FindChild("Stars").GetComponent<UIGrid>(), 0, 0, m_starPref);
            }
            else if ((byte)SecItemListObjectType[i] == 3)
            {
                ItemConfigure cItem = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, delegate(ItemConfigure xitem)
                { return xitem.ItemId == SecItemListObjectID[i]; });
                if (cItem != null)
                {
                    (m_activityDetailsItem.transform.FindChild(iconname).FindChild("name").GetComponent<UILabel>()).text = Localization.instance.Get(cItem.ItemName);
                    UIItemIcon96.SetTexture((m_activityDetailsItem.transform.FindChild(iconname).FindChild("tex_icon0").GetComponent<UITexture>()), cItem.ItemIcon);
                    UIMaidDetails.SetMaidStar(m_activityDetailsItem.transform.FindChild(iconname).FindChild("Stars").GetComponent<UIGrid>(), 0, 0, m_starPref);
                }
            }
            else if ((byte)SecItemListObjectType[i] == 4)
            {
                PVPMaidConfigure cPVPMaid = StaticConfigureExtension.Find<PVPMaidConfigure>(StaticConfigure.ins.pvpMaidConf, delegate(PVPMaidConfigure xpvpmaid)
                { return xpvpmaid.id == SecItemListObjectID[i]; });
                if (cPVPMaid != null)
                {
                    (m_activityDetailsItem.transform.FindChild(iconname).FindChild("name").GetComponent<UILabel>()).text = Localization.instance.Get(cPVPMaid.name);
                    UIChipIcon128.SetTexture((m_activityDetailsItem.transform.FindChild(iconname).FindChild("tex_icon0").GetComponent<UITexture>()), cPVPMaid.pieceIcon);
                    UIMaidDetails.SetMaidStar(m_activityDetailsItem.transform.FindChild(iconname).FindChild("Stars").GetComponent<UIGrid>(), 0, 0, m_starPref);
                }
            }
            else if ((byte)SecItemListObjectType[i] == (int)DropType.Coin)
            {
                UIItemIcon96.SetTexture((m_activityDetailsItem.transform.FindChild(iconname).FindChild("tex_icon0").GetComponent<UITexture>()), "player_carriageCoin");
                (m_activityDetailsItem.transform.FindChild(iconname).FindChild("name").GetComponent<UILabel>()).text = Localization.instance.Get("EXPLORE_Coin");
                UIMaidDetails.SetMaidStar(m_activityDetailsItem.transform.FindChild(iconname).FindChild("Stars").GetComponent<UIGrid>(), 0, 0, m_starPref);
            }
            else if ((byte)SecItemListObjectType[i] == (int)DropType.Fp)
            {
                UIItemIcon96.SetTexture((m_activityDetailsItem.transform.FindChild(iconname).FindChild("tex_icon0").GetComponent<UITexture>()), "player_friendPoint");
                (m_activityDetailsItem.transform.FindChild(iconname).FindChild("name").GetComponent<UILabel>()).text = Localization.instance.Get("GACHA_Friend");
                UIMaidDetails.SetMaidStar(m_activityDetailsItem.transform.FindChild(iconname).FindChild("Stars").GetComponent<UIGrid>(), 0, 0, m_starPref);
            }
        }
    }

    /// <summary>
    /// Shows the activity selector and its scrollbar and hides the normal stage panel, or does the
    /// reverse.
    /// </summary>
    void ShowActivitySelect(bool bShow_)
    {
        m_activitySelect.SetActive(bShow_);
        m_scrollBar.SetActive(bShow_);
        StagePannelRoot.SetActive(!bShow_);
    }

    /// <summary>
    /// Highlights one difficulty button: 0 clears all three, 1 to 3 highlight general, elite or
    /// hell, and other values leave the highlights unchanged.
    /// </summary>
    void SetBtnSelected(int index_)
    {
        if (index_ == 0)
        {
            m_btnGeneralBg.SetActive(false);
            m_btnEliteBg.SetActive(false);
            m_btnHellBg.SetActive(false);
        }
        else if(index_ == 1)
        {
            m_btnGeneralBg.SetActive(true);
            m_btnEliteBg.SetActive(false);
            m_btnHellBg.SetActive(false);
        }
        else if(index_ == 2)
        {
            m_btnGeneralBg.SetActive(false);
            m_btnEliteBg.SetActive(true);
            m_btnHellBg.SetActive(false);
        }
        else if(index_ == 3)
        {
            m_btnGeneralBg.SetActive(false);
            m_btnEliteBg.SetActive(false);
            m_btnHellBg.SetActive(true);
        } 
    }

    /// <summary>
    /// Finds the activity entry for stageId_ and marks difficulty button diffLv_ with Clear when
    /// the stage is cleared, or with New when it is uncleared and the player meets its level
    /// requirement. No matching entry only writes a log.
    /// </summary>
    void ShowActivityNewClear(int levelId_, int stageId_, int diffLv_)
    {
        int foundIndex = -1;
        int activityLvPassTimeType = 2;
        if (LevelInfoActivity != null)
        {
            for (int i = 0; i < LevelInfoActivity.stages.Length; i++)
            {
                if (LevelInfoActivity.stages[i].configid == stageId_)
                {
                    foundIndex = i;
                    if (LevelInfoActivity.stages[i].enterTime == 0)
                    {
                        activityLvPassTimeType = 0;
                    }
                    else
                    {
                        int time2 = MonoSingleton<GameStageData>.ins.GetStageTimeLimit(levelId_, stageId_);
                        TimeSpan timeSpan = ServerTime.Now - ServerTime.CPPTime2DateTime(LevelInfoActivity.stages[i].enterTime);
                        if (timeSpan.TotalMinutes > time2)
                        {
                            if (timeSpan.TotalMinutes > time2 + 1440) //1天回归
                            {
                                activityLvPassTimeType = 3;
                            }
                            else
                            {
                                activityLvPassTimeType = 1;
                            }
                        }
                        else
                        {
                            activityLvPassTimeType = 2;
                        }
                    }
                    break;
                }
            }
        }
        // Markers are only ever switched on here; ShowActyBtn switches them all off before calling
        // this.
        if (foundIndex != -1)
        {
            if (LevelInfoActivity.stages[foundIndex].firstCompeleted == 1)
            {
                if (diffLv_ == 1)
                {
                    m_btnGeneralBg.transform.parent.FindChild("Clear").gameObject.SetActive(true);
                }
                else if (diffLv_ == 2)
                {
                    m_btnEliteBg.transform.parent.FindChild("Clear").gameObject.SetActive(true);
                }
                else if (diffLv_ == 3)
                {
                    m_btnHellBg.transform.parent.FindChild("Clear").gameObject.SetActive(true);
                }
            }
            else if(MonoSingleton<GameStageData>.ins.GetrequireLv(levelId_,stageId_) <=Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv)
            {
                if (diffLv_ == 1)
                {
                    m_btnGeneralBg.transform.parent.FindChild("New").gameObject.SetActive(true);
                }
                else if (diffLv_ == 2)
                {
                    m_btnEliteBg.transform.parent.FindChild("New").gameObject.SetActive(true);
                }
                else if (diffLv_ == 3)
                {
                    m_btnHellBg.transform.parent.FindChild("New").gameObject.SetActive(true);
                }
            }
       
        }
        else Debug.Log("SelectActivityId....Error");
    }

    /// <summary>
    /// Resets the three difficulty buttons and shows only the difficulties GetStageGroupArrByServer
    /// lists for the stage. Each shown button is marked through ShowActivityNewClear, using the
    /// stage id of that difficulty in the same group.
    /// </summary>
    void ShowActyBtn(int levelId_, int stageId_)
    {
        int[] diffArr = MonoSingleton<GameStageData>.ins.GetStageGroupArrByServer(levelId_, stageId_);
        m_btnGeneralBg.transform.parent.FindChild("New").gameObject.SetActive(false);
        m_btnEliteBg.transform.parent.FindChild("New").gameObject.SetActive(false);
        m_btnHellBg.transform.parent.FindChild("New").gameObject.SetActive(false);

        m_btnGeneralBg.transform.parent.FindChild("Clear").gameObject.SetActive(false);
        m_btnEliteBg.transform.parent.FindChild("Clear").gameObject.SetActive(false);
        m_btnHellBg.transform.parent.FindChild("Clear").gameObject.SetActive(false);
               
        // All three buttons are hidden first, so a stage with fewer difficulties does not show
        // stale buttons.
        m_btnGeneralBg.transform.parent.gameObject.SetActive(false);
        m_btnEliteBg.transform.parent.gameObject.SetActive(false);
        m_btnHellBg.transform.parent.gameObject.SetActive(false);
        int activityStageId = stageId_;
        for (int i = 0; i < diffArr.Length;i++ )
        {
            if (diffArr[i] == 1)
            {
                m_btnGeneralBg.transform.parent.gameObject.SetActive(true);
                ShowActivityNewClear(levelId_,MonoSingleton<GameStageData>.ins.GetStageIdByServerDiff(MonoSingleton<GameStageData>.ins.GetStageGroup(stageId_),1), 1);
                activityStageId = MonoSingleton<GameStageData>.ins.GetNextDiffLvId(activityStageId);
            }
            else if (diffArr[i] == 2)
            {
                m_btnEliteBg.transform.parent.gameObject.SetActive(true);
                ShowActivityNewClear(levelId_, MonoSingleton<GameStageData>.ins.GetStageIdByServerDiff(MonoSingleton<GameStageData>.ins.GetStageGroup(stageId_), 2), 2);
                activityStageId = MonoSingleton<GameStageData>.ins.GetNextDiffLvId(activityStageId);
            }
            else if (diffArr[i] == 3)
            {
                m_btnHellBg.transform.parent.gameObject.SetActive(true);
                ShowActivityNewClear(levelId_, MonoSingleton<GameStageData>.ins.GetStageIdByServerDiff(MonoSingleton<GameStageData>.ins.GetStageGroup(stageId_), 3), 3);
                activityStageId = MonoSingleton<GameStageData>.ins.GetNextDiffLvId(activityStageId);
            }
        }
    }

    /// <summary>
    /// Opens the activity flow: resets the stage group, hides the normal list and panels, and
    /// tweens the map to mark 0. Update opens the selector on arrival because m_bClickActivity is
    /// set. A press while the selector is already open is ignored.
    /// </summary>
    void BtnActivity()
    {
		
        MonoSingleton<GameStageData>.ins.ResetStageGroup();
        if (m_activitySelect.activeSelf)
        {
            return;
        }
        m_bClickActivity = true;
        LevelConfirm.SetActive(false);
        SweepPointObj.SetActive(false);
        LevelList.SetActive(false);
        LevelScrollBar.SetActive(false);
        StagePannelRoot.SetActive(false);

        Move = true;
        // Same direction rule as OnStagePress, with mark 0 as the target.
        if (WorldMapObj.transform.localPosition.x > -LevelMarkStartPos[0].x)
        {
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
            {
                MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "P0" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career + "R";
            }
            else
            {
                MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "TuL";
            }
            EndX = -LevelMarkStartPos[0].x;
            Left = true;
        }
        else
        {
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
            {
                MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "P0" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career + "L";
            }
            else
            {
                MoveTown.GetComponent<UISpriteAnimation>().namePrefix = "TuR";
            }
            EndX = -LevelMarkStartPos[0].x;
            Left = false;
        }
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex <= 3)
        {
            TweenPosition.Begin(WorldMapObj, (float)0.7, new Vector3(-LevelMarkStartPos[0].x, -LevelMarkStartPos[0].y, 0));
        }
        else
        {
            TweenPosition.Begin(WorldMapObj, (float)1.0, new Vector3(-LevelMarkStartPos[0].x, -LevelMarkStartPos[0].y, 0));
        }

        if (SelectLevelMark != null)
        {
            SelectLevelMark.transform.localScale = new Vector3(1, 1, 1);
        }
        SelectLevelMark = LevelMarkObject[0];
        Debug.Log("BtnActivity");
    }
    /// <summary>
    /// Handler for a clicked banner. The banner's name is its stage id, so a name that is not an
    /// integer makes int.Parse throw. Details open with the general button highlighted.
    /// </summary>
    void BtnActivityDetails(GameObject objGame_)
    {
        Currenttype = (int)ExploreType.ActivityType;
        SetBtnSelected(1);
        m_activityDetails.SetActive(true);
        ShowActyBtn(MonoSingleton<GameStageData>.ins.GetLevelIdByServer(int.Parse(objGame_.name)),int.Parse(objGame_.name));
        ShowSelectActivityStage(MonoSingleton<GameStageData>.ins.GetLevelIdByServer(int.Parse(objGame_.name)), int.Parse(objGame_.name),MonoSingleton<GameStageData>.ins.GetStageDiffLv(int.Parse(objGame_.name)));
        Debug.Log("BtnActivityDetails: " + objGame_.name);
    }

    /// <summary>
    /// Opens the details for a stage by id, switching to the group's general-difficulty stage when
    /// GetGeneralStageId finds one, so the highlighted general button matches the stage shown.
    /// </summary>
    void BtnActivityDetailsByStageId(int stageId_)
    {
        int tempStageId = stageId_;
        if (MonoSingleton<GameStageData>.ins.GetGeneralStageId(stageId_) != -1)
        {
            tempStageId = MonoSingleton<GameStageData>.ins.GetGeneralStageId(stageId_);
        }
        Currenttype = (int)ExploreType.ActivityType;
        SetBtnSelected(1);
        m_activityDetails.SetActive(true);
        ShowActyBtn(MonoSingleton<GameStageData>.ins.GetLevelIdByServer(tempStageId), tempStageId);
        ShowSelectActivityStage(MonoSingleton<GameStageData>.ins.GetLevelIdByServer(tempStageId), tempStageId, MonoSingleton<GameStageData>.ins.GetStageDiffLv(tempStageId));
    }

    /// <summary>
    /// Linear search of GameStageData's activity level info for a stage with this configid.
    /// </summary>
    bool ActivityContainStage(int stageId_)
    {
        for (int count = 0; count < MonoSingleton<GameStageData>.ins.ActivitylevelsInfo.stages.Length; count++)
        {
            if (MonoSingleton<GameStageData>.ins.ActivitylevelsInfo.stages[count].configid == stageId_)
            {
                return true;
            }
        }

        return false;
    }

    private IEnumerator BtnActyDetailsByStageId(int stageId_)
    {
        //延时是为保障协议先获取再进行使用
        yield return new WaitForSeconds(0.2f);

        // When the restored stage is not in the current activity info, OnBack runs. The selector
        // is open at that point, so the view falls back to the chapter list.
        if (!ActivityContainStage(stageId_))
        {
            OnBack();
            yield break;
        }

        Currenttype = (int)ExploreType.ActivityType;
        // The highlighted difficulty button comes from GetActivityBtnIndex for the restored stage.
        SetBtnSelected(MonoSingleton<GameStageData>.ins.GetActivityBtnIndex(stageId_));
        m_activityDetails.SetActive(true);
        ShowActyBtn(MonoSingleton<GameStageData>.ins.GetLevelIdByServer(stageId_), stageId_);
        ShowSelectActivityStage(MonoSingleton<GameStageData>.ins.GetLevelIdByServer(stageId_), stageId_, MonoSingleton<GameStageData>.ins.GetStageDiffLv(stageId_));
    }

    /// <summary>
    /// Closes the details panel and zeroes the difficulty stage ids.
    /// </summary>
    void BtnCloseActivityDetails()
    {
        m_generalStageId = 0;
        m_eliteStageId = 0;
        m_hellStageId = 0;
        m_activityDetails.SetActive(false);
    }

    /// <summary>
    /// A press on the already highlighted difficulty is ignored; otherwise the stored stage id for
    /// that difficulty is shown. BtnElite and BtnHell follow the same pattern.
    /// </summary>
    void BtnGeneral()
    {
        if (m_btnGeneralBg.activeSelf)
        {
            return;
        }
        SetBtnSelected(1);
        ShowSelectActivityStage(LevelId, m_generalStageId,1);
    }
    void BtnElite()
    {
        if (m_btnEliteBg.activeSelf)
        {
            return;
        }
        SetBtnSelected(2);
        ShowSelectActivityStage(LevelId, m_eliteStageId,2);
    }

    void BtnHell()
    {
        if (m_btnHellBg.activeSelf)
        {
            return;
        }
        SetBtnSelected(3);
        ShowSelectActivityStage(LevelId, m_hellStageId,3);
    }

    /// <summary>
    /// Enter handler for the activity details, with the same steps as OnConfirm plus extra gates.
    /// </summary>
    void BtnEnter()
    {
        // Same level snapshot as OnConfirm, for the unlock check in AutoSelectStage.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer != null)
        {
            MonoSingleton<GameStageData>.ins.GetNewStoryLV = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv;        //未解锁关卡功能使用该默认等级
        }

        if (LevelId == -1 || StageId == -1)
            return;
        if (LevelId == -1 || StageId == -1)
        {
            return;
        }
        // In activity mode the state code from the last classification decides first: 0, 2, 3, 4
        // and 5 pass, 6 reports the entry limit, and 1 or any other code reports the stage as
        // closed.
        if (Currenttype == (int)ExploreType.ActivityType)
        {

            switch (CurrentActivityType)
            {
                case 0:
                case 2:
                case 3:
                case 4:
                case 5:
                    break;
                case 6:
                    //EnterTimes已到上限
                    Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_MaxEnterTimes"), string.Empty, UIWidget.Pivot.Center, null);
                    return;
                default:
                    //作战结束
                    Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_StageIsClose"), string.Empty, UIWidget.Pivot.Center, null);
                    return;
            }
        }

        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            // Outside Local state, the entry count is checked again against the stage's limit when
            // one exists and an entry was matched, then level and then AP.
            if (MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId) > 0 && SelectActivityId != -1 && LevelInfoActivity.stages[SelectActivityId].enterCount >= MonoSingleton<GameStageData>.ins.GetStageEnterTimes(LevelId, StageId))
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_MaxEnterTimes"), string.Empty, UIWidget.Pivot.Center, null);
                return;
            }
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, StageId))
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_RequireLevel") + ": " +
                    MonoSingleton<GameStageData>.ins.GetrequireLv(LevelId, StageId), string.Empty, UIWidget.Pivot.Center, null);
                return;
            }
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP < MonoSingleton<GameStageData>.ins.GetrequireAP(LevelId, StageId))
            {
                Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.AP);
                return;
            }
        }

        // Entry and assist handling are the same as in OnConfirm.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            OnEnterStage = true;
            if (MonoSingleton<GameStageData>.ins.GetStageIsAssist(LevelId, StageId) == 0)
            {
                Singleton<PlayerInfoManager>.ins.AssistInfo = null;
                enterStage();
            }
            else if(MonoSingleton<GameStageData>.ins.GetStageEventType(LevelId, StageId)==(int)AssitsType.SuitableMaidAssist)
            {
                Singleton<MenuAssist>.ins.Show(MonoSingleton<GameStageData>.ins.GetStageEventValue(LevelId, StageId));
            }
            else
            {
                Singleton<MenuAssist>.ins.Show();
            }
        }
    }

    /// <summary>
    /// Redraws the quick battle counter only while its button is visible; OnQuickBattle passes this
    /// to MenuSP as its callback.
    /// </summary>
    public void RefreshActySweepPoint()
    {
        if (m_btnQuickBattle.activeSelf)
        {
            m_lblQuickTimes.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint + "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint;
            if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
                m_lblQuickTimes.color = Color.green;
        }
    }
}
