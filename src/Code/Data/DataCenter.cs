/*
 * A singleton data hub for player state, alchemy pots and static configuration. The PlayerInfo
 * property picks the active player, in order: a tutorial player, then the local player from
 * PlayerInfoManager, then a default player it builds once. Configuration arrays are loaded lazily
 * from StaticConfigure.ins and held in fields until Clear drops them. Alchemy code treats a
 * 12-slot formation as three pots of four slots each, with 0 marking an empty slot.
 * GetSinglePotMembers slices that formation, and the duration, success and combo methods work out
 * their results from each slice's maids and their skills. The start, stop and product methods
 * change pot state in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 数据中心
/// </summary>
public class DataCenter : SingletonProvider<DataCenter> {
	/// <summary>
	/// Static fixture builders. Each call creates new objects and does not touch any DataCenter
	/// field.
	/// </summary>
	public class TestData {
		public static PlayerInfo GetPlayerInfo() {
			PlayerInfo playerInfo = new PlayerInfo();
			ProfileInfo profile = new ProfileInfo();
			// Ids 227 and 676 match maids[0] and maids[1] below, so every formation id refers to a
			// maid in the list.
			profile.formation = new long[]{ 227, 676 };
			profile.Aexp = 6;
			profile.CP = 30;
			playerInfo.profile = profile;
			// The array is sized for exactly the twelve maids assigned below, in slots 0 to 11.
			// Adding a maid means resizing it.
			MaidInfo[] maids = new MaidInfo[12];
			MaidInfo maid = new MaidInfo();
			maid.id = 227;
			maid.configid = 227;
			maid.lv = 10;
			maid.exp = 320;
			maids [0] = maid;
			maid = new MaidInfo();
			maid.id = 676;
			maid.configid = 676;
			maid.lv = 16;
			maid.exp = 500;
			maids [1] = maid;
			maid = new MaidInfo();
			maid.id = 433;
			maid.configid = 433;
			maid.lv = 20;
			maid.exp = 600;
			maids [2] = maid;
			maid = new MaidInfo();
			maid.id = 434;
			maid.configid = 434;
			maid.lv = 21;
			maid.exp = 650;
			maids [3] = maid;
			maid = new MaidInfo();
			maid.id = 435;
			maid.configid = 435;
			maid.lv = 25;
			maid.exp = 760;
			maids [4] = maid;
			maid = new MaidInfo();
			maid.id = 471;
			maid.configid = 471;
			maid.lv = 26;
			maid.exp = 800;
			maids [5] = maid;
			maid = new MaidInfo();
			maid.id = 472;
			maid.configid = 472;
			maid.lv = 27;
			maid.exp = 850;
			maids [6] = maid;
			maid = new MaidInfo();
			maid.id = 473;
			maid.configid = 473;
			maid.lv = 28;
			maid.exp = 860;
			maids [7] = maid;
			maid = new MaidInfo();
			maid.id = 507;
			maid.configid = 507;
			maid.lv = 29;
			maid.exp = 880;
			maids [8] = maid;
			maid = new MaidInfo();
			maid.id = 508;
			maid.configid = 508;
			maid.lv = 30;
			maid.exp = 900;
			maids [9] = maid;
			maid = new MaidInfo();
			maid.id = 509;
			maid.configid = 509;
			maid.lv = 31;
			maid.exp = 930;
			maids [10] = maid;
			maid = new MaidInfo();
			maid.id = 541;
			maid.configid = 541;
			maid.lv = 32;
			maid.exp = 960;
			maids [11] = maid;
			playerInfo.maids = maids;
			return playerInfo;
		}

		/// <summary>
		/// Builds three pots with ids 0, 1 and 2. Their member ids are taken from the maid ids in
		/// GetPlayerInfo, with four, two and three members, which fits the four-slot limit per pot.
		/// </summary>
		public static AlchemyPotInfo[] GetAlchemyPotsInfo() {
			AlchemyPotInfo[] pots = new AlchemyPotInfo[0];
			List<AlchemyPotInfo> potList = new List<AlchemyPotInfo>();
			long[] memberIds;
			AlchemyPotInfo pot;
			memberIds = new long[]{ 227L, 676L, 433L, 434L };
			pot = new AlchemyPotInfo();
			pot.id = 0;
			pot.memberIds = memberIds;
			pot.PotState = AlchemyPotState.Idle;
			pot.currentFormulation = 1L;
			pot.duration = 60;
			potList.Add (pot);
			memberIds = new long[]{ 435L, 471L };
			pot = new AlchemyPotInfo();
			pot.id = 1;
			pot.memberIds = memberIds;
			pot.PotState = AlchemyPotState.Metallurge;
			pot.currentFormulation = 3L;
			pot.duration = 120;
			potList.Add (pot);
			memberIds = new long[]{ 472L, 473L, 507L };
			pot = new AlchemyPotInfo();
			pot.id = 2;
			pot.memberIds = memberIds;
			pot.PotState = AlchemyPotState.Metallurge;
			pot.currentFormulation = 5L;
			pot.duration = 180;
			potList.Add (pot);
			pots = potList.ToArray ();
			// Idle pots get their formulation reset to 0 in this final pass. Pot 0 is built with
			// formulation 1 but is returned with 0.
			for (int i = 0; i < pots.Length; i++) {
				AlchemyPotInfo potInfo = pots [i];
				if (potInfo.PotState == AlchemyPotState.Idle) {
					potInfo.currentFormulation = 0;
				}
			}
			return pots;
		}

		/// <summary>
		/// Builds six formulas with ids 0 to 5. Required level is 5+i (5 to 10), time is 60+60i (60
		/// to 360), and chance is 80+i (80 to 85). The clamp to 100 therefore never fires for these
		/// values.
		/// </summary>
		public static FormulaConfigure[] GetFormulas() {
			FormulaConfigure[] formulas = new FormulaConfigure[6];
			for (int i = 0; i < formulas.Length; i++) {
				FormulaConfigure formula = new FormulaConfigure();
				formula.FormulaId = i;
				formula.FormulaName = "formula" + i;
				formula.RequireAlchemyLevel = 5 + i;
				formula.RequireTime = 60 + 60 * i;
				formula.Chance = 80 + i;
				if (formula.Chance > 100) {
					formula.Chance = 100;
				}
				// Formula 0 is MAID, formulas 1 and 2 are BATTLE, and formulas 3 to 5 are SPECIAL.
				if (i < 1) {
					formula.FormulaType = FORMULA_TYPE.MAID;
				} else if (i < 3) {
					formula.FormulaType = FORMULA_TYPE.BATTLE;
				} else {
					formula.FormulaType = FORMULA_TYPE.SPECIAL;
				}
				// The sprite index cycles 1, 2, 3. For example, i=2 gives 3%3=0, which is mapped
				// to 3, and i=3 gives 4%3=1.
				int spriteIndex = i + 1;
				spriteIndex %= 3;
				if (spriteIndex == 0) {
					spriteIndex = 3;
				}
				formula.SpriteName = "formula" + spriteIndex;
				formula.AtlasName = "FormulaAtlas";
				// Formula 0 assigns only four materials. Materials 5 and 6 are not set, and
				// GetFormulaProductMax skips any material whose id reads as 0.
				if (i == 0) {
					formula.Material1ID = 1;
					formula.Material1Count = 6;
					formula.Material2ID = 2;
					formula.Material2Count = 10;
					formula.Material3ID = 3;
					formula.Material3Count = 3;
					formula.Material4ID = 4;
					formula.Material4Count = 5;
				} else {
					formula.Material1ID = 1;
					formula.Material1Count = 6;
					formula.Material2ID = 2;
					formula.Material2Count = 10;
					formula.Material3ID = 3;
					formula.Material3Count = 3;
					formula.Material4ID = 4;
					formula.Material4Count = 5;
					formula.Material5ID = 5;
					formula.Material5Count = 1;
					formula.Material6ID = 6;
					formula.Material6Count = 1;
				}
				formulas [i] = formula;
			}
			return formulas;
		}
	}

	/// <summary>
	/// When this is non-null it overrides the local and default players for every PlayerInfo read
	/// in this class.
	/// </summary>
	public PlayerInfo mTutorialPlayer;

	/// <summary>
	/// A default player, built lazily only when there is no tutorial player and no local player.
	/// </summary>
	PlayerInfo mTestPlayer;
	/// <summary>
	/// Cached configuration arrays, each filled on first read of its property. Clear resets all of
	/// them except mAlchemyLevelNeedExp and missionFormulaNeedIdConf.
	/// </summary>
	FormulaConfigure[] mFormulasInfo;
	ItemConfigure[] mItemsConfigureInfo;
	AlchemySkillConfigure[] mAlchemySkillsConfigure;
	AlchemySkillConfigure[] mAlchemyRoleSkillsConfigure;
	AlchemySkillConfigure[] mAlchemyComboSkillsConfigure;
	AlchemyComboSkillMemberConfigure[] mAlchemyComboSkillsMemberConfigure;
	/// <summary>
	/// Maps alchemy Level to NextExp, built from StaticConfigure.ins.alchemyExp.
	/// </summary>
	Dictionary<int,int> mAlchemyLevelNeedExpDict;
	AlchemyLevelNeedExp[] mAlchemyLevelNeedExp;
	HunterConfigure[] mHuntersConf;
	MaidsHuntedCollectionConfigure[] mMaidsHuntedCollectionConf;
	MaidConfigure[] mMaidsConf;
	MissionFormulaNeedId[] missionFormulaNeedIdConf;

	/// <summary>
	/// Every method here reads the player through this property. Setting mTutorialPlayer, or the
	/// local player appearing, switches all results to that player without touching mTestPlayer.
	/// </summary>
	public PlayerInfo PlayerInfo {
		get {
			if (mTutorialPlayer != null) {
				return mTutorialPlayer;
			} 
			if (Singleton<PlayerInfoManager>.ins.LocalPlayer != null) {
				return Singleton<PlayerInfoManager>.ins.LocalPlayer;
			}
			if (mTestPlayer == null) {
				mTestPlayer = GetDefaultPlayerInfo();
			}
			return mTestPlayer;
		}
	}

	/// <summary>
	/// Builds a local player with two maids, three idle pots and nine item stacks. Formation and
	/// alchemyformation are zero-filled 12-slot arrays, which matches the 12-slot layout that
	/// ResetAlchemyPotMembers and GetSinglePotMembers expect. The maids' configids 1001 and 2011
	/// are the same ones GetMaidInfoFromId uses for maids it synthesizes during the tutorial.
	/// </summary>
	public PlayerInfo GetDefaultPlayerInfo()
	{
		// Logged every time a default player is built. Through PlayerInfo this happens once,
		// because the result is cached in mTestPlayer.
		Debug.LogWarning("GetDefaultPlayerInfo");
		PlayerInfo playerInfo = new PlayerInfo {
			uid = 112233,
			id = 112233,
			profile = new ProfileInfo {
				career = 1,
				name = "LocalTest",
				lv = 1,
				AP = 50,
				BP = 30,
				CP = 30,
				FP = 99999,
				money = 999999,
				gold = 999999,
				formation = new long[12],
				alchemyformation = new long[12],
				itemformation = new int[4],

				captain = 477,
			},
			maids = new MaidInfo[]{ new MaidInfo {
					id = 477,
					configid = 1001,
					lv = 1
				}, new MaidInfo {
					id = 478,
					configid = 2011,
					lv = 1
				} },
			pots = new AlchemyPotInfo[]{ new AlchemyPotInfo {
					// The first pot's id is not assigned here, so it keeps the field's default,
					// unlike pots 1 and 2.
					PotState = AlchemyPotState.Idle,
				},
				new AlchemyPotInfo {
					id = 1,
					PotState = AlchemyPotState.Idle,
				},
				new AlchemyPotInfo {
					id = 2,
					PotState = AlchemyPotState.Idle,
				},
			},
			items = new ItemInfo[]{
				new ItemInfo { configid = 1, amount = 100 },
				new ItemInfo { configid = 2, amount = 100 },
				new ItemInfo { configid = 3, amount = 100 },
				new ItemInfo { configid = 4, amount = 100 },
				new ItemInfo { configid = 5, amount = 100 },
				new ItemInfo { configid = 6, amount = 100 },
				new ItemInfo { configid = 52, amount = 1 },
				new ItemInfo { configid = 72, amount = 1 },
				new ItemInfo { configid = 73, amount = 2 },
			}
		};
		return playerInfo;
	}

	/// <summary>
	/// Returns the Id of the profile's VIP configure as the level, or 0 when the profile has none.
	/// </summary>
	public int GetPlayerVIPLevel()
	{
		VIPConfigure vipConfigure = PlayerInfo.profile.GetVIPConfigure();
		if (vipConfigure == null) {
			return 0;
		}
		return vipConfigure.Id;
	}

	public bool GetMonthly()
	{
		return PlayerInfo.profile.IsMonthlyPlayer;
	}

	/// <summary>
	/// Indexes pots 0, 1 and 2 directly, so the player must have at least three pots. Only when all
	/// three memberIds are null does it rebuild members from profile.alchemyformation. If any pot
	/// already has members, nothing is rebuilt.
	/// </summary>
	public AlchemyPotInfo[] AlchemyPotsInfo {
		get {
			if (PlayerInfo.pots[0].memberIds == null && PlayerInfo.pots[1].memberIds == null && PlayerInfo.pots[2].memberIds == null) {
				ClearUpAlchemyMembers();
			}
			return PlayerInfo.pots;
		}
	}

	public FormulaConfigure[] FormulasInfo {
		get {
			if (mFormulasInfo == null) {
				mFormulasInfo = StaticConfigure.ins.formulas;
			}
			return mFormulasInfo;
		}

		// A value set here stays in place of the StaticConfigure array until Clear nulls it.
		set {
			mFormulasInfo = value;
		}
	}

	public ItemInfo[] ItemsInfo {
		get {
			return PlayerInfo.items;
		}
	}

	public ItemConfigure[] ItemsConfigureInfo {
		get {
			if (mItemsConfigureInfo == null) {
				mItemsConfigureInfo = StaticConfigure.ins.items;
			}
			return mItemsConfigureInfo;
		}
	}

	public AlchemySkillConfigure[] AlchemySkillsConfigure {
		get {
			if (mAlchemySkillsConfigure == null) {
				mAlchemySkillsConfigure = StaticConfigure.ins.alchemySkills;
			}
			return mAlchemySkillsConfigure;
		}
	}

	/// <summary>
	/// Filters AlchemySkillsConfigure to TYPE_ROLE skills once and caches the result.
	/// </summary>
	public AlchemySkillConfigure[] AlchemyRoleSkillsConfigure {
		get {
			if (mAlchemyRoleSkillsConfigure == null) {
				List<AlchemySkillConfigure> configureList = new List<AlchemySkillConfigure>();
				for (int i = 0; i < AlchemySkillsConfigure.Length; i++) {
					AlchemySkillConfigure so = AlchemySkillsConfigure[i];
					if (so.Type == ALCHEMY_SKILL_TYPE.TYPE_ROLE) {
						configureList.Add(so);
					}
				}
				mAlchemyRoleSkillsConfigure = configureList.ToArray();
			}
			return mAlchemyRoleSkillsConfigure;
		}
	}

	public AlchemySkillConfigure[] AlchemyComboSkillsConfigure {
		get {
			if (mAlchemyComboSkillsConfigure == null) {
				// LINQ Except is a set difference. It keeps skills that are not role skills, in
				// their original order, and also drops any repeated entries.
				mAlchemyComboSkillsConfigure = AlchemySkillsConfigure.Except(AlchemyRoleSkillsConfigure).ToArray();
			}
			return mAlchemyComboSkillsConfigure;
		}
	}

	public AlchemyComboSkillMemberConfigure[] AlchemyComboSkillsMemberConfigure {
		get {
			if (mAlchemyComboSkillsMemberConfigure == null) {
				mAlchemyComboSkillsMemberConfigure = StaticConfigure.ins.alchemyComboSkillsMember;
			}
			return mAlchemyComboSkillsMemberConfigure;
		}
	}

	/// <summary>
	/// Dictionary.Add throws ArgumentException if two alchemyExp rows share a Level.
	/// </summary>
	public Dictionary<int,int> AlchemyLevelNeedExpDict {
		get {
			if (mAlchemyLevelNeedExpDict == null) {
				mAlchemyLevelNeedExpDict = new Dictionary<int, int>();
				AlchemyLevelNeedExp[] dataArray = StaticConfigure.ins.alchemyExp;
				foreach (AlchemyLevelNeedExp data in dataArray) {
					mAlchemyLevelNeedExpDict.Add(data.Level, data.NextExp);
				}
			}

			return mAlchemyLevelNeedExpDict;
		}
	}

	public AlchemyLevelNeedExp[] AlchemyLevelNeedExp {
		get {
			if (mAlchemyLevelNeedExp ==  null) {
				mAlchemyLevelNeedExp = StaticConfigure.ins.alchemyExp;
			}
			return mAlchemyLevelNeedExp;
		}
	}

	public HunterConfigure[] HuntersConf {
		get {
			if (mHuntersConf == null) {
				mHuntersConf = StaticConfigure.ins.hunters;
			}
			return mHuntersConf;
		}
	}

	public MaidsHuntedCollectionConfigure[] MaidsHuntedCollectionConf {
		get {
			if (mMaidsHuntedCollectionConf == null) {
				mMaidsHuntedCollectionConf = StaticConfigure.ins.maidsHuntedCollection;
			}
			return mMaidsHuntedCollectionConf;
		}
	}

	public MaidConfigure[] MaidsConf {
		get {
			if (mMaidsConf == null) {
				mMaidsConf = StaticConfigure.ins.maids;
			}
			return mMaidsConf;
		}
	}

	public MissionFormulaNeedId[] MissionFormulaNeedIdConf {
		get {
			if (missionFormulaNeedIdConf == null) {
				missionFormulaNeedIdConf = StaticConfigure.ins.missionFormulaNeedId;
			}
			return missionFormulaNeedIdConf;
		}
	}

	/// <summary>
	/// Only configuration caches are dropped, and the next property read reloads them from
	/// StaticConfigure. Player data and mTestPlayer are left as they are.
	/// </summary>
	public void Clear() {
		mFormulasInfo = null;
		mItemsConfigureInfo = null;
		mAlchemySkillsConfigure = null;
		mAlchemyRoleSkillsConfigure = null;
		mAlchemyComboSkillsConfigure = null;
		mAlchemyComboSkillsMemberConfigure = null;
		mAlchemyLevelNeedExpDict = null;
		mHuntersConf = null;
		mMaidsHuntedCollectionConf = null;
		mMaidsConf = null;
	}

	/// <summary>
	/// Matches by pot id, not by array index. Reading AlchemyPotsInfo may first rebuild pot
	/// members.
	/// </summary>
	public AlchemyPotInfo GetAlchemyPotInfoFromId(int alchemy_pot_id) {
		AlchemyPotInfo info =  AlchemyPotsInfo.Find(x => { return x.id == alchemy_pot_id; });
		return info;
	}

	public AlchemyPotInfo GetAlchemyPotInfoFromId(int alchemy_pot_id, AlchemyPotInfo[] alchemy_pots_info) {
		AlchemyPotInfo info =  alchemy_pots_info.Find(x => { return x.id == alchemy_pot_id; });
		return info;
	}

	/// <summary>
	/// Looks up each id in order, defaulting to the player's maids. A missing id shows a message
	/// box, logs an error and is skipped, so the result can be shorter than maids_id. A repeated id
	/// yields the same maid twice.
	/// </summary>
	public MaidInfo[] GetMaidInfoFromId(long[] maids_id, MaidInfo[] maids_info = null) {
		if (maids_info == null) {
			maids_info = PlayerInfo.maids;
		}
		MaidInfo[] IDsMaidInfo = new MaidInfo[0];
		List<MaidInfo> MaidList = new List<MaidInfo>();
		for (int i = 0; i < maids_id.Length; i++) {
			long maidId = maids_id[i];
			MaidInfo fuck = maids_info.Find(x => { return x.id == maidId; });
			if (fuck == null) {
				string screen = "maid not find, " + maidId;
				Singleton<MenuMessageBox>.ins.Show(screen, "", UIWidget.Pivot.Center, null, 0);
				Debug.LogError(screen);
				continue;
			}
			MaidList.Add(fuck);
		}
		IDsMaidInfo = MaidList.ToArray();
		return IDsMaidInfo;
	}

	/// <summary>
	/// During the tutorial, an id with no match gets a new level-1 maid: id 11 gets configid 1001
	/// and any other id gets 2011. That maid is not added to maids_info, so each call returns a
	/// fresh object.
	/// </summary>
	public MaidInfo GetMaidInfoFromId(long maid_id, MaidInfo[] maids_info) {
		MaidInfo maid = maids_info.Find(x => { return x.id == maid_id; });
		if (maid == null && Singleton<TutorialManager>.ins.IsInTutorial) {
			if (maid_id == (long)11) {
				return new MaidInfo{
					id = maid_id,
					configid = 1001,
					lv = 1
				};
			} else {
				return new MaidInfo{
					id = maid_id,
					configid = 2011,
					lv = 1
				};
			}
		}
		return maid;
	}

	public MaidConfigure GetMaidConfFromId(int maid_id) {
		return MaidsConf.Find(x => { return x.id == maid_id; });
	}

	/// <summary>
	/// Compares the long id against each formula's FormulaId.
	/// </summary>
	public FormulaConfigure GetFormulaFromId(long formula_id) {
		FormulaConfigure fc = FormulasInfo.Find(x => { return x.FormulaId == formula_id; });
		return fc;
	}

	/// <summary>
	/// Unlike the maid version, this adds the lookup result even when nothing matched. The output
	/// therefore has one slot per input id, in the same order.
	/// </summary>
	public ItemInfo[] GetItemInfoFromId(long[] items_id) {
		ItemInfo[] FormulasInfo = null;
		List<ItemInfo> ItemList = new List<ItemInfo>();
		for (int i = 0; i < items_id.Length; i++) {
			long itemId = items_id[i];
			ItemInfo formula = ItemsInfo.Find(x => { return x.configid == itemId; });
			ItemList.Add(formula);
		}
		FormulasInfo = ItemList.ToArray();
		return FormulasInfo;
	}

	/// <summary>
	/// With no items array given, it searches the player's items and matches on configid.
	/// </summary>
	public ItemInfo GetItemInfoFromId(long item_id, ItemInfo[] items = null) {
		if (items == null) {
			items = ItemsInfo;
		}
		ItemInfo fi = items.Find(x => { return x.configid == item_id; });
		return fi;
	}

	public ItemConfigure GetItemConfigureInfoFromId(long item_id) {
		ItemConfigure fs = ItemsConfigureInfo.Find(x => { return x.ItemId == item_id; });
		return fs;
	}

	/// <summary>
	/// Returns the number of crafts the player's stock allows: the minimum over materials of owned
	/// amount divided by required count, using integer division. With six materials needing 6, 10,
	/// 3, 5, 1 and 1, and 100 of each owned, the quotients are 16, 10, 33, 20, 100 and 100, so the
	/// result is 10. It returns -1 when all six material ids are 0.
	/// </summary>
	public int GetFormulaProductMax(long formula_id) {
		int maxProductCount = -1;
		FormulaConfigure fc = GetFormulaFromId(formula_id);
		Hashtable itemsCount = new Hashtable();
		foreach (ItemInfo i in ItemsInfo) {
			// Hashtable.Add throws if two items share a configid.
			itemsCount.Add(i.configid, i.amount);
		}
		for ( int j = 1; j < 7; j++) {
			string fcmStr = "Material" + j + "ID";
			string fccStr = "Material" + j + "Count";
			// Reads the fields Material1ID to Material6ID and the matching Count fields by name
			// through reflection. FormulaConfigure must keep these as public fields with exactly
			// these names.
			int fc_mat_id = int.Parse(fc.GetType().GetField(fcmStr).GetValue(fc).ToString());
			if (fc_mat_id == 0) {
				continue;
			}
			int fc_cout = int.Parse(fc.GetType().GetField(fccStr).GetValue(fc).ToString());
			int module_item_count;
			if (itemsCount.Contains(fc_mat_id)) {
				module_item_count = (int)itemsCount[fc_mat_id];
			} else {
				module_item_count = 0;
			}
			int maxCount;
			// A required count of 0 gives 0 for that material, which pulls the overall maximum
			// down to 0 rather than dividing by zero.
			if (fc_cout == 0) {
				maxCount = 0;
			} else {
				maxCount = module_item_count / fc_cout;
			}
			if (maxProductCount == -1) {
				maxProductCount = maxCount;
			} else {
				if (maxProductCount > maxCount) {
					maxProductCount = maxCount;
				}
			}
		}
		return maxProductCount;
	}

	/// <returns>The valid maids.</returns>
	public MaidInfo[] GetValidMaidsUsedAutoFormation(int index = 0) {
		Debug.Log("GetValidMaids");
		MaidInfo[] unUsedMaid = null;
		switch (index) {
		case 0:

			List<MaidInfo> validMaids1 = new List<MaidInfo>(PlayerInfo.maidList);
			for (int i = 0, iMax = CarriageInfo.MaxCarriageCount; i < iMax; i++) {
				MaidInfo.RemoveMaids(validMaids1, CarriageInfo.GetCarriageInfo(PlayerInfo, i).members);
			}
			MaidInfo.RemoveMaids(validMaids1, PlayerInfo.profile.tower_formation);
			MaidInfo[] allMaids = validMaids1.ToArray();
			string allMaidsInfo = "all maids :";
			for (int i = 0; i < allMaids.Length; i++) {
				allMaidsInfo += allMaids[i].id + (i == allMaids.Length - 1 ? string.Empty : ", ");
			}
			Debug.Log(allMaidsInfo);
			long[] battleFormation1 = PlayerInfo.profile.formation;
			// The ref call replaces only the local array reference, so profile.formation keeps its
			// zero slots.
			GetRidZeroMembers(ref battleFormation1);

			MaidInfo[] battleMaids = GetMaidInfoFromId(battleFormation1, PlayerInfo.maids);
			allMaidsInfo = "battle maids :";
			for (int i = 0; i < battleMaids.Length; i++) {
				allMaidsInfo += battleMaids[i].id + (i == battleMaids.Length - 1 ? string.Empty : ", ");
			}
			Debug.Log(allMaidsInfo);
			List<long> metallurgeMaidIdList = new List<long>();
			for (int i = 0; i < AlchemyPotsInfo.Length; i++) {
				AlchemyPotInfo pot = AlchemyPotsInfo[i];
				if (pot.PotState == AlchemyPotState.Metallurge) {
					// Members come from the UI's current formation slice for pot i, not from
					// pot.memberIds.
					metallurgeMaidIdList.AddRange(GetSinglePotMembers(MainPanelController.Instance().CurrentFormation, i, true));
				}
			}
			MaidInfo[] metallurgeMaids = GetMaidInfoFromId(metallurgeMaidIdList.ToArray(), PlayerInfo.maids);
			allMaidsInfo = "alchemy maids :";
			for (int i = 0; i < metallurgeMaids.Length; i++) {
				allMaidsInfo += metallurgeMaids[i].id + (i == metallurgeMaids.Length - 1 ? string.Empty : ", ");
			}
			Debug.Log(allMaidsInfo);
			// Except uses set semantics, so duplicate entries in allMaids are also collapsed here.
			unUsedMaid = allMaids.Except(battleMaids).ToArray();
			unUsedMaid = unUsedMaid.Except(metallurgeMaids).ToArray();
			allMaidsInfo = "after eliminate battle and metallurge, maids :";
			for (int i = 0; i < unUsedMaid.Length; i++) {
				allMaidsInfo += unUsedMaid[i].id + (i == unUsedMaid.Length - 1 ? string.Empty : ", ");
			}
			Debug.Log(allMaidsInfo);
			List<int> repeatIdList = new List<int>();
			List<MaidInfo> eliminate = new List<MaidInfo>();
			// Keeps the first maid of each configid in array order. For configids A, A, B, the
			// second A goes into eliminate and is removed below.
			for (int i = 0; i < unUsedMaid.Length; i++) {
				if (repeatIdList.Contains(unUsedMaid[i].configid)) {
					eliminate.Add(unUsedMaid[i]);
				} else {
					repeatIdList.Add(unUsedMaid[i].configid);
				}
			}
			allMaidsInfo = "repeat configure id maids :";
			for (int i = 0; i < eliminate.Count; i++) {
				allMaidsInfo += eliminate[i].id + (i == eliminate.Count - 1 ? string.Empty : ", ");
			}
			Debug.Log(allMaidsInfo);
			unUsedMaid = unUsedMaid.Except(eliminate.ToArray()).ToArray();
			allMaidsInfo = "gain maids :";
			for (int i = 0; i < unUsedMaid.Length; i++) {
				allMaidsInfo += unUsedMaid[i].id + (i == unUsedMaid.Length - 1 ? string.Empty : ", ");
			}
			Debug.Log(allMaidsInfo);
			break;
		case 1:
			
			break;
		default:
			break;
		}
		return unUsedMaid;
	}

	/// <summary>
	/// The formation must hold at least 12 entries: slots 0 to 3 are pot 0, 4 to 7 are pot 1, and 8
	/// to 11 are pot 2. All three slices are built whatever the index. An index outside 0 to 2
	/// returns null. For example, a pot 0 slice of [5,0,7,0] is returned as is when isEliminateZero
	/// is false, or as [5,7] when it is true.
	/// </summary>
	public long[] GetSinglePotMembers(long[] formation, int index, bool isEliminateZero = true) {
		long[] members = null;
		int arrayLength = 4;
		long[] pot1Members = new long[arrayLength];
		long[] pot2Members = new long[arrayLength];
		long[] pot3Members = new long[arrayLength];
		for (int i = 0; i < pot1Members.Length; i++) {
			pot1Members[i] = formation[i];
		}
		for (int i = 0; i < pot2Members.Length; i++) {
			pot2Members[i] = formation[i + pot1Members.Length];
		}
		for (int i = 0; i < pot3Members.Length; i++) {
			pot3Members[i] = formation[i + pot1Members.Length + pot2Members.Length];
		}
		if (!isEliminateZero) {
			switch (index) {
			case 0:
				members = pot1Members;
				break;
			case 1:
				members = pot2Members;
				break;
			case 2:
				members = pot3Members;
				break;
			default:
				break;
			}
			return members;
		}
		GetRidZeroMembers(ref pot1Members);
		GetRidZeroMembers(ref pot2Members);
		GetRidZeroMembers(ref pot3Members);
		switch (index) {
		case 0:
			members = pot1Members;
			break;
		case 1:
			members = pot2Members;
			break;
		case 2:
			members = pot3Members;
			break;
		default:
			break;
		}
		return members;
	}

	/// <summary>
	/// Needs exactly 12 entries. It copies them into profile.alchemyformation, which must be at
	/// least that long. It then assigns each pot its non-zero members from the matching four-slot
	/// slice.
	/// </summary>
	public void ResetAlchemyPotMembers(long[] formation) {
		if (formation == null || formation.Length != 12) {
			Debug.LogError("formation length is not 12");
			return;
		}
		for (int i = 0; i < formation.Length; i++) {
			string str = string.Format("{0}", formation[i]);
			// On the first pass this logs a header instead of the slot 0 value, and it logs slots
			// 1 to 11 as numbers.
			Debug.Log(i == 0 ? "current formation" : str);
			PlayerInfo.profile.alchemyformation[i] = formation[i];
		}

		long[] pot1Members = GetSinglePotMembers(formation, 0, true);
		AlchemyPotsInfo[0].memberIds = pot1Members;
		long[] pot2Members = GetSinglePotMembers(formation, 1, true);
		AlchemyPotsInfo[1].memberIds = pot2Members;
		long[] pot3Members = GetSinglePotMembers(formation, 2, true);
		AlchemyPotsInfo[2].memberIds = pot3Members;
	}

	public AlchemySkillConfigure GetAlchemySkillConfigureFromId(int alchemy_skill_id) {
		AlchemySkillConfigure asc = AlchemySkillsConfigure.Find(x => { return x.id == alchemy_skill_id; });
		return asc;
	}

	/// <summary>
	/// Sums CardAlchemyValue over the given ids, so a repeated id counts twice.
	/// </summary>
	int GetAlchemyValue(long[] maids) {
		int alchemyValue = 0;
		for (int i = 0; i < maids.Length; i++) {
			long maidId = maids[i];
			MaidInfo mi = GetMaidInfoFromId(maidId, PlayerInfo.maids);
			alchemyValue += mi.CardAlchemyValue;
		}
		return alchemyValue;
	}

	/// <summary>
	/// In local mode or during the tutorial it returns a fixed 1800, the same amount StartAlchemy
	/// adds to the end time in those modes. Otherwise the members come from the current UI
	/// formation slice for this index. Their alchemy values plus the combo bonuses become a
	/// time-reduction percent, which is then raised by each combo's acceleratePercentPlus. Each
	/// maid's two skill slots (0 means none) add accelerateAmountPlus to a speed value.
	/// </summary>
	public int GetAlchemyPotDuration(int index) {
		
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local || Singleton<TutorialManager>.ins.IsInTutorial) {
			return 1800;
		}
		int result;

		AlchemyPotInfo api = AlchemyPotsInfo[index];
		FormulaConfigure fc = GetFormulaFromId(api.currentFormulation);

		long[] newFormula = GetSinglePotMembers(MainPanelController.Instance().CurrentFormation, index, true);
		AlchemySkillConfigure[] triggeredCombos = TriggerCombos(newFormula);
		int comboAlchemyValues = 0;
		for (int i = 0; i < triggeredCombos.Length; i++) {
			comboAlchemyValues += triggeredCombos[i].AlchemyValuePlus;
		}
		int alchemyValue = GetAlchemyValue(newFormula);
		int skillPastceNeedTimePercent = MetallurgeFormula.MaidAlchemyValueToRuduceTimePercent(alchemyValue + comboAlchemyValues);
		int sectionSpeed = 0;
		int comboSkillsTime = 0;
		comboSkillsTime += skillPastceNeedTimePercent;
		for (int i = 0; i < triggeredCombos.Length; i++) {
			AlchemySkillConfigure cs = triggeredCombos[i];
			comboSkillsTime += cs.acceleratePercentPlus;
		}

		for (int i = 0; i < newFormula.Length; i++) {
			long maidId = newFormula[i];
			MaidInfo mi = GetMaidInfoFromId(maidId, PlayerInfo.maids);
			int skillId = mi.CachedConf.alchemySkill1ID;
			AlchemySkillConfigure asc;
			if (skillId != 0) {
				asc = GetAlchemySkillConfigureFromId(skillId);
				sectionSpeed += asc.accelerateAmountPlus;
			}
			skillId = mi.CachedConf.alchemySkill2ID;
			if (skillId != 0) {
				asc = GetAlchemySkillConfigureFromId(skillId);
				sectionSpeed += asc.accelerateAmountPlus;
			}
		}
		// Both values are clamped before the formula: speed to 0 through 1200 and percent to 0
		// through 10000.
		sectionSpeed = Mathf.Clamp(sectionSpeed, 0, 1200);
		comboSkillsTime = Mathf.Clamp(comboSkillsTime, 0, 10000);
		result = MetallurgeFormula.GetAlchemyDuration(fc.RequireTime, sectionSpeed, comboSkillsTime);

		VIPConfigure[] allVips = StaticConfigure.ins.vipConfigures;
		int vipLevel = GetPlayerVIPLevel();
		VIPConfigure v = allVips.Find(x => {
			return x.Id == vipLevel;
		});
		if (v != null) {
			// The VIP reduction is in parts per 10000, using integer arithmetic. For example, a
			// result of 3600 with AlchemyTime 2500 becomes 3600*7500/10000 = 2700.
			result = result * (10000 - v.AlchemyTime) / 10000;
		}

		return result;
	}

	/// <summary>
	/// In local mode it returns the formula's raw Chance; unlike the duration method, the tutorial
	/// is not checked here. Otherwise it adds successRatePlus from the triggered combos and from
	/// both skill slots of every member, then passes the total to GetSuccessRate.
	/// </summary>
	public int GetAlchemyPotSuccess(int index) {
	    AlchemyPotInfo api = AlchemyPotsInfo[index];
		FormulaConfigure fc = GetFormulaFromId(api.currentFormulation);
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local) {
			return fc.Chance;
		}
		int result;

		int combinationSkillMetallurgeSuccessPercent = 0;
		long[] newFormula = GetSinglePotMembers(MainPanelController.Instance().CurrentFormation, index, true);
		foreach (AlchemySkillConfigure combo in TriggerCombos(newFormula)) {
			combinationSkillMetallurgeSuccessPercent += combo.successRatePlus;
		}

		for (int i = 0; i < newFormula.Length; i++) {
			long maidId = newFormula[i];
			MaidInfo mi = GetMaidInfoFromId(maidId, PlayerInfo.maids);
			int skillId = mi.CachedConf.alchemySkill1ID;
			if (skillId != 0) {
				AlchemySkillConfigure asc = GetAlchemySkillConfigureFromId(skillId);
				combinationSkillMetallurgeSuccessPercent += asc.successRatePlus;
			}
			skillId = mi.CachedConf.alchemySkill2ID;
			if (skillId != 0) {
				AlchemySkillConfigure asc = GetAlchemySkillConfigureFromId(skillId);
				combinationSkillMetallurgeSuccessPercent += asc.successRatePlus;
			}
		}
		result = MetallurgeFormula.GetSuccessRate(fc.Chance,combinationSkillMetallurgeSuccessPercent);
		bool isMonthly = GetMonthly();
		if (isMonthly) {
			MonthlyConfigure[] allMonthly = StaticConfigure.ins.monthlyConfigures;
			// The monthly bonus always uses the MonthlyConfigure with Id 1.
			MonthlyConfigure v = allMonthly.Find(x => {
				return x.Id == 1;
			});
			if (v != null) {
				// The bonus is in parts per 10000. For example, 80 with AlchemySuccess 1000 gives
				// 80*11000/10000 = 88, before the clamp to 0 through 100.
				result = result * (10000 + v.AlchemySuccess) / 10000;
			}
		}
		result = Mathf.Clamp(result, 0, 100);

		return result;
	}

	/// <summary>
	/// Converts member ids to configids, then checks every combo member row. A row triggers when
	/// each non-zero slot among maid1 to maid4 appears among those configids. For configids
	/// [1001,2011], a row with maid1=1001, maid2=2011 and the rest 0 triggers. The skill is then
	/// looked up by the row's id, so rows and skills share ids.
	/// </summary>
	public AlchemySkillConfigure[] TriggerCombos(long[] maids_id) {
		List<AlchemySkillConfigure> combos = new List<AlchemySkillConfigure>();
		int[] maidsConfigId = new int[maids_id.Length];
		for (int i = 0; i < maids_id.Length; i++) {
			if (GetMaidInfoFromId(maids_id[i], PlayerInfo.maids) == null) {
				string screen = "GetMaidInfoFromId(maids_id[i], PlayerInfo.maids) = null";
				Singleton<MenuMessageBox>.ins.Show(screen, "", UIWidget.Pivot.Center, null, 0);
				Debug.LogError(screen);
			}
			int configId = GetMaidInfoFromId(maids_id[i], PlayerInfo.maids).configid;
			maidsConfigId[i] = configId;
		}
		for (int i = 0; i < AlchemyComboSkillsMemberConfigure.Length; i++) {
			bool findComboSkill = true;
			AlchemyComboSkillMemberConfigure csmc = AlchemyComboSkillsMemberConfigure[i];
			if (csmc.maid1 != 0 && !maidsConfigId.Contains(csmc.maid1)) {
				findComboSkill = false;
			}
			if (csmc.maid2 != 0 && !maidsConfigId.Contains(csmc.maid2)) {
				findComboSkill = false;
			}
			if (csmc.maid3 != 0 && !maidsConfigId.Contains(csmc.maid3)) {
				findComboSkill = false;
			}
			if (csmc.maid4 != 0 && !maidsConfigId.Contains(csmc.maid4)) {
				findComboSkill = false;
			}
			if (findComboSkill) {
				AlchemySkillConfigure combo = GetAlchemySkillConfigureFromId(csmc.id);
				combos.Add(combo);
			}
		}
		return combos.ToArray();
	}

	/// <summary>
	/// Returns the first combo in the array whose ComboMaid lists this maid's configid in any of
	/// its fields maid1 to maid4, which are read by name through reflection. It returns null when
	/// none match.
	/// </summary>
	public AlchemySkillConfigure TriggerCombo(long maid_id, AlchemySkillConfigure[] combos) {
		AlchemySkillConfigure triggeredCombo = null;
		int configId = GetMaidInfoFromId(maid_id, PlayerInfo.maids).configid;
		foreach (AlchemySkillConfigure i in combos) {
			bool find = false;
			AlchemyComboSkillMemberConfigure comboMaids = i.ComboMaid;
			for (int k = 1; k < 5; k++) {
				string maidStr = "maid" + k;
				int maidId = int.Parse(comboMaids.GetType().GetField(maidStr).GetValue(comboMaids).ToString());
				if (maidId == configId) {
					find = true;
				}
			}
			if (find) {
				triggeredCombo = i;
				break;
			}
		}
		return triggeredCombo;
	}

	/// <summary>
	/// The result runs parallel to the input: slot i holds the member row whose id equals skill i's
	/// id.
	/// </summary>
	public AlchemyComboSkillMemberConfigure[] GetComboSkillMemberConfigure(AlchemySkillConfigure[] alchemy_combo_skills) {
		AlchemyComboSkillMemberConfigure[] result = new AlchemyComboSkillMemberConfigure[alchemy_combo_skills.Length];
		for (int i = 0; i < alchemy_combo_skills.Length; i++) {
			AlchemySkillConfigure alchemySkill = alchemy_combo_skills[i];
			AlchemyComboSkillMemberConfigure csmc = AlchemyComboSkillsMemberConfigure.Find(x => { return x.id == alchemySkill.id; });
			result[i] = csmc;
		}
		return result;
	}

	public HunterConfigure GetHunterConfFromId(int hunter_id) {
		return HuntersConf.Find(x => { return x.id == hunter_id; });
	}

	public MaidsHuntedCollectionConfigure GetMaidsHuntedCollectionConfFromStarLevel(int star_level) {
		return MaidsHuntedCollectionConf.Find(x => { return x.Star == star_level; });
	}

	public MaidInfo[] GetBattleMaids() {
		long[] battleIds = PlayerInfo.profile.formation;
		// Only the local reference is replaced, so profile.formation is left unchanged.
		GetRidZeroMembers(ref battleIds);
		MaidInfo[] battleMaids = GetMaidInfoFromId(battleIds, PlayerInfo.maids);
		return battleMaids;
	}

	#region handleAlchemyPot method & functions
	public bool GetAlchemyIsComplete(int pot_index) {
		// An out-of-range index or a null pot reports not complete, rather than throwing.
		if (pot_index < 0 || pot_index > AlchemyPotsInfo.Length - 1) {
			return false;
		}
		AlchemyPotInfo info = AlchemyPotsInfo[pot_index];
		if (info == null) {
			return false;
		}
		return info.Complete;
	}

	public void LoadFormula(int pot_id, long formula_id) {
		AlchemyPotInfo pot = AlchemyPotsInfo.Find(x => { return x.id == pot_id; });
		pot.currentFormulation = formula_id;
	}

	/// <summary>
	/// The pot is found by pot_id, but its members come from the UI's CurrentAlchemyPot slice, so
	/// callers must keep the two in step. The unfiltered slice, zeros included, is copied to
	/// alchemyformation at offset CurrentAlchemyPot*4, which keeps the four-slot layout that
	/// ClearUpAlchemyMembers reads.
	/// </summary>
	public void StartAlchemy(int pot_id) {
		AlchemyPotInfo pot = AlchemyPotsInfo.Find(x => { return x.id == pot_id; });
		pot.PotState = AlchemyPotState.Metallurge;
		long[] formation = GetSinglePotMembers(MainPanelController.Instance().CurrentFormation, MainPanelController.Instance().CurrentAlchemyPot, true);
		pot.memberIds = formation;
		GetSinglePotMembers(MainPanelController.Instance().CurrentFormation, MainPanelController.Instance().CurrentAlchemyPot, false).CopyTo(PlayerInfo.profile.alchemyformation, MainPanelController.Instance().CurrentAlchemyPot * 4);
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local || Singleton<TutorialManager>.ins.IsInTutorial) {
			// In local or tutorial mode the end time is set here, as the current time plus the
			// same 1800 that GetAlchemyPotDuration returns in those modes.
			pot.endTime = ServerTime.DateTime2CPPTime(DateTime.Now) + 1800;
			pot.memberIds = GetSinglePotMembers(MainPanelController.Instance().CurrentFormation, MainPanelController.Instance().CurrentAlchemyPot, true);
		}
	}

	/// <summary>
	/// Sets endTime to the current server time but leaves PotState as it is. It uses
	/// ServerTime.Now, where StartAlchemy uses DateTime.Now.
	/// </summary>
	public void AutoStopAlchemy(int pot_id) {
		AlchemyPotInfo pot = GetAlchemyPotInfoFromId(pot_id);
		pot.endTime = ServerTime.DateTime2CPPTime(ServerTime.Now);
	}

	/// <summary>
	/// Returns the pot to Idle and zeroes endTime. memberIds and currentFormulation are kept.
	/// </summary>
	public void StopAlchemy(int pot_id) {
		AlchemyPotInfo pot = AlchemyPotsInfo.Find(x => { return x.id == pot_id; });
		pot.PotState = AlchemyPotState.Idle;
		pot.endTime = 0;
	}

	/// <summary>
	/// Returns the pot to Idle, unloads its formula, and always adds a fixed 22 to the profile's
	/// Aexp.
	/// </summary>
	public void GetProduct(int pot_id) {
		AlchemyPotInfo pot = AlchemyPotsInfo.Find(x => { return x.id == pot_id; });
		pot.PotState = AlchemyPotState.Idle;
		pot.currentFormulation = 0;

		PlayerInfo.profile.Aexp += 22;
	}

	public void UnloadFormula(int pot_id) {
		AlchemyPotInfo pot = GetAlchemyPotInfoFromId(pot_id);
		pot.currentFormulation = 0;
	}

	/// <summary>
	/// For each id, it removes the first matching entry from the memberIds of every pot that is
	/// smelting. Idle pots are not touched. Each removal replaces memberIds with a new, shorter
	/// array.
	/// </summary>
	public void UnloadAlchemists(long[] alchemists) {
		for (int i = 0; i < alchemists.Length; i++) {
			long alchemist = alchemists[i];
			for (int j = 0; j < AlchemyPotsInfo.Length; j++) {
				AlchemyPotInfo api = AlchemyPotsInfo[j];
				if (api.PotState != AlchemyPotState.Metallurge) {
					continue;
				}
				long[] members = api.memberIds;
				for (int k = 0; k < members.Length; k++) {
					long temp = members[k];
					if (temp == alchemist) {
						List<long> tempList = new List<long>();
						tempList.AddRange(members);
						tempList.Remove(temp);
						api.memberIds = tempList.ToArray();
						break;
					}
				}
			}
		}
	}

	public void GachaDC() {
		// Subtracts 10 FP with no check on the current balance.
		PlayerInfo.profile.FP -= 10;
	}

	#endregion 

	/// <summary>
	/// Copies the chosen role and the typed name from the NameCreater UI into the active profile.
	/// </summary>
	public void CreateRole() {
		PlayerInfo.profile.career = NameCreater.Instance().CurrentRole;
		PlayerInfo.profile.name = NameCreater.Instance().LabelNameInput.text;
	}

	/// <summary>
	/// Splits profile.alchemyformation into the same three four-slot slices as GetSinglePotMembers.
	/// It then writes each slice straight into PlayerInfo.pots, with zeros and repeated ids
	/// removed. For example, [5,5,0,7] becomes [5,7].
	/// </summary>
	private void ClearUpAlchemyMembers() {
		int arrayLength = 4;
		long[] pot_formation = PlayerInfo.profile.alchemyformation;
		long[] pot1Members = new long[arrayLength];
		long[] pot2Members = new long[arrayLength];
		long[] pot3Members = new long[arrayLength];
		for (int i = 0; i < pot1Members.Length; i++) {
			pot1Members[i] = pot_formation[i];
		}
		for (int i = 0; i < pot2Members.Length; i++) {
			pot2Members[i] = pot_formation[i + pot1Members.Length];
		}
		for (int i = 0; i < pot3Members.Length; i++) {
			pot3Members[i] = pot_formation[i + pot1Members.Length + pot2Members.Length];
		}
		GetRidZeroMembers(ref pot1Members);
		GetRidZeroMembers(ref pot2Members);
		GetRidZeroMembers(ref pot3Members);
		PlayerInfo.pots[0].memberIds = pot1Members.Distinct().ToArray();
		PlayerInfo.pots[1].memberIds = pot2Members.Distinct().ToArray();
		PlayerInfo.pots[2].memberIds = pot3Members.Distinct().ToArray();
	}

	/// <summary>
	/// Builds a new array without zeros and points the caller's variable at it. The array the
	/// caller passed in is left unchanged.
	/// </summary>
	public void GetRidZeroMembers(ref long[] members) {
		List<long> members2 = new List<long>();
		for (int i = 0; i < members.Length; i++) {
			long formulaId = members[i];
			if (formulaId != 0) {
				members2.Add(formulaId);
			}
		}
		members = members2.ToArray();
	}

	/// <summary>
	/// Same filter, but it returns the new array, so the caller's reference is not changed.
	/// </summary>
	public long[] GetRidZeroMembers(long[] members) {
		List<long> members2 = new List<long>();
		for (int i = 0; i < members.Length; i++) {
			long formulaId = members[i];
			if (formulaId != 0) {
				members2.Add(formulaId);
			}
		}
		return members2.ToArray();
	}
}
