/*
 * Holds one reward slot (type, item ID, value) keyed by ID, with protobuf tags ordered type, item,
 * value.
 */
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract]
[JSonSerializable]
public class DailyLoginRewardIndexConfigure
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
	[Column("rewardItem0ID")]
	[ProtoMember(3), JSonMember]
	public int RewardItem0Id;
}
