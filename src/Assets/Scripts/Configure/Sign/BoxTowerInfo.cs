using ProtoBuf;
using CodeTitans.JSon;

/// <summary>
/// The class name BoxTowerConfigure differs from its file name BoxTowerInfo. Tags 2 and 3 hold the
/// box pictures before and after opening. These are followed by fifteen item slots of type, ID and
/// count. Slot n uses tags 3n+1, 3n+2 and 3n+3, so slot 1 uses 4, 5 and 6, and slot 15 uses 46, 47
/// and 48. A sixteenth slot would take 49 to 51. The item fields are lower-case while their column
/// strings start upper-case, for example itemType1 is filled from "ItemType1". Keep every tag
/// unchanged, because stored data is matched by tag and a shifted tag moves values between slots.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class BoxTowerConfigure
{
	/// <summary>
	/// The column "id" fills BoxId, which is the key on tag 1.
	/// </summary>
	[Column("id")]
	[ProtoMember(1), JSonMember]
	public int BoxId;
	/// <summary>
	/// /宝箱存在状态图片
	/// </summary>
	[Column("BoxPic")]
	[ProtoMember(2), JSonMember]
	public string BoxPic;
	/// <summary>
	/// /宝箱打开后状态
	/// </summary>
	[Column("BoxPicOpen")]
	[ProtoMember(3), JSonMember]
	public string BoxPicOpen;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType1")]
	[ProtoMember(4), JSonMember]
	public int itemType1;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID1")]
	[ProtoMember(5), JSonMember]
	public int itemID1;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount1")]
	[ProtoMember(6), JSonMember]
	public int itemCount1;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType2")]
	[ProtoMember(7), JSonMember]
	public int itemType2;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID2")]
	[ProtoMember(8), JSonMember]
	public int itemID2;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount2")]
	[ProtoMember(9), JSonMember]
	public int itemCount2;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType3")]
	[ProtoMember(10), JSonMember]
	public int itemType3;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID3")]
	[ProtoMember(11), JSonMember]
	public int itemID3;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount3")]
	[ProtoMember(12), JSonMember]
	public int itemCount3;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType4")]
	[ProtoMember(13), JSonMember]
	public int itemType4;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID4")]
	[ProtoMember(14), JSonMember]
	public int itemID4;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount4")]
	[ProtoMember(15), JSonMember]
	public int itemCount4;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType5")]
	[ProtoMember(16), JSonMember]
	public int itemType5;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID5")]
	[ProtoMember(17), JSonMember]
	public int itemID5;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount5")]
	[ProtoMember(18), JSonMember]
	public int itemCount5;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType6")]
	[ProtoMember(19), JSonMember]
	public int itemType6;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID6")]
	[ProtoMember(20), JSonMember]
	public int itemID6;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount6")]
	[ProtoMember(21), JSonMember]
	public int itemCount6;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType7")]
	[ProtoMember(22), JSonMember]
	public int itemType7;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID7")]
	[ProtoMember(23), JSonMember]
	public int itemID7;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount7")]
	[ProtoMember(24), JSonMember]
	public int itemCount7;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType8")]
	[ProtoMember(25), JSonMember]
	public int itemType8;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID8")]
	[ProtoMember(26), JSonMember]
	public int itemID8;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount8")]
	[ProtoMember(27), JSonMember]
	public int itemCount8;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType9")]
	[ProtoMember(28), JSonMember]
	public int itemType9;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID9")]
	[ProtoMember(29), JSonMember]
	public int itemID9;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount9")]
	[ProtoMember(30), JSonMember]
	public int itemCount9;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType10")]
	[ProtoMember(31), JSonMember]
	public int itemType10;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID10")]
	[ProtoMember(32), JSonMember]
	public int itemID10;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount10")]
	[ProtoMember(33), JSonMember]
	public int itemCount10;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType11")]
	[ProtoMember(34), JSonMember]
	public int itemType11;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID11")]
	[ProtoMember(35), JSonMember]
	public int itemID11;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount11")]
	[ProtoMember(36), JSonMember]
	public int itemCount11;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType12")]
	[ProtoMember(37), JSonMember]
	public int itemType12;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID12")]
	[ProtoMember(38), JSonMember]
	public int itemID12;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount12")]
	[ProtoMember(39), JSonMember]
	public int itemCount12;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType13")]
	[ProtoMember(40), JSonMember]
	public int itemType13;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID13")]
	[ProtoMember(41), JSonMember]
	public int itemID13;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount13")]
	[ProtoMember(42), JSonMember]
	public int itemCount13;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType14")]
	[ProtoMember(43), JSonMember]
	public int itemType14;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID14")]
	[ProtoMember(44), JSonMember]
	public int itemID14;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount14")]
	[ProtoMember(45), JSonMember]
	public int itemCount14;
	/// <summary>
	/// /物品类型
	/// </summary>
	[Column("ItemType15")]
	[ProtoMember(46), JSonMember]
	public int itemType15;
	/// <summary>
	/// /物品编号
	/// </summary>
	[Column("ItemID15")]
	[ProtoMember(47), JSonMember]
	public int itemID15;
	/// <summary>
	/// /物品数量
	/// </summary>
	[Column("ItemCount15")]
	[ProtoMember(48), JSonMember]
	public int itemCount15;
}
