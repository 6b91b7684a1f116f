/*
 * Holds one reward configuration row that can be read from protobuf, JSON or a column-mapped
 * table, and turns its twenty flat reward slots into a list. Each slot k (0 to 19) is a triple of
 * fields: type, item ID and value. RewardList reads those triples the first time it is asked and
 * keeps the result, so the fields must be filled before the list is first read. Fields changed
 * after that first read are not seen by the list.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using ProtoBuf;

[JSonSerializable]
[ProtoContract]
public class CKRewardConfigure {
	/// <summary>
	/// Parameterless constructor with no body, so a new instance starts with every int at 0 and
	/// both strings null, which RewardList reads as all slots empty.
	/// </summary>
	public CKRewardConfigure ()
	{
	}
	/// <summary>
	/// The ProtoMember numbers are the protobuf wire tags, so renumbering a field makes data
	/// written with the old tags land in the wrong field or be dropped. Column names map each field
	/// to a table column of the same name.
	/// </summary>
	[ProtoMember(1)]
	[JSonMember]
	[Column("id")]
	public int id;

	[ProtoMember(2)]
	[JSonMember]
	[Column("titleID")]
	public string titleID;

	[ProtoMember(3)]
	[JSonMember]
	[Column("textID")]
	public string textID;

	/// <summary>
	/// Slot k puts its type, item ID and value at tags 3k+4, 3k+5 and 3k+6. For slot 0 that gives
	/// 4, 5 and 6, and for slot 19 it gives 61, 62 and 63. A slot counts only when both its type
	/// and its value are above zero.
	/// </summary>
	[ProtoMember(4)]
	[JSonMember]
	[Column("reward0Type")]
	public int reward0Type;

	/// <summary>
	/// The item ID is copied into CKReward.id as it stands and is never checked, so a slot with ID
	/// 0 is still listed if its type and value are positive.
	/// </summary>
	[ProtoMember(5)]
	[JSonMember]
	[Column("rewardItem0ID")]
	public int rewardItem0ID;

	/// <summary>
	/// Becomes CKReward.count. Zero or a negative number drops the whole slot from RewardList.
	/// </summary>
	[ProtoMember(6)]
	[JSonMember]
	[Column("reward0Value")]
	public int reward0Value;

	[ProtoMember(7)]
	[JSonMember]
	[Column("reward1Type")]
	public int reward1Type;

	[ProtoMember(8)]
	[JSonMember]
	[Column("rewardItem1ID")]
	public int rewardItem1ID;

	[ProtoMember(9)]
	[JSonMember]
	[Column("reward1Value")]
	public int reward1Value;

	[ProtoMember(10)]
	[JSonMember]
	[Column("reward2Type")]
	public int reward2Type;

	[ProtoMember(11)]
	[JSonMember]
	[Column("rewardItem2ID")]
	public int rewardItem2ID;

	[ProtoMember(12)]
	[JSonMember]
	[Column("reward2Value")]
	public int reward2Value;

	[ProtoMember(13)]
	[JSonMember]
	[Column("reward3Type")]
	public int reward3Type;

	[ProtoMember(14)]
	[JSonMember]
	[Column("rewardItem3ID")]
	public int rewardItem3ID;

	[ProtoMember(15)]
	[JSonMember]
	[Column("reward3Value")]
	public int reward3Value;

	[ProtoMember(16)]
	[JSonMember]
	[Column("reward4Type")]
	public int reward4Type;

	[ProtoMember(17)]
	[JSonMember]
	[Column("rewardItem4ID")]
	public int rewardItem4ID;

	[ProtoMember(18)]
	[JSonMember]
	[Column("reward4Value")]
	public int reward4Value;

	[ProtoMember(19)]
	[JSonMember]
	[Column("reward5Type")]
	public int reward5Type;

	[ProtoMember(20)]
	[JSonMember]
	[Column("rewardItem5ID")]
	public int rewardItem5ID;

	[ProtoMember(21)]
	[JSonMember]
	[Column("reward5Value")]
	public int reward5Value;

	[ProtoMember(22)]
	[JSonMember]
	[Column("reward6Type")]
	public int reward6Type;

	[ProtoMember(23)]
	[JSonMember]
	[Column("rewardItem6ID")]
	public int rewardItem6ID;

	[ProtoMember(24)]
	[JSonMember]
	[Column("reward6Value")]
	public int reward6Value;

	[ProtoMember(25)]
	[JSonMember]
	[Column("reward7Type")]
	public int reward7Type;

	[ProtoMember(26)]
	[JSonMember]
	[Column("rewardItem7ID")]
	public int rewardItem7ID;

	[ProtoMember(27)]
	[JSonMember]
	[Column("reward7Value")]
	public int reward7Value;

	[ProtoMember(28)]
	[JSonMember]
	[Column("reward8Type")]
	public int reward8Type;

	[ProtoMember(29)]
	[JSonMember]
	[Column("rewardItem8ID")]
	public int rewardItem8ID;

	[ProtoMember(30)]
	[JSonMember]
	[Column("reward8Value")]
	public int reward8Value;

	[ProtoMember(31)]
	[JSonMember]
	[Column("reward9Type")]
	public int reward9Type;

	[ProtoMember(32)]
	[JSonMember]
	[Column("rewardItem9ID")]
	public int rewardItem9ID;

	[ProtoMember(33)]
	[JSonMember]
	[Column("reward9Value")]
	public int reward9Value;

	[ProtoMember(34)]
	[JSonMember]
	[Column("reward10Type")]
	public int reward10Type;

	[ProtoMember(35)]
	[JSonMember]
	[Column("rewardItem10ID")]
	public int rewardItem10ID;

	[ProtoMember(36)]
	[JSonMember]
	[Column("reward10Value")]
	public int reward10Value;

	[ProtoMember(37)]
	[JSonMember]
	[Column("reward11Type")]
	public int reward11Type;

	[ProtoMember(38)]
	[JSonMember]
	[Column("rewardItem11ID")]
	public int rewardItem11ID;

	[ProtoMember(39)]
	[JSonMember]
	[Column("reward11Value")]
	public int reward11Value;

	[ProtoMember(40)]
	[JSonMember]
	[Column("reward12Type")]
	public int reward12Type;

	[ProtoMember(41)]
	[JSonMember]
	[Column("rewardItem12ID")]
	public int rewardItem12ID;

	[ProtoMember(42)]
	[JSonMember]
	[Column("reward12Value")]
	public int reward12Value;

	[ProtoMember(43)]
	[JSonMember]
	[Column("reward13Type")]
	public int reward13Type;

	[ProtoMember(44)]
	[JSonMember]
	[Column("rewardItem13ID")]
	public int rewardItem13ID;

	[ProtoMember(45)]
	[JSonMember]
	[Column("reward13Value")]
	public int reward13Value;

	[ProtoMember(46)]
	[JSonMember]
	[Column("reward14Type")]
	public int reward14Type;

	[ProtoMember(47)]
	[JSonMember]
	[Column("rewardItem14ID")]
	public int rewardItem14ID;

	[ProtoMember(48)]
	[JSonMember]
	[Column("reward14Value")]
	public int reward14Value;

	[ProtoMember(49)]
	[JSonMember]
	[Column("reward15Type")]
	public int reward15Type;

	[ProtoMember(50)]
	[JSonMember]
	[Column("rewardItem15ID")]
	public int rewardItem15ID;

	[ProtoMember(51)]
	[JSonMember]
	[Column("reward15Value")]
	public int reward15Value;

	[ProtoMember(52)]
	[JSonMember]
	[Column("reward16Type")]
	public int reward16Type;

	[ProtoMember(53)]
	[JSonMember]
	[Column("rewardItem16ID")]
	public int rewardItem16ID;

	[ProtoMember(54)]
	[JSonMember]
	[Column("reward16Value")]
	public int reward16Value;

	[ProtoMember(55)]
	[JSonMember]
	[Column("reward17Type")]
	public int reward17Type;

	[ProtoMember(56)]
	[JSonMember]
	[Column("rewardItem17ID")]
	public int rewardItem17ID;

	[ProtoMember(57)]
	[JSonMember]
	[Column("reward17Value")]
	public int reward17Value;

	[ProtoMember(58)]
	[JSonMember]
	[Column("reward18Type")]
	public int reward18Type;

	[ProtoMember(59)]
	[JSonMember]
	[Column("rewardItem18ID")]
	public int rewardItem18ID;

	[ProtoMember(60)]
	[JSonMember]
	[Column("reward18Value")]
	public int reward18Value;

	[ProtoMember(61)]
	[JSonMember]
	[Column("reward19Type")]
	public int reward19Type;

	[ProtoMember(62)]
	[JSonMember]
	[Column("rewardItem19ID")]
	public int rewardItem19ID;

	/// <summary>
	/// The last slot. A twenty-first reward would need new fields at tags 64 to 66 and a matching
	/// check in RewardList.
	/// </summary>
	[ProtoMember(63)]
	[JSonMember]
	[Column("reward19Value")]
	public int reward19Value;
	/// <summary>
	/// Cache for RewardList. It has no ProtoMember, JSonMember or Column attribute, so it is not
	/// one of the stored fields, and it stays null until RewardList is first read.
	/// </summary>
	List<CKReward> m_rewardList;
	/// <summary>
	/// Returns the same list object on every read, so a caller that adds to or removes from it
	/// changes what all later callers see.
	/// </summary>
	public List<CKReward> RewardList
	{
		get
		{
			// Builds the list only on the first read. Null is the only sign that it has not been
			// built yet.
			if(m_rewardList == null)
			{
				// If no slot passes its check, the cached list is empty rather than null, so
				// callers can iterate it without a null test.
				m_rewardList = new List<CKReward>();
				
				// Skips slots whose type or value is zero or negative. For example, with type 3,
				// item 1001 and value 5 the slot becomes {type=3, id=1001, count=5}, but with
				// value 0 it is skipped.
				if(reward0Type > 0 && reward0Value > 0)
				{
					// Rewards keep their slot order, and gaps close up. If only slots 0 and 2 are
					// filled, the list holds two entries, at indices 0 and 1.
					m_rewardList.Add(new CKReward(){type=reward0Type,id=rewardItem0ID,count=reward0Value});
				}
				if(reward1Type > 0 && reward1Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward1Type,id=rewardItem1ID,count=reward1Value});
				}
				if(reward2Type > 0 && reward2Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward2Type,id=rewardItem2ID,count=reward2Value});
				}
				if(reward3Type > 0 && reward3Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward3Type,id=rewardItem3ID,count=reward3Value});
				}
				if(reward4Type > 0 && reward4Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward4Type,id=rewardItem4ID,count=reward4Value});
				}
				if(reward5Type > 0 && reward5Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward5Type,id=rewardItem5ID,count=reward5Value});
				}
				if(reward6Type > 0 && reward6Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward6Type,id=rewardItem6ID,count=reward6Value});
				}
				if(reward7Type > 0 && reward7Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward7Type,id=rewardItem7ID,count=reward7Value});
				}
				if(reward8Type > 0 && reward8Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward8Type,id=rewardItem8ID,count=reward8Value});
				}
				if(reward9Type > 0 && reward9Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward9Type,id=rewardItem9ID,count=reward9Value});
				}
				if(reward10Type > 0 && reward10Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward10Type,id=rewardItem10ID,count=reward10Value});
				}
				if(reward11Type > 0 && reward11Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward11Type,id=rewardItem11ID,count=reward11Value});
				}
				if(reward12Type > 0 && reward12Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward12Type,id=rewardItem12ID,count=reward12Value});
				}
				if(reward13Type > 0 && reward13Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward13Type,id=rewardItem13ID,count=reward13Value});
				}
				if(reward14Type > 0 && reward14Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward14Type,id=rewardItem14ID,count=reward14Value});
				}
				if(reward15Type > 0 && reward15Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward15Type,id=rewardItem15ID,count=reward15Value});
				}
				if(reward16Type > 0 && reward16Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward16Type,id=rewardItem16ID,count=reward16Value});
				}
				if(reward17Type > 0 && reward17Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward17Type,id=rewardItem17ID,count=reward17Value});
				}
				if(reward18Type > 0 && reward18Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward18Type,id=rewardItem18ID,count=reward18Value});
				}
				// Same check as the slots above, applied to the final slot.
				if(reward19Type > 0 && reward19Value > 0)
				{
					m_rewardList.Add(new CKReward(){type=reward19Type,id=rewardItem19ID,count=reward19Value});
				}
			}
			// Later reads return this stored list and do not look at the slot fields again.
			return m_rewardList;
		}
	}
}
