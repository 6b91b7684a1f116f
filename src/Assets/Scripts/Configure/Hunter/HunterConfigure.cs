using ProtoBuf;
using CodeTitans.JSon;

/// <summary>
/// Holds five star tiers, each with a probability field and a bag ID field. Tier n uses tags 2n+6
/// and 2n+7, so tier 1 uses 8 and 9, and tier 5 uses 16 and 17. The column strings for the bag
/// fields are written as Stag1BagId to Stag5BagId. Tags must stay fixed, because previously
/// serialized data is read by tag.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class HunterConfigure
{
	/// <summary>
	/// /编号ID
	/// </summary>
	[Column("id")]
	[ProtoMember(1), JSonMember]
	public int id;
	/// <summary>
	/// /猎人类型ID
	/// </summary>
	[Column("HunterType")]
	[ProtoMember(2), JSonMember]
	public int HunterType;
	/// <summary>
	/// /猎人名称ID
	/// </summary>
	[Column("HunterName")]
	[ProtoMember(3), JSonMember]
	public string HunterName;
	/// <summary>
	/// /对话
	/// </summary>
	[Column("Dialogue")]
	[ProtoMember(4), JSonMember]
	public string Dialogue;
	/// <summary>
	/// /花费类型
	/// </summary>
	[Column("CoinType")]
	[ProtoMember(5), JSonMember]
	public int CoinType;
	/// <summary>
	/// /价格
	/// </summary>
	[Column("Price")]
	[ProtoMember(6), JSonMember]
	public int Price;
	/// <summary>
	/// /时间间隔（0为点击，1为x分钟(Value+1)*5，2为x每日，3为x周，4为x月）
	/// </summary>
	[Column("TimeType")]
	[ProtoMember(7), JSonMember]
	public int TimeType;
	/// <summary>
	/// /一星概率
	/// </summary>
	[Column("Star1Pct")]
	[ProtoMember(8), JSonMember]
	public float Star1Pct;
	/// <summary>
	/// /一星总掉落数量
	/// </summary>
	[Column("Stag1BagId")]
	[ProtoMember(9), JSonMember]
	public int Stag1BagId;
	/// <summary>
	/// /二星概率
	/// </summary>
	[Column("Star2Pct")]
	[ProtoMember(10), JSonMember]
	public int Star2Pct;
	/// <summary>
	/// /二星总掉落数量
	/// </summary>
	[Column("Stag2BagId")]
	[ProtoMember(11), JSonMember]
	public int Stag2BagId;
	/// <summary>
	/// /三星概率
	/// </summary>
	[Column("Star3Pct")]
	[ProtoMember(12), JSonMember]
	public int Star3Pct;
	/// <summary>
	/// /三星总掉落数量
	/// </summary>
	[Column("Stag3BagId")]
	[ProtoMember(13), JSonMember]
	public int Stag3BagId;
	/// <summary>
	/// /四星概率
	/// </summary>
	[Column("Star4Pct")]
	[ProtoMember(14), JSonMember]
	public float Star4Pct;
	/// <summary>
	/// /四星总掉落数量
	/// </summary>
	[Column("Stag4BagId")]
	[ProtoMember(15), JSonMember]
	public int Stag4BagId;
	/// <summary>
	/// /五星概率
	/// </summary>
	[Column("Star5Pct")]
	[ProtoMember(16), JSonMember]
	public int Star5Pct;
	/// <summary>
	/// /五星总掉落数量
	/// </summary>
	[Column("Stag5BagId")]
	[ProtoMember(17), JSonMember]
	public int Stag5BagId;
}
