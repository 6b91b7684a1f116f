/*
 * Holds one carriage reward table row, with up to eight reward slots of type, ID, amount and
 * price, readable from a table column, protobuf or JSON. RewardList turns the filled slots into
 * CKReward objects the first time it is read and keeps that list afterward. Because the list is
 * built only once, the slot fields must already be loaded before anything reads RewardList. Later
 * changes to the fields are not reflected in the list.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract]
[JSonSerializable]
public class CarriageRewardConfigure {
	/// <summary>
	/// Each field carries the same name in its Column attribute and a protobuf tag that rises by
	/// one per field (1 to 36). Changing a tag breaks data that was serialized with the old tags.
	/// </summary>
	[Column("id"),ProtoMember(1),JSonMember]
	public int id;
	[Column("region"),ProtoMember(2),JSonMember]
	public int region;
	[Column("rare"),ProtoMember(3),JSonMember]
	public int rare;
	[Column("nature"),ProtoMember(4),JSonMember]
	public int nature;
	/// <summary>
	/// Slots 0 to 7 follow one pattern: Type, ID, Amount, Price. RewardList treats a Type of 0 as
	/// an empty slot.
	/// </summary>
	[Column("reward0Type"),ProtoMember(5),JSonMember]
	public int reward0Type;
	[Column("reward0ID"),ProtoMember(6),JSonMember]
	public int reward0ID;
	[Column("reward0Amount"),ProtoMember(7),JSonMember]
	public int reward0Amount;
	[Column("reward0Price"),ProtoMember(8),JSonMember]
	public int reward0Price;
	[Column("reward1Type"),ProtoMember(9),JSonMember]
	public int reward1Type;
	[Column("reward1ID"),ProtoMember(10),JSonMember]
	public int reward1ID;
	[Column("reward1Amount"),ProtoMember(11),JSonMember]
	public int reward1Amount;
	[Column("reward1Price"),ProtoMember(12),JSonMember]
	public int reward1Price;
	[Column("reward2Type"),ProtoMember(13),JSonMember]
	public int reward2Type;
	[Column("reward2ID"),ProtoMember(14),JSonMember]
	public int reward2ID;
	[Column("reward2Amount"),ProtoMember(15),JSonMember]
	public int reward2Amount;
	[Column("reward2Price"),ProtoMember(16),JSonMember]
	public int reward2Price;
	[Column("reward3Type"),ProtoMember(17),JSonMember]
	public int reward3Type;
	[Column("reward3ID"),ProtoMember(18),JSonMember]
	public int reward3ID;
	[Column("reward3Amount"),ProtoMember(19),JSonMember]
	public int reward3Amount;
	[Column("reward3Price"),ProtoMember(20),JSonMember]
	public int reward3Price;
	[Column("reward4Type"),ProtoMember(21),JSonMember]
	public int reward4Type;
	[Column("reward4ID"),ProtoMember(22),JSonMember]
	public int reward4ID;
	[Column("reward4Amount"),ProtoMember(23),JSonMember]
	public int reward4Amount;
	[Column("reward4Price"),ProtoMember(24),JSonMember]
	public int reward4Price;
	[Column("reward5Type"),ProtoMember(25),JSonMember]
	public int reward5Type;
	[Column("reward5ID"),ProtoMember(26),JSonMember]
	public int reward5ID;
	[Column("reward5Amount"),ProtoMember(27),JSonMember]
	public int reward5Amount;
	[Column("reward5Price"),ProtoMember(28),JSonMember]
	public int reward5Price;
	[Column("reward6Type"),ProtoMember(29),JSonMember]
	public int reward6Type;
	[Column("reward6ID"),ProtoMember(30),JSonMember]
	public int reward6ID;
	[Column("reward6Amount"),ProtoMember(31),JSonMember]
	public int reward6Amount;
	[Column("reward6Price"),ProtoMember(32),JSonMember]
	public int reward6Price;
	[Column("reward7Type"),ProtoMember(33),JSonMember]
	public int reward7Type;
	[Column("reward7ID"),ProtoMember(34),JSonMember]
	public int reward7ID;
	[Column("reward7Amount"),ProtoMember(35),JSonMember]
	public int reward7Amount;
	[Column("reward7Price"),ProtoMember(36),JSonMember]
	public int reward7Price;

	/// <summary>
	/// Cache for RewardList. It has no serialization attributes, so it stays null after loading
	/// until the first read.
	/// </summary>
	private List<CKReward> m_rewardList;
	
	/// <summary>
	/// Walks slots 0 to 7 in order and adds one CKReward for each non-zero type, copying type, ID
	/// and amount. The price is not copied. For example, types {3,0,5,0,0,0,0,0} give a list of two
	/// rewards, built from slots 0 and 2. If every type is 0, the list is empty but not null.
	/// </summary>
	public List<CKReward> RewardList {
		get {
			if (m_rewardList == null) {
				m_rewardList = new List<CKReward>();
				if (reward0Type != 0) {
					m_rewardList.Add(new CKReward() { type = reward0Type, id = reward0ID, count = reward0Amount });
				}
				if (reward1Type != 0)
				{
					m_rewardList.Add(new CKReward() { type = reward1Type, id = reward1ID, count = reward1Amount });
				}
				if (reward2Type != 0)
				{
					m_rewardList.Add(new CKReward() { type = reward2Type, id = reward2ID, count = reward2Amount });
				}
				if (reward3Type != 0)
				{
					m_rewardList.Add(new CKReward() { type = reward3Type, id = reward3ID, count = reward3Amount });
				}
				if (reward4Type != 0)
				{
					m_rewardList.Add(new CKReward() { type = reward4Type, id = reward4ID, count = reward4Amount });
				}
				if (reward5Type != 0)
				{
					m_rewardList.Add(new CKReward() { type = reward5Type, id = reward5ID, count = reward5Amount });
				}
				if (reward6Type != 0)
				{
					m_rewardList.Add(new CKReward() { type = reward6Type, id = reward6ID, count = reward6Amount });
				}
				if (reward7Type != 0)
				{
					m_rewardList.Add(new CKReward() { type = reward7Type, id = reward7ID, count = reward7Amount });
				}
			}
			// The same cached instance is returned on every read, so a caller that adds to or
			// removes from it changes what later callers see.
			return m_rewardList;
		}
	}
}
