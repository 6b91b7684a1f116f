/*
 * Computes how many enhancement items are needed. It multiplies a quadratic in rarity by a
 * quadratic in the target level and floors the product.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract]
[JSonSerializable]
public class MaidEnhanceItemFormulaConfigure
{
	[Column("rareSqrtFactor"), ProtoMember(1), JSonMember]
	public float rareSqrtFactor;
	[Column("rareLinrFactor"), ProtoMember(2), JSonMember]
	public float rareLinrFactor;
	[Column("rareConst"), ProtoMember(3), JSonMember]
	public float rareConst;
	[Column("lvSqrtFactor"), ProtoMember(4), JSonMember]
	public float lvSqrtFactor;
	[Column("lvLinrFactor"), ProtoMember(5), JSonMember]
	public float lvLinrFactor;
	[Column("lvConst"), ProtoMember(6), JSonMember]
	public float lvConst;

	/// <summary>
	/// Example: rarity factors 1, 0, 0 with rarity 3 give 9, and level factors 0, 2, 1 with target
	/// level 5 give 11, so the result is 99. Flooring turns 2.7 into 2 and -0.5 into -1.
	/// </summary>
	public int GetItemCount(int rarity, int targetLevel)
	{
		float n = (rareSqrtFactor * rarity * rarity + rareLinrFactor * rarity + rareConst)
			* (lvSqrtFactor * targetLevel * targetLevel + lvLinrFactor * targetLevel + lvConst);
		return Mathf.FloorToInt(n);
	}
}
