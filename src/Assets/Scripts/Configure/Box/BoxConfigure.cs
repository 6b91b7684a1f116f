using ProtoBuf;
using CodeTitans.JSon;

/// <summary>
/// AP and BP costs sit on tags 4 to 7. They are followed by six item slots of item, quantity and
/// price. Slot n uses tags 3n+5, 3n+6 and 3n+7, so slot 1 uses 8, 9 and 10, and slot 6 uses 23, 24
/// and 25. A seventh slot would need tags from 26 on. Declaration order matches tag order here, but
/// the tags still decide how stored data is read, so changing one breaks data already serialized.
/// The lower-case field names are part of the public surface and are kept as declared.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class BoxConfigure
{
	/// <summary>
	/// /宝箱ID
	/// </summary>
	[Column("BoxId")]
	[ProtoMember(1), JSonMember]
	public int BoxId;
	/// <summary>
	/// /关卡ID
	/// </summary>
	[Column("LevelId")]
	[ProtoMember(2), JSonMember]
	public int LevelId;
	/// <summary>
	/// /段落ID
	/// </summary>
	[Column("StageId")]
	[ProtoMember(3), JSonMember]
	public int StageId;
	/// <summary>
	/// /花费AP
	/// </summary>
	[Column("AP")]
	[ProtoMember(4), JSonMember]
	public int AP;
	/// <summary>
	/// /可替换BP
	/// </summary>
	[Column("ApPrice")]
	[ProtoMember(5), JSonMember]
	public int ApPrice;
	/// <summary>
	/// /花费BP
	/// </summary>
	[Column("BP")]
	[ProtoMember(6), JSonMember]
	public int BP;
	/// <summary>
	/// /可替换钻石
	/// </summary>
	[Column("BpPrice")]
	[ProtoMember(7), JSonMember]
	public int BpPrice;
	/// <summary>
	/// /物品1
	/// </summary>
	[Column("item1")]
	[ProtoMember(8), JSonMember]
	public int item1;
	/// <summary>
	/// /物品1数量
	/// </summary>
	[Column("item1Quantity")]
	[ProtoMember(9), JSonMember]
	public int item1Quantity;
	/// <summary>
	/// /物品1价格
	/// </summary>
	[Column("item1Price")]
	[ProtoMember(10), JSonMember]
	public int item1Price;
	/// <summary>
	/// /物品2
	/// </summary>
	[Column("item2")]
	[ProtoMember(11), JSonMember]
	public int item2;
	/// <summary>
	/// /物品2数量
	/// </summary>
	[Column("item2Quantity")]
	[ProtoMember(12), JSonMember]
	public int item2Quantity;
	/// <summary>
	/// /物品2价格
	/// </summary>
	[Column("item2Price")]
	[ProtoMember(13), JSonMember]
	public int item2Price;
	/// <summary>
	/// /物品3
	/// </summary>
	[Column("item3")]
	[ProtoMember(14), JSonMember]
	public int item3;
	/// <summary>
	/// /物品3数量
	/// </summary>
	[Column("item3Quantity")]
	[ProtoMember(15), JSonMember]
	public int item3Quantity;
	/// <summary>
	/// /物品3价格
	/// </summary>
	[Column("item3Price")]
	[ProtoMember(16), JSonMember]
	public int item3Price;
	/// <summary>
	/// /物品4
	/// </summary>
	[Column("item4")]
	[ProtoMember(17), JSonMember]
	public int item4;
	/// <summary>
	/// /物品4数量
	/// </summary>
	[Column("item4Quantity")]
	[ProtoMember(18), JSonMember]
	public int item4Quantity;
	/// <summary>
	/// /物品4价格
	/// </summary>
	[Column("item4Price")]
	[ProtoMember(19), JSonMember]
	public int item4Price;
	/// <summary>
	/// /物品5
	/// </summary>
	[Column("item5")]
	[ProtoMember(20), JSonMember]
	public int item5;
	/// <summary>
	/// /物品5数量
	/// </summary>
	[Column("item5Quantity")]
	[ProtoMember(21), JSonMember]
	public int item5Quantity;
	/// <summary>
	/// /物品5价格
	/// </summary>
	[Column("item5Price")]
	[ProtoMember(22), JSonMember]
	public int item5Price;
	/// <summary>
	/// /物品6
	/// </summary>
	[Column("item6")]
	[ProtoMember(23), JSonMember]
	public int item6;
	/// <summary>
	/// /物品6数量
	/// </summary>
	[Column("item6Quantity")]
	[ProtoMember(24), JSonMember]
	public int item6Quantity;
	/// <summary>
	/// /物品6价格
	/// </summary>
	[Column("item6Price")]
	[ProtoMember(25), JSonMember]
	public int item6Price;
}
