/*
 * Describes a battle's starting state and outcome in protobuf and JSON form, and converts between
 * stored fighters and runtime BattleUnit objects. A fighter's m_pos packs team and slot as team*5
 * + position-1; GetBattleUnit unpacks it and FromBattleUnit rebuilds it. BattleInitInfo lazily
 * builds one unit list from team 1 as player 0 and team 2 as player 1, and each team caches its
 * own list. SetFighters clears a team's cache and Init clears the combined one. BattleLog bundles
 * setup, rounds and result, and reads or writes them as JSON files.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract, JSonSerializable]
public class BattleInitFighter
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_maidID;
	[ProtoMember(2), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_maidLV;
	[ProtoMember(3), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_maidExp;
	[ProtoMember(4), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_form;
	[ProtoMember(5), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_baseHP;
	[ProtoMember(6), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_baseDefence;
	[ProtoMember(7), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_baseAttack;
	[ProtoMember(8), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_pos;
	[ProtoMember(9), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_type;
	[ProtoMember(10), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_SGCount;
	[ProtoMember(11), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_npcType;
	
	/// <summary>
	/// Builds a runtime unit at full health from the stored base stats; m_pos serves as both guid
	/// and packed slot, so m_pos 7 gives m_position 7%5+1 = 3. m_type becomes the attribute bitmask
	/// that picks the config table: non-NPC units use the maid entry with these base stats,
	/// SocialBoss NPCs use the boss entry by level, and other NPCs use the NPC entry. With no
	/// matching id, Conf stays null and BattleUnit.Conf looks it up later.
	/// </summary>
	public BattleUnit GetBattleUnit(long playerID, long ownerID)
	{
		BattleUnit unit = new BattleUnit();
		unit.m_guid = m_pos;
		unit.m_playerID = playerID;
		unit.m_ownerID = ownerID;
		unit.m_cardID = m_maidID;
		unit.m_level = m_maidLV;
		unit.m_exp = m_maidExp;
		unit.m_attribute = m_type;
		unit.m_maxHealth = m_baseHP;
		unit.m_health = m_baseHP;
		unit.m_attack = m_baseAttack;
		unit.m_defence = m_baseDefence;
		unit.m_position = m_pos % 5 + 1;
		unit.m_form = m_form;
		unit.m_SGCount = m_SGCount;
		unit.m_npcType = m_npcType;
		
		if(!unit.HasAttribute(E_BattleUnitType.NPC))
		{
			MaidConfigure maidConf = StaticConfigure.ins.maids.Find(x => x.id == unit.m_cardID);
			if(maidConf != null)
			{
				unit.Conf = maidConf.GetConfInfo(unit.m_level, m_baseHP, m_baseAttack, m_baseDefence, unit.m_form, m_SGCount);
			}
		}
		else if(unit.NPCType == E_NPCType.SocialBoss)
		{
			AssistBossConfigure bossConf = StaticConfigure.ins.assistBossConfigure.Find(x => x.id == unit.m_cardID);
			if(bossConf != null)
			{
				unit.Conf = bossConf.GetConfInfo(unit.m_level);
			}
		}
		else
		{
			NPCConfigure npcConf = StaticConfigure.ins.battlenpcs.Find(x => x.id == unit.m_cardID);
			if(npcConf != null)
			{
				unit.Conf = npcConf.GetConfInfo();
			}
		}
		return unit;
	}
	
	/// <summary>
	/// Reverses GetBattleUnit: playerID 1 at position 3 packs to 1*5+3-1 = 7. Current health, not
	/// max health, is stored as base HP, so a damaged unit comes back with its max health lowered
	/// to that value.
	/// </summary>
	public static BattleInitFighter FromBattleUnit(BattleUnit unit)
	{
		BattleInitFighter fighter = new BattleInitFighter()
		{
			m_maidID = unit.m_cardID,
			m_maidLV = unit.m_level,
			m_maidExp = unit.m_exp,
			m_baseHP = unit.m_health,
			m_baseDefence = unit.m_defence,
			m_baseAttack = unit.m_attack,
			m_pos = (int)unit.m_playerID * 5 + unit.m_position - 1,
			m_form = unit.m_form,
			m_type = unit.m_attribute,
			m_npcType = unit.m_npcType,
			m_SGCount = unit.m_SGCount,
		};
		return fighter;
	}
}

[ProtoContract, JSonSerializable]
public class BattleInitComboMaid
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_maidID;
	[ProtoMember(2), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_form;
}

[ProtoContract, JSonSerializable]
public class BattleInitTeam
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing=true)]
	public BattleInitFighter[] m_fighters;
	[ProtoMember(2), JSonMember(SuppressThrowWhenMissing=true)]
	public BattleAction[] m_actions;
	[ProtoMember(3), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_activeCombo;
	[ProtoMember(4), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_passiveCombo;
	[ProtoMember(5), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_captainSkill;
	[ProtoMember(6), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_captainPos;
	[ProtoMember(7), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_battleItem;
	[ProtoMember(8), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_itemAmount;
	[ProtoMember(9), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_friendNum;
	[ProtoMember(10), JSonMember(SuppressThrowWhenMissing=true)]
	public BattleInitComboMaid[] m_comboMaid;
	/// <summary>
	/// Both ratios start at 1000 when the team is constructed.
	/// </summary>
	[ProtoMember(11), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_additionAttackRatio = 1000;
	[ProtoMember(12), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_additionDefenceRatio = 1000;
	
	/// <summary>
	/// Built on the first GetBattleUnits call and reused afterwards; later calls ignore their
	/// playerID until SetFighters resets the cache.
	/// </summary>
	private List<BattleUnit> m_battleUnits;
	
	/// <summary>
	/// Each unit receives playerID as both its player and its owner.
	/// </summary>
	public List<BattleUnit> GetBattleUnits(int playerID)
	{
		if(m_battleUnits == null)
		{
			m_battleUnits = new List<BattleUnit>();
			for(int i = 0; i < m_fighters.Length; i++)
			{
				m_battleUnits.Add(m_fighters[i].GetBattleUnit(playerID, playerID));
			}
		}
		return m_battleUnits;
	}
	
	/// <summary>
	/// Rebuilds m_fighters from the units sorted by m_position ascending. It sorts a copy, so the
	/// caller's list keeps its order, and drops the unit cache so the next GetBattleUnits reflects
	/// the new fighters.
	/// </summary>
	public void SetFighters(List<BattleUnit> unitList)
	{
		m_battleUnits = null;
		List<BattleUnit> sortedUnits = new List<BattleUnit>();
		sortedUnits.AddRange(unitList);
		sortedUnits.Sort((x, y) => x.m_position - y.m_position);
		
		m_fighters = new BattleInitFighter[sortedUnits.Count];
		for(int i = 0; i < sortedUnits.Count; i++)
		{
			m_fighters[i] = BattleInitFighter.FromBattleUnit(sortedUnits[i]);
		}
		
		// The captain is the first sorted unit flagged Leader but not NPC. If there is none, or it
		// has no maid config, both captain fields reset to 0; otherwise its 1-based position is
		// stored 0-based.
		BattleUnit leader = sortedUnits.Find(x => x.HasAttribute(E_BattleUnitType.Leader) && !x.HasAttribute(E_BattleUnitType.NPC));
		MaidConfigure leaderConf = leader != null ? StaticConfigure.ins.maids.Find(x => x.id == leader.m_cardID) : null;
		if(leader != null && leaderConf != null)
		{
			m_captainSkill = leaderConf.leaderSkillID;
			m_captainPos = leader.m_position - 1;
		}
		else
		{
			m_captainSkill = 0;
			m_captainPos = 0;
		}
	}
}

[ProtoContract, JSonSerializable]
public class BattleInitInfo
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing=true)]
	public BattleInitTeam m_team1Init;
	[ProtoMember(2), JSonMember(SuppressThrowWhenMissing=true)]
	public BattleInitTeam m_team2Init;
	[ProtoMember(3), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_randomSeed;
	[ProtoMember(4), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_playerLv;
	[ProtoMember(5), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_playerExp;
	[ProtoMember(6), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_curTeam1HPs;
	[ProtoMember(7), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_curTeam2HPs;
	
	/// <summary>
	/// Filled on the first AllUnits access; Init discards it, but each team's own cached list stays
	/// until that team's SetFighters.
	/// </summary>
	private List<BattleUnit> m_allUnits;
	
	public List<BattleUnit> AllUnits
	{
		get
		{
			if(m_allUnits == null)
			{
				m_allUnits = new List<BattleUnit>();
				m_allUnits.AddRange(m_team1Init.GetBattleUnits(0));
				m_allUnits.AddRange(m_team2Init.GetBattleUnits(1));
			}
			return m_allUnits;
		}
	}
	
	/// <summary>
	/// Filters again on each access and returns a fresh list holding the shared unit objects.
	/// </summary>
	public List<BattleUnit> Team1Units
	{
		get
		{
			return AllUnits.FindAll(x => x.m_playerID == 0);
		}
	}
	
	public List<BattleUnit> Team2Units
	{
		get
		{
			return AllUnits.FindAll(x => x.m_playerID == 1);
		}
	}
	
	public void Init()
	{
		m_allUnits = null;
	}
}

[ProtoContract, JSonSerializable]
public class BattleResult
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_winner;
	[ProtoMember(2), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_experience;
	[ProtoMember(3), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_money;
	[ProtoMember(4), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_soulFragment;
	[ProtoMember(5), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_getItems;
	[ProtoMember(6), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_getMaids = new int[0];
	[ProtoMember(7), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_combineMaid;
	[ProtoMember(8), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_restoreAP;
	[ProtoMember(9), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_restoreBP;
	[ProtoMember(10), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_pvpScore;
	[ProtoMember(11), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_pvpItems;
	[ProtoMember(12), JSonMember(SuppressThrowWhenMissing=true)]
	public int[] m_deadMaids;
	[ProtoMember(13), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_towerScore;
	[ProtoMember(14), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_quickBattle;
	
	/// <summary>
	/// Has no ProtoMember or JSonMember attribute, unlike the other fields.
	/// </summary>
	public int[] m_catchedMaids = new int[0];
}

public class BattleUnitPRS
{
	public int id;
	public float[] m_rootPos;
	public float[] m_texturePos;
	public float[] m_textureScl;
	public float[] m_barPos;
}

/// <summary>
/// Only m_init, the rounds and m_battleResult carry serialization attributes; the other fields
/// carry none.
/// </summary>
[ProtoContract, JSonSerializable]
public class BattleLog
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing=true)]
	public BattleInitInfo m_init;
	public string[] m_requiredReses;
	
	public int[] m_swapPosArray;
	
	public BattleUnitPRS[] m_foePRS;
	
	[ProtoMember(2)]
	public List<BattleRound> m_roundList = new List<BattleRound>();
	
	public string m_BGPath;
	public string m_BGM;
	
	[ProtoMember(3), JSonMember(SuppressThrowWhenMissing=true)]
	public BattleResult m_battleResult;
	public bool m_hideItemBar = true;
	
	public bool m_isServerBattle;
	
	// 战斗类型
	public E_BattleType m_battleType;
	
	/// <summary>
	/// JSON view of m_roundList: get copies the list out, and set replaces its contents.
	/// </summary>
	[JSonMember(SuppressThrowWhenMissing=true)]
	public BattleRound[] m_rounds
	{
		get
		{
			return m_roundList.ToArray();
		}
		set
		{
			m_roundList.Clear();
			m_roundList.AddRange(value);
		}
	}
	
	/// <summary>
	/// Winner 0 is the side AllUnits loads as player 0, which is team 1; with no result this
	/// returns false.
	/// </summary>
	public bool IsVictory()
	{
		return (m_battleResult != null) ? (m_battleResult.m_winner == 0) : false;
	}
	
	/// <summary>
	/// Never returns null: a missing result or a missing item list gives an empty array.
	/// </summary>
	public int[] GetDroppedItems()
	{
		return (m_battleResult != null) ? (m_battleResult.m_getItems != null ? m_battleResult.m_getItems : new int[0]) : new int[0];
	}
	
	public int[] GetCatchedMaids()
	{
		return (m_battleResult != null) ? m_battleResult.m_catchedMaids : new int[0];
	}

	// A battle log file as the battle test scene replays it: JSON, as the server sends it.
	public void Save(string path)
	{
		System.IO.File.WriteAllText(path, SerializerExtension.ToJSonString(this));
	}

	/// <summary>
	/// Returns null and logs an error when the file doesn't exist.
	/// </summary>
	public static BattleLog Load(string path)
	{
		BattleLog log = null;
		if (System.IO.File.Exists(path))
		{
			log = SerializerExtension.FromJSonString<BattleLog>(System.IO.File.ReadAllText(path));
		}
		else
		{
			Debug.LogError("Battle log not found: " + path);
		}
		return log;
	}
	
	private static BattleLog s_testReport;
	
	/// <summary>
	/// Builds a fixed sample once and then returns the same shared instance, so changes made to it
	/// persist. The fighters set only id, level, form, slot and a Leader flag, so base HP, attack
	/// and defence are 0. Team 1 uses m_pos 0-3 and team 2 uses m_pos 5-9, which GetBattleUnit maps
	/// to positions 1-4 and 1-5.
	/// </summary>
	public static BattleLog TestReport
	{
		get
		{
			if(s_testReport != null)
			{
				return s_testReport;
			}
			
			s_testReport = new BattleLog();
			s_testReport.m_init = new BattleInitInfo();
			
			s_testReport.m_init.m_team1Init = new BattleInitTeam();
			s_testReport.m_init.m_team1Init.m_fighters = new BattleInitFighter[]
			{
				new BattleInitFighter()
				{
	                 m_maidID = 3020,
	                 m_maidLV = 35,
	                 m_form = 2,
	                 m_type = (int)E_BattleUnitType.Leader,
	            },
				new BattleInitFighter()
				{
	                 m_maidID = 3012,
	                 m_maidLV = 32,
	                 m_form = 2,
	                 m_pos = 1,
				},
				new BattleInitFighter()
				{
	                 m_maidID = 3001,
	                 m_maidLV = 35,
	                 m_form = 2,
	                 m_pos = 2,
	            },
				new BattleInitFighter()
				{
	                 m_maidID = 3014,
	                 m_maidLV = 30,
	                 m_form = 2,
	                 m_pos = 3,
	            },
			};
			
			s_testReport.m_init.m_team2Init = new BattleInitTeam();
			s_testReport.m_init.m_team2Init.m_fighters = new BattleInitFighter[]
			{
				new BattleInitFighter()
				{
	                 m_maidID = 3010,
	                 m_maidLV = 32,
	                 m_form = 2,
	                 m_pos = 5,
	                 m_type = (int)E_BattleUnitType.Leader,
	            },
				new BattleInitFighter()
				{
	                 m_maidID = 3008,
	                 m_maidLV = 30,
	                 m_form = 2,
	                 m_pos = 6
	            },
				new BattleInitFighter()
				{
	                 m_maidID = 3021,
	                 m_maidLV = 30,
	                 m_form = 2,
	                 m_pos = 7
	            },
				new BattleInitFighter()
				{
	                 m_maidID = 3012,
	                 m_maidLV = 32,
	                 m_form = 2,
	                 m_pos = 8
	            },
				new BattleInitFighter()
				{
	                 m_maidID = 3003,
	                 m_maidLV = 30,
	                 m_form = 2,
	                 m_pos = 9
	            },
			};
			return s_testReport;
		}
	}
}
