/*
 * Holds the game's static data tables in one StaticConfigure object that is decoded once from a
 * packed resource and then shared. On first use, the ins property (which GetInstance forwards to)
 * loads the Configure text asset and passes its bytes to CreateByBytes. CreateByBytes decompresses
 * the bytes with CLZF2, decodes them with FromProtoBuff and stores the result in the shared
 * _instance. Every table field carries a protobuf tag, a JSON member mark and one or more Excel
 * attributes naming the workbook it comes from. AvatarConfigure is a separate row type marked the
 * same way, with Column names on its fields.
 */
using UnityEngine;
using CodeTitans.JSon;
using ProtoBuf;


//read:  http://code.google.com/p/protobuf-net/wiki/ProtoContract

[ProtoContract]
[JSonSerializable]
public class StaticConfigure
{
    /// <summary>
    /// Shared instance. It stays null until ins, GetInstance or CreateByBytes succeeds, and
    /// CreateByBytes overwrites it on every call.
    /// </summary>
    private static StaticConfigure _instance;
    /// <summary>
    /// This field is static and has no ProtoMember tag, so it is never read from or written to the
    /// packed data. It keeps this value whatever the asset contains.
    /// </summary>
    public static readonly string APP_REAGION = "CN";
    /// <summary>
    /// Keeps code outside the class from calling new, so instances come from decoding in
    /// CreateByBytes.
    /// </summary>
    private StaticConfigure() { }

	/// <summary>
	/// Lazily loads the tables on first access. Resources.Load looks for an asset named Configure
	/// under a Resources folder. The as cast gives null both when nothing is found and when the
	/// asset is not a TextAsset.
	/// </summary>
	public static StaticConfigure ins 
	{ 
		get 
		{
			// Once _instance is set, later reads skip loading entirely and return the same object.
			if (_instance == null)
			{
				TextAsset asset = Resources.Load("Configure") as TextAsset;
				// When the asset is missing, the getter logs an error and returns null without
				// caching anything. Every later access therefore tries the load again and logs
				// again, and callers must handle a null result.
				if (asset == null)
				{
					Debug.LogError("Configure.bytes not found.");
					return null;
				}
				byte[] bytes = asset.bytes;
				// CreateByBytes assigns _instance itself instead of returning a value, which is
				// why the getter reads the field afterwards. If decompression or decoding throws,
				// the exception leaves the getter before any assignment, so _instance stays null.
				CreateByBytes(bytes);
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Behaves exactly like reading ins, including the lazy load and the possible null result.
	/// </summary>
	public static StaticConfigure GetInstance()
	{
		return ins;
	}
	
	/// <summary>
	/// Tells whether the tables are already loaded, without triggering the load that ins performs.
	/// </summary>
	public static bool HasInstance		{ get { return _instance != null; } }

    /// <summary>
    /// The protobuf tag numbers, not the order of fields in the source, identify each field in the
    /// packed bytes. Changing or reusing a tag makes existing data decode into the wrong field.
    /// Within this class, version is read only for the log line in CreateByBytes.
    /// </summary>
    [ProtoMember(1), JSonMember]
    public int version = 0;
    /// <summary>
    /// Unlike the array fields, the single-object fields have no initializer, so code reading them
    /// must allow for null. player.xls also feeds playerLevels further down, paired with 0 where
    /// this field has 1.
    /// </summary>
    [ProtoMember(21), JSonMember, Excel("player.xls", typeof(PlayerAttributeConfigure), 1)]
    public PlayerAttributeConfigure playerAttr;

    /// <summary>
    /// carriage.xls supplies this single object at 2 and seven arrays further down at 0, 1 and 3 to
    /// 7, eight fields in all.
    /// </summary>
    [ProtoMember(71), JSonMember, Excel("carriage.xls", typeof(CarriageAttributeConfigure), 2)]
    public CarriageAttributeConfigure carriageAttr;

    /// <summary>
    /// Enhance.xls feeds this object at 2 and also maidEnhances under tag 78, whose Excel attribute
    /// gives no number.
    /// </summary>
    [ProtoMember(79), JSonMember, Excel("Enhance.xls", typeof(MaidEnhanceItemFormulaConfigure), 2)]
    public MaidEnhanceItemFormulaConfigure maidEnhanceItemFormula;

    /// <summary>
    /// Array tables are declared as empty arrays instead of being left null. An Excel attribute
    /// without a number argument, like this one, names only the workbook and type.
    /// </summary>
    [ProtoMember(2), JSonMember, Excel("level.xls", typeof(MaidLevelConfigure))]
    public MaidLevelConfigure[] maidLevels = new MaidLevelConfigure[0];

    /// <summary>
    /// maid.xls feeds three arrays: maids with no number, maidBossAtkRatio at 1 and maidDedication
    /// at 2.
    /// </summary>
    [ProtoMember(3), JSonMember, Excel("maid.xls", typeof(MaidConfigure))]
    public MaidConfigure[] maids = new MaidConfigure[0];

    /// <summary>
    /// skill_all.xls feeds four fields, skills, effects, skillBuffs and comboMaids, each paired
    /// with a different number: none here, then 1, 2 and 3.
    /// </summary>
    [ProtoMember(4), JSonMember, Excel("skill_all.xls", typeof(SkillConfigure))]
    public SkillConfigure[] skills = new SkillConfigure[0];

	[ProtoMember(5), JSonMember, Excel("skill_all.xls", typeof(EffectConfigure), 1)]
    public EffectConfigure[] effects = new EffectConfigure[0];

    [ProtoMember(6), JSonMember, Excel("skill_all.xls", typeof(SkillBuffConfigure), 2)]
    public SkillBuffConfigure[] skillBuffs = new SkillBuffConfigure[0];

    /// <summary>
    /// BeginnerGuidePlot.xls feeds eight arrays numbered 0 to 7, plus announces at 9. The same row
    /// types, such as SectionInfoConf and StoryConf, are reused by the mission, test and branch
    /// dialogue tables below.
    /// </summary>
    [ProtoMember(7), JSonMember, Excel("BeginnerGuidePlot.xls", typeof(SectionInfoConf), 0)]
    public SectionInfoConf[] sections = new SectionInfoConf[0];

    [ProtoMember(8), JSonMember, Excel("BeginnerGuidePlot.xls", typeof(SectionContentConf), 1)]
    public SectionContentConf[] sectionContents = new SectionContentConf[0];

    [ProtoMember(9), JSonMember, Excel("BeginnerGuidePlot.xls", typeof(StoryConf), 2)]
    public StoryConf[] storys = new StoryConf[0];

    [ProtoMember(10), JSonMember, Excel("BeginnerGuidePlot.xls", typeof(NPCInfoConf), 3)]
    public NPCInfoConf[] npcs = new NPCInfoConf[0];

    [ProtoMember(11), JSonMember, Excel("BeginnerGuidePlot.xls", typeof(ShowItemConf), 4)]
    public ShowItemConf[] showItems = new ShowItemConf[0];

    [ProtoMember(12), JSonMember, Excel("BeginnerGuidePlot.xls", typeof(RoleConf), 5)]
    public RoleConf[] roles = new RoleConf[0];

    [ProtoMember(13), JSonMember, Excel("BeginnerGuidePlot.xls", typeof(SendCardsConf), 6)]
    public SendCardsConf[] sendCards = new SendCardsConf[0];

    [ProtoMember(14), JSonMember, Excel("BeginnerGuidePlot.xls", typeof(ProgressAnimConf), 7)]
    public ProgressAnimConf[] progressAnims = new ProgressAnimConf[0];

    [ProtoMember(15), JSonMember, Excel("BeginnerGuidePlot.xls", typeof(AnnounceConf), 9)]
    public AnnounceConf[] announces = new AnnounceConf[0];

    [ProtoMember(16), JSonMember, Excel("NPC.xls", typeof(NPCConfigure))]
    public NPCConfigure[] battlenpcs = new NPCConfigure[0];

    [ProtoMember(17), JSonMember, Excel("mission.xls", typeof(MissionConfigure))]
    public MissionConfigure[] missions = new MissionConfigure[0];

    [ProtoMember(18), JSonMember, Excel("formula.xls", typeof(FormulaConfigure), 0)]
    public FormulaConfigure[] formulas = new FormulaConfigure[0];

    [ProtoMember(19), JSonMember, Excel("item.xls", typeof(ItemConfigure),  0)]
    public ItemConfigure[] items = new ItemConfigure[0];

    [ProtoMember(20), JSonMember, Excel("player.xls", typeof(PlayerLevelConfigure), 0)]
    public PlayerLevelConfigure[] playerLevels = new PlayerLevelConfigure[0];

    [ProtoMember(22), JSonMember, Excel("alchemy_skill.xls", typeof(AlchemySkillConfigure), 0)]
    public AlchemySkillConfigure[] alchemySkills = new AlchemySkillConfigure[0];
    
    [ProtoMember(23), JSonMember, Excel("alchemy_skill.xls", typeof(AlchemyComboSkillMemberConfigure), 1)]
    public AlchemyComboSkillMemberConfigure[] alchemyComboSkillsMember = new AlchemyComboSkillMemberConfigure[0];

    /// <summary>
    /// Six Excel attributes on this one field list six MissionDialog workbooks, each with the same
    /// number, so rows from all of them go into this single array. The other mission arrays follow
    /// the same pattern, each with its own number.
    /// </summary>
    [ProtoMember(24), JSonMember, Excel("MissionDialog_06.xls", typeof(SectionInfoConf), 0)]
    [Excel("MissionDialog_05.xls", typeof(SectionInfoConf), 0)]
    [Excel("MissionDialog_04.xls", typeof(SectionInfoConf), 0)]
    [Excel("MissionDialog_03.xls", typeof(SectionInfoConf), 0)]
    [Excel("MissionDialog_02.xls", typeof(SectionInfoConf), 0)]
    [Excel("MissionDialog_07.xls", typeof(SectionInfoConf), 0)]
    public SectionInfoConf[] missionSectionsInfo = new SectionInfoConf[0];
    
    [ProtoMember(25), JSonMember, Excel("MissionDialog_06.xls", typeof(SectionContentConf), 1)]
    [Excel("MissionDialog_05.xls", typeof(SectionContentConf), 1)]
    [Excel("MissionDialog_04.xls", typeof(SectionContentConf), 1)]
    [Excel("MissionDialog_03.xls", typeof(SectionContentConf), 1)]
    [Excel("MissionDialog_02.xls", typeof(SectionContentConf), 1)]
    [Excel("MissionDialog_07.xls", typeof(SectionContentConf), 1)]
    public SectionContentConf[] missionSectionContents = new SectionContentConf[0];
    
    /// <summary>
    /// This field is declared after tag 25 but tagged 27, while the next field takes 26. Only the
    /// tag matters for decoding, so reordering these declarations is harmless, but renumbering them
    /// is not.
    /// </summary>
    [ProtoMember(27), JSonMember, Excel("MissionDialog_06.xls", typeof(StoryConf),2)]
    [Excel("MissionDialog_05.xls", typeof(StoryConf),2)]
    [Excel("MissionDialog_04.xls", typeof(StoryConf),2)]
    [Excel("MissionDialog_03.xls", typeof(StoryConf),2)]
    [Excel("MissionDialog_02.xls", typeof(StoryConf),2)]
    [Excel("MissionDialog_07.xls", typeof(StoryConf),2)]
    public StoryConf[] missionStorysInfo = new StoryConf[0];

    [ProtoMember(26), JSonMember, Excel("MissionDialog_06.xls", typeof(ShowItemConf), 3)]
    [Excel("MissionDialog_05.xls", typeof(ShowItemConf), 3)]
    [Excel("MissionDialog_04.xls", typeof(ShowItemConf), 3)]
    [Excel("MissionDialog_03.xls", typeof(ShowItemConf), 3)]
    [Excel("MissionDialog_02.xls", typeof(ShowItemConf), 3)]
    [Excel("MissionDialog_07.xls", typeof(ShowItemConf), 3)]
    public ShowItemConf[] missionShowItemsInfo = new ShowItemConf[0];

    [ProtoMember(28), JSonMember, Excel("MissionDialog_06.xls", typeof(AnnounceConf), 5)]
    [Excel("MissionDialog_05.xls", typeof(AnnounceConf), 5)]
    [Excel("MissionDialog_04.xls", typeof(AnnounceConf), 5)]
    [Excel("MissionDialog_03.xls", typeof(AnnounceConf), 5)]
    [Excel("MissionDialog_02.xls", typeof(AnnounceConf), 5)]
    [Excel("MissionDialog_07.xls", typeof(AnnounceConf), 5)]
    public AnnounceConf[] missionAnnouncesInfo = new AnnounceConf[0];

    [ProtoMember(29), JSonMember, Excel("Scene.xls", typeof(SceneConfigure),0)]
    public SceneConfigure[] sceneConfig = new SceneConfigure[0];

    [ProtoMember(30), JSonMember, Excel("Box.xls", typeof(BoxConfigure),0)]
    public BoxConfigure[] boxConfig = new BoxConfigure[0];

    [ProtoMember(31), JSonMember, Excel("alchemy_lv.xls", typeof(AlchemyLevelNeedExp),0)]
    public AlchemyLevelNeedExp[] alchemyExp = new AlchemyLevelNeedExp[0];

    /// <summary>
    /// TestPlotDialogue.xls reuses the guide row types with the numbers 0, 1, 2 and 4. Those are
    /// the same numbers BeginnerGuidePlot.xls uses for these four types.
    /// </summary>
    [ProtoMember(32), JSonMember, Excel("TestPlotDialogue.xls", typeof(SectionInfoConf), 0)]
    public SectionInfoConf[] testSections = new SectionInfoConf[0];

    [ProtoMember(33), JSonMember, Excel("TestPlotDialogue.xls", typeof(SectionContentConf), 1)]
    public SectionContentConf[] testSectionContents = new SectionContentConf[0];

    [ProtoMember(34), JSonMember, Excel("TestPlotDialogue.xls", typeof(StoryConf), 2)]
    public StoryConf[] testStorys = new StoryConf[0];

    [ProtoMember(35), JSonMember, Excel("TestPlotDialogue.xls", typeof(ShowItemConf), 4)]
    public ShowItemConf[] testShowItems = new ShowItemConf[0];

    [ProtoMember(36), JSonMember, Excel("PVPMaid.xls",typeof(PVPMaidConfigure), 0)]
    public PVPMaidConfigure[] pvpMaidConf = new PVPMaidConfigure[0];

    /// <summary>
    /// Battle.xls feeds two differently typed arrays: pveBattles at 0 here and towerBattles at 1
    /// under tag 66. Box.xls is split the same way between boxConfig and boxTowerConfig.
    /// </summary>
    [ProtoMember(37), JSonMember, Excel("Battle.xls", typeof(PVEBattleConfigure), 0)]
    public PVEBattleConfigure[] pveBattles = new PVEBattleConfigure[0];

    [ProtoMember(38), JSonMember, Excel("gacha.xls", typeof(HunterConfigure), 0)]
    public HunterConfigure[] hunters = new HunterConfigure[0];

    [ProtoMember(39), JSonMember, Excel("gacha.xls", typeof(MaidsHuntedCollectionConfigure), 1)]
    public MaidsHuntedCollectionConfigure[] maidsHuntedCollection = new MaidsHuntedCollectionConfigure[0];

    [ProtoMember(40), JSonMember, Excel("branch.xls", typeof(BranchConfigure))]
    public BranchConfigure[] branchs = new BranchConfigure[0];

    [ProtoMember(41), JSonMember, Excel("skill_all.xls", typeof(ComboMaidConfigure), 3)]
    public ComboMaidConfigure[] comboMaids = new ComboMaidConfigure[0];

    /// <summary>
    /// branchdialogue.xls fills five arrays numbered 0 to 4. Here the announces sit at 4, whereas
    /// the mission dialogue workbooks use 5 and BeginnerGuidePlot.xls uses 9.
    /// </summary>
    [ProtoMember(42), JSonMember, Excel("branchdialogue.xls", typeof(SectionInfoConf), 0)]
    public SectionInfoConf[] branchMissionSectionsInfo = new SectionInfoConf[0];

    [ProtoMember(43), JSonMember, Excel("branchdialogue.xls", typeof(SectionContentConf), 1)]
    public SectionContentConf[] branchMissionSectionContents = new SectionContentConf[0];

    /// <summary>
    /// Tag 45 is declared before tag 44. As with the mission tables, decoding goes by tag, not by
    /// position.
    /// </summary>
    [ProtoMember(45), JSonMember, Excel("branchdialogue.xls", typeof(StoryConf), 2)]
    public StoryConf[] branchMissionStorysInfo = new StoryConf[0];

    [ProtoMember(44), JSonMember, Excel("branchdialogue.xls", typeof(ShowItemConf), 3)]
    public ShowItemConf[] branchMissionShowItemsInfo = new ShowItemConf[0];

    [ProtoMember(46), JSonMember, Excel("branchdialogue.xls", typeof(AnnounceConf), 4)]
    public AnnounceConf[] branchMissionAnnounces = new AnnounceConf[0];

    [ProtoMember(47), JSonMember, Excel("PVPTemple.xls", typeof(PVPTempleConfigure), 0)]
    public PVPTempleConfigure[] pvpTemples = new PVPTempleConfigure[0];

    [ProtoMember(48), JSonMember, Excel("tutorial.xls", typeof(TutorialConfigure), 0)]
    public TutorialConfigure[] tutorials = new TutorialConfigure[0];

    [ProtoMember(49), JSonMember, Excel("shop.xls", typeof(ShopConfigure), 0)]
    public ShopConfigure[] Shops = new ShopConfigure[0];

    [ProtoMember(50), JSonMember, Excel("billing.xls", typeof(ItemInPurcaseConfigure), 0)]
    public ItemInPurcaseConfigure[] itemsInPurcase = new ItemInPurcaseConfigure[0];

    [ProtoMember(51), JSonMember, Excel("QuestFormula.xls", typeof(MissionFormulaNeedId), 0)]
    public MissionFormulaNeedId[] missionFormulaNeedId = new MissionFormulaNeedId[0];

    [ProtoMember(52), JSonMember, Excel("pveChip.xls", typeof(PVEChipConfigure), 0)]
    public PVEChipConfigure[] pveChips = new PVEChipConfigure[0];
    
    [ProtoMember(53), JSonMember, Excel("fightRetry.xls", typeof(FightRetryRatio), 0)]
    public FightRetryRatio[] fightRetry = new FightRetryRatio[0];

    [ProtoMember(54), JSonMember, Excel("maidExpension.xls", typeof(MaidExpansion), 0)]
    public MaidExpansion[] maidExpansion = new MaidExpansion[0];

    [ProtoMember(55), JSonMember, Excel("BattleCoefficient.xls", typeof(BattleCoefficient), 0)]
    public BattleCoefficient[] battleCoefficient = new BattleCoefficient[0];

    [ProtoMember(56), JSonMember, Excel("vip.xls", typeof(VIPConfigure), 0)]
    public VIPConfigure[] vipConfigures = new VIPConfigure[0];
    
    [ProtoMember(57), JSonMember, Excel("monthly.xls",typeof(MonthlyConfigure), 0)]
	public MonthlyConfigure[] monthlyConfigures = new MonthlyConfigure[0];

    [ProtoMember(58), JSonMember, Excel("AnnounceURL.xls", typeof(AnnounceURLConfigure), 0)]
    public AnnounceURLConfigure[] announceURLConfigures = new AnnounceURLConfigure[0];

    [ProtoMember(59), JSonMember, Excel("gacha_ui.xls", typeof(GachaUIConfigure), 1)]
    public GachaUIConfigure[] gachaUIConfigures = new GachaUIConfigure[0];

    [ProtoMember(60), JSonMember, Excel("pvpscorereward.xls", typeof(PVPScoreReward), 0)]
    public PVPScoreReward[] pvpScoreReward = new PVPScoreReward[0];

    /// <summary>
    /// order.xls is read at 0 and 1, under tags 61 and 63.
    /// </summary>
    [ProtoMember(61), JSonMember, Excel("order.xls", typeof(OrderConfigure), 0)]
    public OrderConfigure[] orderConfigures = new OrderConfigure[0];

    [ProtoMember(63), JSonMember, Excel("order.xls", typeof(OrderListConfigure), 1)]
    public OrderListConfigure[] orderListConfigures = new OrderListConfigure[0];

    /// <summary>
    /// tower.xls is read five times. TowerConfigure appears twice, at 5 here and at 6 for
    /// towerConfigures2 under tag 89, and those two arrays are separate fields that are never
    /// merged.
    /// </summary>
    [ProtoMember(64), JSonMember, Excel("tower.xls", typeof(TowerConfigure), 5)]
    public TowerConfigure[] towerConfigures = new TowerConfigure[0];

    [ProtoMember(65), JSonMember, Excel("Box.xls", typeof(BoxTowerConfigure), 1)]
    public BoxTowerConfigure[] boxTowerConfig = new BoxTowerConfigure[0];

    [ProtoMember(66), JSonMember, Excel("Battle.xls", typeof(PVEBattleTowerConfigure), 1)]
    public PVEBattleTowerConfigure[] towerBattles = new PVEBattleTowerConfigure[0];

    [ProtoMember(67), JSonMember, Excel("tower.xls", typeof(TowerVipConfigure), 0)]
    public TowerVipConfigure[] towerVipConfigures = new TowerVipConfigure[0];

    [ProtoMember(68), JSonMember, Excel("tower.xls", typeof(TowerRefreshPriceConfigure), 1)]
    public TowerRefreshPriceConfigure[] towerRefreshPriceConfigures = new TowerRefreshPriceConfigure[0];

    [ProtoMember(69), JSonMember, Excel("maid.xls", typeof(MaidBossAtkRatioConfigure), 1)]
    public MaidBossAtkRatioConfigure[] maidBossAtkRatio = new MaidBossAtkRatioConfigure[0];

    [ProtoMember(70), JSonMember, Excel("carriage.xls", typeof(CarriageRegionConfigure), 1)]
    public CarriageRegionConfigure[] carriageRegions = new CarriageRegionConfigure[0];

    [ProtoMember(72), JSonMember, Excel("carriage.xls", typeof(CarriageCollectConfigure), 3)]
    public CarriageCollectConfigure[] carriageCollects = new CarriageCollectConfigure[0];

    [ProtoMember(73), JSonMember, Excel("carriage.xls", typeof(CarriageAddSeatConfigure), 4)]
    public CarriageAddSeatConfigure[] carriageAddSeats = new CarriageAddSeatConfigure[0];

    [ProtoMember(74), JSonMember, Excel("carriage.xls", typeof(CarriageAddDamageLimitConfigure), 5)]
    public CarriageAddDamageLimitConfigure[] carriageAddDamageLimits = new CarriageAddDamageLimitConfigure[0];

    [ProtoMember(75), JSonMember, Excel("carriage.xls", typeof(CarriageColldownResetConfigure), 6)]
    public CarriageColldownResetConfigure[] carriageCooldownResets = new CarriageColldownResetConfigure[0];

    [ProtoMember(76), JSonMember, Excel("carriage.xls", typeof(CarriageUnlockConfigure), 7)]
    public CarriageUnlockConfigure[] carriageUnlocks = new CarriageUnlockConfigure[0];

    [ProtoMember(77), JSonMember, Excel("carriage.xls", typeof(CarriageRewardConfigure), 0)]
    public CarriageRewardConfigure[] carriageRewards = new CarriageRewardConfigure[0];

    [ProtoMember(78), JSonMember, Excel("Enhance.xls", typeof(MaidEnhanceConfigure))]
    public MaidEnhanceConfigure[] maidEnhances = new MaidEnhanceConfigure[0];

    [ProtoMember(80), JSonMember, Excel("socialBoss.xls", typeof(AssistBossConfigure), 0)]
    public AssistBossConfigure[] assistBossConfigure = new AssistBossConfigure[0];

    /// <summary>
    /// The daily login rewards and their index table come from two separate workbooks and land in
    /// two arrays under tags 81 and 85.
    /// </summary>
    [ProtoMember(81), JSonMember, Excel("dailyLoginReward.xls", typeof(DailyLoginRewardConfigure), 0)]
    public DailyLoginRewardConfigure[] dailyLoginRewardConfigure = new DailyLoginRewardConfigure[0];

    //行动力
    [ProtoMember(82), JSonMember, Excel("playerAP.xls", typeof(PlayerAPConfigure), 0)]
    public PlayerAPConfigure[] playerAPs = new PlayerAPConfigure[0];

    [ProtoMember(83), JSonMember, Excel("socialBossRewardClient.xls", typeof(AssistBossReward),0)]
    public AssistBossReward[] assistBossRewardConfigure = new AssistBossReward[0];

    [ProtoMember(84), JSonMember, Excel("maid.xls", typeof(MaidDedication), 2)]
    public MaidDedication[] maidDedication = new MaidDedication[0];

    [ProtoMember(85), JSonMember, Excel("dailyLoginRewardIndexTable.xls", typeof(DailyLoginRewardIndexConfigure), 0)]
    public DailyLoginRewardIndexConfigure[] dailyLoginRewardIndexTable = new DailyLoginRewardIndexConfigure[0];

    /// <summary>
    /// The achievement rows and their reward index table, under tags 86 and 87, are likewise read
    /// from two separate workbooks.
    /// </summary>
    [ProtoMember(86), JSonMember, Excel("dAchivement.xls", typeof(AchievementConfigure), 0)]
    public AchievementConfigure[] achievementConfigure = new AchievementConfigure[0];

    [ProtoMember(87), JSonMember, Excel("achievementRewardIndexTable.xls", typeof(AchievementRewardIndexConfigure), 0)]
    public AchievementRewardIndexConfigure[] achievementRewardIndexConfigure = new AchievementRewardIndexConfigure[0];

    [ProtoMember(88), JSonMember, Excel("tower.xls", typeof(TowerRewardConfigure), 4)]
    public TowerRewardConfigure[] towerRewardConfigures = new TowerRewardConfigure[0];

    [ProtoMember(89), JSonMember, Excel("tower.xls", typeof(TowerConfigure), 6)]
    public TowerConfigure[] towerConfigures2 = new TowerConfigure[0];

    [ProtoMember(90), JSonMember, Excel("bulletin_reward.xls", typeof(CKRewardConfigure), 0)]
    public CKRewardConfigure[] bulletinRewards = new CKRewardConfigure[0];

    [ProtoMember(91), JSonMember, Excel("billingExtra.xls", typeof(BillExtraConfigure), 0)]
    public BillExtraConfigure[] billExtraConfigures = new BillExtraConfigure[0];

    /// <summary>
    /// Decompresses the raw bytes, decodes the result and replaces _instance unconditionally.
    /// Calling it again swaps in a whole new set of tables, while references obtained earlier from
    /// ins still point at the old object. If it runs before the first read of ins, ins returns this
    /// instance and never loads the Configure resource.
    /// </summary>
    public static void CreateByBytes(byte[] bytes)
    {
        byte[] bytesDecode = CLZF2.Decompress(bytes);
        // FromProtoBuff is called as an extension on the decompressed array. The decoded object
        // becomes the shared instance before anything else reads it.
        _instance = bytesDecode.FromProtoBuff<StaticConfigure>();
        // The version is logged at warning level, so it appears in the log on every call to
        // CreateByBytes.
        Debug.LogWarning("Configure version: " + _instance.version);
    }
}

/// <summary>
/// Row type holding per-avatar starting values. Each of its five fields has a protobuf tag from 1
/// to 5, a JSON member mark and a Column name, and each starts at 0.
/// </summary>
[ProtoContract, JSonSerializable]
public class AvatarConfigure
{
    /// <summary>
    /// The Column strings differ in case from the field names, as in id versus ID and headPicId
    /// versus headPicID. Keep the Column argument unchanged when renaming a field.
    /// </summary>
    [ProtoMember(1), JSonMember, Column("id")] public int ID = 0;
    /// <summary>
    /// The tags 1 to 5 on these fields fix their place in the packed data independently of the
    /// Column strings, so the two can be changed separately.
    /// </summary>
    [ProtoMember(2), JSonMember, Column("headPicId")] public int headPicID = 0;
    /// <summary>
    /// startAP, startSP and startCP follow the same pattern, with each Column string matching its
    /// field name exactly.
    /// </summary>
    [ProtoMember(3), JSonMember, Column("startAP")] public int startAP = 0;
    [ProtoMember(4), JSonMember, Column("startSP")] public int startSP = 0;
    [ProtoMember(5), JSonMember, Column("startCP")] public int startCP = 0;
}
