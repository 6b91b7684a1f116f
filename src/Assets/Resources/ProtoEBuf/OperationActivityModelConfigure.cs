/*
 * Defines configuration row types for VIP perks, monthly cards, order events, towers, assist
 * bosses and carriages. Each field carries three mappings: JSonMember for JSON, ProtoMember with a
 * protobuf field number, and Column with a source column name that can differ from the field name.
 * Most classes are plain field bags. A few add derived read-only properties: OrderConfigure parses
 * its date strings on every read, and TowerConfigure builds its level arrays once, on the first
 * read. CarriageRegionConfigure caches a deduplicated reward list drawn from
 * StaticConfigure.ins.carriageRewards, so that shared table must be filled before the list is
 * first read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
using CodeTitans.JSon;


/// <summary>
/// The order of the three attributes on each field varies across this class and has no effect; what
/// matters for existing protobuf data is that each ProtoMember number, 1 through 13 here, stays
/// tied to the same field and is never reused.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class VIPConfigure
{
    [JSonMember ]
    [Column("id")]
    [ProtoMember(1)]
    public int Id; 
    [Column("Recharge")]
    [JSonMember ]
    [ProtoMember(2)]
    public int Recharge;
    [JSonMember ]
    [ProtoMember(3)]
    [Column("SweepTime")]
    public int SweepTime;
    [Column("MaidUpgrade")]
    [JSonMember ]
    [ProtoMember(4)]
    public int MaidUpgrade;
    [JSonMember ]
    [Column("AlchemyProficiency")]
    [ProtoMember(5)]
   public int AlchemyProficiency;
    [Column("AlchemyTime")]
    [ProtoMember(6)]
   [JSonMember ]
    public int AlchemyTime;
   [Column("GiftId")]
   [JSonMember ]
    [ProtoMember(7)]
    public int GiftId;
   [ProtoMember(8)]
    [Column("RewardID")]
    [JSonMember ]
    public int RewardID;
    [Column("AdditiveAP")]
    [JSonMember ]
    [ProtoMember(9)]
    public int AdditiveAP;
    [JSonMember ]
    [ProtoMember(10)]
    [Column("SbossForceRebornplus")]
    public int SbossForceRebornplus;
    [Column("APBuyBonus")]
    [ProtoMember(11)]
    [JSonMember ]
    public int APBuyBonus;
    [Column("AdvancedStrengthen")]
    [ProtoMember(12)]
    [JSonMember ]
    public int AdvancedStrengthen;
    [JSonMember ]
    [Column("VIPSEMultiplier")]
    [ProtoMember(13)]
    public int VIPSEMultiplier;
};



/// <summary>
/// Monthly card row with seven int fields under protobuf numbers 1 to 7; unlike most classes here,
/// the closing brace and semicolon sit on the last field's line.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class MonthlyConfigure
{
    [JSonMember ]
    [ProtoMember(1)]
    [Column("id")]
    public int Id;
    [JSonMember ]
    [Column("CostGold")]
    [ProtoMember(2)]
    public int CostGold;
    [ProtoMember(3)]
    [JSonMember ]
    [Column("Days")]
    public int Days;
    [JSonMember ]
    [Column("CPAdd")]
    [ProtoMember(4)]
    public int CPAdd;
    [JSonMember ]
    [Column("AlchemyCrit")]
    [ProtoMember(5)]
    public int AlchemyCrit;
    [ProtoMember(6)]
    [JSonMember ]
    [Column("AlchemySuccess")]
    public int AlchemySuccess;
    [Column("DailyRewardId")]
    [JSonMember ]
    [ProtoMember(7)]
    public int DailyRewardId;};

/// <summary>
/// Order event row whose start and end times are kept as raw strings for serialization and turned
/// into DateTime only through the two properties below.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class OrderConfigure
{
    [Column("id")]
    [JSonMember ]
    [ProtoMember(1)]
    public int Id;
    [JSonMember ]
    [ProtoMember(2)]
    [Column("StartDate")]
    public string StartDate;
    [JSonMember ]
    [Column("EndDate")]
    [ProtoMember(3)]
    public string EndDate;
    [Column("EventIcon")]
    [ProtoMember(4)]
    [JSonMember]
    public string EventIcon;
    [Column("EventName")]
    [ProtoMember(5)]
    [JSonMember]
    public string EventName;
    [ProtoMember(6)]
    [Column("RewardTitle")]
    [JSonMember]
    public string RewardTitle;
    [JSonMember]
    [Column("RequestTitle")]
    [ProtoMember(7)]
    public string RequestTitle;
    [ProtoMember(8)]
    [JSonMember]
    [Column("InfoText")]
    public string InfoText;
    [Column("ConfirmButton")]
    [JSonMember]
    [ProtoMember(9)]
    public string ConfirmButton;
    [ProtoMember(10)]
    [Column("entranceType")]
    [JSonMember]
    public int entranceType;


    /// <summary>
    /// Parses StartDate again on every access, with nothing cached, so hot loops pay the parse cost
    /// each time. The text must match "yyyy/MM/dd HH:mm:ss" exactly, with a 24-hour clock and
    /// zero-padded two-digit fields; otherwise ParseExact throws FormatException, and a null
    /// StartDate throws ArgumentNullException. The en-US culture is fixed because "/" and ":" in a
    /// format string mean the culture's separators, and en-US makes them match literally on any
    /// device. The result has DateTimeKind.Unspecified, so no time zone is applied.
    /// </summary>
    public DateTime OrderStartTime
    {
        get
        {
            return DateTime.ParseExact(StartDate, "yyyy/MM/dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
        }					
    }


    /// <summary>
    /// Same rules as OrderStartTime, applied to EndDate; nothing here checks that the end comes
    /// after the start.
    /// </summary>
    public DateTime OrderEndTime
    {
        get
        {
            return DateTime.ParseExact(EndDate, "yyyy/MM/dd HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
        }
    }
}

/// <summary>
/// Uses the full ColumnAttribute name, which C# resolves to the same attribute as Column elsewhere.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class OrderListConfigure
{
    [ColumnAttribute("id")]
    [JSonMember ]
    [ProtoMember(1)]
    public int id;
    [Column("EventsGroupID")]
    [JSonMember ]
    [ProtoMember(2)]
    public int EventsGroupID;
    [Column("Name")]
    [ProtoMember(3)]
    [JSonMember ]
    public string Name;
};

/// <summary>
/// The field is named ID but maps to the "UID" column, so data keyed by column name must use "UID".
/// </summary>
[JSonSerializable]
[ProtoContract]
public class AnnounceURLConfigure
{
    [JSonMember ]
    [Column("UID")]
    [ProtoMember(1)]
    public int ID;
    [JSonMember ]
    [ProtoMember(2)]
    [Column("URL")]
    public string URL;
}


#region PVP PVPScoreReward
/// <summary>
/// Score maps to the "value" column rather than "Score"; the JSON and protobuf mappings still
/// follow the field itself.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class PVPScoreReward
{
    [JSonMember ]
    [Column("id")]
    [ProtoMember(1)]
    public int ID;
    
    [JSonMember ]
    [Column("value")]
    [ProtoMember(2)]
    public int Score;
    
    [JSonMember ]
    [Column("RewardID")]
    [ProtoMember(3)]
    public int RewardID;
};
#endregion
/// <summary>
/// Tower row holding six level slots as flattened fields. type and state exist for slots 1 to 6,
/// but monsterPos exists only for slots 1 to 5, so slot 6 has no position field. Protobuf numbers
/// run 1 to 18 for the slots, then 19 and 20 for towerBg and posDirection.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class TowerConfigure
{
	[JSonMember]
	[Column("id")]
	[ProtoMember(1)]
	public int ID;
	
	[JSonMember]
	[ProtoMember(2)]
	[Column("type1")]
	public int type1;
	
	[JSonMember]
	[ProtoMember(3)]
	[Column("state1")]
	public int state1;
	
	[JSonMember]
	[ProtoMember(4)]
	[Column("monsterPos1")]
	public int monsterPos1;

    [JSonMember]
    [ProtoMember(5)]
    [Column("type2")]
    public int type2;

    [JSonMember]
    [ProtoMember(6)]
    [Column("state2")]
    public int state2;

    [JSonMember]
    [ProtoMember(7)]
    [Column("monsterPos2")]
    public int monsterPos2;

    [JSonMember]
    [ProtoMember(8)]
    [Column("type3")]
    public int type3;

    [JSonMember]
    [ProtoMember(9)]
    [Column("state3")]
    public int state3;

    [JSonMember]
    [ProtoMember(10)]
    [Column("monsterPos3")]
    public int monsterPos3;

    [JSonMember]
    [ProtoMember(11)]
    [Column("type4")]
    public int type4;

    [JSonMember]
    [ProtoMember(12)]
    [Column("state4")]
    public int state4;

    [JSonMember]
    [ProtoMember(13)]
    [Column("monsterPos4")]
    public int monsterPos4;

    [JSonMember]
    [ProtoMember(14)]
    [Column("type5")]
    public int type5;

    [JSonMember]
    [ProtoMember(15)]
    [Column("state5")]
    public int state5;

    [JSonMember]
    [ProtoMember(16)]
    [Column("monsterPos5")]
    public int monsterPos5;

    [JSonMember]
    [ProtoMember(17)]
    [Column("type6")]
    public int type6;

    [JSonMember]
    [ProtoMember(18)]
    [Column("state6")]
    public int state6;

    [JSonMember]
    [ProtoMember(19)]
    [Column("towerBg")]
    public string towerBg;

    [JSonMember]
    [ProtoMember(20)]
    [Column("PosDirection")]
    public int posDirection;

    /// <summary>
    /// Cache for levelTypes; it has no ProtoMember or JSonMember, so it is not serialized and
    /// starts null on every deserialized instance.
    /// </summary>
    private int[] m_levelTypes;
    /// <summary>
    /// Built on the first read from type1 to type6, so index 0 is type1 and index 5 is type6. Later
    /// changes to those fields are not reflected, and callers get the same array instance each
    /// time, so writing into it changes what every later caller sees.
    /// </summary>
    public int[] levelTypes
    {
        get
        {
            if (m_levelTypes == null)
            {
                m_levelTypes = new int[] { type1, type2, type3, type4, type5, type6 };
            }

            return m_levelTypes;
        }
    }

    private int[] m_levelStates;
    /// <summary>
    /// Works like levelTypes with state1 to state6, and has the same snapshot and shared-instance
    /// rules.
    /// </summary>
    public int[] levelStates
    {
        get
        {
            if (m_levelStates == null)
            {
                m_levelStates = new int[] { state1, state2, state3, state4, state5, state6 };
            }

            return m_levelStates;
        }
    }
};

/// <summary>
/// Maps a VIP level to a refresh count cap; the fields are lowerCamel but the columns are
/// PascalCase.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class TowerVipConfigure
{
    [JSonMember]
    [Column("VipLevel")]
    [ProtoMember(1)]
    public int vipLevel;

    [JSonMember]
    [Column("RefreshTimeMax")]
    [ProtoMember(2)]
    public int refreshTimeMax;
};

/// <summary>
/// Pairs a refresh count with a price; nothing here orders or looks up the rows.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class TowerRefreshPriceConfigure
{
    [JSonMember]
    [Column("RefreshTime")]
    [ProtoMember(1)]
    public int refreshTime;

    [JSonMember]
    [Column("Price")]
    [ProtoMember(2)]
    public int price;
};

/// <summary>
/// Reward row with fifteen item slots, each split into a type and an ID. Slot n uses protobuf
/// numbers 2n and 2n+1; for example, slot 7 is itemType7 = 14 and itemID7 = 15, and slot 15 ends at
/// 31. The three strings take 32 to 34. No array view is built here, unlike TowerConfigure.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class TowerRewardConfigure
{
    [JSonMember]
    [Column("id")]
    [ProtoMember(1)]
    public int id;

    [JSonMember]
    [Column("ItemType1")]
    [ProtoMember(2)]
    public int itemType1;

    [JSonMember]
    [Column("ItemID1")]
    [ProtoMember(3)]
    public int itemID1;

    [JSonMember]
    [Column("ItemType2")]
    [ProtoMember(4)]
    public int itemType2;

    [JSonMember]
    [Column("ItemID2")]
    [ProtoMember(5)]
    public int itemID2;

    [JSonMember]
    [Column("ItemType3")]
    [ProtoMember(6)]
    public int itemType3;

    [JSonMember]
    [Column("ItemID3")]
    [ProtoMember(7)]
    public int itemID3;

    [JSonMember]
    [Column("ItemType4")]
    [ProtoMember(8)]
    public int itemType4;

    [JSonMember]
    [Column("ItemID4")]
    [ProtoMember(9)]
    public int itemID4;

    [JSonMember]
    [Column("ItemType5")]
    [ProtoMember(10)]
    public int itemType5;

    [JSonMember]
    [Column("ItemID5")]
    [ProtoMember(11)]
    public int itemID5;

    [JSonMember]
    [Column("ItemType6")]
    [ProtoMember(12)]
    public int itemType6;

    [JSonMember]
    [Column("ItemID6")]
    [ProtoMember(13)]
    public int itemID6;

    [JSonMember]
    [Column("ItemType7")]
    [ProtoMember(14)]
    public int itemType7;

    [JSonMember]
    [Column("ItemID7")]
    [ProtoMember(15)]
    public int itemID7;

    [JSonMember]
    [Column("ItemType8")]
    [ProtoMember(16)]
    public int itemType8;

    [JSonMember]
    [Column("ItemID8")]
    [ProtoMember(17)]
    public int itemID8;

    [JSonMember]
    [Column("ItemType9")]
    [ProtoMember(18)]
    public int itemType9;

    [JSonMember]
    [Column("ItemID9")]
    [ProtoMember(19)]
    public int itemID9;

    [JSonMember]
    [Column("ItemType10")]
    [ProtoMember(20)]
    public int itemType10;

    [JSonMember]
    [Column("ItemID10")]
    [ProtoMember(21)]
    public int itemID10;

    [JSonMember]
    [Column("ItemType11")]
    [ProtoMember(22)]
    public int itemType11;

    [JSonMember]
    [Column("ItemID11")]
    [ProtoMember(23)]
    public int itemID11;

    [JSonMember]
    [Column("ItemType12")]
    [ProtoMember(24)]
    public int itemType12;

    [JSonMember]
    [Column("ItemID12")]
    [ProtoMember(25)]
    public int itemID12;

    [JSonMember]
    [Column("ItemType13")]
    [ProtoMember(26)]
    public int itemType13;

    [JSonMember]
    [Column("ItemID13")]
    [ProtoMember(27)]
    public int itemID13;

    [JSonMember]
    [Column("ItemType14")]
    [ProtoMember(28)]
    public int itemType14;

    [JSonMember]
    [Column("ItemID14")]
    [ProtoMember(29)]
    public int itemID14;

    [JSonMember]
    [Column("ItemType15")]
    [ProtoMember(30)]
    public int itemType15;

    [JSonMember]
    [Column("ItemID15")]
    [ProtoMember(31)]
    public int itemID15;

    [JSonMember]
    [Column("TowerName")]
    [ProtoMember(32)]
    public string towerName;

    [JSonMember]
    [Column("TowerDifficulty")]
    [ProtoMember(33)]
    public string towerDifficulty;

    [JSonMember]
    [Column("TowerBg")]
    [ProtoMember(34)]
    public string towerBg;
};

#region Assist boss reward configure
/// <summary>
/// Holds two parallel reward sets, one prefixed p and one prefixed k, each with type, id and num
/// under numbers 2 to 4 and 5 to 7. Two further ints, pReward and kReward, sit at 8 and 9, and the
/// banner string is at 10.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class AssistBossReward
{
    [JSonMember]
    [Column("id")]
    [ProtoMember(1)]
    public int id;

    [JSonMember]
    [Column("PRewardType")]
    [ProtoMember(2)]
    public int pRewardType;

    [JSonMember]
    [Column("PRewardId")]
    [ProtoMember(3)]
    public int pRewardId;

    [JSonMember]
    [Column("PRewardNum")]
    [ProtoMember(4)]
    public int pRewardNum;

    [JSonMember]
    [Column("KRewardType")]
    [ProtoMember(5)]
    public int kRewardType;

    [JSonMember]
    [Column("KRewardId")]
    [ProtoMember(6)]
    public int kRewardId;

    [JSonMember]
    [Column("KRewardNum")]
    [ProtoMember(7)]
    public int kRewardNum;

    [JSonMember]
    [Column("PReward")]
    [ProtoMember(8)]
    public int pReward;

    [JSonMember]
    [Column("KReward")]
    [ProtoMember(9)]
    public int kReward;

    [JSonMember]
    [Column("bossBanner")]
    [ProtoMember(10)]
    public string bossBanner;
}
#endregion


#region CarriageConfigure

/// <summary>
/// Carriage region row whose serialized fields end at number 7; the reward list below is derived at
/// runtime and not serialized.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class CarriageRegionConfigure
{
    [JSonMember]
    [Column("id")]
    [ProtoMember(1)]
    public int id;

    [JSonMember]
    [Column("damage")]
    [ProtoMember(2)]
    public int damage;

    [JSonMember]
    [Column("duration")]
    [ProtoMember(3)]
    public int duration;

    [JSonMember]
    [Column("vip")]
    [ProtoMember(4)]
    public int vip;

    /// <summary>
    /// Field bg maps to the "bgPic" column, and name below maps to "RegionName".
    /// </summary>
    [JSonMember]
    [Column("bgPic")]
    [ProtoMember(5)]
    public string bg;

	[JSonMember]
	[Column("RegionName")]
	[ProtoMember(6)]
	public string name;

	[JSonMember]
	[Column("itemDesc")]
	[ProtoMember(7)]
	public string itemDesc;

	/// <summary>
	/// Lazily filled cache with no serialization attributes; once built, it is never rebuilt for
	/// this instance.
	/// </summary>
	private List<CKReward> m_rewardList;
	/// <summary>
	/// Collects rewards from every carriageRewards entry whose region equals this id, keeping list
	/// order and flattening each container's RewardList. A reward is skipped when one with the same
	/// type and id is already present, so the first occurrence wins whatever its other fields hold.
	/// For example, containers [(1,10),(2,5)] and [(1,10),(1,11)] yield [(1,10),(2,5),(1,11)].
	/// </summary>
	public List<CKReward> RewardList
	{
		get
		{
			// The null check makes the build run once; if no container matches the region, an
			// empty list is cached and returned from then on, even if carriageRewards changes
			// later.
			if (m_rewardList == null)
			{
				m_rewardList = new List<CKReward>();
				// Reads the shared StaticConfigure instance, so this getter must not run before
				// that table is loaded.
				var rewards = StaticConfigure.ins.carriageRewards.FindAll(x => x.region == id);
				foreach (var container in rewards)
				{
					foreach(var reward in container.RewardList)
					{
						// 如果奖励重复了, 就忽略这个奖励
						if (m_rewardList.Exists(x => x.type == reward.type && x.id == reward.id))
						{
							continue;
						}

						m_rewardList.Add(reward);
					}
				}
			}

			return m_rewardList;
		}
	}
}

/// <summary>
/// Base carriage values: starting seat count, starting damage limit, and repair amounts for the
/// small and big hammers.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class CarriageAttributeConfigure
{
    [JSonMember]
    [Column("id")]
    [ProtoMember(1)]
    public int id;

    [JSonMember]
    [Column("initSeatCount")]
    [ProtoMember(2)]
    public int initSeatCount;

    [JSonMember]
    [Column("initDamageLimit")]
    [ProtoMember(3)]
    public int initDamageLimit;

    [JSonMember]
    [Column("smallHammerRepair")]
    [ProtoMember(4)]
    public int smallHammerRepair;

    [JSonMember]
    [Column("bigHammerRepair")]
    [ProtoMember(5)]
    public int bigHammerRepair;
}

/// <summary>
/// Maps an id to a collection cost, with no other fields.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class CarriageCollectConfigure
{
    [JSonMember]
    [Column("id")]
    [ProtoMember(1)]
    public int id;

    [JSonMember]
    [Column("cost")]
    [ProtoMember(2)]
    public int cost;
}


/// <summary>
/// Seat purchase row gated by a vip value, with a cost; how id relates to the seat count is not set
/// here.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class CarriageAddSeatConfigure
{
    [JSonMember]
    [Column("id")]
    [ProtoMember(1)]
    public int id;

    [JSonMember]
    [Column("vip")]
    [ProtoMember(2)]
    public int vip;

    [JSonMember]
    [Column("cost")]
    [ProtoMember(3)]
    public int cost;
}


/// <summary>
/// Like the seat row, but it adds damageLimitBonus at protobuf number 4.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class CarriageAddDamageLimitConfigure
{
    [JSonMember]
    [Column("id")]
    [ProtoMember(1)]
    public int id;

    [JSonMember]
    [Column("vip")]
    [ProtoMember(2)]
    public int vip;

    [JSonMember]
    [Column("cost")]
    [ProtoMember(3)]
    public int cost;

    [JSonMember]
    [Column("damageLimitBonus")]
    [ProtoMember(4)]
    public int damageLimitBonus;
}


/// <summary>
/// Maps an id to a cost; the class name is spelled "Colldown" and must stay that way for code that
/// refers to it.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class CarriageColldownResetConfigure
{
    [JSonMember]
    [Column("id")]
    [ProtoMember(1)]
    public int id;

    [JSonMember]
    [Column("cost")]
    [ProtoMember(2)]
    public int cost;
}


/// <summary>
/// Unlock row with the same id, vip and cost layout and field numbers as CarriageAddSeatConfigure.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class CarriageUnlockConfigure
{
    [JSonMember]
    [Column("id")]
    [ProtoMember(1)]
    public int id;

    [JSonMember]
    [Column("vip")]
    [ProtoMember(2)]
    public int vip;

    [JSonMember]
    [Column("cost")]
    [ProtoMember(3)]
    public int cost;
}

#endregion
