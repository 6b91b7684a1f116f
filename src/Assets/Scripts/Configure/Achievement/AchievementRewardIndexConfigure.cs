/*
 * Holds one row of achievement reward data: an ID and three reward slots, each with a type, an
 * item ID and a value. Each row can be filled from a table column, protobuf binary or JSON.
 */
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract]
[JSonSerializable]
public class AchievementRewardIndexConfigure
{
	[Column("id")]
	[ProtoMember(1), JSonMember]
	public int ID;
	[Column("reward0Type")]
	[ProtoMember(2), JSonMember]
	public int Reward0Type;
	[Column("reward0Value")]
	[ProtoMember(4), JSonMember]
	public int Reward0Value;
	/// <summary>
	/// Tag 3 comes before tag 4 on the wire, whatever the order in the source, so keep each slot's
	/// tags unchanged.
	/// </summary>
	[Column("rewardItem0ID")]
	[ProtoMember(3), JSonMember]
	public int RewardItem0Id;
	[Column("reward1Type")]
	[ProtoMember(5), JSonMember]
	public int Reward1Type;
	[Column("reward1Value")]
	[ProtoMember(7), JSonMember]
	public int Reward1Value;
	[Column("rewardItem1ID")]
	[ProtoMember(6), JSonMember]
	public int RewardItem1Id;
	[Column("reward2Type")]
	[ProtoMember(8), JSonMember]
	public int Reward2Type;
	[Column("reward2Value")]
	[ProtoMember(10), JSonMember]
	public int Reward2Value;
	[Column("rewardItem2ID")]
	[ProtoMember(9), JSonMember]
	public int RewardItem2Id;
}
