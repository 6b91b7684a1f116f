/*
 * Data contract for one assist boss entry and for the list the server returns. Both can be read as
 * JSON and as protobuf, with fixed field numbers 1 to 16 for an entry and 1 for the list. The
 * helpers map the captain ID to its maid configuration and icon.
 */
using System;
using ProtoBuf;
using CodeTitans.JSon;


[Serializable, JSonSerializable, ProtoContract]
public class AssistBossInfo
{
	[ProtoMember(1), JSonMember]
	public int					nPlayerID;
	
	[ProtoMember(2), JSonMember]
	public int					nPlayerLv;
	
	[ProtoMember(3), JSonMember]
	public int					nCaptainID;
	
	[ProtoMember(4), JSonMember]
	public int					nCaptainLv;
	
	[ProtoMember(5), JSonMember]
	public int					nCaptainForm;
	
	[ProtoMember(6), JSonMember]
	public int					nLv;
	
	[ProtoMember(7), JSonMember]
	public int					nClone;
	
	[ProtoMember(8), JSonMember]
	public int					nState;
	
	[ProtoMember(9), JSonMember]
	public int					nRebirthTime;
	
	[ProtoMember(10), JSonMember]
	public int					nEndTime;
	
	[ProtoMember(11), JSonMember]
	public int					nBossID;
	
	[ProtoMember(12), JSonMember]
	public int					nCloneID0;
	
	/// <summary>
	/// These three fields and sPlayerName may be absent from the JSON without failing the parse.
	/// </summary>
	[ProtoMember(13), JSonMember(SuppressThrowWhenMissing = true)]
	public int					nCloneID1;
	
	[ProtoMember(14), JSonMember(SuppressThrowWhenMissing = true)]
	public int					nCloneID2;

	[ProtoMember(15), JSonMember(SuppressThrowWhenMissing = true)]
	public int					nCloneID3;
	
	[ProtoMember(16), JSonMember(SuppressThrowWhenMissing = true)]
	public string				sPlayerName;


	/// <summary>
	/// Scans the static maid table on every access and returns null when no ID matches.
	/// </summary>
	public MaidConfigure CachedMaid
	{
		get
		{
			for (int i = 0; i < StaticConfigure.ins.maids.Length; i++)
				if (StaticConfigure.ins.maids[i].id == nCaptainID)
					return StaticConfigure.ins.maids[i];
			return null;
		}
	}

	public string MaidIcon
	{
		get
		{
			// Form 0 uses pic1, form 1 uses pic2 and any other value uses pic3.
			return nCaptainForm == 0 ? CachedMaid.pic1 :
				nCaptainForm == 1 ? CachedMaid.pic2 : CachedMaid.pic3;
		}
	}
}

[ProtoContract, JSonSerializable]
public class AssistBossInfoList
{
	/// <summary>
	/// When absent from the JSON, the array stays null, which callers check before use.
	/// </summary>
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing = true)]
	public AssistBossInfo[]		bossInfo;
}
