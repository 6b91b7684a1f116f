using ProtoBuf;
using CodeTitans.JSon;

/// <summary>
/// Fields are declared out of tag order. Serialized data is matched by ProtoMember tag, not by
/// position, so keep each tag fixed when moving or renaming a field, or existing data loads into
/// the wrong field.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class AchievementConfigure
{
	[Column("id")]
	[ProtoMember(1), JSonMember]
	public int ID;
	/// <summary>
	/// 成就图标路径
	/// </summary>
	[Column("icon")]
	[ProtoMember(5), JSonMember]
	public string Icon;
	/// <summary>
	/// 成就中要显示的数据
	/// </summary>
	[Column("isShow")]
	[ProtoMember(2), JSonMember]
	public int IsShow;
	/// <summary>
	/// 成就中要显示的数据
	/// </summary>
	[Column("parameter1")]
	[ProtoMember(7), JSonMember]
	public int Parameter1;
	/// <summary>
	/// 成就中要显示的数据
	/// </summary>
	[Column("parameter2")]
	[ProtoMember(8), JSonMember]
	public int Parameter2;
	/// <summary>
	/// 成就中要显示的数据
	/// </summary>
	[Column("parameter3")]
	[ProtoMember(9), JSonMember]
	public int Parameter3;
	/// <summary>
	/// The column name "reward" differs from the field name RewardID.
	/// </summary>
	[Column("reward")]
	[ProtoMember(10), JSonMember]
	public int RewardID;
	/// <summary>
	/// The column name "type" differs from the field name CategoryType.
	/// </summary>
	[Column("type")]
	[ProtoMember(6), JSonMember]
	public int CategoryType;
	/// <summary>
	/// 成就触发条件2
	/// </summary>
	[Column("singleMode")]
	[ProtoMember(4), JSonMember]
	public int SingleMode;
	/// <summary>
	/// 成就触发条件1
	/// </summary>
	[Column("subType")]
	[ProtoMember(3), JSonMember]
	public int SubType;
	/// <summary>
	/// 是否累加的事件类型（0为常规，1为不清空）
	/// </summary>
	[Column("typeIsAccumulative")]
	[ProtoMember(11), JSonMember]
	public int Accumulative;
	/// <summary>
	/// 跳转标志
	/// </summary>
	[Column("gotoAction")]
	[ProtoMember(12), JSonMember]
	public int GotoAction;
}
