/*
 * Declares the numeric codes shared across the game: reward and drop kinds, battle actions and
 * skills, mission and entity steps, item kinds, UI hints, tweens and layers, map-object AI, and
 * the signal types. It also declares two small interfaces, one for effect or buff data and one for
 * menus. Many enums pin explicit values. Some are bit sets meant to be combined with OR.
 * E_SignalType also sets how many slots SignalSlot creates, through its SIZE member.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Members up to ObtainCards take implicit values 0–8, and MainMenu is pinned to 9. The next values
/// are 12, 13 and 15, with BeginnerGuideDialogueEnd following as 16, so 10, 11 and 14 are unused.
/// Adding a member above MainMenu would push ObtainCards onto 9, the same value as MainMenu.
/// </summary>
public enum DoSomethingType //行为类型枚举
{
    None,
    Talk,   // 说话
    Announce,   // 旁白
    Story,      // 剧情
    Show,       // NPC出场
    CreatRole,  //随机玩家、女仆
    CreatName,  //玩家起名
    AttackScreenShake,  // 屏幕震动
    ObtainCards,        // 弹出获得卡牌效果
    MainMenu = 9,       // 跳回主菜单
    DialogueEnd = 12,   // 对话结束，按默认流程进行任务流程
    TestDialogueEnd=13, // 测试剧情/指引
    BackStateMachine = 15,
    BeginnerGuideDialogueEnd,// 新手引导对话结束
}

/// <summary>
/// The boss, box and tower-box reward enums give the same names the same numbers 0–6.
/// ETowerBoxReward adds RING as 7, so a value can be cast between these enums by number.
/// </summary>
public enum EBossReward : byte
{
    NONE = 0,
    ITEMS = 1,
    MAIDS = 2,
    SILVER = 3,
    GOLD = 4,
    FP = 5,
    TICKET = 6,
}

public enum EBoxReward : byte
{
    NONE = 0,
    ITEMS = 1,
    MAIDS = 2,
    SILVER = 3,
    GOLD = 4,
    FP = 5,
    TICKET = 6,
}

/// <summary>
/// The numbering differs from the reward enums: MAIDS is 1 here but 2 there. There is also no 0
/// member, so default(EDropItemType) is 0 with no name.
/// </summary>
public enum EDropItemType : byte
{
    MAIDS = 1,
    GLOD = 2,
    PROPS = 3,
    PVPCHIP = 4,
    SILVER = 5,
    FP = 6,
}

/// <summary>
/// Values 1–6 line up numerically with ITEMS through TICKET in the reward enums.
/// </summary>
public enum EGiftBox : byte
{
    GIFT_ITEM = 1,
    GIFT_MAIDS = 2,
    GIFT_SILVER = 3,
    GIFT_GOLD = 4,
    GIFT_FP = 5,
    GIFT_TICKET = 6,
}

/// <summary>
/// Values 1–5 match the reward enums, then the numbers jump. AP 15 and BP 16 equal E_ItemType.AP
/// and E_ItemType.BP, not E_MenuAPBP's 1 and 2.
/// </summary>
public enum ERewardType : byte
{
    REWARD_PROPS = 1,
    REWARD_MAID = 2,
    REWARD_SILVER = 3,
    REWARD_GOLD = 4,
    REWARD_FP = 5,
    REWARD_GACHA = 6,
    REWARD_EXP = 7,
    REWARD_AP = 15,
    REWARD_BP = 16,
}

public enum ETowerBoxReward : byte
{
    NONE = 0,
    ITEMS = 1,
    MAIDS = 2,
    SILVER = 3,
    GOLD = 4,
    FP = 5,
    TICKET = 6,
    RING = 7,
}

public enum ETowerTips : byte
{
    NONE = 0,
    EMPTYMAIDS = 1,
    DEADMAIDS = 2,
}

/// <summary>
/// FurnaceState and AlchemyPotState have identical names and values, with None at -1 below Idle.
/// </summary>
public enum FurnaceState
{
	None = -1,
	Idle = 0,
	Metallurge = 1,		//冶金
}

public enum AlchemyPotState
{
    None = -1,
    Idle = 0,
    Metallurge = 1,		//冶金
}

public enum AlchemyResult
{
    None = 0,
    Perfect = 1,
    Success = 2,
    Fail = 3,
}

/// <summary>
/// Values are implicit 0–6 in declared order, so reordering the members changes every stored
/// number.
/// </summary>
public enum ActivityEventType
{
    MAID_EFFECT,    // 女生掉落
    GOLD_EFFECT,    // 金钱掉落
    EXP_EFFECT,     // 经验掉落
    MATERIAL_EFFECT,// 素材掉落
    AP_EFFECT,      // AP掉落
    FP_EFFECT,      // FP增幅
    BP_EFFECT,      // BP增幅
};

public enum ALCHEMY_SKILL_TYPE
{
    TYPE_ROLE=1,    // 角色技能
    TYPE_COMBO=2,    // 联携技能
};

public enum BlendType
{
    CutOff,			// 剪除
    AlphaBlend,		// 透明度混合
    Mutil2X,		// 正片叠底
    One,			// 铅笔环
};

/// <summary>
/// The values 8, 16 and 32 are single bits, but the enum is not marked [Flags].
/// </summary>
public enum DeviceOSType
{
    None = 0,
    iOS = 8,
    Android = 16,
    WindowsPhone = 32,
}

public enum E_AnimTarget
{
    GameObject = 0,
    MenuBattleBG = 1,
}

public enum E_AudioType
{
    BGM,
    SFX,
    VOX,
}

/// <summary>
/// Pause is -1, outside the contiguous run 0–19 used by the other actions.
/// </summary>
public enum E_BattleAction
{
    Pause = -1,
    Attack = 0,
    Skill = 1,
    Combo = 2,
    Effect = 3,
    AddBuff = 4,
    RemoveBuff = 5,
    Damage = 6,
    Heal = 7,
    AttackInRows = 8,
    ChangeHP = 9,
    AddShield = 10,
    RemoveShield = 11,
    ReceiveFetalAttack = 12,
    BattleItem = 13,
    CaptainSkill = 14,
    Die = 15,
    Revive = 16,
    UnionAttack = 17,
    StartImmune = 18,
    StopImmune = 19,
}

public enum E_BattleAssistType
{
    None = 0,
    NPC = 1,
    Friend = 2,
}

/// <summary>
/// Tutorial is 99, set apart from the contiguous battle modes 0–4.
/// </summary>
public enum E_BattleType
{
    PVE = 0,
    PVP = 1,
    Ladder = 2,
    Tower = 3,
    Boss = 4,
    Tutorial = 99
}

/// <summary>
/// The bits combine, for example NPC | Leader = 5. None (0) means no bits are set.
/// </summary>
[Flags]
public enum E_BattleUnitType
{
    None = 0,
    NPC = (1 << 0),
    Assist = (1 << 1),
    Leader = (1 << 2),
}

public enum E_CKDragDir
{
    Horizontal,
    Vertical,
}

public enum E_ConnectionState
{
    Online,
    Offline,
    Local,
}

public enum E_CostType
{
    Sliver,
    Gold,
    MCoin,
}

/// <summary>
/// Numbering starts at 1, so default(E_EntityFinishAction) is 0 and has no named member; the same
/// holds for E_EntityType below.
/// </summary>
public enum E_EntityFinishAction
{
    Action_NextEntity = 1,
    Action_MissionFinished = 2,
    Action_MissionFailed = 3,
    Action_AutoNextEntity = 4,
}

public enum E_EntityType
{
    Type_Dialog = 1,   // 对话
    Type_Battle = 2,   // 战斗
    Type_Alchemy =3,   //炼金
    Type_Explore=4, // 探索 文字加输入行为
    Type_Newbie=5,   //新手引导

}

public enum E_FormationCategory
{
    Explore,
    Tower,
}

/// <summary>
/// Each button is one bit, so a set of buttons is an OR, for example Reject | Accept = 12.
/// </summary>
[Flags]
public enum E_FriendDetailButtons
{
    None = 0,
    Delete = 1 << 0,
    Alchemy = 1 << 1,
    Reject = 1 << 2,
    Accept = 1 << 3,
    Apply = 1 << 4,
    Greet = 1 << 5,
}

/// <summary>
/// Each member is a distinct bit, from 1 &lt;&lt; 0 up to 1 &lt;&lt; 22, so several hints fit in
/// one int. Without [Flags], ToString of a combined value prints the number instead of the names.
/// </summary>
public enum E_HintType
{
    None = 0,
    NewMail = (1 << 0),
    NewFriend = (1 << 1),
    NewFriendRequest = (1 << 2),
    AlchemyComplete = (1 << 3),
    NewQuest = (1 << 4),
    NewSideQuest = (1 << 5),
    NewMap = (1 << 6),
    CanCombine = 1 << 7,
    MaidCountMax = 1 << 8,
    AlchemyComplete1 = 1 << 9,
    AlchemyComplete2 = 1 << 10,
    AlchemyComplete3 = 1 << 11,
    CollectComplete = (1 << 12),
    CollectComplete1 = (1 << 13),
    CollectComplete2 = (1 << 14),
    CollectComplete3 = (1 << 15),
    NewAchievementTotal = (1 << 16),
    NewDailyActivityAchievement = (1 << 17),
    NewSubAchievement = (1 << 18),
    NewDailyLoginReward = (1 << 19),
    CanMakeSoul = (1 << 20),
    NewTower = (1 << 21),
    NewMapOrTower = (1 << 22),
}

public enum E_HorizontalAlign
{
    Left,
    Center,
    Right,
}

/// <summary>
/// The values are explicit and 14 is unused. AP and BP (15, 16) share numbers with
/// ERewardType.REWARD_AP and REWARD_BP.
/// </summary>
public enum E_ItemType
{
    None = 0,
    Offensive = 1,
    Defensive = 2,
    MaidCatch = 3,
    MaidStrengthen = 4,
    MaidCombine = 5,
    Mission = 6,    // 任务道具
    Material = 7, // 合成素材
    Other = 8,
    MaidSoul = 9, //女仆核心

    GiftBox = 10,
    GiftBag = 11,

    ExpaMaid = 12,   //行为不确定经验女仆
    PVPRank = 13,
    AP=15,  
    BP=16,
    SweepPoint=17,
    Attack = 18,
    Charge=19,
    MAID=20,
}

public enum E_LockType
{
    TutorialIndex = 1,
    Mission = 2,
    PlayerLevel = 3,
    PlayerLevel_Collect=4,
    PlayerLevel_Tower=5,

}

/// <summary>
/// NoContract is -1, so the two contract kinds keep 0 and 1.
/// </summary>
public enum E_MaidContract
{
    NoContract = -1,
    BigContract = 0,
    SmallContract = 1,
}

public enum E_MaidDisintegrateType
{
    Sell,
    Dedication,
}

public enum E_MaidGrowth
{
    Early,
    Average,
    Late,
}

public enum E_MaidGrowthIndex
{
    HP,
    ATK,
    DEF,
}

/// <summary>
/// All is its own value 3, not an OR of the other three, since Liquid is 0 and cannot be combined
/// as a bit.
/// </summary>
public enum E_MaidNature
{
    Liquid = 0,
    Solid = 1,
    Gas = 2,
    All = 3,
}

public enum E_MaidStrengthenType
{
    GENERAL,
    ADVANCED
}

public enum E_MaidType
{
    Normal = 1,
    Exp = 2,
    SoulGive = 3,
    Money = 4,
}

public enum E_MenuAPBP
{
    AP=1,
    BP=2,
    SweepPoint=3,
}

/// <summary>
/// The states run 0–7 in the order the members are declared.
/// </summary>
public enum E_MissionState
{
    State_Init = 0, //没有任何现实的状态
    State_DialogStart = 1,       //显示开始对话
    State_Dialog1 = 2,      //起始段对话，
    State_Dialog2 = 3,      //通过段对话
    State_Dialog3 = 4,      //失败段对话
    State_Dialog4 = 5,      //结束段对话
    State_DialogFinish = 6,     // 程序段，对话结束后清空状态，
    State_MissionFinish = 7     // 程序段，结束后退回关卡选择
}

/// <summary>
/// SIZE equals 3, the count of real layers, only while it stays the last member.
/// </summary>
public enum E_ModalLayer
{
    Normal,
    Top,
    System,
    SIZE,
}

public enum E_NPCType
{
    NPC,
    SocialBoss,
}

public enum E_PVEBattleType
{
    Explore,
    Mission,
}

/// <summary>
/// OldPVP is 99, apart from the ladder kinds 0 and 1.
/// </summary>
public enum E_PVPEntityType
{
    LadderNormal,
    LadderElite,
    OldPVP = 99,
}

/// <summary>
/// The values 7001, 7002, 7004 and 7009 are explicit, so the gaps between them are intentional
/// numbers, not ordering.
/// </summary>
public enum E_PlayerStage
{
    Login = 7001,
    CreatePlayer = 7002,
    Lobby = 7004,
    GuideNotCompleted = 7009,
}

public enum E_ShopItemType
{
    Item,
    Gold,
}

/// <summary>
/// SignalSlot creates one slot for each value from OnDisconnect (0) up to but not including SIZE. A
/// new signal must be declared before SIZE to get a slot, and NULL (-1) never has one.
/// </summary>
public enum E_SignalType
{
    NULL = -1,
    OnDisconnect = 0,
    OnAdd,
    OnLeave,
    OnTestArray,
    OnPlayer,
    OnPlayerChange,
    OnLevelInfo,
    OnAllLevelInfo,
    OnMaidChange,
    OnBattleResult,
    OnMissionInfo,
    OnSetMissionInfo,
    OnSetBranchInfo,
    OnStartMission,
    OnFinishEntity,
    OnBranchInfo,
    OnTowerInfo,
    OnTowerChange,
    OnStartTower,
    OnOpenTowerBox,
    OnStartOneBranch,
    OnFinishBranchEntity,
    OnUpdateFormation,
    OnGetProduct,
    OnUpdateAlchemyFormation,
    OnFriend,
    OnAssistByFriend,
    OnAssistByOther,
    OnSetAssist,
    OnSetAssistAlchemy,
    OnPVP,
    OnMail,
    OnChip,
    OnPosts,
    OnMaidCatchResult,
    OnGetChipsInfo,
    OnTarget,
    OnLeaveMessage,
    OnLeaveMessageList,
    OnPlayerDetails,
    OnGetTsukkomi,
    OnCollection,
    OnReward,
    OnGM,
    OnOpenBox,
    OnAssistBattle,
    OnGetSignature,
    OnGetLoginInfo,
    OnGetFPEX,
    OnPlayerRank,
    OnNotifyFlag,
    OnGetGiftByCode,
    OnActivity,
    OnMonthly,
    OnGetLadderInfo,
    OnOrderEvent,
    OnListAB,
    OnAttackAB,
    OnForceReLiveAB,
    OnRewardAB,
    OnRefreshDailyLoginReward,
    OnKillerInfoAB,
    OnClaimDailyReward,
    OnRefreshAchievement,
    OnClaimAchievement,
    OnBillboardInfo,
    OnGetBillboardReward,

    OnGetBillExtra,
    SIZE
}

public enum E_SkillCommand
{
    Claw = 0,
    SingleParticle = 1,
    Bullet = 2,
    TeamParticle = 3,
    AttackInRow = 4,
    Absorb = 5,
}

/// <summary>
/// SIZE is pinned to 10, so it must be raised by hand when a condition is added after
/// HasEnemyAndNotTriggeredInRound (9).
/// </summary>
public enum E_SkillCondition
{
    None = 0,
    HasBuffInTeam = 1,
    HasAvailaleTeammate = 2,
    HasDeadTeammate = 3,
    MaxLevelReached = 4,
    FirstActionInTeam = 5,
    HPLowerThanX = 6,
    HasUnusedSummonSkill = 7,
    NotTriggeredInBattle = 8,
    HasEnemyAndNotTriggeredInRound = 9,
    SIZE = 10
}

public enum E_SkillShakeType
{
    None = 0,
    ShakeTarget = 1,
    ShakeScreen = 2,
    ShakeAttacker = 3,
}

/// <summary>
/// Foe targets use 1–3, own-side targets use 11–14 and Special uses 20, so each side keeps its own
/// numeric band.
/// </summary>
public enum E_SkillTarget
{
    FoeSingle = 1,
    FoeSingleAndNeighbour = 2,
    FoeRandom = 3,
    Me = 11,
    MeAndNeighbour = 12,
    MeAliveRandom = 13,
    MeDeadRandom = 14,
    Special = 20,
}

public enum E_SkillTiming
{
    BeforeNormalAttack = 1,
    BeforeTeamAction = 2,
    BeforeBattle = 3,
    AfterBattle = 4,
    FatalAttacked = 5,
    AfterFatalAttack = 6,
    AfterNormalAttack = 7,
    AfterSummonSkill = 8,
}

public enum E_SkillType
{
    ActiveMajou = 1,
    PassiveMajou = 2,
    ActiveCombo = 3,
    PassiveCombo = 4,
    Leader = 5,
    Item = 6,
    Other = 7,
}

public enum E_TutorialType
{
    ClickScreen = 0,
    ClickArea = 1,
    DragAndDrop = 2,
    /// <summary>
    /// As E_TweenType bits, Position | Rotation | Color | Alpha = 1 + 2 + 8 + 16 = 27.
    /// </summary>
    Highlight = 3,	// Position+Rotation+Color+Alpha
}

/// <summary>
/// There is no zero member, so an empty mask (0) has no name.
/// </summary>
[Flags]
public enum E_TweenType
{
    Position = (1 << 0),	// 1
    Rotation = (1 << 1),	// 2
    Scale = (1 << 2),	// 4
    Color = (1 << 3),	// 8
    Alpha = (1 << 4),	// 16
}

public enum E_UIAnimType
{
    Tween = 1,
    Set = 2,
    Empty = 3,
    PlaySFX = 4,
    AddParticle = 5,
    SubAnim = 6,
    SubAnimGroup = 7,
    EnableBehaviour = 8,
    PlayBGM = 9,
    PlayVOX = 10,
}

public enum E_VerticalAlign
{
    Top,
    Center,
    Bottom,
}

public enum EntityID
{
    GuideNPC = 0,
}


public enum FORMULA_TYPE //数值公式类型
{
    NONE = 0,
    BATTLE=1, // 战斗类型
    MAID=2,//女仆相关
    SPECIAL=3, // 自定义
    MAID_CARD=4,// 刮刮卡
    TASK = 5,

    ALCHEMYABLE=6,//可采集物品？
}

/// <summary>
/// Gives a common shape to effect and buff records: an id, a target, two integer numbers and four
/// float parameters. Their meaning is left to the types that implement it.
/// </summary>
public interface IEffectOrBuff
{
    int id { get; set; }
    int target { get; set; }
    int number { get; set; }
    int number2 { get; set; }
    float paramA { get; set; }
    float paramB { get; set; }
    float paramX { get; set; }
    float paramY { get; set; }
}

#region meta obj interface
/// <summary>
/// The contract a menu exposes: its name, a settable controller, whether it covers the full screen,
/// and Show (with a modal flag), Hide and Unload.
/// </summary>
public interface IMenuInterface
{
    string MenuName { get; }
    MenuRootController Controller { get; set; }

    bool IsFullScreen { get; }
    void Show(bool isModal);
    void Hide();
    void Unload();
}
#endregion
#region RPG Person enum
public enum MapObjectType
{
    ItemObject,
    CollentObject,
    EnemyObject,
}

/// <summary>
/// Common is pinned to 0x61 (97), and the following members count up from there to Cry at 104,
/// while None stays 0.
/// </summary>
public enum NPCExpression
{
    None = 0,
    Common = 0x61,
    Orz,
    Anger,
    Happy,
    Shy,
    Surprise,
    Serious,
    Cry,
}

public enum NPCState
{
    None = 0,
    Idle,
    Talk,
}

/// <summary>
/// None is -1, so Guide keeps 0.
/// </summary>
public enum NPCType
{
    None = -1,
    Guide = 0,
}

public enum ObjAction
{
    StandAction,
    NormalAction,
    SerchAction,
    AttackAction,
    AttackInAction,
    BeAttackAction,
    DieAction,
    ReturnAction,
}

public enum ObjAi
{
    Standby,
    StandRotate,
    StandWait,
    AroundInStart,
    AroundRadom,
    Runbackandforth,
}

public enum ObjAttackType
{
    DontAttack = 0,
    GroundAttack = 1,
    UnderWaterAttack = 2,
    SkyAttack = 3,
    AllAttack = 4
}

public enum ObjCollisionAttrib
{
    StandAttrib = 0,
    NullAttrib = 1,
    SubDefAttrib = 2,
    AddDefAttrib = 3,
    SubAckAttrib = 4,
    AddAckAttrib = 5,
    SubHpAttrib = 6,
    AddHpAttrib = 7,
    SubMpAttrib = 8,
    AddMpAttrib = 9,
}

public enum ObjState
{
    Normal = 0,
    Die,
    WillDie,
    GetAttack,
    ToAttack,
    UseSkill,
    stoneily,
    choas,
    Revive,
}

public enum ObjTarget
{
    TagMainPlayer,
    TagAnyPlayer,
    TagAnyEnemy,
    TagTown,
    TagNull,
}

public enum ObjType
{
    StandObject,
    DoorObject,
    MainPlayer,
    OtherPlayer,
    NpcObject,
    PetObject,
    EnemyObject,
    BossObject,
    SBossObject,
    ItemObject,
    CollectObject,
    TownObject,
    PanelObject,
    VPanelObject,
    HPanelObject,
    ModelObject,
    AniMationObject,
    ShootObject,
}

public enum RoleId
{
    None = 0,
    Role0,
    Role1,
    Role2,
    Role3,
}

/// <summary>
/// LATEST is the single bit 1 &lt;&lt; 0 (value 1); NONE is 0.
/// </summary>
public enum SERVER_STATUS
{
    // 服务器状态
    NONE = 0,                 // 服务器状态未知
    LATEST = 1 << 0,                // 服务器已经是最新状态
}

public enum SceneType
{
    NormalType,
    LenrnType,
    ActivityType,
    MissionType,
}
public enum SelectMode
{
    MapMode,
    WarningMode,
    CollectMode,
    BattleMode,
    FriendMode,
    APMode,
    INFOMode,
    SceneOver,
    SceneFadeMode,
}
public enum SpriteDirection
{
    OneDirection,
    TwoDirection,
    FourDirection,
    EightDirection,
}
public enum SpriteOrTexture
{
    None,
    Sprite,
    Texture,
}

public enum StateAB
{
    None,
    List,
    Detail,
    Log,
    Reward,
}

public enum TileAttrib
{
    Stand,
    Block,
    Foundation,
    Cliff,
    Swamp,
    Ice,
    Venom,
}

#endregion

namespace Assets.Scripts.Menu.MenuAchievement.SubPanel
{
    /// <summary>
    /// No access modifier is given, so the enum is internal to its assembly.
    /// </summary>
    enum AchievementSubType
    {
        None,
        DailyActivity,
        Achievement
    }
}

namespace AnimationOrTween
{
    /// <summary>
    /// The three directions are the values -1, 0 and 1.
    /// </summary>
    public enum Direction : int
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// Follows the same -1, 0, 1 pattern as Direction, with DoNotDisable as 0.
    /// </summary>
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }

    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
