/*
 * Holds one row of daily sign-in reward settings: a reward ID, a VIP level and bonus multiplier,
 * and a sign-in currency type and cost.
 */
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract]
[JSonSerializable]
public class DailyLoginRewardConfigure
{
	/// <summary>
	/// Declared first but tagged 6, and protobuf-net orders fields by tag, not declaration.
	/// </summary>
	[Column("CurrencyCost")]
	[ProtoMember(6), JSonMember]
	public int CurrencyCost;
	[Column("ID")]
	[ProtoMember(1), JSonMember]
	public int ID;
	/// <summary>
	/// /关卡的物品编辑的ID
	/// </summary>
	[Column("rewardID")]
	[ProtoMember(2), JSonMember]
	public int RewardID;
	[Column("SignCurrencyType")]
	[ProtoMember(5), JSonMember]
	public int SignCurrencyType;
	[Column("VIPBonusMultiplier")]
	[ProtoMember(4), JSonMember]
	public float VIPBonusMultiplier;
	[Column("VIPBonusRequireLv")]
	[ProtoMember(3), JSonMember]
	public int VIPBonusRequireLv;
}
