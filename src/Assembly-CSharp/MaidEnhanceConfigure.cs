/*
 * Holds one maid enhancement row: the maximum level, plus a per-level gain and an item ID for each
 * of the four attributes atk, def, hp and alc. The item IDs are resolved once into ItemConfigure
 * entries found in the global item table.
 */
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract]
[JSonSerializable]
public class MaidEnhanceConfigure
{
	[Column("id"), ProtoMember(1), JSonMember]
	public int id;
	[Column("EnhanceLvMax"), ProtoMember(2), JSonMember]
	public int EnhanceLvMax;
	[Column("ATKUpPerLv"), ProtoMember(3), JSonMember]
	public int ATKUpPerLv;
	[Column("ATKItem"), ProtoMember(4), JSonMember]
	public int ATKItem;
	[Column("DEFUpPerLv"), ProtoMember(5), JSonMember]
	public int DEFUpPerLv;
	[Column("DEFItem"), ProtoMember(6), JSonMember]
	public int DEFItem;
	[Column("HPUpPerLv"), ProtoMember(7), JSonMember]
	public int HPUpPerLv;
	[Column("HPItem"), ProtoMember(8), JSonMember]
	public int HPItem;
	[Column("ALCUpPerLv"), ProtoMember(9), JSonMember]
	public int ALCUpPerLv;
	[Column("ALCItem"), ProtoMember(10), JSonMember]
	public int ALCItem;

	/// <summary>
	/// Returns 0 for any attribute value outside the four handled cases.
	/// </summary>
	public int GetUpPerLv(MaidInfo.E_Attr attr)
	{
		switch(attr) {
		case MaidInfo.E_Attr.atk:		return ATKUpPerLv;
		case MaidInfo.E_Attr.def:		return DEFUpPerLv;
		case MaidInfo.E_Attr.hp:		return HPUpPerLv;
		case MaidInfo.E_Attr.alc:		return ALCUpPerLv;
		}
		return 0;
	}

	private int GetItemID(MaidInfo.E_Attr attr)
	{
		switch (attr) {
		case MaidInfo.E_Attr.atk:		return ATKItem;
		case MaidInfo.E_Attr.def:		return DEFItem;
		case MaidInfo.E_Attr.hp:		return HPItem;
		case MaidInfo.E_Attr.alc:		return ALCItem;
		}
		return 0;
	}

	/// <summary>
	/// Cache of four item configurations, filled on first access.
	/// </summary>
	private ItemConfigure[] m_itemConfs;
	/// <summary>
	/// Slot i holds the item whose ItemId matches the ID for (MaidInfo.E_Attr)i, so enum values 0
	/// to 3 must map to atk, def, hp and alc. A slot stays at its default when no item matches.
	/// </summary>
	private ItemConfigure[] ItemConfs {
		get {
			if (m_itemConfs == null) {
				int n = 4;
				m_itemConfs = new ItemConfigure[n];
				for(int i = 0; i < n; ++i) {
					m_itemConfs[i] = StaticConfigure.ins.items.Find(x=>(x.ItemId == GetItemID((MaidInfo.E_Attr)i)));
				}
			}
			return m_itemConfs;
		}
	}

	/// <summary>
	/// Indexes the cache directly by (int)attr. Values outside 0 to 3 throw
	/// IndexOutOfRangeException.
	/// </summary>
	public ItemConfigure GetItemConf(MaidInfo.E_Attr attr)
	{
		return ItemConfs[(int)attr];
	}

	/// <summary>
	/// Takes EnhanceLvMax from the last maidEnhances row through Tail, so the row order of that
	/// table decides the result.
	/// </summary>
	public static int MAXEnhanceLevel
	{
		get {
			return StaticConfigure.ins.maidEnhances.Tail().EnhanceLvMax;
		}
	}
}
