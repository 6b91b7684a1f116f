/*
 * Runs one explorable map stage from start to exit: it loads a compressed map file, keeps the
 * camera, HUD and panels in step each frame, tallies kills and pickups against the stage goal, and
 * tells the server when the stage is finished or left. A LoadScene*StageInfo entry point sets the
 * scene type and stage record, then LoadSceneEx finds the matching scene config and starts
 * WaitLoadBinrayEx. That coroutine fills MapEditorStruct and finally sets IsLoadeD and
 * CalculteMiniMap. The next Update frames the camera once and clears CalculteMiniMap; after that,
 * LateUpdate dispatches touched objects through SetMapEvent and Update polls each Close*Panel
 * method for the player's answer. GetEvent and EventObj are public statics that this class reads
 * and clears but does not assign to a touched object itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using SimpleJson;

public class LoadMap : MonoSingleton<LoadMap>
{
    /// <summary>
    /// Overwritten in Awake with Application.targetFrameRate; nothing else in this class reads it.
    /// </summary>
    public static float targetFrameRate = 24.0f;
    /// <summary>
    /// Read from the PlayerPrefs key "DetailCheck" in Awake and pushed into
    /// MapEditorStruct.ChangeLowLevelRun on every Update.
    /// </summary>
    public bool LowDetails = true;
	/// <summary>
	/// LevelID and StageID are set by LoadSceneEx, select the scene config entry, and are sent with
	/// the finishStage and leaveStage requests.
	/// </summary>
	public int LevelID = 0;
	public int StageID = 0;
    /// <summary>
    /// Passed unchanged to every StartPVEBattle call as the assist id.
    /// </summary>
    public int AssistID = 0;
    public float MoveSpeed = 1.0f;
    public float SoundLevel = 1.0f;
	/// <summary>
	/// When true, the next LateUpdate that reaches SetMapEvent handles EventObj once and resets
	/// this flag to false.
	/// </summary>
	public static bool GetEvent = false;
    /// <summary>
    /// Gates most behaviour: LateUpdate handles map events only in MapMode, and each Close*Panel
    /// method acts only while this holds its own mode.
    /// </summary>
    public SelectMode CurrentMode = SelectMode.MapMode;
    /// <summary>
    /// The map object last touched. Handled objects get Hp set to 0, and its IndexName string is
    /// parsed as a battle id or box id, or used as the next map file name.
    /// </summary>
    public static AniSprite EventObj;
    /// <summary>
    /// False from the start of a map load until the map data is fully applied; Update, LateUpdate
    /// and every panel closer return at once while it is false.
    /// </summary>
    private bool IsLoadeD;

    /// <summary>
    /// Platform-dependent folder under persistentDataPath where downloaded map files are cached in
    /// a "MapData/" subfolder; Awake sets it only for the platforms it lists.
    /// </summary>
    public string SavePathName;
    public string SavePathNameLocal;
    /// <summary>
    /// Applied to every UI prefab instance created in Awake so those objects do not appear in the
    /// hierarchy.
    /// </summary>
    public static HideFlags MAP_GO_HIDE_FLAG = HideFlags.HideInHierarchy;
    /// <summary>
    /// MinLevel and MaxLevel are parsed from the map file on each load and stay 0 when the stored
    /// string is empty or four or more characters long.
    /// </summary>
    public static int MinLevel = 0;
    public static int MaxLevel = 0;

    private MiniMap MiniMapShow;
    private UILabel MiniMapName;
    /// <summary>
    /// True after Awake and after each finished load. While true, LateUpdate and the panel closers
    /// return early; the next Update frames the camera and then clears it.
    /// </summary>
    private bool CalculteMiniMap;

    public GameObject LoadingP;
    private GameObject MiniMapP;
    private GameObject JoyUI;
    private ChestShow ItemUI;
    private GameObject ItemUIObj;
    private NoComplete NoCompleteUI;
    private GameObject NoCompleteUIOBJ;
    public GameObject WarningUI;
    public GameObject GoalShowUI;
    public GoalShow GoalShowScript;
    public GameObject FriendMessageUI;
    public UILabel FriendMessageUIName;
    public UILabel FriendMessageUILabel;
    public GameObject FriendUI;
    public PopFriend FriendUIObj;
    public GameObject PopSceneOverUI;
    public PopSceneOver PopSceneOverUIObj;
    public GameObject PopActSceneOverUI;
    public PopActSceneOver PopActSceneOverUIObj;
    private GameObject ExploreUI;
    private GameObject ExploreUILvCurrent;
    private UISprite ExploreUILvObj;
    private GameObject ExploreUIStageName;
    private GameObject ExploreUIApCurrent;
    private GameObject ExploreUIApLimit;
    private GameObject ExploreUIApObj;
    private GameObject QuitButtonEx;
    /// <summary>
    /// Reset to false at the end of every LateUpdate that passes all its early-return checks.
    /// </summary>
    public static bool InGameUI = false;
    public static bool SceneShow = false;
    public static bool JoyShow = false;
    /// <summary>
    /// When true, the minimap panel is shown while the scene is shown and is refreshed on every
    /// processed LateUpdate.
    /// </summary>
    public bool MiniMapPShow;
    /// <summary>
    /// When true, touching an enemy, boss or SBoss object starts no battle.
    /// </summary>
    public bool ActionGame;
    public bool FindPath;
    /// <summary>
    /// Pending choice from the quit warning panel. Negative means nothing is pending
    /// (QuitWarningPanel writes -2); 101 leaves the stage and 102 resumes it, as CloseWarningPanel
    /// handles them.
    /// </summary>
    public int GetWarningMessage;
    /// <summary>
    /// When set, a GameCloudTile is created or reset after camera framing and updated every frame
    /// the scene is shown.
    /// </summary>
    public bool OverCloud;
    public string SceneName;
    /// <summary>
    /// The sceneConfig entry matching LevelID and StageID. Its GoalType, GoalID and GoalAmount
    /// fields drive the goal checks, and its LevelItem ids drive the achievement flags.
    /// </summary>
    public SceneConfigure CurrentSceneConfig;
    /// <summary>
    /// Its achievementCompeleted array is written at indexes 0 to 4 by AddObjectIntoHash and sent
    /// as "achievement" with finishStage.
    /// </summary>
    public StageInfoData CurrentInfoData;
    /// <summary>
    /// Set by whichever LoadScene* entry point started the stage. It decides whether leaving sets
    /// BackWorldMap and which scene-over panel opens.
    /// </summary>
    public SceneType StypeMode;
    /// <summary>
    /// Screen-sized RGB565 target with a 16-bit depth buffer. The camera renders one frame into it
    /// just before a battle starts, and it is handed to StartPVEBattle.
    /// </summary>
    public RenderTexture RenderTagerTexture;
    public MapStruct MapEditorStruct;
    /// <summary>
    /// m_onClose and m_onReturnType are passed to QuitToState when the stage ends; a null return
    /// type falls back to GS_Lobby. A non-null m_onClose also selects NPC assist and the story
    /// finish path at doors.
    /// </summary>
    public Action m_onClose;
    public Type m_onReturnType;
    /// <summary>
    /// The three tables map an object id (int key) to a boxed int count. They are cleared when a
    /// map load begins and are read by the goal checks.
    /// </summary>
    Hashtable ItemObjectTable;
    Hashtable EnemyObjectTable;
    Hashtable CollectObjectTable;
    /// <summary>
    /// Created on the first camera framing with OverCloud set, and reset on later framings.
    /// </summary>
    GameCloudTile TileO;

    /// <summary>
    /// Number of Enemy, Boss and SBoss objects in the loaded map, recounted on each load; it is the
    /// target for goal type 1.
    /// </summary>
    public int TotalEnemyCount;
    /// <summary>
    /// FirstCcNum, FirstFpNum and FirstGoldNum snapshot the player's CP, FP and gold when
    /// LoadSceneEx runs; this class does not read them afterwards.
    /// </summary>
    public int FirstCcNum;
	public int FirstFpNum;
	public int FirstGoldNum;
    /// <summary>
    /// Set when a treasure box reports an item with amount 0 or less; cleared by LoadSceneEx.
    /// </summary>
    public bool NewItem = false;
    /// <summary>
    /// Set to true when a normal or activity stage is left, and cleared by LoadSceneEx.
    /// </summary>
    public bool BackWorldMap = false;
    /// <summary>
    /// Comes from the map file. It chooses the orthographic camera setup (true) or the perspective
    /// one (false) after framing.
    /// </summary>
    public bool OnOthWork = true;
    /// <summary>
    /// While true, an error reply to a normal-stage finishStage still returns to the world through
    /// GetStandLevelInfoEnd; a successful reply clears it.
    /// </summary>
    public bool NoFriendBack = false;
    public int SelectId = -1;
    public int SelectArrayIdIndex = -1;
    public bool SelectLevel = false;
    /// <summary>
    /// Number of paid retries of the current fight. It is passed to StartPVEBattle and indexes
    /// fightRetry, and it is reset on a win, on quitting and on each map load.
    /// </summary>
    public int Relive = 0;
    public List<Texture2D> BannerTexList = new List <Texture2D>();
    public Texture2D PopTexture;
    /// <summary>
    /// Accumulator that controls how often LateUpdate recomputes the experience bar; it is reset on
    /// load and after each refresh.
    /// </summary>
    public int delay = 0;

    /// <summary>
    /// Reply handler for openTreasureBox. Each added item gets its own popup and is counted through
    /// AddObjectIntoHash, which may set achievements and show goal progress. AP, BP, gold and money
    /// are then joined into one popup whose icon is that of the last positive field in that order.
    /// Example: APget 5 and stageGold 20 give "AP + 5 " plus the localized gold label and "+ 20 ",
    /// with the icon "player_goldCoin".
    /// </summary>
    void GetBoxInfo(JsonObject data)
    {
        // An error reply ends here with no sound, vibration or popup.
        if (data.StandardErrorHandler())
        {
            return;
        }

        // The reply is re-serialized to text and parsed into the typed response.
        RespBoxinfoChange BoxinfoChange = SerializerExtension.FromJSonString<RespBoxinfoChange>(data.ToString());

        if (BoxinfoChange == null)
        {
            return;
        }
        else
        {
            // Vibration and the pickup sound play for any parsed reply, even one that adds
            // nothing.
            MonoUtil.Vibrate();
            MonoSingleton<AudioManager>.ins.PlaySFX("SFX_GetItem");
            if (BoxinfoChange.items_add != null)
            {
                for (int i = 0; i < BoxinfoChange.items_add.Length; i++)
                {
                    // An amount of 0 or less only raises NewItem. The entry is still shown and
                    // added to the tally with that amount.
                    if (BoxinfoChange.items_add[i].amount <= 0)
                    {
                        NewItem = true;
                    }
                    int tempAmount = BoxinfoChange.items_add[i].amount;
                    // The item name and icon come from the item config whose ItemId equals
                    // configid, so that config entry must exist.
                    ItemUI.OpenPanel( Localization.instance.Get(StaticConfigure.ins.items.Find(x => x.ItemId == BoxinfoChange.items_add[i].configid).ItemName) + " X " + tempAmount, StaticConfigure.ins.items.Find(x => x.ItemId == BoxinfoChange.items_add[i].configid).ItemIcon, 1.0f);
                    this.AddObjectIntoHash(MapObjectType.ItemObject, BoxinfoChange.items_add[i].configid, tempAmount);
                }
            }
            // The combined resource popup opens only when at least one of the four values is
            // positive.
            if (BoxinfoChange.APget > 0 || BoxinfoChange.BPget > 0 || BoxinfoChange.stageGold > 0 || BoxinfoChange.stageMoney > 0)
            {
                // Each positive value appends its own "label + amount " segment, so one popup can
                // list several resources.
                string BoxText = string.Empty;
                string iconName = null;
                if (BoxinfoChange.APget > 0)
                {
                    iconName = "ap";
                    BoxText += "AP + " + BoxinfoChange.APget + " ";
                }
                if (BoxinfoChange.BPget > 0)
                {
                    iconName = "bp";
                    BoxText += "BP + " + BoxinfoChange.BPget + " ";
                }
                if (BoxinfoChange.stageGold > 0)
                {
                    iconName = "player_goldCoin";
                    BoxText += Localization.instance.Get("EXPLORE_Gold") + "+ " + BoxinfoChange.stageGold + " ";
                }
                if (BoxinfoChange.stageMoney > 0)
                {
                    iconName = "player_carriageCoin";
                    BoxText += Localization.instance.Get("EXPLORE_Coin") + "+ " + BoxinfoChange.stageMoney + " ";
                }
                // The icon comes from whichever branch ran last, so money wins over gold, gold
                // over BP, and BP over AP.
                ItemUI.OpenPanel(BoxText, iconName, 1.0f);
            }
        }
    }

    /// <summary>
    /// Shows goal progress after a tally change; ObjectCount is not used. Goal type -1 shows
    /// nothing. Type 1 shows total kills against TotalEnemyCount for any enemy. Types 2 and 3 react
    /// only to an enemy id or item id equal to one of the three goal ids, and show that id's count
    /// against the matching GoalAmount. Example: type 2, GoalID1 7 and GoalAmount1 3 show "... 2 /
    /// 3" after the second kill of id 7.
    /// </summary>
    public void CheckIntoGoal(MapObjectType MObjType, int ObjectId, int ObjectCount)
    {
        // The goal panel is activated even when no goal text follows.
        if (!GoalShowUI.activeInHierarchy)
        {
            GoalShowUI.SetActive(true);
        }
        if (CurrentSceneConfig.GoalType == -1)
        {
            return;
        }
        if (CurrentSceneConfig.GoalType == 1)
        {
            if (MObjType == MapObjectType.EnemyObject)
            {
                GoalShowScript.OpenPanel(Localization.instance.Get("EXPLORE_QuestAllEnemyDesc") + "  " + CheckKillEnemy().ToString() + " / " + TotalEnemyCount.ToString(), 1.0f);
            }
        }
        else if (CurrentSceneConfig.GoalType == 2)
        {
            // If the same id appears in several goal slots, only the first matching slot's amount
            // is shown.
            if ((MObjType == MapObjectType.EnemyObject) && (CurrentSceneConfig.GoalID1 == ObjectId || CurrentSceneConfig.GoalID2 == ObjectId || CurrentSceneConfig.GoalID3 == ObjectId))
            {
                if (CurrentSceneConfig.GoalID1 == ObjectId)
                {
                    GoalShowScript.OpenPanel(Localization.instance.Get("EXPLORE_QuestEmenyDesc") + "   " + this.FindObjectFromHash(MapObjectType.EnemyObject, ObjectId).ToString() + " / " + CurrentSceneConfig.GoalAmount1.ToString(), 1.0f);
                }
                else if (CurrentSceneConfig.GoalID2 == ObjectId)
                {
                    GoalShowScript.OpenPanel(Localization.instance.Get("EXPLORE_QuestEmenyDesc") + "   " + this.FindObjectFromHash(MapObjectType.EnemyObject, ObjectId).ToString() + " / " + CurrentSceneConfig.GoalAmount2.ToString(), 1.0f);
                }
                else
                {
                    GoalShowScript.OpenPanel(Localization.instance.Get("EXPLORE_QuestEmenyDesc") + "   " + this.FindObjectFromHash(MapObjectType.EnemyObject, ObjectId).ToString() + " / " + CurrentSceneConfig.GoalAmount3.ToString(), 1.0f);
                }
            }
        }
        else if (CurrentSceneConfig.GoalType == 3)
        {
            // Item goals also show the localized item name, looked up from the item config by
            // ObjectId.
            if ((MObjType == MapObjectType.ItemObject) && (CurrentSceneConfig.GoalID1 == ObjectId || CurrentSceneConfig.GoalID2 == ObjectId || CurrentSceneConfig.GoalID3 == ObjectId))
            {
                if (CurrentSceneConfig.GoalID1 == ObjectId)
                {
                    GoalShowScript.OpenPanel(Localization.instance.Get("EXPLORE_QuestItemDesc") + " " + Localization.instance.Get(StaticConfigure.ins.items.Find(x => x.ItemId == ObjectId).ItemName) + "  " + this.FindObjectFromHash(MapObjectType.ItemObject, ObjectId).ToString() + " / " + CurrentSceneConfig.GoalAmount1.ToString(), 1.0f);
                }
                else if (CurrentSceneConfig.GoalID2 == ObjectId)
                {
                    GoalShowScript.OpenPanel(Localization.instance.Get("EXPLORE_QuestItemDesc") + " " + Localization.instance.Get(StaticConfigure.ins.items.Find(x => x.ItemId == ObjectId).ItemName) + "  " + this.FindObjectFromHash(MapObjectType.ItemObject, ObjectId).ToString() + " / " + CurrentSceneConfig.GoalAmount2.ToString(), 1.0f);
                }
                else
                {
                    GoalShowScript.OpenPanel(Localization.instance.Get("EXPLORE_QuestItemDesc") + " " + Localization.instance.Get(StaticConfigure.ins.items.Find(x => x.ItemId == ObjectId).ItemName) + "  " + this.FindObjectFromHash(MapObjectType.ItemObject, ObjectId).ToString() + " / " + CurrentSceneConfig.GoalAmount3.ToString(), 1.0f);
                }
            }
        }
    }
	
	/// <summary>
	/// Adds up every enemy count regardless of id, so kills stored under the fallback id 101112
	/// count too. Example: {5: 2, 9: 1} gives 3.
	/// </summary>
	public int CheckKillEnemy()
	{
		int EnemyCount = 0;
		foreach(DictionaryEntry de in EnemyObjectTable)
		{
			EnemyCount += (int)de.Value;
		}
		return EnemyCount;
	}
	
	/// <summary>
	/// Returns true when the stage goal is met. Otherwise it opens the not-complete panel and
	/// returns false, so callers only need to act on true. Goal type -1 always passes; types other
	/// than -1, 1, 2 and 3 always fall through to false.
	/// </summary>
	public bool CheckGoalEnd()
	{
		if (!GoalShowUI.activeInHierarchy)
		{
			GoalShowUI.SetActive(true);
		}
		
		if (CurrentSceneConfig.GoalType == -1)
        {
            return true;
		}
		if (CurrentSceneConfig.GoalType == 1)
        {
			int EnemyCount = 0;
			foreach(DictionaryEntry de in EnemyObjectTable)
			{
				EnemyCount += (int)de.Value;
			}
            // Goal type 1 compares all kills with the enemy count taken at load, e.g. 5 kills with
            // TotalEnemyCount 5 pass.
            if (EnemyCount >= TotalEnemyCount)
            {
                return true;
            }
        }
        else if (CurrentSceneConfig.GoalType == 2)
        {
            // A goal id that is missing from the table counts as 0, so a slot whose GoalAmount is
            // 0 is met automatically. Example: amounts 2, 0, 0 with {GoalID1: 2} pass.
            int AmountCount1 = 0;
            int AmountCount2 = 0;
            int AmountCount3 = 0;
            if (EnemyObjectTable.ContainsKey(CurrentSceneConfig.GoalID1))
            {
                AmountCount1 = (int)EnemyObjectTable[CurrentSceneConfig.GoalID1];
            }
            if (EnemyObjectTable.ContainsKey(CurrentSceneConfig.GoalID2))
            {
                AmountCount2 = (int)EnemyObjectTable[CurrentSceneConfig.GoalID2];
            }
            if (EnemyObjectTable.ContainsKey(CurrentSceneConfig.GoalID3))
            {
                AmountCount3 = (int)EnemyObjectTable[CurrentSceneConfig.GoalID3];
            }

            // All three slots must be met together; one short slot fails the whole goal.
            if (AmountCount1 >= CurrentSceneConfig.GoalAmount1 && AmountCount2 >= CurrentSceneConfig.GoalAmount2 && AmountCount3 >= CurrentSceneConfig.GoalAmount3)
            {
                return true;
            }
        }
        else if (CurrentSceneConfig.GoalType == 3)
        {
            // Goal type 3 applies the same three-slot rule to collected item counts.
            int AmountCount1 = 0;
            int AmountCount2 = 0;
            int AmountCount3 = 0;
            if (ItemObjectTable.ContainsKey(CurrentSceneConfig.GoalID1))
            {
                AmountCount1 = (int)ItemObjectTable[CurrentSceneConfig.GoalID1];
            }
            if (ItemObjectTable.ContainsKey(CurrentSceneConfig.GoalID2))
            {
                AmountCount2 = (int)ItemObjectTable[CurrentSceneConfig.GoalID2];
            }
            if (ItemObjectTable.ContainsKey(CurrentSceneConfig.GoalID3))
            {
                AmountCount3 = (int)ItemObjectTable[CurrentSceneConfig.GoalID3];
            }

            if (AmountCount1 >= CurrentSceneConfig.GoalAmount1 && AmountCount2 >= CurrentSceneConfig.GoalAmount2 && AmountCount3 >= CurrentSceneConfig.GoalAmount3)
            {
                return true;
            }
        }
        // Reached only when the goal is not met; the not-complete panel is shown for one second.
        if (!NoCompleteUIOBJ.activeInHierarchy)
        {
            NoCompleteUIOBJ.SetActive(true);
        }
        NoCompleteUI.OpenPanel(1.0f);
		
		return false;
	}

    /// <summary>
    /// Adds ObjectCount to the id's running total in the table for that object type, creating the
    /// entry if needed, then shows goal progress through CheckIntoGoal. Counts are stored boxed, so
    /// each update reads, adds and writes back. Example: item 12 at 2 plus 1 becomes 3.
    /// </summary>
    public void AddObjectIntoHash(MapObjectType MObjType, int ObjectId , int ObjectCount)
    {
        int TempCount;
        switch (MObjType)
        {
            case MapObjectType.ItemObject:
                if (ItemObjectTable.ContainsKey(ObjectId))
                {
                    TempCount = (int)ItemObjectTable[ObjectId];
                    ItemObjectTable[ObjectId] = TempCount + ObjectCount;
                }
                else
                {
                    // Only the first pickup of an item id rechecks the five level item ids. Any of
                    // them already in the table sets its achievement slot to 1, and no code here
                    // sets a slot back to 0.
                    ItemObjectTable.Add(ObjectId, ObjectCount);
                    if (ItemObjectTable.ContainsKey(CurrentSceneConfig.LevelItem1ID))
                    {
                        CurrentInfoData.achievementCompeleted[0] = 1;
                    }
                    if (ItemObjectTable.ContainsKey(CurrentSceneConfig.LevelItem2ID))
                    {
                        CurrentInfoData.achievementCompeleted[1] = 1;
                    }
                    if (ItemObjectTable.ContainsKey(CurrentSceneConfig.LevelItem3ID))
                    {
                        CurrentInfoData.achievementCompeleted[2] = 1;
                    }
                    if (ItemObjectTable.ContainsKey(CurrentSceneConfig.LevelItem4ID))
                    {
                        CurrentInfoData.achievementCompeleted[3] = 1;
                    }
                    if (ItemObjectTable.ContainsKey(CurrentSceneConfig.LevelItem5ID))
                    {
                        CurrentInfoData.achievementCompeleted[4] = 1;
                    }
                }
                break;
            // Collect tallies are stored but ignored by CheckIntoGoal and CheckGoalEnd.
            case MapObjectType.CollentObject:
                if (CollectObjectTable.ContainsKey(ObjectId))
                {
                    TempCount = (int)CollectObjectTable[ObjectId];
                    CollectObjectTable[ObjectId] = TempCount + ObjectCount;
                }
                else
                {
                    CollectObjectTable.Add(ObjectId, ObjectCount);
                }
                break;
            case MapObjectType.EnemyObject:
                if (EnemyObjectTable.ContainsKey(ObjectId))
                {
                    TempCount = (int)EnemyObjectTable[ObjectId];
                    EnemyObjectTable[ObjectId] = TempCount + ObjectCount;
                }
                else
                {
                    EnemyObjectTable.Add(ObjectId, ObjectCount);
                }
                break;
        }
        // Called for every object type; for collect objects it only makes sure the goal panel is
        // active.
        CheckIntoGoal(MObjType, ObjectId, ObjectCount);
    }

    /// <summary>
    /// Returns the stored count for the id in the chosen table, or 0 when the id has no entry.
    /// </summary>
    public int FindObjectFromHash(MapObjectType MObjType, int ObjectId)
    {
        int RtnCount = 0;
        switch (MObjType)
        {
            case MapObjectType.ItemObject:
                if (ItemObjectTable.ContainsKey(ObjectId))
                {
                    RtnCount = (int)ItemObjectTable[ObjectId];
                }
                break;
            case MapObjectType.CollentObject:
                if (CollectObjectTable.ContainsKey(ObjectId))
                {
                    RtnCount = (int)CollectObjectTable[ObjectId];
                }
                break;
            case MapObjectType.EnemyObject:
                if (EnemyObjectTable.ContainsKey(ObjectId))
                {
                    RtnCount =(int)EnemyObjectTable[ObjectId];
                }
                break;
        }
        return RtnCount;
    }

    /// <summary>
    /// Asks the server to open the box with this id; GetBoxInfo handles the reply. In Local
    /// connection state no request is sent, so no reward popup appears.
    /// </summary>
    void RequestBoxInfo(int BoxID)
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            JsonObject arg = new JsonObject();
            arg.Add("boxId", BoxID);
            MonoSingleton<WWWConnect>.ins.Request("area.mapHandler.openTreasureBox", arg, E_SignalType.OnOpenBox, GetBoxInfo);
        }

    }

    /// <summary>
    /// Leaves the stage: it fades the screen, then hands m_onReturnType (or GS_Lobby when that is
    /// null) and m_onClose to the state manager. Normal and activity stages also raise BackWorldMap
    /// first.
    /// </summary>
    void ReturnWorld()
    {
        if (m_onReturnType != null)
        {
            if ((StypeMode == SceneType.NormalType) || (StypeMode == SceneType.ActivityType))
            {
                BackWorldMap = true;
            }
            Singleton<MenuBlackScreen>.ins.FadeOut(3);
            MonoSingleton<GameStateManager>.ins.QuitToState(m_onReturnType, m_onClose);
        }
        else
        {
            if ((StypeMode == SceneType.NormalType) || (StypeMode == SceneType.ActivityType))
            {
                BackWorldMap = true;
            }
            Singleton<MenuBlackScreen>.ins.FadeOut(3);
            MonoSingleton<GameStateManager>.ins.QuitToState(typeof(GS_Lobby), m_onClose);
        }
    }

    /// <summary>
    /// Runs after the refreshed level info arrives; the reply object is ignored. It hides the scene
    /// and returns to the world.
    /// </summary>
    void GetStandLevelInfoEnd(RespLevelInfo data)
    {
        SceneShow = false;
        CurrentMode = SelectMode.MapMode;
        ReturnWorld();
    }

    /// <summary>
    /// Reply to finishStage for a normal stage. On success it requests fresh single-level info and
    /// returns to the world when that arrives. On error it returns at once only if NoFriendBack is
    /// set; otherwise the player stays on the map.
    /// </summary>
    void GetStandLevelInfo(JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            if (NoFriendBack)
            {
                GetStandLevelInfoEnd(null);
            }
            return;
        }
        NoFriendBack = false;
        MonoSingleton<GameStageData>.ins.RequestSingleLeveInfo(false, true, LevelID, GetStandLevelInfoEnd);
    }

    /// <summary>
    /// Public overload for callers outside the finish flow: on success it refreshes the given
    /// level's info without any return step.
    /// </summary>
    public void GetStandLevelInfo(JsonObject data_ , int levelID_)
    {
        if (data_.StandardErrorHandler())
        {
            return;
        }
        MonoSingleton<GameStageData>.ins.RequestSingleLeveInfo(false, true, levelID_);
    }
    /// <summary>
    /// Same as the overload above, but for activity levels (the first argument is true).
    /// </summary>
    public void GetActivityStandLevelInfo(JsonObject data_ , int levelID_)
    {
        if (data_.StandardErrorHandler())
        {
            return;
        }
        MonoSingleton<GameStageData>.ins.RequestSingleLeveInfo(true,true, levelID_);
    }

    /// <summary>
    /// Activity counterpart of GetStandLevelInfoEnd: hides the scene and returns to the world.
    /// </summary>
    void GetActivityLevelInfoEnd(RespLevelInfo data)
    {
        SceneShow = false;
        CurrentMode = SelectMode.MapMode;
        ReturnWorld();
    }

    /// <summary>
    /// Reply to finishStage for an activity stage; an error reply leaves the player on the map.
    /// </summary>
    void GetActivityLevelInfo(JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }
        MonoSingleton<GameStageData>.ins.RequestSingleLeveInfo(true, true, LevelID, GetActivityLevelInfoEnd);
    }

    /// <summary>
    /// Reply to finishStage for a story stage: on success it returns directly, with no level info
    /// refresh.
    /// </summary>
    void GetStoryLevelInfo(JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }
        ReturnWorld();
    }

    /// <summary>
    /// Sends finishStage with the level, stage and achievement flags. The reply handler depends on
    /// type: 0 is used for normal stages, 1 for activity stages and 2 for the story path at doors.
    /// In Local state nothing is sent, so no handler runs and the scene stays as it is.
    /// </summary>
    void RequestFinishInfo(int type)
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            JsonObject arg = new JsonObject();
            arg.Add("levelId", LevelID);
            arg.Add("stageId", StageID);
            arg.Add("achievement", CurrentInfoData.achievementCompeleted);

            if (type == 0)
            {
                MonoSingleton<WWWConnect>.ins.Request("area.mapHandler.finishStage", arg, E_SignalType.OnPlayerChange, new Action<JsonObject>(GetStandLevelInfo));
            }
            if (type == 1)
            {
                // For an activity stage whose config has difficulty value 3, the purgatory mission
                // counter is advanced before the request goes out.
                if (this.IsHellState(StageID))
                {
                    ExecuteKnockKnockMission.FinishOncePurgatory();
                }
                MonoSingleton<WWWConnect>.ins.Request("area.mapHandler.finishStage", arg, E_SignalType.OnPlayerChange, new Action<JsonObject>(GetActivityLevelInfo));
            }
            if (type == 2)
            {
                MonoSingleton<WWWConnect>.ins.Request("area.mapHandler.finishStage", arg, E_SignalType.OnPlayerChange, new Action<JsonObject>(GetStoryLevelInfo));
            }
        }
    }
    /// <summary>
    /// Scans every scene config for an entry with this stage id and ActivityDifficulty equal to 3.
    /// LevelID is not compared, so any level's entry with that stage id counts.
    /// </summary>
    private bool IsHellState(int stageId_)
    {
        for (int i = 0; i < StaticConfigure.ins.sceneConfig.Length; i++)
        {
            if ((StaticConfigure.ins.sceneConfig[i].StageId == stageId_) && (StaticConfigure.ins.sceneConfig[i].ActivityDifficulty == 3))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Tells the server the stage was left; no reply handler is given. Nothing is sent in Local
    /// state.
    /// </summary>
    void RequestLeaveInfo()
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            JsonObject arg = new JsonObject();
            arg.Add("levelId", LevelID);
            arg.Add("stageId", StageID);
            MonoSingleton<WWWConnect>.ins.Request("area.mapHandler.leaveStage", arg, E_SignalType.OnPlayerChange);
        }
    }

    /// <summary>
    /// Entry point for normal stages: shows the quit button and keeps the caller's stage record,
    /// whose achievement array is written during play.
    /// </summary>
    public void LoadSceneStageInfo(int OLevelID, int OStageID, StageInfoData InfoData, Type ReturnType, Action OnQuit, int OAssistID)
    {
        QuitButtonEx.SetActive(true);
		StypeMode = SceneType.NormalType;
        CurrentInfoData = InfoData;
        LoadSceneEx(OLevelID, OStageID, ReturnType, OnQuit, OAssistID);
    }

    /// <summary>
    /// Entry point for activity stages; it matches the normal entry point except for the scene
    /// type, which later picks the activity scene-over panel and finish reply.
    /// </summary>
    public void LoadSceneActityStageInfo(int OLevelID, int OStageID, StageInfoData InfoData, Type ReturnType, Action OnQuit, int OAssistID)
    {
        QuitButtonEx.SetActive(true);
        StypeMode = SceneType.ActivityType;
        CurrentInfoData = InfoData;
        LoadSceneEx(OLevelID, OStageID, ReturnType, OnQuit, OAssistID);
    }

    /// <summary>
    /// Entry point for tutorial stages: the quit button is hidden.
    /// </summary>
    public void LoadSceneLearnStageInfo(int OLevelID, int OStageID, StageInfoData InfoData, Type ReturnType, Action OnQuit, int OAssistID)
    {
        QuitButtonEx.SetActive(false);
        StypeMode = SceneType.LenrnType;
        CurrentInfoData = InfoData;
        LoadSceneEx(OLevelID, OStageID, ReturnType, OnQuit, OAssistID);
    }

	/// <summary>
	/// Entry point for mission stages. InfoData is ignored and a fresh record is built, with a
	/// five-slot achievement array so AddObjectIntoHash can write indexes 0 to 4.
	/// </summary>
	public void LoadSceneMissionStageInfo(int OLevelID, int OStageID, StageInfoData InfoData, Type ReturnType, Action OnQuit, int OAssistID)
    {
        QuitButtonEx.SetActive(false);
		StypeMode = SceneType.MissionType;
        CurrentInfoData = new StageInfoData();
		CurrentInfoData.configid = 0;
		CurrentInfoData.firstCompeleted = 1;
        CurrentInfoData.achievementCompeleted = new int[5];
        CurrentInfoData.enterTime = 0;
        LoadSceneEx(OLevelID, OStageID, ReturnType, OnQuit, OAssistID);
    }
	
	/// <summary>
	/// Resets the per-run flags, records the ids and currency snapshot, then takes the first scene
	/// config whose LevelID and StageID both match. From it, it starts music, stores the return
	/// callbacks and begins loading the map file. If no entry matches, nothing loads and the
	/// callbacks from the previous run stay in place.
	/// </summary>
	public void LoadSceneEx(int OLevelID ,  int OStageID, Type ReturnType, Action OnQuit, int OAssistID)
	{
        BackWorldMap = false;
        NewItem = false;
        LevelID = OLevelID;
		StageID = OStageID;
        AssistID = OAssistID;
        FirstCcNum = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CP;
        FirstFpNum = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP;
        FirstGoldNum = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold;
		for( int i = 0 ; i < StaticConfigure.ins.sceneConfig.Length ; i++ )
		{
			if (StaticConfigure.ins.sceneConfig[i].LevelID == LevelID && StaticConfigure.ins.sceneConfig[i].StageId == StageID)
			{
                // Background music changes only when the config names a non-empty track, so the
                // previous track keeps playing otherwise.
                if (StaticConfigure.ins.sceneConfig[i].Music != null && StaticConfigure.ins.sceneConfig[i].Music != string.Empty)
                {
                    MonoSingleton<AudioManager>.ins.PlayBGM(StaticConfigure.ins.sceneConfig[i].Music);
                }
                m_onClose = OnQuit;
                m_onReturnType = ReturnType;
                SceneShow = true;
                JoyShow = true;
                CurrentMode = SelectMode.MapMode;
                SceneName = Localization.instance.Get(StaticConfigure.ins.sceneConfig[i].StageName);
                CurrentSceneConfig = StaticConfigure.ins.sceneConfig[i];
                // The load runs as a coroutine, so this method returns before any map data is
                // applied.
                StartCoroutine(WaitLoadBinrayEx(StaticConfigure.ins.sceneConfig[i].StageFileName));
                return;
            }
		}
	}

    /// <summary>
    /// Polled every Update. Entering CollectMode in LateUpdate is undone on the next Update: the
    /// touched object is marked spent, the joystick is reset and map mode resumes.
    /// </summary>
    public void CloseCollectPanel()
    {
        if (!IsLoadeD)
        {
            return;
        }
        if (CalculteMiniMap)
        {
            return;
        }

        if (CurrentMode == SelectMode.CollectMode)
        {

            // Setting Hp to 0 marks the touched object as used up.
            if (EventObj != null)
            {
                EventObj.Hp = 0;
            }
            VrJoystick.VrJoy.Reset();
            CurrentMode = SelectMode.MapMode;
        }
    }

    /// <summary>
    /// Shows the accepted text whatever the reply holds.
    /// </summary>
    void GetFriendBackMessage(JsonObject data)
    {
        ItemUI.OpenPanel(Localization.instance.Get("EXPLORE_AddFriendAccept"), null, 0.5f, false);
    }

    /// <summary>
    /// Sends a friend request to the friend currently held by the friend panel;
    /// GetFriendBackMessage handles the reply. Nothing is sent in Local state.
    /// </summary>
    void RequestAddFriendInfo()
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            JsonObject arg = new JsonObject();
            arg.Add("nTargetID", FriendUIObj.CurFriend.nDBID);
            MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.friendRequest", arg, E_SignalType.OnFriend, GetFriendBackMessage);
        }
    }

    /// <summary>
    /// Polls the friend panel's Message value. 101 sends the friend request and then closes; 102 or
    /// 103 close without a request. Closing writes back 100, hides the panel, spends the NPC and
    /// returns to map mode. Any other value leaves the panel open for the next poll.
    /// </summary>
    public void CloseFriendPanel()
    {
        if (!IsLoadeD)
        {
            return;
        }
        if (CalculteMiniMap)
        {
            return;
        }

        if (CurrentMode == SelectMode.FriendMode)
        {
            if (FriendUIObj.Message == 101)
            {
                RequestAddFriendInfo();
                if (EventObj != null)
                {
                    EventObj.Hp = 0;
                }
                VrJoystick.VrJoy.Reset();
                FriendUIObj.Message = 100;
                FriendUI.SetActive(false);
                CurrentMode = SelectMode.MapMode;
            }
            if (FriendUIObj.Message == 102 || FriendUIObj.Message == 103)
            {
                if (EventObj != null)
                {
                    EventObj.Hp = 0;
                }
                VrJoystick.VrJoy.Reset();
                FriendUIObj.Message = 100;
                FriendUI.SetActive(false);
                CurrentMode = SelectMode.MapMode;
            }
        }
    }

    /// <summary>
    /// Polls the scene-over panel that matches the scene type. When its Message is 101, an EventObj
    /// with a null or empty IndexName reports the stage finished (type 0 for normal, 1 for
    /// activity). Otherwise IndexName is loaded as the next map file, which chains doors across
    /// maps. The panel is then reset to 100 and hidden.
    /// </summary>
    public void CloseSceneOverPanel()
    {
        if (!IsLoadeD)
        {
            return;
        }
        if (CalculteMiniMap)
        {
            return;
        }

        if (CurrentMode == SelectMode.SceneOver)
        {
			if (StypeMode != SceneType.ActivityType)
			{
            	if (PopSceneOverUIObj.Message == 101)
            	{
                    // EventObj is still the door that opened this panel, so its IndexName chooses
                    // between finishing the stage and moving on.
                    if (EventObj.IndexName == null)
                    {
                        RequestFinishInfo(0);
                    }
                    else if (EventObj.IndexName.Equals(string.Empty))
                    {
                        RequestFinishInfo(0);
                    }
                    else
                    {
                        StartCoroutine(WaitLoadBinrayEx(EventObj.IndexName));
                    }
                    PopSceneOverUIObj.Message = 100;
                    PopSceneOverUI.SetActive(false);
                    return;
            	}
			}
			else
			{
				if (PopActSceneOverUIObj.Message == 101)
				{
					if (EventObj.IndexName == null)
					{
						RequestFinishInfo(1);
					}
					else if (EventObj.IndexName.Equals(string.Empty))
					{
						RequestFinishInfo(1);
					}
					else
					{
						StartCoroutine(WaitLoadBinrayEx(EventObj.IndexName));
					}
					PopActSceneOverUIObj.Message = 100;
					PopActSceneOverUI.SetActive(false);
					return;
				}
			}
        }
    }

    /// <summary>
    /// Clears the pending warning choice and hides the warning panel. OnCancel resumes play with
    /// the scene and joystick shown. Otherwise the scene is hidden, leaveStage is sent when OnNet
    /// is true, and the stage is exited through ReturnWorld.
    /// </summary>
    public void QuitWarningPanel(bool OnNet, bool OnCancel)
    {
        // Writing -2 first means a WarningMode poll that comes later sees a negative value and
        // only restores map mode.
        GetWarningMessage = -2;
        WarningUI.SetActive(false);
        if (OnCancel)
        {
            JoyShow = true;
            VrJoystick.VrJoy.Reset();
            SceneShow = true;
        }
        else
        {
            SceneShow = false;
            JoyShow = false;
            if (OnNet)
            {
                RequestLeaveInfo();
            }
            ReturnWorld();
            CurrentMode = SelectMode.MapMode;
        }
    }

    /// <summary>
    /// Polled every Update in WarningMode. A negative choice returns to map mode, 101 leaves the
    /// stage and 102 resumes it. When the connection is Local the leave is not reported. Example:
    /// after 102, GetWarningMessage is -2 while the mode is still WarningMode, so the next poll
    /// switches to MapMode. Other values keep polling.
    /// </summary>
    public void CloseWarningPanel()
    {
        if (!IsLoadeD)
        {
            return;
        }
        if (CalculteMiniMap)
        {
            return;
        }

        if (CurrentMode == SelectMode.WarningMode)
        {
            if (GetWarningMessage < 0)
            {
                CurrentMode = SelectMode.MapMode;

            }
            else
            {
                if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
                {
                    if (GetWarningMessage == 101)
                    {
                        QuitWarningPanel(true, false);
                    }
                    else if (GetWarningMessage == 102)
                    {
                        QuitWarningPanel(true, true);
                    }
                }
                else
                {
                    if (GetWarningMessage == 101)
                    {
                        QuitWarningPanel(false, false);
                    }
                    else if (GetWarningMessage == 102)
                    {
                        QuitWarningPanel(false, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the load guards run here; battle results come back through onBattleFinished.
    /// </summary>
    public void CloseBattlePanel()
    {
        if (!IsLoadeD)
        {
            return;
        }
        if (CalculteMiniMap)
        {
            return;
        }
    }

    /// <summary>
    /// Polled in APMode. A negative choice returns to map mode at once. Otherwise it waits until
    /// the AP/BP menu is no longer shown, then writes -2 so the next poll returns to map mode.
    /// </summary>
    public void CloseApModePanel()
    {
        if (!IsLoadeD)
        {
            return;
        }
        if (CalculteMiniMap)
        {
            return;
        }

        if (CurrentMode == SelectMode.APMode)
        {
            if (GetWarningMessage < 0)
            {
                CurrentMode = SelectMode.MapMode;
                return;
            }
            else
            {
                if (!Singleton<MenuAPBP>.ins.IsShown)
                {
                    GetWarningMessage = -2;
                }
            }
        }
    }

    /// <summary>
    /// Sets default state, creates every UI prefab instance as a hidden object, caches the labels
    /// and scripts it drives, builds the map structure and tally tables, and sets initial camera
    /// clip planes. Each panel script is looked up by name before its prefab is deactivated,
    /// because GameObject.Find does not find inactive objects.
    /// </summary>
    void Awake()
    {
        targetFrameRate = Application.targetFrameRate;
        delay = 0;
        #region UI_Part
        BackWorldMap = false;
        NewItem = false;
        OnOthWork = true;
        CurrentMode = SelectMode.MapMode;
        SceneName = string.Empty;
        JoyShow = false;
        SceneShow = false;
        MoveSpeed = 1.0f;
        SoundLevel = 1.0f;
        // bool.Parse accepts only "true" or "false" (any case), and the default is "true" when the
        // key is missing.
        LowDetails = bool.Parse(PlayerPrefs.GetString("DetailCheck", "true"));
        MinLevel = 0;
        MaxLevel = 0;
        CalculteMiniMap = true;
        InGameUI = false;
        IsLoadeD = false;

        // The cache root depends on the platform; platforms that are not listed leave SavePathName
        // unset.
        if (Application.platform == RuntimePlatform.Android)
        {
            SavePathName = Application.persistentDataPath + "!/assets/";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SavePathName = Application.persistentDataPath + "/Raw/";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer
					|| Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.LinuxPlayer)
        {
            SavePathName = Application.persistentDataPath + "/StreamingAssets/";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor
					|| Application.platform == RuntimePlatform.OSXPlayer)
        {
            SavePathName = Application.persistentDataPath + "/";
        }
        // Used for the bundled-file read when Application.streamingAssetsPath is a plain path.
        SavePathNameLocal = "file://" + Application.streamingAssetsPath + "/";
        // The loading panel is created hidden; WaitLoadBinrayEx shows it and ReSetWorldMap hides
        // it again.
        GameObject LoadingPR = Resources.Load("SceneRes/UIPreFab/LoadingP") as GameObject;
        LoadingP = (GameObject)GameObject.Instantiate(LoadingPR);
        LoadingP.name = "LoadingP";
        LoadingP.hideFlags = MAP_GO_HIDE_FLAG;
        LoadingP.SetActive(false);

        LoadingPR = Resources.Load("SceneRes/UIPreFab/MiniMapP") as GameObject;
        MiniMapP = (GameObject)GameObject.Instantiate(LoadingPR);
        MiniMapP.name = "MiniMapP";
        MiniMapP.hideFlags = MAP_GO_HIDE_FLAG;

        LoadingPR = Resources.Load("SceneRes/UIPreFab/JoyUI") as GameObject;
        JoyUI = (GameObject)GameObject.Instantiate(LoadingPR);
        JoyUI.name = "JoyUI";
        JoyUI.hideFlags = MAP_GO_HIDE_FLAG;
        JoyUI.SetActive(false);

        LoadingPR = Resources.Load("SceneRes/UIPreFab/NoCompleteUI") as GameObject;
        NoCompleteUIOBJ = (GameObject)GameObject.Instantiate(LoadingPR);
        NoCompleteUIOBJ.name = "NoCompleteUI";
        NoCompleteUIOBJ.hideFlags = MAP_GO_HIDE_FLAG;
        // The NoComplete script is found by its root name inside the new instance, while that
        // instance is still active.
        NoCompleteUI = GameObject.Find("NoCompleteRoot").GetComponent<NoComplete>();
        NoCompleteUIOBJ.SetActive(false);

        LoadingPR = Resources.Load("SceneRes/UIPreFab/GameBoxUI") as GameObject;
        ItemUIObj = (GameObject)GameObject.Instantiate(LoadingPR);
        ItemUIObj.name = "GameBoxUI";
        ItemUIObj.hideFlags = MAP_GO_HIDE_FLAG;
        ItemUI = GameObject.Find("GameBoxRoot").GetComponent<ChestShow>();
        ItemUIObj.SetActive(false);

        LoadingPR = Resources.Load("SceneRes/UIPreFab/GameQuitWarningUI") as GameObject;
        WarningUI = (GameObject)GameObject.Instantiate(LoadingPR);
        WarningUI.name = "WarningUI";
        WarningUI.hideFlags = MAP_GO_HIDE_FLAG;
        WarningUI.SetActive(false);

        LoadingPR = Resources.Load("SceneRes/UIPreFab/PopFriendUI") as GameObject;
        FriendUI = (GameObject)GameObject.Instantiate(LoadingPR);
        FriendUI.name = "FriendUI";
        FriendUI.hideFlags = MAP_GO_HIDE_FLAG;
        FriendUIObj = GameObject.Find("PopFriendRoot").GetComponent<PopFriend>();
        FriendUI.SetActive(false);

        LoadingPR = Resources.Load("SceneRes/UIPreFab/PopSceneOverUI") as GameObject;
        PopSceneOverUI = (GameObject)GameObject.Instantiate(LoadingPR);
        PopSceneOverUI.name = "PopSceneOverUI";
        PopSceneOverUI.hideFlags = MAP_GO_HIDE_FLAG;
        PopSceneOverUIObj = GameObject.Find("PopSceneOverRoot").GetComponent<PopSceneOver>();
        PopSceneOverUI.SetActive(false);

        LoadingPR = Resources.Load("SceneRes/UIPreFab/PopActSceneOverUI") as GameObject;
        PopActSceneOverUI = (GameObject)GameObject.Instantiate(LoadingPR);
        PopActSceneOverUI.name = "PopActSceneOverUI";
        PopActSceneOverUI.hideFlags = MAP_GO_HIDE_FLAG;
        PopActSceneOverUIObj = GameObject.Find("PopSceneOverRoot").GetComponent<PopActSceneOver>();
        PopActSceneOverUI.SetActive(false);

        LoadingPR = Resources.Load("SceneRes/UIPreFab/GameMessageBoxUI") as GameObject;
        FriendMessageUI = (GameObject)GameObject.Instantiate(LoadingPR);
        FriendMessageUI.name = "FriendMessageUI";
        FriendMessageUI.hideFlags = MAP_GO_HIDE_FLAG;
        LoadingPR = GameObject.Find("GameMessageBoxPanel");
        // The message box name and text labels are direct children of the panel found by name.
        FriendMessageUIName = LoadingPR.transform.FindChild("GameMessageBoxName").GetComponent<UILabel>();
        FriendMessageUILabel = LoadingPR.transform.FindChild("GameMessageBoxLabel").GetComponent<UILabel>();
        FriendMessageUI.SetActive(false);

        LoadingPR = Resources.Load("SceneRes/UIPreFab/GoalShow") as GameObject;
        GoalShowUI = (GameObject)GameObject.Instantiate(LoadingPR);
        GoalShowUI.name = "GoalShowUI";
        GoalShowUI.hideFlags = MAP_GO_HIDE_FLAG;
        LoadingPR = GameObject.Find("GoalShowRoot");
        GoalShowScript = LoadingPR.GetComponent<GoalShow>();
        GoalShowUI.SetActive(false);
		
		LoadingPR = Resources.Load("SceneRes/UIPreFab/ExploreUI") as GameObject;
        ExploreUI = (GameObject)GameObject.Instantiate(LoadingPR);
        ExploreUI.name = "ExploreUI";
        ExploreUI.hideFlags = MAP_GO_HIDE_FLAG;
        LoadingPR = GameObject.Find("ExplorePanel");
        // The AP bar, AP labels, quit button and level widgets are reached by fixed child paths
        // under the explore panel; renaming any node in the prefab breaks these lookups.
        ExploreUIApObj = LoadingPR.transform.FindChild("ArchorRight").FindChild("ApButtonEx").FindChild("ApObj").gameObject;
		ExploreUIApLimit = LoadingPR.transform.FindChild("ArchorRight").FindChild("ApButtonEx").FindChild("ApLimit").gameObject;
		ExploreUIApCurrent = LoadingPR.transform.FindChild("ArchorRight").FindChild("ApButtonEx").FindChild("ApCurrent").gameObject;
        QuitButtonEx = LoadingPR.transform.FindChild("ArchorRight").FindChild("QuitButtonEx").gameObject;
		ExploreUILvCurrent = LoadingPR.transform.FindChild("ArchorLeft").FindChild("LvObject").FindChild("LvCurrent").gameObject;
        ExploreUIStageName = LoadingPR.transform.FindChild("ArchorLeft").FindChild("LvObject").FindChild("StageName").gameObject;
        ExploreUILvObj = LoadingPR.transform.FindChild("ArchorLeft").FindChild("LvObject").FindChild("LvObj").GetComponent<UISprite>();
        ExploreUI.SetActive(false);
        #endregion
        // The map structure is created once here and refilled on every map load.
        MapEditorStruct = new MapStruct(true);

        MiniMapName = MiniMapP.transform.FindChild("MiniMapName").GetComponent<UILabel>();
        MiniMapShow = MiniMapP.transform.FindChild("MiniMapShow").GetComponent<MiniMap>();
        MiniMapP.SetActive(false);

        // Sized to the screen at Awake time, 16-bit depth, RGB565 format; later resolution changes
        // do not resize it.
        RenderTagerTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.RGB565);

        // The tables exist before any load, so the clears and lookups elsewhere do not need null
        // checks.
        ItemObjectTable = new Hashtable();
        EnemyObjectTable = new Hashtable();
        CollectObjectTable = new Hashtable();
        // Starts with the same clip planes that the perspective setup in Update uses.
        Camera.main.nearClipPlane = 2;
        Camera.main.farClipPlane = 300;
    }

    /// <summary>
    /// Once loading has finished, it first frames the camera for the freshly loaded map. Every
    /// frame it then syncs the joystick, explore HUD, scene visibility, water, clouds and HUD
    /// panels to the static flags. Last, it polls each panel closer so a choice made in a panel
    /// takes effect within a frame.
    /// </summary>
    void Update()
    {
        if (!IsLoadeD)
        {
            return;
        }

        // This block runs once per load. The camera looks straight down from height 200 with
        // orthographic size SceneZoom * 50 while ReSetWorldMap rebuilds the world map, and fog is
        // off during that pass. Example: SceneZoom 3 gives size 150.
        if (CalculteMiniMap)
        {
            if (Camera.main != null)
            {
                Camera.main.orthographic = true;
                Camera.main.transform.position = new Vector3(0, 200, 0);
                Camera.main.transform.localEulerAngles = new Vector3(90, 0, 0);
                Camera.main.orthographicSize = MapEditorStruct.SceneZoom * 50;
            }
            RenderSettings.fog = false;
            ReSetWorldMap();
            if (Camera.main != null)
            {
                // Orthographic view: the camera is tilted 30 degrees, turned to 315 degrees, and
                // moved back 60 on x and z at height 50 from where it stands at that point.
                if (OnOthWork)
                {
                    Camera.main.nearClipPlane = 0.3f;
                    Camera.main.farClipPlane = 1000;
                    Camera.main.orthographic = true;
                    Camera.main.orthographicSize = MapEditorStruct.CameraViewSize;
                    Camera.main.ResetAspect();
                    Camera.main.transform.localEulerAngles = new Vector3(30, 315, 0);
                    Camera.main.transform.position = new Vector3(Camera.main.transform.position.x - 60, 50, Camera.main.transform.position.z - 60);
                }
                else
                {
                    // Perspective view: the offset scales with CameraViewSize. Example: size 20
                    // moves the camera back 24 on x and z and sets the height to 20.
                    Camera.main.nearClipPlane = 2;
                    Camera.main.farClipPlane = 300;
                    Camera.main.orthographic = false;
                    Camera.main.orthographicSize = MapEditorStruct.CameraViewSize;
                    Camera.main.ResetAspect();
                    Camera.main.transform.localEulerAngles = new Vector3(30, 315, 0);
                    Camera.main.transform.position = new Vector3(Camera.main.transform.position.x - Camera.main.orthographicSize * 1.2f, Camera.main.orthographicSize, Camera.main.transform.position.z - Camera.main.orthographicSize * 1.2f);
                }
            }
            RenderSettings.fog = true;
            RenderSettings.fogMode = FogMode.Linear;
            // Clearing the flag here lets LateUpdate and the panel closers run from the next frame
            // on.
            CalculteMiniMap = false;
            if (OverCloud)
            {
                if (TileO != null)
                {
                    TileO.Reset();
                }
                else
                {
                    TileO = new GameCloudTile();
                }
            }
        }
        // The joystick and explore HUD switch together. The joystick is reset only on an actual
        // switch, so held input does not carry across.
        if (JoyShow)
        {
            if (!JoyUI.activeInHierarchy)
            {
				ExploreUI.SetActive(true);
                JoyUI.SetActive(true);
                VrJoystick.VrJoy.Reset();
            }
        }
        else
        {
            if (JoyUI.activeInHierarchy)
            {
				ExploreUI.SetActive(false);
                JoyUI.SetActive(false);
                VrJoystick.VrJoy.Reset();
            }
        }
        // Scene visibility and detail level are pushed into the map and character list every
        // frame, so setting SceneShow anywhere takes effect on the next Update.
        MapEditorStruct.ChangeLevelShow(SceneShow);
        MapEditorStruct.ChangeLowLevelRun(LowDetails);
        Singleton<CharactorList>.ins.SetActive(SceneShow);
        if (SceneShow)
        {
            MapEditorStruct.UpdateWater();
            if (OverCloud)
            {
                if (TileO != null)
                {
                    TileO.UpdateTile();
                }
            }
        }

        // While the scene is shown, the goal, item and not-complete panels are kept active (the
        // minimap only when MiniMapPShow is set); all four are hidden when it is not.
        if (SceneShow)
        {
            if (!MiniMapP.activeInHierarchy)
            {
                if (MiniMapPShow)
                {
                    MiniMapP.SetActive(true);
                    MiniMapShow.UpdateAll(MapEditorStruct.SceneZoom);
                }
            }
            if (!GoalShowUI.activeInHierarchy)
            {
                GoalShowUI.SetActive(true);
            }
            if (!ItemUIObj.activeInHierarchy)
            {
                ItemUIObj.SetActive(true);
            }
            if (!NoCompleteUIOBJ.activeInHierarchy)
            {
                NoCompleteUIOBJ.SetActive(true);
            }
        }
        else
        {
            if (MiniMapP.activeInHierarchy)
            {
                MiniMapP.SetActive(false);
            }
            if (GoalShowUI.activeInHierarchy)
            {
                GoalShowUI.SetActive(false);
            }
            if (ItemUIObj.activeInHierarchy)
            {
                ItemUIObj.SetActive(false);
            }
            if (NoCompleteUIOBJ.activeInHierarchy)
            {
                NoCompleteUIOBJ.SetActive(false);
            }
        }
        // The closers run after the previous LateUpdate's SetMapEvent, so a mode entered there is
        // checked one frame later.
        CloseCollectPanel();
        CloseBattlePanel();
        CloseWarningPanel();
        CloseFriendPanel();
        CloseSceneOverPanel();
        CloseApModePanel();
    }

    /// <summary>
    /// Runs only when a map is loaded, framed and initialized, the scene is shown and the mode is
    /// MapMode. It then handles one pending map event, animates objects, updates characters and
    /// refreshes the HUD. Any other mode freezes map events and object animation until a panel
    /// closer restores MapMode.
    /// </summary>
    void LateUpdate()
    {
        if (!IsLoadeD)
        {
            return;
        }
        if (CalculteMiniMap)
        {
            return;
        }
        if (!MapEditorStruct.IsInitFinish())
        {
            return;
        }

        if (!SceneShow)
        {
            return;
        }
        if (CurrentMode != SelectMode.MapMode)
        {
            return;
        }

        SetMapEvent();
        MapEditorStruct.AnimationObjectUpdate();
        Singleton<CharactorList>.ins.Update();

        if (ExploreUI.activeInHierarchy)
        {
            // Level, stage name and AP labels are rewritten every processed frame; the AP bar fill
            // is CurAP / MaxAP, e.g. 30 / 120 gives 0.25.
            ExploreUILvCurrent.GetComponent<UILabel>().text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv.ToString();
            ExploreUIStageName.GetComponent<UILabel>().text = SceneName;
            ExploreUIApCurrent.GetComponent<UILabel>().text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP.ToString();
            ExploreUIApLimit.GetComponent<UILabel>().text = "/" + Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxAP.ToString();
            ExploreUIApObj.GetComponent<UISprite>().fillAmount = (float)Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP / (float)Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxAP;
            ExploreUIApObj.GetComponent<UISprite>().fillAmount = (float)Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP / (float)Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxAP;
            
            // The experience bar is recomputed only once delay passes 3000. delay grows by
            // Time.frameCount each frame, which counts frames since startup, so the interval
            // shortens as the session goes on.
            if (delay > 3000)
            {
                delay = 0;
                // Below the max level the fill is progress within the current level. Example: exp
                // 150, a threshold of 100 for the current level and 300 for the next give (150 -
                // 100) / (300 - 100) = 0.25. At max level the bar is full.
                if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < PlayerInfo.MaxLevel)
                {
                    float a = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.exp;
                    float b = PlayerInfo.GetExpByLevel(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv);
                    float c = PlayerInfo.GetExpByLevel(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv+1);
                    ExploreUILvObj.fillAmount = (a - b) / (c - b);
                }
                else
                {
                    ExploreUILvObj.fillAmount = 1f;
                }
            }
            else
            {
                delay += Time.frameCount;
            }
        }
        
        if (MiniMapPShow)
        {
            MiniMapShow.UpdateAll(MapEditorStruct.SceneZoom);
        }

        // Cleared after every frame that reaches this point.
        InGameUI = false;
    }

    /// <summary>
    /// Rebuilds the world map with the characters hidden, shows them again, hides the loading panel
    /// and shows the minimap when enabled.
    /// </summary>
    void ReSetWorldMap()
    {
        Singleton<CharactorList>.ins.Hide();
        MapEditorStruct.GetWorldMap();
        Singleton<CharactorList>.ins.Show();
        LoadingP.SetActive(false);
        if (MiniMapPShow)
        {
            MiniMapP.SetActive(true);
        }
    }

    /// <summary>
    /// Battle callback. A loss shows the scene again, then quits if the stage allows no retry, or
    /// offers a paid retry when the region is "TW". A win marks the enemy spent, records the kill
    /// and each dropped item, resets Relive and returns to map mode with the joystick shown.
    /// </summary>
    public void onBattleFinished(BattleLog battleLog)
    { 
        if (!battleLog.IsVictory())
        {
            SceneShow = true;
            if (MonoSingleton<GameStageData>.ins.GetStageIsRelive(LevelID, StageID) == 0)
            {
                QuitGameScene();
            }
            else
            {
                if (StaticConfigure.APP_REAGION.ToUpper().Equals("TW"))
                {
                    // Bonus percent for the next retry, taken from the retry entry indexed by the
                    // current Relive: a ratio of 1.2 shows about 20.
                    float ratioTemp = (StaticConfigure.ins.fightRetry[Relive].ratio - 1) * 100f;
                    string tempString = string.Format(Localization.instance.Get("EXPLORE_IsContinue"), ratioTemp);
                    Singleton<MenuMessageBox>.ins.Show(tempString, Localization.instance.Get("EXPLORE_IsContinueTitle"), PopDieMessageClose);
                }
            }
        }
        else
        {
            if (EventObj != null)
            {
                EventObj.Hp = 0;
                // The kill is stored under the parsed IndexName, or under 101112 when IndexName is
                // empty. A null IndexName stores no kill, yet drops are still counted.
                if (EventObj.IndexName != null)
                {
                    if (!EventObj.IndexName.Equals(string.Empty))
                    {
                        this.AddObjectIntoHash(MapObjectType.EnemyObject, int.Parse(EventObj.IndexName), 1);
                    }
                    else
                    {
                        this.AddObjectIntoHash(MapObjectType.EnemyObject, 101112, 1);
                    }
                }
                int[] dropItems = battleLog.GetDroppedItems();
                if (dropItems != null)
                {
                    // Each dropped id adds a count of 1, so a duplicate id in the list counts
                    // twice.
                    for (int i = 0; i < dropItems.Length; i++)
                    {
                        this.AddObjectIntoHash(MapObjectType.ItemObject, dropItems[i], 1);
                    }
                }
            }
            VrJoystick.VrJoy.Reset();
            CurrentMode = SelectMode.MapMode;
            SceneShow = true;
            JoyShow = true;
            Relive = 0;
        }
    }

    /// <summary>
    /// Answer to the retry prompt. OK with enough gold hides the scene, increments Relive and
    /// restarts the same battle. Cancel quits the stage. OK without enough gold shows a warning
    /// whose close also quits. No gold is deducted in this method.
    /// </summary>
    public void PopDieMessageClose(bool IsOk)
    {
        if (IsOk && Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold >= StaticConfigure.ins.playerAttr.reliveGold)
        {
            SceneShow = false;
            if (EventObj != null)
            {
                // Relive rises before the battle restarts, so the new fight receives the updated
                // retry count.
                Relive++;

                if (EventObj.IndexName != null)
                {
                    if (EventObj.IndexName.Equals(string.Empty))
                    {
                        // The battle id is chosen as in SetMapEvent: the parsed IndexName, or
                        // 101112 when IndexName is null or empty. Assist is NPC when m_onClose is
                        // set, otherwise Friend.
                        if (m_onClose != null)
                        {
                            BattleProxy.StartPVEBattle(101112, new Action<BattleLog>(onBattleFinished), E_BattleAssistType.NPC, AssistID, RenderTagerTexture, Relive);
                        }
                        else
                        {
                            BattleProxy.StartPVEBattle(101112, new Action<BattleLog>(onBattleFinished), E_BattleAssistType.Friend, AssistID, RenderTagerTexture, Relive);
                        }

                    }
                    else
                    {
                        if (m_onClose != null)
                        {
                            BattleProxy.StartPVEBattle(int.Parse(EventObj.IndexName), new Action<BattleLog>(onBattleFinished), E_BattleAssistType.NPC, AssistID, RenderTagerTexture, Relive);
                        }
                        else
                        {
                            BattleProxy.StartPVEBattle(int.Parse(EventObj.IndexName), new Action<BattleLog>(onBattleFinished), E_BattleAssistType.Friend, AssistID, RenderTagerTexture, Relive);
                        }
                    }
                }
                else
                {
                    if (m_onClose != null)
                    {
                        BattleProxy.StartPVEBattle(101112, new Action<BattleLog>(onBattleFinished), E_BattleAssistType.NPC, AssistID, RenderTagerTexture, Relive);
                    }
                    else
                    {
                        BattleProxy.StartPVEBattle(101112, new Action<BattleLog>(onBattleFinished), E_BattleAssistType.Friend, AssistID, RenderTagerTexture, Relive);
                    }
                }
            }
        }
        else if (!IsOk)
        {
            QuitGameScene();
        }
        else if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold < StaticConfigure.ins.playerAttr.reliveGold)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("EXPLORE_GoldIsNotEnough"), Localization.instance.Get("EXPLORE_Warning"), UIWidget.Pivot.Center, QuitGameScene, 0, E_ModalLayer.System);
        }
    }

    /// <summary>
    /// Leaves the stage without a fade: clears Relive, hides the scene and joystick, reports the
    /// leave to the server and hands control to the return state (GS_Lobby when none was given).
    /// </summary>
    void QuitGameScene()
    {
        Relive = 0;
        SceneShow = false;
        JoyShow = false;
        RequestLeaveInfo();
        if (m_onReturnType != null)
        {
            if ((StypeMode == SceneType.NormalType) || (StypeMode == SceneType.ActivityType))
            {
                BackWorldMap = true;
            }
            MonoSingleton<GameStateManager>.ins.QuitToState(m_onReturnType, m_onClose);
        }
        else
        {
            if ((StypeMode == SceneType.NormalType) || (StypeMode == SceneType.ActivityType))
            {
                BackWorldMap = true;
            }
            MonoSingleton<GameStateManager>.ins.QuitToState(typeof(GS_Lobby), m_onClose);
        }
    }

    /// <summary>
    /// Handles one pending touch on EventObj. A door checks the goal and either fades out into the
    /// story finish (when m_onClose is set) or opens the scene-over panel. A box requests its
    /// contents, a collect object enters CollectMode, and an NPC opens the friend panel. An enemy,
    /// boss or SBoss snapshots the screen and starts a battle unless ActionGame is set.
    /// </summary>
    void SetMapEvent()
    {
        if (GetEvent)
        {
            GetEvent = false;
            // EventObj is dereferenced without a check, so any code setting GetEvent must also set
            // EventObj.
            if (EventObj.Type == ObjType.DoorObject)
            {
				if (m_onClose != null)
				{
					// When the goal is not met, CheckGoalEnd has already shown the not-complete
					// panel and the mode stays MapMode, so touching the door again rechecks it.
					if (CheckGoalEnd()) 
					{
                        CurrentMode = SelectMode.SceneFadeMode;
                        // The finish request is sent only after the fade-in completes; its reply
                        // then returns the player through GetStoryLevelInfo.
                        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, delegate()
                        {
                            SceneShow = false;
                            JoyShow = false;
                            CurrentMode = SelectMode.MapMode;
                            RequestFinishInfo(2);
                            return;
                        }, false);
					}
				}
				else
				{
					if (CheckGoalEnd())
                    {
                        // SceneOver mode stops map events until CloseSceneOverPanel sees the
                        // player's answer.
                        CurrentMode = SelectMode.SceneOver;
						JoyShow = false;
						if (StypeMode != SceneType.ActivityType)
						{
        	            	PopSceneOverUI.SetActive(true);
							PopSceneOverUIObj.Init();
                            MonoSingleton<AudioManager>.ins.PlaySFX("SFX_MissionComplete");
						}
						else
						{
							PopActSceneOverUI.SetActive(true);
							PopActSceneOverUIObj.Init();
							MonoSingleton<AudioManager>.ins.PlaySFX("SFX_MissionComplete");
						}
					}
				}
            }
            else if (EventObj.Type == ObjType.ItemObject)
            {
                if (EventObj != null)
                {
                    EventObj.Hp = 0;
                }
                // Box id 1 is used when the object carries no IndexName.
                if(!string.IsNullOrEmpty(EventObj.IndexName))
                {
                    RequestBoxInfo(int.Parse(EventObj.IndexName));
                }
                else
                {
                    RequestBoxInfo(1);
                }

            }
            else if (EventObj.Type == ObjType.CollectObject)
            {
                CurrentMode = SelectMode.CollectMode;
                MonoUtil.Vibrate();
                MonoSingleton<AudioManager>.ins.PlaySFX("SFX_Select");
            }
            else if (EventObj.Type == ObjType.NpcObject)
            {
                CurrentMode = SelectMode.FriendMode;
                MonoUtil.Vibrate();
                FriendUIObj.Init();
                FriendUI.SetActive(true);
            }
            else if (EventObj.Type == ObjType.EnemyObject || EventObj.Type == ObjType.BossObject || EventObj.Type == ObjType.SBossObject)
            {
                if (!ActionGame)
                {
                    CurrentMode = SelectMode.BattleMode;
                    MonoUtil.Vibrate();
                    SceneShow = false;
                    JoyShow = false;
                    // One frame is rendered into RenderTagerTexture and the camera is then pointed
                    // back at the screen; the snapshot is passed into the battle.
                    Camera.main.targetTexture = RenderTagerTexture;
                    Camera.main.Render();
                    Camera.main.targetTexture = null;
                    // A null or empty IndexName falls back to battle id 101112; otherwise
                    // IndexName must parse as an int or int.Parse throws.
                    if (EventObj.IndexName != null)
                    {
                        if (EventObj.IndexName.Equals(string.Empty))
                        {
                            Debug.Log(" No ID");
                            if (m_onClose != null)
                            {
                                BattleProxy.StartPVEBattle(101112, new Action<BattleLog>(onBattleFinished), E_BattleAssistType.NPC, AssistID, RenderTagerTexture, Relive);
                            }
                            else
                            {
                                BattleProxy.StartPVEBattle(101112, new Action<BattleLog>(onBattleFinished), E_BattleAssistType.Friend, AssistID, RenderTagerTexture, Relive);
                            }
                        }
                        else
                        {
                            Debug.Log("Battle ID : " + int.Parse(EventObj.IndexName));
                            if (m_onClose != null)
                            {
                                BattleProxy.StartPVEBattle(int.Parse(EventObj.IndexName), new Action<BattleLog>(onBattleFinished), E_BattleAssistType.NPC, AssistID, RenderTagerTexture, Relive);
                            }
                            else
                            {
                                BattleProxy.StartPVEBattle(int.Parse(EventObj.IndexName), new Action<BattleLog>(onBattleFinished), E_BattleAssistType.Friend, AssistID, RenderTagerTexture, Relive);
                            }
                        }

                    }
                    else
                    {
                        Debug.Log(" No ID");
                        if (m_onClose != null)
                        {
                            BattleProxy.StartPVEBattle(101112, new Action<BattleLog>(onBattleFinished), E_BattleAssistType.NPC, AssistID, RenderTagerTexture, Relive);
                        }
                        else
                        {
                            BattleProxy.StartPVEBattle(101112, new Action<BattleLog>(onBattleFinished), E_BattleAssistType.Friend, AssistID, RenderTagerTexture, Relive);
                        }
                    }
                }
            }
        }
    }


    IEnumerator WaitLoadBinrayEx(string FileName)
    {
        delay = 0;
        Relive = 0;
        // SceneShow and JoyShow are true during loading, but Update does nothing until IsLoadeD is
        // set at the end.
        SceneShow = true;
        JoyShow = true;
        IsLoadeD = false;
        LoadingP.SetActive(true);
        MiniMapP.SetActive(false);
        GetEvent = false;
        CurrentMode = SelectMode.MapMode;

        GoalShowScript.ClosePanelImm();
        ItemUI.ClosePanelImm();
        NoCompleteUI.ClosePanelImm();

        // Tallies from the previous map are dropped, so goals and achievements count only within
        // this map.
        if( ItemObjectTable != null && ItemObjectTable.Count > 0 )
        {
            ItemObjectTable.Clear();
        }
        if( EnemyObjectTable != null && EnemyObjectTable.Count > 0 )
        {
            EnemyObjectTable.Clear();
        }
        if( CollectObjectTable != null && CollectObjectTable.Count > 0 )
        {
            CollectObjectTable.Clear();
        }
        if (!Directory.Exists(SavePathName + "MapData/"))
        {
            Directory.CreateDirectory(SavePathName + "MapData/");
        }
        byte[] DataDownbytes = null;
        string strTemp = FileName + ".Bdf";
        string filePath = Path.Combine(Application.streamingAssetsPath, strTemp);
        if (filePath.Contains("://"))
        {
            WWW dataTemp = new WWW(filePath);
            yield return dataTemp;
            if (dataTemp.isDone && string.IsNullOrEmpty(dataTemp.error))
            {
                DataDownbytes = dataTemp.bytes;
            }
        }
        else
        {
            WWW DataDownTemp = new WWW(SavePathNameLocal + FileName + ".Bdf");
            yield return DataDownTemp;
            if (DataDownTemp.isDone && string.IsNullOrEmpty(DataDownTemp.error))
            {
                DataDownbytes = DataDownTemp.bytes;
            }
        }
        // An empty result counts as missing and moves on to the cache or the download.
        if (DataDownbytes == null || (DataDownbytes != null && DataDownbytes.Length <= 0))
        {
            if (!File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
            {
                WWW DataDown = new WWW(Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST[0] + "MapData/" + FileName + ".Bdf");
                yield return DataDown;
                try
                {
                    // The downloaded bytes are written to the cache first and then read back
                    // below, so both first-time and cached loads use the same read path.
                    File.WriteAllBytes(SavePathName + "MapData/" + FileName + ".Bdf", DataDown.bytes);
                }
                catch (Exception Ex)
                {
                    if (File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
                    {
                        try
                        {
                            File.Delete(SavePathName + "MapData/" + FileName + ".Bdf");
                        }
                        catch
                        {
                            Debug.Log("Delete..Map....Error!!!");
                        }
                    }
                    // The failed cache file is deleted before the single retry, so ReLoadBinrayEx
                    // downloads it again.
                    StartCoroutine(ReLoadBinrayEx(FileName));
                    Debug.Log((Ex != null ? Ex.Message : "<null>"));
                    yield break;
                }
            }
            try
            {
                DataDownbytes = File.ReadAllBytes(SavePathName + "MapData/" + FileName + ".Bdf");
            }
            catch (Exception Ex)
            {
                Debug.Log((Ex != null ? Ex.Message : "<null>"));
                StartCoroutine(ReLoadBinrayEx(FileName));
                // A failed cache read both starts a retry and shows an error box whose confirm
                // leaves the stage through ReturnStage.
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_ReadMapData"), string.Empty, UIWidget.Pivot.Center, ReturnStage, 0, E_ModalLayer.System); 
                yield break;
            }
        }
        byte[] decompressed = null;
        try
        {
            // The file is CLZF2-compressed, so raw bytes from any source are decompressed first.
            decompressed = CLZF2.Decompress(DataDownbytes);
        }
        catch (Exception Ex)
        {
            if (File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
            {
                try
                {
                    File.Delete(SavePathName + "MapData/" + FileName + ".Bdf");
                }
                catch
                {
                    Debug.Log("Delete Map.....Error!!!");
                }
            }
            StartCoroutine(ReLoadBinrayEx(FileName));
            Debug.Log((Ex != null ? Ex.Message : "<null>"));
            yield break;
        }
        StaticFileData LoadData = null;
        try
        {
            // The decompressed bytes are a protobuf StaticFileData; a parse failure is treated
            // like a corrupt download.
            LoadData = SerializerExtension.FromProtoBuff<StaticFileData>(decompressed);
        }
        catch (Exception Ex)
        {
            if (File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
            {
                try
                {
                    File.Delete(SavePathName + "MapData/" + FileName + ".Bdf");
                }
                catch
                {
                    Debug.Log("Delete...Map...Error!!!");
                }
            }
            StartCoroutine(ReLoadBinrayEx(FileName));
            Debug.Log((Ex != null ? Ex.Message : "<null>"));
            yield break;
        }
        if (LoadData != null)
        {
            // The map image is reloaded only when CheckImageData reports a change. The last four
            // characters are dropped because Resources.Load takes names without an extension, e.g.
            // "field.png" becomes "field".
            if (MapEditorStruct.CheckImageData(LoadData.TextureName, (int)ImageEndianType.MapImage))
            {
                string SubFilenameTitle = LoadData.TextureName.Substring(0, LoadData.TextureName.Length - 4);
                MapEditorStruct.ImageTextureMap = Resources.Load("SceneRes/Scene/" + SubFilenameTitle) as Texture;
                // Yielding a loaded Texture only waits one frame before the texture is applied.
                yield return MapEditorStruct.ImageTextureMap;
                MapEditorStruct.ResLoadTexture(MapEditorStruct.ImageTextureMap);
                MapEditorStruct.TextName = LoadData.TextureName;
                MapEditorStruct.TextXSize = LoadData.TextureXsize;
                MapEditorStruct.TextYSize = LoadData.TextureYsize;
            }

            // The scene model is rebuilt only when the model file name differs from the previous
            // map's; an empty name removes the model.
            if (!LoadData.ModelFilename.Equals(string.Empty))
            {
                if (!MapEditorStruct.PreModelFilename.Equals(LoadData.ModelFilename))
                {
                    MapEditorStruct.CleanModelObj();
                    MapEditorStruct.ModelObject = new GameObject("ModelObject");

                    AssetBundle SceneModelFile = Resources.Load("SceneRes/AssetBundle/" + LoadData.ModelFilename) as AssetBundle;
                    yield return SceneModelFile;
                    if (SceneModelFile != null)
                    {
                        MapEditorStruct.SceneTexSrc = SceneModelFile.Load("texture") as Texture;
                        MapEditorStruct.SceneModelSrc = SceneModelFile.Load("Model") as GameObject;
                        MapEditorStruct.NoBlendObjectMat.SetTexture("_MainTex", MapEditorStruct.SceneTexSrc);
                        MapEditorStruct.NoBlendObjectColorMat.SetTexture("_MainTex", MapEditorStruct.SceneTexSrc);
                        // Every mesh child is moved to the origin, shadows are turned off, and it
                        // gets the colour material when its name starts with 'C', otherwise the
                        // plain material; both materials use the bundle's texture.
                        for (int i = 0; i < MapEditorStruct.SceneModelSrc.transform.childCount; i++)
                        {
                            if (MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>() != null)
                            {
                                MapEditorStruct.SceneModelSrc.transform.GetChild(i).transform.position = new Vector3(0, 0, 0);
                                MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>().castShadows = false;
                                MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>().receiveShadows = false;
                                if (MapEditorStruct.SceneModelSrc.transform.GetChild(i).name[0] == 'C')
                                {
                                    MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>().material = MapEditorStruct.NoBlendObjectColorMat;
                                }
                                else
                                {
                                    MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>().material = MapEditorStruct.NoBlendObjectMat;
                                }
                            }
                            MapEditorStruct.SceneModelSrc.SetActive(false);
                        }
                        // Unload(false) frees the bundle but keeps the texture and model already
                        // loaded from it.
                        SceneModelFile.Unload(false);
                    }
                    MapEditorStruct.PreModelFilename = LoadData.ModelFilename;
                }
            }
            else
            {
                MapEditorStruct.CleanModelObj();
            }

            MinLevel = 0;
            MaxLevel = 0;
            // Only strings of one to three characters are parsed: "15" gives 15, while "" or
            // "1000" leave 0.
            if (LoadData.MinLevel.Length > 0 && LoadData.MinLevel.Length < 4)
            {
                MinLevel = int.Parse(LoadData.MinLevel);
            }
            if (LoadData.MaxLevel.Length > 0 && LoadData.MaxLevel.Length < 4)
            {
                MaxLevel = int.Parse(LoadData.MaxLevel);
            }

            string TempTitle;
            // Each ground layer is reloaded only when CheckImageData reports a change. The path
            // uses MapEditorStruct.PreLayerNName, not the file's name, and drops its last four
            // characters.
            if (MapEditorStruct.CheckImageData(LoadData.Layer0Name, (int)ImageEndianType.GroundLayer0))
            {
                TempTitle = "SceneRes/Scene/" + MapEditorStruct.PreLayer0Name;
                MapEditorStruct.GroundLayer0 = Resources.Load(TempTitle.Substring(0, TempTitle.Length - 4)) as Texture;
                yield return MapEditorStruct.GroundLayer0;
            }
            if (MapEditorStruct.CheckImageData(LoadData.Layer1Name, (int)ImageEndianType.GroundLayer1))
            {
                TempTitle = "SceneRes/Scene/" + MapEditorStruct.PreLayer1Name;
                MapEditorStruct.GroundLayer1 = Resources.Load(TempTitle.Substring(0, TempTitle.Length - 4)) as Texture;
                yield return MapEditorStruct.GroundLayer1;
            }
            if (MapEditorStruct.CheckImageData(LoadData.Layer2Name, (int)ImageEndianType.GroundLayer2))
            {
                TempTitle = "SceneRes/Scene/" + MapEditorStruct.PreLayer2Name;
                MapEditorStruct.GroundLayer2 = Resources.Load(TempTitle.Substring(0, TempTitle.Length - 4)) as Texture;
                yield return MapEditorStruct.GroundLayer2;
            }
            if (MapEditorStruct.CheckImageData(LoadData.Layer3Name, (int)ImageEndianType.GroundLayer3))
            {
                TempTitle = "SceneRes/Scene/" + MapEditorStruct.PreLayer3Name;
                MapEditorStruct.GroundLayer3 = Resources.Load(TempTitle.Substring(0, TempTitle.Length - 4)) as Texture;
                yield return MapEditorStruct.GroundLayer3;
            }
            // LoadImage decodes the colour bytes and resizes the texture to the decoded image, so
            // the preset size is only a starting value.
            MapEditorStruct.GroundControl = new Texture2D(LoadData.TextureXsize, LoadData.TextureYsize, TextureFormat.ARGB32, false);
            MapEditorStruct.GroundControl.LoadImage(LoadData.MapColorBytes);

            MapEditorStruct.CameraViewSize = LoadData.CameraorthoSize;
            // SceneZoom is twice the file's slider value: 1.5 gives 3, which later makes the block
            // grid 150 and the top-down framing size 150.
            MapEditorStruct.SceneZoom = LoadData.MapModelSizeSlider * 2.0f;
            MiniMapName.text = LoadData.SceneName;
            Camera.main.fieldOfView = LoadData.fieldOfView;
            OnOthWork = LoadData.OnOthWork;
            MapEditorStruct.OnGroundNoAlpha = LoadData.GroundNoAlpha;
            MapEditorStruct.OnGroundSingleLayer = LoadData.GroundSingleLayer;
            MapEditorStruct.OnGroundWaterLayer = LoadData.GroundWaterLayer;
            MapEditorStruct.MapWaterScale = LoadData.MapWaterScaleSlider;
            MapEditorStruct.MapWaterSpeed = LoadData.MapWaterSpeedSlider;
            MapEditorStruct.SceneWaterZoom = LoadData.MapWaterModelSizeSlider;
            MapEditorStruct.Layer0Rep = LoadData.Layer0Size;
            MapEditorStruct.Layer1Rep = LoadData.Layer1Size;
            MapEditorStruct.Layer2Rep = LoadData.Layer2Size;
            MapEditorStruct.Layer3Rep = LoadData.Layer3Size;

            RenderSettings.fogStartDistance = LoadData.fogStartDistance;
            RenderSettings.fogEndDistance = LoadData.fogEndDistance;
            // The three-argument Color constructor sets alpha to 1 for both fog and background.
            RenderSettings.fogColor = new Color(LoadData.fogColorr, LoadData.fogColorg, LoadData.fogColorb);
            Camera.main.backgroundColor = new Color(LoadData.BackColorr, LoadData.BackColorg, LoadData.BackColorb);

            // Old objects and every per-blend counter are cleared so the counts below describe
            // only this map.
            if (MapEditorStruct.InstanceObjList != null)
            {
                for (int i = 0; i < MapEditorStruct.InstanceObjList.Length; i++)
                {
                    MapEditorStruct.InstanceObjList[i] = null;
                }
                MapEditorStruct.InstanceObjList = null;
                MapEditorStruct.TextObjectCount = 0;
                MapEditorStruct.ShadowObjectCount = 0;
                MapEditorStruct.TextBlendObjectCount = 0;
                MapEditorStruct.MutilTextBlendObjectCount = 0;
                MapEditorStruct.OneTextBlendObjectCount = 0;
                MapEditorStruct.AniTextObjectCount = 0;
                MapEditorStruct.AniShadowObjectCount = 0;
                MapEditorStruct.AniTextBlendObjectCount = 0;
                MapEditorStruct.AniMutilTextBlendObjectCount = 0;
                MapEditorStruct.AniOneTextBlendObjectCount = 0;
            }
            // Each object adds to at most one blend counter and, when its Shadow is 1, to a shadow
            // counter too; ObjAni 1 sends it to the animated variant. Example: an animated cut-off
            // object with a shadow raises AniTextObjectCount and AniShadowObjectCount.
            MapEditorStruct.InstanceObjList = new MapSrcObject[LoadData.MapObject.Length];
            for (int i = 0; i < LoadData.MapObject.Length; i++)
            {
                MapEditorStruct.InstanceObjList[i] = new MapSrcObject();
                MapEditorStruct.InstanceObjList[i].GetSrcObjectFrom(LoadData.MapObject[i]);
                if (MapEditorStruct.InstanceObjList[i].Blend == BlendType.CutOff)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniTextObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.TextObjectCount++;
                    }
                }
                if (MapEditorStruct.InstanceObjList[i].Blend == BlendType.AlphaBlend)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniTextBlendObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.TextBlendObjectCount++;
                    }
                }
                if (MapEditorStruct.InstanceObjList[i].Blend == BlendType.Mutil2X)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniMutilTextBlendObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.MutilTextBlendObjectCount++;
                    }
                }
                if (MapEditorStruct.InstanceObjList[i].Blend == BlendType.One)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniOneTextBlendObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.OneTextBlendObjectCount++;
                    }
                }
                if (MapEditorStruct.InstanceObjList[i].Shadow == 1)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniShadowObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.ShadowObjectCount++;
                    }
                }
            }
            // The counts are complete before the object and animation lists are built from them.
            MapEditorStruct.MakeObjectList();
            MapEditorStruct.MakeAnimationObjectList();
            Singleton<CharactorList>.ins.Reset();
            MapEditorStruct.SetGroundTexture();
            TotalEnemyCount = 0;
            // Player, pet, NPC, town, enemy, item, collect, door and animation objects go into the
            // character list. Enemy, Boss and SBoss also count toward TotalEnemyCount: 4 enemies
            // and 1 boss give 5.
            for (int i = 0; i < MapEditorStruct.InstanceObjList.Length; i++)
            {
                if (MapEditorStruct.InstanceObjList[i].Type == ObjType.MainPlayer ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.OtherPlayer ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.PetObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.NpcObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.TownObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.BossObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.SBossObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.EnemyObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.ItemObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.CollectObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.DoorObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.AniMationObject)
                {
                    Singleton<CharactorList>.ins.Add(MapEditorStruct.InstanceObjList[i]);
                    if (MapEditorStruct.InstanceObjList[i].Type == ObjType.BossObject ||
                     MapEditorStruct.InstanceObjList[i].Type == ObjType.SBossObject ||
                     MapEditorStruct.InstanceObjList[i].Type == ObjType.EnemyObject)
                    {
                        TotalEnemyCount++;
                    }
                }
            }
            // The walk grid spans 50 * SceneZoom. Each stored block then sets its tile attribute,
            // and the path finder is built over the square grid.
            MapEditorStruct.CreateSceneBlock((float)50.0f * MapEditorStruct.SceneZoom);
            for (int i = 0; i < LoadData.MapBlockBytes.Length; i++)
            {
                MapEditorStruct.SetSceneBlock(LoadData.MapBlockBytes[i].XId, LoadData.MapBlockBytes[i].YId, (TileAttrib)LoadData.MapBlockBytes[i].TileAb);
            }
            MapEditorStruct.Pather = new PathFinder(MapEditorStruct.MapBlockSize, MapEditorStruct.MapBlockSize, MapEditorStruct.MapBlockObject);

            MiniMapShow.UpdateAll(MapEditorStruct.SceneZoom);
            LoadData = null;
            // LoadData is dropped and a collection forced, since the parsed file is no longer
            // needed.
            System.GC.Collect();
            // The joystick and explore HUD start hidden; Update shows them on its next pass
            // because JoyShow is true.
            JoyUI.SetActive(false);
			ExploreUI.SetActive(false);
            // These flags are set last, so Update frames the camera only after all map data is in
            // place.
            IsLoadeD = true;
            CalculteMiniMap = true;
        }
        else
        {
            // A null parse result counts as bad data: the cache is deleted and one retry begins.
            if (File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
            {
                try
                {
                    File.Delete(SavePathName + "MapData/" + FileName + ".Bdf");
                }
                catch
                {
                    Debug.Log("Delete...Map...Error!!!");
                }
            }
            StartCoroutine(ReLoadBinrayEx(FileName));
            Debug.Log("Read Map Data.....Error!!!");
        }
    }


    /// <summary>
    /// Second and last load attempt. It repeats the read, cache, download, decompress and parse
    /// steps of WaitLoadBinrayEx but does not reset run state or tallies, and its failures are only
    /// logged, with no further retry. Only a failed cache read shows the error box that leaves the
    /// stage.
    /// </summary>
    IEnumerator ReLoadBinrayEx(string FileName)
    {
        byte[] DataDownbytes = null;
        string strTemp = FileName + ".Bdf";
        string filePath = Path.Combine(Application.streamingAssetsPath, strTemp);
        if (filePath.Contains("://"))
        {
            WWW dataTemp = new WWW(filePath);
            yield return dataTemp;
            if (dataTemp.isDone && string.IsNullOrEmpty(dataTemp.error))
            {
                DataDownbytes = dataTemp.bytes;
            }
        }
        else
        {
            WWW DataDownTemp = new WWW(SavePathNameLocal + FileName + ".Bdf");
            yield return DataDownTemp;
            if (DataDownTemp.isDone && string.IsNullOrEmpty(DataDownTemp.error))
            {
                DataDownbytes = DataDownTemp.bytes;
            }
        }
        if (DataDownbytes == null || (DataDownbytes != null && DataDownbytes.Length <= 0))
        {
            if (!File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
            {
                WWW DataDown = new WWW(Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST[0] + "MapData/" + FileName + ".Bdf");
                yield return DataDown;
                try
                {
                    // A failed cache write is logged and the method continues to the read below.
                    File.WriteAllBytes(SavePathName + "MapData/" + FileName + ".Bdf", DataDown.bytes);
                }
                catch (Exception Ex)
                {
                    if (File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
                    {
                        try
                        {
                            File.Delete(SavePathName + "MapData/" + FileName + ".Bdf");
                        }
                        catch
                        {
                            Debug.Log("Delete...Map...Error!!!");
                        }
                    }
                    Debug.Log((Ex != null ? Ex.Message : "<null>"));
                }
            }
            try
            {
                DataDownbytes = File.ReadAllBytes(SavePathName + "MapData/" + FileName + ".Bdf");
            }
            catch (Exception Ex)
            {
                Debug.Log((Ex != null ? Ex.Message : "<null>"));
                // The error box's confirm calls ReturnStage, which leaves the stage without
                // telling the server.
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_ReadMapData"), string.Empty, UIWidget.Pivot.Center, ReturnStage, 0, E_ModalLayer.System);
                yield break;
            }
        }
        byte[] decompressed = null;
        try
        {
            // A decompression failure deletes the cache file and logs; no third attempt starts.
            decompressed = CLZF2.Decompress(DataDownbytes);
        }
        catch (Exception Ex)
        {
            if (File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
            {
                try
                {
                    File.Delete(SavePathName + "MapData/" + FileName + ".Bdf");
                }
                catch
                {
                    Debug.Log("Delete...Map...Error!!!");
                }
            }
            Debug.Log((Ex != null ? Ex.Message : "<null>"));
        }
        StaticFileData LoadData = null;
        try
        {
            // A parse failure is likewise logged, and a null LoadData then reaches the final
            // branch.
            LoadData = SerializerExtension.FromProtoBuff<StaticFileData>(decompressed);
        }
        catch (Exception Ex)
        {
            if (File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
            {
                try
                {
                    File.Delete(SavePathName + "MapData/" + FileName + ".Bdf");
                }
                catch
                {
                    Debug.Log("Delete...Map...Error!!!");
                }
            }
            Debug.Log((Ex != null ? Ex.Message : "<null>"));
        }
        if (LoadData != null)
        {
            // From here on the map data is applied with the same steps as in WaitLoadBinrayEx,
            // ending with IsLoadeD and CalculteMiniMap set.
            if (MapEditorStruct.CheckImageData(LoadData.TextureName, (int)ImageEndianType.MapImage))
            {
                string SubFilenameTitle = LoadData.TextureName.Substring(0, LoadData.TextureName.Length - 4);
                MapEditorStruct.ImageTextureMap = Resources.Load("SceneRes/Scene/" + SubFilenameTitle) as Texture;
                yield return MapEditorStruct.ImageTextureMap;
                MapEditorStruct.ResLoadTexture(MapEditorStruct.ImageTextureMap);
                MapEditorStruct.TextName = LoadData.TextureName;
                MapEditorStruct.TextXSize = LoadData.TextureXsize;
                MapEditorStruct.TextYSize = LoadData.TextureYsize;
            }

            if (!LoadData.ModelFilename.Equals(string.Empty))
            {
                if (!MapEditorStruct.PreModelFilename.Equals(LoadData.ModelFilename))
                {
                    MapEditorStruct.CleanModelObj();
                    MapEditorStruct.ModelObject = new GameObject("ModelObject");

                    AssetBundle SceneModelFile = Resources.Load("SceneRes/AssetBundle/" + LoadData.ModelFilename) as AssetBundle;
                    yield return SceneModelFile;
                    if (SceneModelFile != null)
                    {
                        MapEditorStruct.SceneTexSrc = SceneModelFile.Load("texture") as Texture;
                        MapEditorStruct.SceneModelSrc = SceneModelFile.Load("Model") as GameObject;
                        MapEditorStruct.NoBlendObjectMat.SetTexture("_MainTex", MapEditorStruct.SceneTexSrc);
                        MapEditorStruct.NoBlendObjectColorMat.SetTexture("_MainTex", MapEditorStruct.SceneTexSrc);
                        for (int i = 0; i < MapEditorStruct.SceneModelSrc.transform.childCount; i++)
                        {
                            if (MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>() != null)
                            {
                                MapEditorStruct.SceneModelSrc.transform.GetChild(i).transform.position = new Vector3(0, 0, 0);
                                MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>().castShadows = false;
                                MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>().receiveShadows = false;
                                if (MapEditorStruct.SceneModelSrc.transform.GetChild(i).name[0] == 'C')
                                {
                                    MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>().material = MapEditorStruct.NoBlendObjectColorMat;
                                }
                                else
                                {
                                    MapEditorStruct.SceneModelSrc.transform.GetChild(i).GetComponent<MeshRenderer>().material = MapEditorStruct.NoBlendObjectMat;
                                }
                            }
                            MapEditorStruct.SceneModelSrc.SetActive(false);
                        }
                        SceneModelFile.Unload(false);
                    }
                    MapEditorStruct.PreModelFilename = LoadData.ModelFilename;
                }
            }
            else
            {
                MapEditorStruct.CleanModelObj();
            }

            MinLevel = 0;
            MaxLevel = 0;
            if (LoadData.MinLevel.Length > 0 && LoadData.MinLevel.Length < 4)
            {
                MinLevel = int.Parse(LoadData.MinLevel);
            }
            if (LoadData.MaxLevel.Length > 0 && LoadData.MaxLevel.Length < 4)
            {
                MaxLevel = int.Parse(LoadData.MaxLevel);
            }

            string TempTitle;
            if (MapEditorStruct.CheckImageData(LoadData.Layer0Name, (int)ImageEndianType.GroundLayer0))
            {
                TempTitle = "SceneRes/Scene/" + MapEditorStruct.PreLayer0Name;
                MapEditorStruct.GroundLayer0 = Resources.Load(TempTitle.Substring(0, TempTitle.Length - 4)) as Texture;
                yield return MapEditorStruct.GroundLayer0;
            }
            if (MapEditorStruct.CheckImageData(LoadData.Layer1Name, (int)ImageEndianType.GroundLayer1))
            {
                TempTitle = "SceneRes/Scene/" + MapEditorStruct.PreLayer1Name;
                MapEditorStruct.GroundLayer1 = Resources.Load(TempTitle.Substring(0, TempTitle.Length - 4)) as Texture;
                yield return MapEditorStruct.GroundLayer1;
            }
            if (MapEditorStruct.CheckImageData(LoadData.Layer2Name, (int)ImageEndianType.GroundLayer2))
            {
                TempTitle = "SceneRes/Scene/" + MapEditorStruct.PreLayer2Name;
                MapEditorStruct.GroundLayer2 = Resources.Load(TempTitle.Substring(0, TempTitle.Length - 4)) as Texture;
                yield return MapEditorStruct.GroundLayer2;
            }
            if (MapEditorStruct.CheckImageData(LoadData.Layer3Name, (int)ImageEndianType.GroundLayer3))
            {
                TempTitle = "SceneRes/Scene/" + MapEditorStruct.PreLayer3Name;
                MapEditorStruct.GroundLayer3 = Resources.Load(TempTitle.Substring(0, TempTitle.Length - 4)) as Texture;
                yield return MapEditorStruct.GroundLayer3;
            }
            MapEditorStruct.GroundControl = new Texture2D(LoadData.TextureXsize, LoadData.TextureYsize, TextureFormat.ARGB32, false);
            MapEditorStruct.GroundControl.LoadImage(LoadData.MapColorBytes);

            MapEditorStruct.CameraViewSize = LoadData.CameraorthoSize;
            MapEditorStruct.SceneZoom = LoadData.MapModelSizeSlider * 2.0f;
            MiniMapName.text = LoadData.SceneName;
            Camera.main.fieldOfView = LoadData.fieldOfView;
            OnOthWork = LoadData.OnOthWork;
            MapEditorStruct.OnGroundNoAlpha = LoadData.GroundNoAlpha;
            MapEditorStruct.OnGroundSingleLayer = LoadData.GroundSingleLayer;
            MapEditorStruct.OnGroundWaterLayer = LoadData.GroundWaterLayer;
            MapEditorStruct.MapWaterScale = LoadData.MapWaterScaleSlider;
            MapEditorStruct.MapWaterSpeed = LoadData.MapWaterSpeedSlider;
            MapEditorStruct.SceneWaterZoom = LoadData.MapWaterModelSizeSlider;
            MapEditorStruct.Layer0Rep = LoadData.Layer0Size;
            MapEditorStruct.Layer1Rep = LoadData.Layer1Size;
            MapEditorStruct.Layer2Rep = LoadData.Layer2Size;
            MapEditorStruct.Layer3Rep = LoadData.Layer3Size;

            RenderSettings.fogStartDistance = LoadData.fogStartDistance;
            RenderSettings.fogEndDistance = LoadData.fogEndDistance;
            RenderSettings.fogColor = new Color(LoadData.fogColorr, LoadData.fogColorg, LoadData.fogColorb);
            Camera.main.backgroundColor = new Color(LoadData.BackColorr, LoadData.BackColorg, LoadData.BackColorb);

            // Previous objects and counters are cleared before the object list is rebuilt, as in
            // the first attempt.
            if (MapEditorStruct.InstanceObjList != null)
            {
                for (int i = 0; i < MapEditorStruct.InstanceObjList.Length; i++)
                {
                    MapEditorStruct.InstanceObjList[i] = null;
                }
                MapEditorStruct.InstanceObjList = null;
                MapEditorStruct.TextObjectCount = 0;
                MapEditorStruct.ShadowObjectCount = 0;
                MapEditorStruct.TextBlendObjectCount = 0;
                MapEditorStruct.MutilTextBlendObjectCount = 0;
                MapEditorStruct.OneTextBlendObjectCount = 0;
                MapEditorStruct.AniTextObjectCount = 0;
                MapEditorStruct.AniShadowObjectCount = 0;
                MapEditorStruct.AniTextBlendObjectCount = 0;
                MapEditorStruct.AniMutilTextBlendObjectCount = 0;
                MapEditorStruct.AniOneTextBlendObjectCount = 0;
            }
            MapEditorStruct.InstanceObjList = new MapSrcObject[LoadData.MapObject.Length];
            for (int i = 0; i < LoadData.MapObject.Length; i++)
            {
                MapEditorStruct.InstanceObjList[i] = new MapSrcObject();
                MapEditorStruct.InstanceObjList[i].GetSrcObjectFrom(LoadData.MapObject[i]);
                if (MapEditorStruct.InstanceObjList[i].Blend == BlendType.CutOff)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniTextObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.TextObjectCount++;
                    }
                }
                if (MapEditorStruct.InstanceObjList[i].Blend == BlendType.AlphaBlend)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniTextBlendObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.TextBlendObjectCount++;
                    }
                }
                if (MapEditorStruct.InstanceObjList[i].Blend == BlendType.Mutil2X)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniMutilTextBlendObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.MutilTextBlendObjectCount++;
                    }
                }
                if (MapEditorStruct.InstanceObjList[i].Blend == BlendType.One)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniOneTextBlendObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.OneTextBlendObjectCount++;
                    }
                }
                if (MapEditorStruct.InstanceObjList[i].Shadow == 1)
                {
                    if (MapEditorStruct.InstanceObjList[i].ObjAni == 1)
                    {
                        MapEditorStruct.AniShadowObjectCount++;
                    }
                    else
                    {
                        MapEditorStruct.ShadowObjectCount++;
                    }
                }
            }
            MapEditorStruct.MakeObjectList();
            MapEditorStruct.MakeAnimationObjectList();
            Singleton<CharactorList>.ins.Reset();
            MapEditorStruct.SetGroundTexture();
            TotalEnemyCount = 0;
            // The character list and TotalEnemyCount are rebuilt in the same way as in the first
            // attempt.
            for (int i = 0; i < MapEditorStruct.InstanceObjList.Length; i++)
            {
                if (MapEditorStruct.InstanceObjList[i].Type == ObjType.MainPlayer ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.OtherPlayer ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.PetObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.NpcObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.TownObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.BossObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.SBossObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.EnemyObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.ItemObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.CollectObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.DoorObject ||
                 MapEditorStruct.InstanceObjList[i].Type == ObjType.AniMationObject)
                {
                    Singleton<CharactorList>.ins.Add(MapEditorStruct.InstanceObjList[i]);
                    if (MapEditorStruct.InstanceObjList[i].Type == ObjType.BossObject ||
                     MapEditorStruct.InstanceObjList[i].Type == ObjType.SBossObject ||
                     MapEditorStruct.InstanceObjList[i].Type == ObjType.EnemyObject)
                    {
                        TotalEnemyCount++;
                    }
                }
            }
            MapEditorStruct.CreateSceneBlock((float)50.0f * MapEditorStruct.SceneZoom);
            for (int i = 0; i < LoadData.MapBlockBytes.Length; i++)
            {
                MapEditorStruct.SetSceneBlock(LoadData.MapBlockBytes[i].XId, LoadData.MapBlockBytes[i].YId, (TileAttrib)LoadData.MapBlockBytes[i].TileAb);
            }
            MapEditorStruct.Pather = new PathFinder(MapEditorStruct.MapBlockSize, MapEditorStruct.MapBlockSize, MapEditorStruct.MapBlockObject);

            MiniMapShow.UpdateAll(MapEditorStruct.SceneZoom);
            LoadData = null;
            System.GC.Collect();
            JoyUI.SetActive(false);
            ExploreUI.SetActive(false);
            // Setting the flags last hands the framed map to Update on the next frame.
            IsLoadeD = true;
            CalculteMiniMap = true;
        }
        else
        {
            // When the retry also yields no data, the cache file is removed and the player stays
            // on the loading panel.
            if (File.Exists(SavePathName + "MapData/" + FileName + ".Bdf"))
            {
                try
                {
                    File.Delete(SavePathName + "MapData/" + FileName + ".Bdf");
                }
                catch
                {
                    Debug.Log("Delete...Map...Error!!!");
                }
            }
            Debug.Log("Read Map Data.....Error!!!");
        }
    }

    /// <summary>
    /// Leaves the stage without a leaveStage request; used as the confirm action of the map-read
    /// error box.
    /// </summary>
    void ReturnStage()
    {
        QuitWarningPanel(false, false);
    }
}
