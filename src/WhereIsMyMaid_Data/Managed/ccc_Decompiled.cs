/*
 * Defines table-row types for game configuration. Each type is marked for both protobuf and JSON
 * serialization, and Column attributes tie each field to a source column name. Most types are
 * plain data. MissionConfigure and BranchConfigure add lazily built views that turn stored ids
 * into entries found in the StaticConfigure.ins lookup tables. They also map a step index to a
 * dialog or battle id. BattleCoefficient maps an index from 0 to 13 to one of its paired
 * coefficients. The lazy views read StaticConfigure.ins on first access, so those tables must be
 * filled before then.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using ProtoBuf;

/// <summary>
/// Holds per-level player values. The ProtoMember numbers are the binary field tags, so changing or
/// reusing one makes existing serialized data read into the wrong field. Column names can differ
/// from field names; for example, level is read from the "rank" column.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class PlayerLevelConfigure
{
	[JSonMember][ProtoMember(1)][Column("rank")]
	public int level;

	[Column("exp")][ProtoMember(2)][JSonMember]
	public int exp;

	[JSonMember][ProtoMember(3)][Column("cp")]
	public int cp;

	[Column("maxFriend")][ProtoMember(4)][JSonMember]
	public int maxFriend;

	[Column("matchCost")][JSonMember][ProtoMember(5)]
	public int matchCost;
}

/// <summary>
/// Holds player-wide limits, recovery rates and costs. ProtoMember tags run from 1 to 40 with each
/// used once. A new field needs an unused tag, and existing tags must keep their numbers for stored
/// data to stay readable.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class PlayerAttributeConfigure
{
	[Column("maxAP")][JSonMember][ProtoMember(1)]
	public int maxAP;

	[Column("APRecovery")][JSonMember][ProtoMember(2)]
	public int APRecovery;

	[Column("maxBP")][ProtoMember(3)][JSonMember]
	public int maxBP;

	[ProtoMember(4)][JSonMember][Column("BPRecovery")]
	public int BPRecovery;

	[Column("maxSweepPoint")][JSonMember][ProtoMember(5)]
	public int maxSweepPoint;

	[Column("SweepPointRecovery")][ProtoMember(6)][JSonMember]
	public int SweepPointRecovery;

	[ProtoMember(7)][Column("friendPoint")][JSonMember]
	public int friendPoint;

	[JSonMember][ProtoMember(8)][Column("strangerPoint")]
	public int strangerPoint;

	[JSonMember][ProtoMember(9)][Column("maxMaidCount")]
	public int maxMaidCount;

	[ProtoMember(10)][Column("batDldConcurrent")][JSonMember]
	public int batDldConcurrent;

	[JSonMember][Column("isOpenGiftCode")][ProtoMember(11)]
	public int isOpenGiftCode;

	[JSonMember][ProtoMember(12)][Column("expaMaidMax")]
	public int expaMaidMax;

	[Column("reliveGold")][ProtoMember(13)][JSonMember]
	public int reliveGold;

	[Column("openActivityLv")][JSonMember][ProtoMember(14)]
	public int openActivityLv;

	[Column("oldPVPBPCost")][ProtoMember(15)][JSonMember]
	public int oldPVPBPCost;

	[Column("ladderBPCost")][ProtoMember(16)][JSonMember]
	public int ladderBPCost;

	[Column("ladderEliteSearchGold")][ProtoMember(17)][JSonMember]
	public int ladderEliteSearchGold;

	[ProtoMember(18)][JSonMember][Column("pvpEntityValidTime")]
	public int pvpEntityValidTime;

	[ProtoMember(19)][Column("ladderEliteSearchVIP")][JSonMember]
	public int ladderEliteSearchVIP;

	[JSonMember][Column("ladderSeeThroughCost")][ProtoMember(20)]
	public int ladderSeeThroughCost;

	[ProtoMember(21)][Column("ladderSession")][JSonMember]
	public int ladderSession;

	[Column("worshipMoney")][ProtoMember(22)][JSonMember]
	public int worshipMoney;

	[JSonMember][Column("localizationMode")][ProtoMember(23)]
	public int localizationMode;

	[ProtoMember(24)][Column("towerLv")][JSonMember]
	public int towerLv;

	[JSonMember][Column("towerVipLv")][ProtoMember(25)]
	public int towerVipLv;

	[Column("bagMax")][JSonMember][ProtoMember(26)]
	public int bagMax;

	[ProtoMember(27)][Column("bagMailMax")][JSonMember]
	public int bagMailMax;

	[Column("maidExpaMax")][ProtoMember(28)][JSonMember]
	public int maidExpaMax;

	[Column("friendPointMax")][JSonMember][ProtoMember(29)]
	public int friendPointMax;

	[ProtoMember(30)][JSonMember][Column("collectLv")]
	public int collectLv;

	[JSonMember][Column("maxASP")][ProtoMember(31)]
	public int maxASP;

	/// <summary>
	/// The Column attribute links this field to "ASPRecovery" even though the field name starts in
	/// lower case. Renaming the field does not change which column it reads.
	/// </summary>
	[Column("ASPRecovery")][ProtoMember(32)][JSonMember]
	public int aSPRecovery;

	/// <summary>
	/// This and bossCallRelive are the only float fields here. Turning either into an int changes
	/// its protobuf wire encoding from fixed 32-bit to varint.
	/// </summary>
	[Column("ASPchargeBonus")][ProtoMember(33)][JSonMember]
	public float aSPchargeBonus;

	[Column("SbossDailyForceReborn")][JSonMember][ProtoMember(34)]
	public int sBossDailyForceReborn;

	[Column("APDailyBuyCount")][JSonMember][ProtoMember(35)]
	public int APDailyBuyCount;

	[JSonMember][ProtoMember(36)][Column("alchemyAccelarateGold")]
	public int alchemyAccelarateGold;

	[Column("bossCallRelive")][JSonMember][ProtoMember(37)]
	public float bossCallRelive;

	[ProtoMember(38)][Column("MysticalID")][JSonMember]
	public int MysticalID;

	[JSonMember][Column("OpenLvAB")][ProtoMember(39)]
	public int openLvAB;

	[Column("FP2SP")][JSonMember][ProtoMember(40)]
	public int fP2SP;
}

/// <summary>
/// Describes one mission: its chapter and section placement, entry conditions, dialog ids and
/// battle targets.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class MissionConfigure
{
	[Column("id")][ProtoMember(1)][JSonMember]
	public int id;

	[ProtoMember(2)][JSonMember][Column("chapter")]
	public int chapter;

	[Column("section")][JSonMember][ProtoMember(3)]
	public int section;

	[ProtoMember(4)][JSonMember][Column("chapter_name")]
	public string chapterName;

	[ProtoMember(5)][Column("name")][JSonMember]
	public string sectionName;

	[JSonMember][Column("condition_level")][ProtoMember(6)]
	public int condition_level;

	[Column("condition_item1")][ProtoMember(7)][JSonMember]
	public int condition_item1;

	[ProtoMember(8)][JSonMember][Column("condition_item2")]
	public int condition_item2;

	[JSonMember][ProtoMember(9)][Column("type")]
	public int type;

	[Column("dialog_start")][JSonMember][ProtoMember(10)]
	public int dialog_start;

	[ProtoMember(11)][JSonMember][Column("dialog1")]
	public int dialog1;

	[Column("dialog2")][JSonMember][ProtoMember(12)]
	public int dialog2;

	[JSonMember][Column("dialog3")][ProtoMember(13)]
	public int dialog3;

	[JSonMember][Column("dialog4")][ProtoMember(14)]
	public int dialog4;

	[Column("dialog_finish")][JSonMember][ProtoMember(15)]
	public int dialog_finish;

	[Column("dialog_fail")][ProtoMember(16)][JSonMember]
	public int dialog_fail;

	[ProtoMember(17)][JSonMember][Column("target1")]
	public int target1;

	[ProtoMember(18)][JSonMember][Column("target2")]
	public int target2;

	[Column("target3")][ProtoMember(19)][JSonMember]
	public int target3;

	[JSonMember][Column("buddy")][ProtoMember(20)]
	public int buddy;

	[Column("job")][ProtoMember(21)][JSonMember]
	public int job;

	/// <summary>
	/// Cache for ConditionItems. Null means it has not been built yet.
	/// </summary>
	private ItemConfigure[] m_conditionItems;

	public ItemConfigure[] ConditionItems
	{
		get
		{
			// The array is built once, on first access. Later changes to condition_item1,
			// condition_item2 or StaticConfigure.ins.items are not reflected afterwards.
			if (m_conditionItems == null)
			{
				List<ItemConfigure> list = new List<ItemConfigure>();
				// A value of 0 means no item is required in this slot. An id with no match in the
				// items table is dropped. The result can therefore hold 0, 1 or 2 entries. For
				// example, condition_item1 = 5 with a match and condition_item2 = 0 gives an array
				// of one item.
				if (condition_item1 != 0)
				{
					// The value is copied into a local so the lambda captures that local rather
					// than the field.
					int _condition_item = condition_item1;
					ItemConfigure item = StaticConfigureExtension.Find(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == _condition_item);
					if (item != null)
					{
						list.Add(item);
					}
				}
				if (condition_item2 != 0)
				{
					int _condition_item2 = condition_item2;
					ItemConfigure item2 = StaticConfigureExtension.Find(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == _condition_item2);
					if (item2 != null)
					{
						list.Add(item2);
					}
				}
				m_conditionItems = list.ToArray();
			}
			return m_conditionItems;
		}
	}

	/// <summary>
	/// Maps index 1 to dialog_start, indexes 2 through 5 to dialog1 through dialog4, and index 6 to
	/// dialog_finish. For example, index 3 returns dialog2. Any other index returns 0, and
	/// dialog_fail is never returned here.
	/// </summary>
	public int GetDialogIdByIndex(int index)
	{
		int result = 0;
		switch (index)
		{
		case 1:
			result = dialog_start;
			break;
		case 2:
			result = dialog1;
			break;
		case 3:
			result = dialog2;
			break;
		case 4:
			result = dialog3;
			break;
		case 5:
			result = dialog4;
			break;
		case 6:
			result = dialog_finish;
			break;
		}
		return result;
	}

	/// <summary>
	/// Uses the same index positions as GetDialogIdByIndex for indexes 2 to 4. Index 2 gives
	/// target1, 3 gives target2 and 4 gives target3. Indexes 1, 5, 6 and all others return 0.
	/// </summary>
	public int GetBattleIdByIndex(int index)
	{
		int result = 0;
		switch (index)
		{
		case 2:
			result = target1;
			break;
		case 3:
			result = target2;
			break;
		case 4:
			result = target3;
			break;
		}
		return result;
	}
}

/// <summary>
/// Describes one branch: up to four required maids with their forms, one required item, dialog and
/// battle ids, and two typed rewards.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class BranchConfigure
{
	[Column("id")][JSonMember][ProtoMember(1)]
	public int id;

	[ProtoMember(2)][Column("name")][JSonMember]
	public string name;

	[ProtoMember(3)][JSonMember][Column("condition_maid1")]
	public int condition_maid1;

	[Column("condition_maid2")][ProtoMember(4)][JSonMember]
	public int condition_maid2;

	[JSonMember][ProtoMember(5)][Column("condition_maid3")]
	public int condition_maid3;

	[ProtoMember(6)][JSonMember][Column("condition_maid4")]
	public int condition_maid4;

	[ProtoMember(7)][Column("condition_item")][JSonMember]
	public int condition_item;

	[ProtoMember(8)][Column("type")][JSonMember]
	public int type;

	[JSonMember][Column("dialog_start")][ProtoMember(9)]
	public int dialog_start;

	[ProtoMember(10)][Column("dialog1")][JSonMember]
	public int dialog1;

	[ProtoMember(11)][Column("dialog2")][JSonMember]
	public int dialog2;

	[Column("dialog3")][ProtoMember(12)][JSonMember]
	public int dialog3;

	[ProtoMember(13)][JSonMember][Column("dialog4")]
	public int dialog4;

	[Column("dialog_finish")][JSonMember][ProtoMember(14)]
	public int dialog_finish;

	[ProtoMember(15)][Column("dialog_fail")][JSonMember]
	public int dialog_fail;

	[Column("target1")][JSonMember][ProtoMember(16)]
	public int target1;

	[JSonMember][ProtoMember(17)][Column("target2")]
	public int target2;

	[ProtoMember(18)][Column("target3")][JSonMember]
	public int target3;

	[Column("buddy")][ProtoMember(19)][JSonMember]
	public int buddy;

	[Column("reward1_type")][ProtoMember(20)][JSonMember]
	public int reward1_type;

	[JSonMember][ProtoMember(21)][Column("reward1")]
	public int reward1;

	[ProtoMember(22)][Column("reward2_type")][JSonMember]
	public int reward2_type;

	[ProtoMember(23)][JSonMember][Column("reward2")]
	public int reward2;

	[Column("maid1_form")][ProtoMember(24)][JSonMember]
	public int maid1_form;

	[Column("maid2_form")][ProtoMember(25)][JSonMember]
	public int maid2_form;

	[ProtoMember(26)][Column("maid3_form")][JSonMember]
	public int maid3_form;

	[JSonMember][Column("maid4_form")][ProtoMember(27)]
	public int maid4_form;

	/// <summary>
	/// These four caches start as null and are each filled by their own property on first read.
	/// </summary>
	private MaidConfigure[] m_maidConfs;

	private ItemConfigure m_itemConf;

	private int[] m_maidIDs;

	private int[] m_maidForms;

	public MaidConfigure[] MaidConfs
	{
		get
		{
			// Slots are checked in order from 1 to 4, and ids of zero or below are skipped. Ids
			// with no match in the maids table are dropped. As a result, MaidConfs can be shorter
			// than MaidIDs, and its positions then no longer match MaidIDs or MaidForms.
			if (m_maidConfs == null)
			{
				List<MaidConfigure> list = new List<MaidConfigure>();
				int _maid = condition_maid1;
				if (_maid > 0)
				{
					MaidConfigure maidConfigure = StaticConfigureExtension.Find(StaticConfigure.ins.maids, (MaidConfigure x) => x.id == _maid);
					if (maidConfigure != null)
					{
						list.Add(maidConfigure);
					}
				}
				int _maid2 = condition_maid2;
				if (_maid2 > 0)
				{
					MaidConfigure maidConfigure2 = StaticConfigureExtension.Find(StaticConfigure.ins.maids, (MaidConfigure x) => x.id == _maid2);
					if (maidConfigure2 != null)
					{
						list.Add(maidConfigure2);
					}
				}
				int _maid3 = condition_maid3;
				if (_maid3 > 0)
				{
					MaidConfigure maidConfigure3 = StaticConfigureExtension.Find(StaticConfigure.ins.maids, (MaidConfigure x) => x.id == _maid3);
					if (maidConfigure3 != null)
					{
						list.Add(maidConfigure3);
					}
				}
				int _maid4 = condition_maid4;
				if (_maid4 > 0)
				{
					MaidConfigure maidConfigure4 = StaticConfigureExtension.Find(StaticConfigure.ins.maids, (MaidConfigure x) => x.id == _maid4);
					if (maidConfigure4 != null)
					{
						list.Add(maidConfigure4);
					}
				}
				m_maidConfs = list.ToArray();
			}
			return m_maidConfs;
		}
	}

	public ItemConfigure ItemConf
	{
		get
		{
			// A non-positive condition_item returns null before the cache is checked, so no lookup
			// is made.
			if (condition_item <= 0)
			{
				return null;
			}
			// If Find returns null, m_itemConf stays null. The lookup is then repeated on every
			// access until a match exists.
			if (m_itemConf == null)
			{
				int _item = condition_item;
				m_itemConf = StaticConfigureExtension.Find(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == _item);
			}
			return m_itemConf;
		}
	}

	public int[] MaidIDs
	{
		get
		{
			// Holds the raw positive maid ids in slot order, without checking them against the
			// maids table.
			if (m_maidIDs == null)
			{
				List<int> list = new List<int>();
				if (condition_maid1 > 0)
				{
					list.Add(condition_maid1);
				}
				if (condition_maid2 > 0)
				{
					list.Add(condition_maid2);
				}
				if (condition_maid3 > 0)
				{
					list.Add(condition_maid3);
				}
				if (condition_maid4 > 0)
				{
					list.Add(condition_maid4);
				}
				m_maidIDs = list.ToArray();
			}
			return m_maidIDs;
		}
	}

	public int[] MaidForms
	{
		get
		{
			// Uses the same condition_maidN > 0 test as MaidIDs, so both arrays have the same
			// length and matching positions. For example, condition_maid1 = 0, condition_maid2 = 7
			// and maid2_form = 3 give MaidIDs [7] and MaidForms [3].
			if (m_maidForms == null)
			{
				List<int> list = new List<int>();
				if (condition_maid1 > 0)
				{
					list.Add(maid1_form);
				}
				if (condition_maid2 > 0)
				{
					list.Add(maid2_form);
				}
				if (condition_maid3 > 0)
				{
					list.Add(maid3_form);
				}
				if (condition_maid4 > 0)
				{
					list.Add(maid4_form);
				}
				m_maidForms = list.ToArray();
			}
			return m_maidForms;
		}
	}

	/// <summary>
	/// Same mapping as MissionConfigure.GetDialogIdByIndex: 1 gives dialog_start, 2 to 5 give
	/// dialog1 to dialog4, 6 gives dialog_finish, and anything else returns 0.
	/// </summary>
	public int GetDialogIdByIndex(int index)
	{
		int result = 0;
		switch (index)
		{
		case 1:
			result = dialog_start;
			break;
		case 2:
			result = dialog1;
			break;
		case 3:
			result = dialog2;
			break;
		case 4:
			result = dialog3;
			break;
		case 5:
			result = dialog4;
			break;
		case 6:
			result = dialog_finish;
			break;
		}
		return result;
	}

	/// <summary>
	/// Same mapping as MissionConfigure.GetBattleIdByIndex: 2 to 4 give target1 to target3, and
	/// anything else returns 0.
	/// </summary>
	public int GetBattleIdByIndex(int index)
	{
		int result = 0;
		switch (index)
		{
		case 2:
			result = target1;
			break;
		case 3:
			result = target2;
			break;
		case 4:
			result = target3;
			break;
		}
		return result;
	}
}

/// <summary>
/// Describes one purchasable entry with its prices, display text and icon references.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class ItemInPurcaseConfigure
{
	[ProtoMember(1)][JSonMember][Column("id")]
	public int id;

	[ProtoMember(2)][Column("realGold")][JSonMember]
	public int realGold;

	[ProtoMember(3)][Column("name")][JSonMember]
	public string name;

	[JSonMember][ProtoMember(4)][Column("gold")]
	public int gold;

	[ProtoMember(5)][Column("mCost")][JSonMember]
	public int mCost;

	[JSonMember][Column("description")][ProtoMember(6)]
	public string description;

	[Column("iconUrl")][ProtoMember(7)][JSonMember]
	public string iconUrl;

	[ProtoMember(8)][Column("goldIcon")][JSonMember]
	public string goldIcon;
}

/// <summary>
/// Pairs an id with a float ratio value.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class FightRetryRatio
{
	[ProtoMember(1)][Column("id")][JSonMember]
	public int id;

	[JSonMember][ProtoMember(2)][Column("ratio")]
	public float ratio;
}

/// <summary>
/// Pairs an id with an itemSum count.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class MaidExpansion
{
	[Column("id")][JSonMember][ProtoMember(1)]
	public int id;

	[Column("itemSum")][JSonMember][ProtoMember(2)]
	public int itemSum;
}

/// <summary>
/// Holds seven keN and beikeN pairs. Their ProtoMember tags alternate from 2 to 15 in the same
/// order that GetCoefficientByIndex uses.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class BattleCoefficient
{
	[JSonMember][ProtoMember(1)][Column("id")]
	public int id;

	[Column("ke0")][ProtoMember(2)][JSonMember]
	public float ke0;

	[JSonMember][ProtoMember(3)][Column("beike0")]
	public float beike0;

	[Column("ke1")][JSonMember][ProtoMember(4)]
	public float ke1;

	[Column("beike1")][ProtoMember(5)][JSonMember]
	public float beike1;

	[Column("ke2")][ProtoMember(6)][JSonMember]
	public float ke2;

	[JSonMember][Column("beike2")][ProtoMember(7)]
	public float beike2;

	[ProtoMember(8)][Column("ke3")][JSonMember]
	public float ke3;

	[ProtoMember(9)][Column("beike3")][JSonMember]
	public float beike3;

	[ProtoMember(10)][JSonMember][Column("ke4")]
	public float ke4;

	[JSonMember][Column("beike4")][ProtoMember(11)]
	public float beike4;

	[JSonMember][Column("ke5")][ProtoMember(12)]
	public float ke5;

	[Column("beike5")][JSonMember][ProtoMember(13)]
	public float beike5;

	[JSonMember][ProtoMember(14)][Column("ke6")]
	public float ke6;

	[Column("beike6")][JSonMember][ProtoMember(15)]
	public float beike6;

	/// <summary>
	/// An even index 2n returns keN and an odd index 2n+1 returns beikeN. For example, 5 returns
	/// beike2 and 12 returns ke6. Any index outside 0 to 13 falls through and returns 1f, not 0.
	/// </summary>
	public float GetCoefficientByIndex(int index)
	{
		float result = 1f;
		switch (index)
		{
		case 0:
			result = ke0;
			break;
		case 1:
			result = beike0;
			break;
		case 2:
			result = ke1;
			break;
		case 3:
			result = beike1;
			break;
		case 4:
			result = ke2;
			break;
		case 5:
			result = beike2;
			break;
		case 6:
			result = ke3;
			break;
		case 7:
			result = beike3;
			break;
		case 8:
			result = ke4;
			break;
		case 9:
			result = beike4;
			break;
		case 10:
			result = ke5;
			break;
		case 11:
			result = beike5;
			break;
		case 12:
			result = ke6;
			break;
		case 13:
			result = beike6;
			break;
		}
		return result;
	}
}
