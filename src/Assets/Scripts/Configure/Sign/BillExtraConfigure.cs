using ProtoBuf;
using CodeTitans.JSon;

/// <summary>
/// Fields are declared out of tag order. Tags 1 to 6 are, in order, ID, BeginTime, EndTime, BillID,
/// Increment and ConstantFlag. The column "bDuring" fills ConstantFlag and the column "add" fills
/// Increment.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class BillExtraConfigure
{
	/// <summary>
	/// /开始时间
	/// </summary>
	[Column("beginTime")]
	[ProtoMember(2), JSonMember]
	public string BeginTime;
	/// <summary>
	/// /账单ID
	/// </summary>
	[Column("billID")]
	[ProtoMember(4), JSonMember]
	public float BillID;
	/// <summary>
	/// /是否常驻
	/// </summary>
	[Column("bDuring")]
	[ProtoMember(6), JSonMember]
	public int ConstantFlag;
	/// <summary>
	/// //结束时间
	/// </summary>
	[Column("endTime")]
	[ProtoMember(3), JSonMember]
	public string EndTime;
	/// <summary>
	/// /编号
	/// </summary>
	[Column("id")]
	[ProtoMember(1), JSonMember]
	public int ID;
	/// <summary>
	/// /数目
	/// </summary>
	[Column("add")]
	[ProtoMember(5), JSonMember]
	public int Increment;
}
