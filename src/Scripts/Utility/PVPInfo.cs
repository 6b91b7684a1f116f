/*
 * Holds player-versus-player opponent and guard NPC data and turns it into battle units. PVPEntity
 * is a serializable record of up to four maid slots plus an optional NPC helper, and it converts
 * those slots into a BattleUnit list the first time the list is read. PVPInfo keeps the latest
 * batch of entities and the time it arrived, decides whether that batch can still be used, and
 * hands out a random entity from it. GuardInfo and PlayerDetails are small holders, and
 * PlayerDetails packs three spell strings into one tab-separated serialized field.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using UnityEngine;
using ProtoBuf;

[JSonSerializable]
[ProtoContract]
public class PVPEntity
{
	/// <summary>
	/// ProtoMember numbers are the wire identity of each field and do not follow declaration order
	/// here (nLv is 24), so match fields by number, not by position.
	/// </summary>
	[JSonMember]
	[ProtoMember(1)]
	public long nDBID;
	[JSonMember]
	[ProtoMember(24)]
	public int nLv;
	
	[ProtoMember(2)]
	[JSonMember]
	public int nMaidID0;
	[JSonMember]
	[ProtoMember(3)]
	public int nMaidLv0;
	[JSonMember]
	[ProtoMember(4)]
	public int nMaidForm0;
	[JSonMember]
	[ProtoMember(5)]
	public int nMaidSCCount0;
	
	[JSonMember]
	[ProtoMember(6)]
	public int nMaidID1;
	[ProtoMember(7)]
	[JSonMember]
	public int nMaidLv1;
	[ProtoMember(8)]
	[JSonMember]
	public int nMaidForm1;
	[JSonMember]
	[ProtoMember(9)]
	public int nMaidSCCount1;
	
	[ProtoMember(10)]
	[JSonMember]
	public int nMaidID2;
	[ProtoMember(11)]
	[JSonMember]
	public int nMaidLv2;
	[JSonMember]
	[ProtoMember(12)]
	public int nMaidForm2;
	[ProtoMember(13)]
	[JSonMember]
	public int nMaidSCCount2;
	
	[JSonMember]
	[ProtoMember(14)]
	public int nMaidID3;
	[JSonMember]
	[ProtoMember(15)]
	public int nMaidLv3;
	[JSonMember]
	[ProtoMember(16)]
	public int nMaidForm3;
	[JSonMember]
	[ProtoMember(17)]
	public int nMaidSCCount3;
	
	[JSonMember]
	[ProtoMember(18)]
	public int nMaidNPC;
	[JSonMember]
	[ProtoMember(19)]
	public int nMaidNPC_succeed;
	[JSonMember]
	[ProtoMember(20)]
	public int nMaidNPC_failed;
	[JSonMember]
	[ProtoMember(21)]
	public int nMaidNPC_times;
	
	[ProtoMember(22)]
	[JSonMember]
	public int nChipID;
	[JSonMember]
	[ProtoMember(23)]
	public string sName;
	
	/// <summary>
	/// Filled on the first read of CachedBattleUnits and then reused, so changing the maid fields
	/// afterwards does not rebuild the list.
	/// </summary>
	List<BattleUnit> m_cachedBattleUnits;
	public List<BattleUnit> CachedBattleUnits
	{
		get
		{
			if(m_cachedBattleUnits == null)
				m_cachedBattleUnits = GetBattleUnits();
			return m_cachedBattleUnits;
		}
	}
	/// <summary>
	/// Slots whose maid ID is zero are skipped, so the list holds zero to five units. Filled slots
	/// 0 to 3 get unit ids 5 to 8 and positions 1 to 4, and slot 0 is marked Leader. The NPC helper
	/// gets id 9 at position 5, flagged NPC and Assist. It is added only when its id is set,
	/// nMaidNPC_times is above zero and battlenpcs has a matching entry.
	/// </summary>
	List<BattleUnit> GetBattleUnits()
	{
		List<BattleUnit> result = new List<BattleUnit>();
		
		if(nMaidID0 != 0)
			result.Add(GetBattleUnit(5, nMaidID0, nMaidLv0, 1, 1, nMaidForm0, nMaidSCCount0, E_BattleUnitType.Leader));
		
		if(nMaidID1 != 0)
			result.Add(GetBattleUnit(6, nMaidID1, nMaidLv1, 1, 2, nMaidForm1, nMaidSCCount1));
		
		if(nMaidID2 != 0)
			result.Add(GetBattleUnit(7, nMaidID2, nMaidLv2, 1, 3, nMaidForm2, nMaidSCCount2));
		
		if(nMaidID3 != 0)
			result.Add(GetBattleUnit(8, nMaidID3, nMaidLv3, 1, 4, nMaidForm3, nMaidSCCount3));
		
		if(nMaidNPC != 0 && nMaidNPC_times > 0)
		{
			var conf = StaticConfigure.ins.battlenpcs.Find(x => x.id == nMaidNPC);
			if(conf != null)
			{
				var bu = conf.GetBattleUnit(9, 1, 5, E_BattleUnitType.NPC | E_BattleUnitType.Assist);
				result.Add(bu);
			}
		}
		
		return result;
	}
	static BattleUnit GetBattleUnit(int id, int maidid, int maidlv, long playerid, int pos, int form, int SCCount, E_BattleUnitType attr = E_BattleUnitType.None)
	{
		MaidInfo maidInfo = MaidInfo.Create(id, maidid, maidlv, form, SCCount);
		return maidInfo.GetBattleUnit(id, playerid, pos, attr);
	}
}

public class PVPInfo
{
	/// <summary>
	/// nDBID of the entity last returned by GetRandomPVPEntity, so the same opponent is not picked
	/// twice in a row.
	/// </summary>
	public long m_lastUsedPVPID = 0;
	public bool m_isBattleStarted = false;
	
	public int m_chipID = 0;
	public E_PVPEntityType m_entityType = 0;
	public List<PVPEntity> m_pvpEntityList = new List<PVPEntity>();
	public System.DateTime m_getPVPDate = ServerTime.CPP_TIME_0;
	/// <summary>
	/// Replaces the batch for the chip-based mode. It records the chip, sets the type to OldPVP,
	/// clears the started flag and restamps the time. The entities are added to the existing list
	/// rather than keeping the caller's array.
	/// </summary>
	public void SetPVPInfo(int chipID, PVPEntity[] pvpEntities)
	{
		m_chipID = chipID;
		m_isBattleStarted = false;
		m_getPVPDate = ServerTime.Now;
		m_pvpEntityList.Clear();
		m_pvpEntityList.AddRange(pvpEntities);
		
		m_entityType = E_PVPEntityType.OldPVP;
    }
	
	/// <summary>
	/// Does the same reset as the chip overload but for any entity type. It sets the chip to 0, so
	/// a later IsValid(int) with a nonzero chip fails.
	/// </summary>
	public void SetPVPInfo(E_PVPEntityType entityType, PVPEntity[] pvpEntities)
	{
		m_chipID = 0;
		m_isBattleStarted = false;
		m_getPVPDate = ServerTime.Now;
		m_pvpEntityList.Clear();
		m_pvpEntityList.AddRange(pvpEntities);
		
		m_entityType = entityType;
    }
	
    /// <summary>
    /// A batch is reusable only while it matches the request, is non-empty, has not started a
    /// battle and is younger than pvpEntityValidTime seconds. With a 300-second limit, a batch
    /// fetched 299 seconds ago passes and one fetched 300 seconds ago does not.
    /// </summary>
    public bool IsValid(int chipID)
    {
        return chipID == m_chipID
            && m_entityType == E_PVPEntityType.OldPVP
            && m_pvpEntityList.Count > 0
            && m_isBattleStarted == false
            && (ServerTime.Now - m_getPVPDate).TotalSeconds < StaticConfigure.ins.playerAttr.pvpEntityValidTime;
    }
	
    public bool IsValid(E_PVPEntityType entityType)
    {
        return m_entityType == entityType
            && m_pvpEntityList.Count > 0
            && m_isBattleStarted == false
            && (ServerTime.Now - m_getPVPDate).TotalSeconds < StaticConfigure.ins.playerAttr.pvpEntityValidTime;
    }
    /// <summary>
    /// Shared by all PVPInfo instances and created on first use, seeded from the current
    /// millisecond (0 to 999).
    /// </summary>
    static System.Random s_rand = null;
    public PVPEntity GetRandomPVPEntity()
    {
        // An empty batch gives null, and a single-entry batch always gives that entry. Otherwise
        // the pick is uniform among entries whose nDBID differs from the last pick: with A, B, C
        // and last pick B, the choice is between A and C.
        if (m_pvpEntityList.Count < 1)
            return null;
        if (m_pvpEntityList.Count == 1) {
            m_lastUsedPVPID = m_pvpEntityList[0].nDBID;
            return m_pvpEntityList[0];
        }
        List<PVPEntity> entities = m_pvpEntityList.FindAll(x => x.nDBID != m_lastUsedPVPID);
        if (s_rand == null)
            s_rand = new System.Random(DateTime.Now.Millisecond);
        PVPEntity entity = entities[s_rand.Next(entities.Count)];
        m_lastUsedPVPID = entity.nDBID;
        return entity;
    }
}

/// <summary>
/// Guard NPC state. IsValid needs a nonzero NPC id and a positive m_times, the same test PVPEntity
/// applies to its NPC fields.
/// </summary>
public class GuardInfo
{
	public int m_npcID = 0;
	public int m_succeedTimes = 0;
	public int m_failTimes = 0;
	public int m_times = 0;
	
	public bool IsValid
	{
		get
		{
			return (m_npcID != 0 && m_times > 0);
		}
	}
	public NPCConfigure NPCConf
	{
		get
		{
			// NPCConf and PVPTempleConf both look up m_npcID, one in battlenpcs and one in
			// pvpTemples, and every read runs a fresh search.
			return StaticConfigure.ins.battlenpcs.Find(x => x.id == m_npcID);
		}
	}
	public PVPTempleConfigure PVPTempleConf
	{
		get
		{
			return StaticConfigure.ins.pvpTemples.Find(x => x.id == m_npcID);
		}
	}
	public void SetValue(int npcID, int succeedTimes, int failTimes, int times) {
		m_npcID = npcID;
		m_succeedTimes = succeedTimes;
		m_failTimes = failTimes;
		m_times = times;
	}
}

[JSonSerializable]
[ProtoContract]
public class PlayerDetails
{
	/// <summary>
	/// Serialized form of m_spells, always three slots joined by tabs, so {"a", "", "c"} becomes
	/// "a\t\tc". The setter keeps the first three tab-separated pieces and pads missing ones with
	/// empty strings, so "a" restores as {"a", "", ""}.
	/// </summary>
	[JSonMember]
	[ProtoMember(1)]
	public string tsukkomi
	{
		get {
			string result = string.Empty;
			for (int i = 0; i < 3; ++i) {
				if (i > 0)
					result += "\t";
				if (i < m_spells.Length)
					result += m_spells[i];
			}
			return result;
		}
		set {
			m_spells = new string[3];
			var words = value.Split('\t');
			for (int i = 0; i < 3; i++)
			{
				if (words != null && i < words.Length)
					m_spells[i] = words[i];
				else
					m_spells[i] = string.Empty;
			}
		}
	}

	public string[] m_spells = new string[3];

	/// <summary>
	/// Returns a new array in which each null or empty spell is replaced by the localized text for
	/// PINFO_DefaultSpell0, 1 or 2, matching its slot. m_spells itself is not changed.
	/// </summary>
	public string[] Spells {
		get {
			var result = new string[3];
			for (int i = 0; i < 3; ++i)
			{
				if (string.IsNullOrEmpty(m_spells[i])) {
					result[i] = Localization.instance.Get("PINFO_DefaultSpell" + i);
				} else {
					result[i] = m_spells[i];
				}
			}
			return result;
		}
	}

	[JSonMember]
	[ProtoMember(2)]
  	public string signature;

	/// <summary>
	/// Falls back to the localized PINFO_DefaultSignature when nothing is stored. Only the raw
	/// signature field is serialized, so the default is never written back.
	/// </summary>
	public string Signature {
		get {
			if (string.IsNullOrEmpty(signature)) {
				return Localization.instance.Get("PINFO_DefaultSignature");
			} else {
				return signature;
			}
		} set {
			signature = value;
		}
	}

	public PlayerDetails() {
	}
}
