/*
 * Holds one row of stage configuration as public fields. Each field is tagged three ways, so the
 * same object can be filled from a column-based table, written as JSON and serialized with
 * protobuf-net. Apart from the ActivityEvent property, which reads and writes the integer
 * EventTypes field as an ActivityEventType, the class has no logic. Nothing here checks ranges or
 * links between fields, so any value the source holds is kept as it is.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract]
[JSonSerializable]
public class SceneConfigure
{
	/// <summary>
	/// ProtoMember tags run from 1 to 83 with no gaps or repeats. protobuf-net identifies each
	/// field on the wire by its tag, not by its name or position. An existing tag must not be
	/// changed or reused, or data serialized earlier will load into the wrong field, and a new
	/// field needs the next free number, 84.
	/// </summary>
	[JSonMember]
	[Column("LevelName")]
	[ProtoMember(1)]
	public string  LevelName;
	/// <summary>
	/// When a value is absent from protobuf data, string fields such as this one keep null and int
	/// fields keep 0, so readers of string fields may see null.
	/// </summary>
	[JSonMember]
	[Column("StageName")]
	[ProtoMember(2)]
	public string  StageName;
	[JSonMember]
	[Column("StageDescription")]
	[ProtoMember(3)]
	public string  StageDescription;
	[JSonMember]
	[Column("GoalDescription")]
	[ProtoMember(4)]
	public string  GoalDescription;
	[JSonMember]
	[Column("GoalType")]
	[ProtoMember(5)]
	public int     GoalType;
	/// <summary>
	/// The three goal slots come as ID/amount pairs with consecutive tags 6 to 11; the class itself
	/// does not tie a pair together or require later slots to be filled.
	/// </summary>
	[JSonMember]
	[Column("GoalID1")]
	[ProtoMember(6)]
	public int     GoalID1;
	[JSonMember]
	[Column("GoalAmount1")]
	[ProtoMember(7)]
	public int     GoalAmount1;
	[JSonMember]
	[Column("GoalID2")]
	[ProtoMember(8)]
	public int     GoalID2;
	[JSonMember]
	[Column("GoalAmount2")]
	[ProtoMember(9)]
	public int     GoalAmount2;
	[JSonMember]
	[Column("GoalID3")]
	[ProtoMember(10)]
	public int     GoalID3;
	[JSonMember]
	[Column("GoalAmount3")]
	[ProtoMember(11)]
	public int     GoalAmount3;
	[JSonMember]
	[Column("ImageName")]
	[ProtoMember(12)]
	public string  ImageName;
	[JSonMember]
	[Column("StageFileName")]
	[ProtoMember(13)]
	public string  StageFileName;
	[JSonMember]
	[Column("LevelID")]
	[ProtoMember(14)]
	public int     LevelID;
	[JSonMember]
	[Column("StageId")]
	[ProtoMember(15)]
	public int     StageId;
	/// <summary>
	/// The Column strings keep the exact spelling of each field, including the lowercase start of
	/// requireLv, requireitem and questID; keep them as written when editing.
	/// </summary>
	[JSonMember]
	[Column("requireLv")]
	[ProtoMember(16)]
	public int     requireLv;
	[JSonMember]
	[Column("requireType")]
	[ProtoMember(17)]
	public int     requireType;
	[JSonMember]
	[Column("requireAP")]
	[ProtoMember(18)]
	public int     requireAP;
	[JSonMember]
	[Column("requireitem")]
	[ProtoMember(19)]
	public int     requireitem;
	[JSonMember]
	[Column("requireitemCount")]
	[ProtoMember(20)]
	public int     requireitemCount;
	[JSonMember]
	[Column("questID")]
	[ProtoMember(21)]
	public int     questID;
	[JSonMember]
	[Column("StageKind")]
	[ProtoMember(22)]
	public int     StageKind;
	[JSonMember]
	[Column("StageKind1")]
	[ProtoMember(23)]
	public int     StageKind1;
	[JSonMember]
	[Column("StageKind2")]
	[ProtoMember(24)]
	public int     StageKind2;
	[JSonMember]
	[Column("StageKind3")]
	[ProtoMember(25)]
	public int     StageKind3;
	[JSonMember]
	[Column("StageKind4")]
	[ProtoMember(26)]
	public int     StageKind4;
	[JSonMember]
	[Column("TimeLimit")]
	[ProtoMember(27)]
	public int     TimeLimit;
	[JSonMember]
	[Column("LevelRewardsGold")]
	[ProtoMember(28)]
	public int     LevelRewardsGold;
	[JSonMember]
	[Column("LevelRewardsCoin")]
	[ProtoMember(29)]
	public int     LevelRewardsCoin;
	[JSonMember]
	[Column("LevelRewardsFP")]
	[ProtoMember(30)]
	public int     LevelRewardsFP;
	[JSonMember]
	[Column("LevelRewardsExp")]
	[ProtoMember(31)]
	public int     LevelRewardsExp;
	/// <summary>
	/// Reward slots come in Type/Item/Amount triples with consecutive tags 32 to 43. The Column
	/// strings mix plural and singular forms, such as LevelRewardsItem1 beside LevelRewardAmount1,
	/// so copy them exactly rather than making them uniform.
	/// </summary>
	[JSonMember]
	[Column("LevelRewardType1")]
	[ProtoMember(32)]
	public int     LevelRewardType1;
	[JSonMember]
	[Column("LevelRewardsItem1")]
	[ProtoMember(33)]
	public int     LevelRewardsItem1;
	[JSonMember]
	[Column("LevelRewardAmount1")]
	[ProtoMember(34)]
	public int     LevelRewardAmount1;
	[JSonMember]
	[Column("LevelRewardType2")]
	[ProtoMember(35)]
	public int     LevelRewardType2;
	[JSonMember]
	[Column("LevelRewardsItem2")]
	[ProtoMember(36)]
	public int     LevelRewardsItem2;
	[JSonMember]
	[Column("LevelRewardAmount2")]
	[ProtoMember(37)]
	public int     LevelRewardAmount2;
	[JSonMember]
	[Column("LevelRewardType3")]
	[ProtoMember(38)]
	public int     LevelRewardType3;
	[JSonMember]
	[Column("LevelRewardsItem3")]
	[ProtoMember(39)]
	public int     LevelRewardsItem3;
	[JSonMember]
	[Column("LevelRewardAmount3")]
	[ProtoMember(40)]
	public int     LevelRewardAmount3;
	[JSonMember]
	[Column("LevelRewardType4")]
	[ProtoMember(41)]
	public int     LevelRewardType4;
	[JSonMember]
	[Column("LevelRewardsItem4")]
	[ProtoMember(42)]
	public int     LevelRewardsItem4;
	[JSonMember]
	[Column("LevelRewardAmount4")]
	[ProtoMember(43)]
	public int     LevelRewardAmount4;
	[JSonMember]
	[Column("LevelItem1ID")]
	[ProtoMember(44)]
	public int     LevelItem1ID;
	[JSonMember]
	[Column("LevelCoin")]
	[ProtoMember(45)]
	public int     LevelCoin;
	[JSonMember]
	[Column("LevelExp")]
	[ProtoMember(46)]
	public int     LevelExp;
	[JSonMember]
	[Column("LevelItem2ID")]
	[ProtoMember(47)]
	public int     LevelItem2ID;
	[JSonMember]
	[Column("LevelItem3ID")]
	[ProtoMember(48)]
	public int     LevelItem3ID;
	[JSonMember]
	[Column("LevelItem4ID")]
	[ProtoMember(49)]
	public int     LevelItem4ID;
	[JSonMember]
	[Column("LevelItem5ID")]
	[ProtoMember(50)]
	public int     LevelItem5ID;
	/// <summary>
	/// Rare-drop slots 1 to 4 take tags 51 to 58. Slots 5 to 8 further down take tags 75 to 82,
	/// after the activity fields, so tag order follows when fields were added and not how they are
	/// grouped.
	/// </summary>
	[JSonMember]
	[Column("RareDropType1")]
	[ProtoMember(51)]
	public int     RareDropType1;
	[JSonMember]
	[Column("RareDrop1ID")]
	[ProtoMember(52)]
	public int     RareDrop1ID;
	[JSonMember]
	[Column("RareDropType2")]
	[ProtoMember(53)]
	public int     RareDropType2;
	[JSonMember]
	[Column("RareDrop2ID")]
	[ProtoMember(54)]
	public int     RareDrop2ID;
	[JSonMember]
	[Column("RareDropType3")]
	[ProtoMember(55)]
	public int     RareDropType3;
	[JSonMember]
	[Column("RareDrop3ID")]
	[ProtoMember(56)]
	public int     RareDrop3ID;
	[JSonMember]
	[Column("RareDropType4")]
	[ProtoMember(57)]
	public int     RareDropType4;
	[JSonMember]
	[Column("RareDrop4ID")]
	[ProtoMember(58)]
	public int     RareDrop4ID;
	[JSonMember]
	[Column("ItemIcon")]
	[ProtoMember(59)]
	public string  ItemIcon;
	[JSonMember]
	[Column("LevelX")]
	[ProtoMember(60)]
	public int     LevelX;
	[JSonMember]
	[Column("LevelY")]
	[ProtoMember(61)]
	public int     LevelY;
	[JSonMember]
	[Column("StageType")]
	[ProtoMember(62)]
	public int     StageType;
	[JSonMember]
	[Column("Music")]
	[ProtoMember(63)]
	public string  Music;
	/// <summary>
	/// The field name and its Column string differ here: the field is EventTypes and the column is
	/// EventType, and likewise EventValues and EventValue. ActivityEvent below is a typed view of
	/// this same int.
	/// </summary>
	[JSonMember]
	[Column("EventType")]
	[ProtoMember(64)]
	public int     EventTypes;
	
	[JSonMember]
	[Column("EventValue")]
	[ProtoMember(65)]
	public int     EventValues;
	/// <summary>
	/// Sweep, IsAssist and IsRelive are stored as int, and this class gives them no bool view, so
	/// each caller decides how their values are read.
	/// </summary>
	[JSonMember]
	[Column("Sweep")]
	[ProtoMember(66)]
	public int   Sweep;
	[JSonMember]
	[Column("IsAssist")]
	[ProtoMember(67)]
	public int   IsAssist;

	[JSonMember]
	[Column("IsRelive")]
	[ProtoMember(68)]
	public int   IsRelive;
	[JSonMember]
	[Column("ActivityDifficulty")]
	[ProtoMember(69)]
	public int   ActivityDifficulty;
	[JSonMember]
	[Column("NextDifficulty")]
	[ProtoMember(70)]
	public int   NextDifficulty;
	[JSonMember]
	[Column("StageGroup")]
	[ProtoMember(71)]
	public int   StageGroup;
	/// <summary>
	/// OpenDate is kept as a raw string and nothing here parses it, so its format is whatever the
	/// source provides.
	/// </summary>
	[JSonMember]
	[Column("OpenDate")]
	[ProtoMember(72)]
	public string   OpenDate;
	[JSonMember]
	[Column("ActivityDetails")]
	[ProtoMember(73)]
	public string   ActivityDetails;
	[JSonMember]
	[Column("ActivityIcon")]
	[ProtoMember(74)]
	public string   ActivityIcon;
	
	[JSonMember]
	[Column("RareDropType5")]
	[ProtoMember(75)]
	public int     RareDropType5;
	[JSonMember]
	[Column("RareDrop5ID")]
	[ProtoMember(76)]
	public int     RareDrop5ID;
	[JSonMember]
	[Column("RareDropType6")]
	[ProtoMember(77)]
	public int     RareDropType6;
	[JSonMember]
	[Column("RareDrop6ID")]
	[ProtoMember(78)]
	public int     RareDrop6ID;
	[JSonMember]
	[Column("RareDropType7")]
	[ProtoMember(79)]
	public int     RareDropType7;
	[JSonMember]
	[Column("RareDrop7ID")]
	[ProtoMember(80)]
	public int     RareDrop7ID;
	[JSonMember]
	[Column("RareDropType8")]
	[ProtoMember(81)]
	public int     RareDropType8;
	[JSonMember]
	[Column("RareDrop8ID")]
	[ProtoMember(82)]
	public int     RareDrop8ID;
	/// <summary>
	/// Tag 83 is the highest in use.
	/// </summary>
	[JSonMember]
	[Column("EnterTimes")]
	[ProtoMember(83)]
	public int     EnterTimes;

	/// <summary>
	/// The property has no ProtoMember, so protobuf-net does not write it separately; it only casts
	/// EventTypes both ways. A C# enum cast does not validate, so an int with no named
	/// ActivityEventType value passes through unchanged.
	/// </summary>
	public ActivityEventType ActivityEvent
	{
		get
		{
			return (ActivityEventType)EventTypes;
		}
		set 
		{
			EventTypes = (int) value;
		}
	}
}
