/*
 * Holds one configuration row of up to eight maid ids, keyed by id and mapped for protobuf, JSON
 * and column-based loading. MaidConfs resolves those ids against StaticConfigure.ins.maids on
 * first read and caches the result.
 */
using System.Collections.Generic;
using ProtoBuf;
[ProtoContract]
[CodeTitans.JSon.JSonSerializable]
public class ComboMaidConfigure
{
	private MaidConfigure[] m_maidConfs;
	
	public ComboMaidConfigure()
	{
	}
	
	private static void AddMaidConf(ref List<MaidConfigure> maidConfs, int maidID)
	{
		// Ids of zero or below are skipped as empty slots, and ids missing from the maid table are
		// dropped, so the result can be shorter than eight but has no gaps.
		if (maidID <= 0)
			return;
		MaidConfigure maidConf = StaticConfigureExtension.Find<MaidConfigure>(StaticConfigure.ins.maids, x => x.id == maidID);
		if (maidConf != null)
			maidConfs.Add(maidConf);
	}
	
	public MaidConfigure[] MaidConfs
	{
		get
		{
			// Built once and cached, so later changes to maid1 through maid8 are not picked up.
			// For example, maid1=3, maid2=0, maid3=7 gives the configs for 3 then 7.
			if (m_maidConfs == null)
			{
				List<MaidConfigure> maidConfs = new List<MaidConfigure>();
				AddMaidConf(ref maidConfs, this.maid1);
				AddMaidConf(ref maidConfs, this.maid2);
				AddMaidConf(ref maidConfs, this.maid3);
				AddMaidConf(ref maidConfs, this.maid4);
				AddMaidConf(ref maidConfs, this.maid5);
				AddMaidConf(ref maidConfs, this.maid6);
				AddMaidConf(ref maidConfs, this.maid7);
				AddMaidConf(ref maidConfs, this.maid8);
				m_maidConfs = maidConfs.ToArray();
			}
			return m_maidConfs;
		}
	}
		
	[ProtoMember(1)]
	[Column("id")]
    [CodeTitans.JSon.JSonMember]
	public int		id	;
    [ProtoMember(2)]
	[Column("maid1")]
    [CodeTitans.JSon.JSonMember]
	public int		maid1	;
    [ProtoMember(3)]
	[Column("maid2")]
    [CodeTitans.JSon.JSonMember]
	public int		maid2	;
    [ProtoMember(4)]
	[Column("maid3")]
    [CodeTitans.JSon.JSonMember]
	public int		maid3	;
    [ProtoMember(5)]
	[Column("maid4")]
    [CodeTitans.JSon.JSonMember]
	public int		maid4	;
    [ProtoMember(6)]
	[Column("maid5")]
    [CodeTitans.JSon.JSonMember]
	public int		maid5	;
    [ProtoMember(7)]
	[Column("maid6")]
    [CodeTitans.JSon.JSonMember]
	public int		maid6	;
    [ProtoMember(8)]
	[Column("maid7")]
    [CodeTitans.JSon.JSonMember]
	public int		maid7	;
    [ProtoMember(9)]
	[Column("maid8")]
    [CodeTitans.JSon.JSonMember]
	public int		maid8	;
}
