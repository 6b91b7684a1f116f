/*
 * Describes skills, their effects and their buffs as table rows, and lets a skill resolve its
 * related rows from the global StaticConfigure.ins tables on first use. A skill lists up to three
 * effect ids and two buff ids; Effects and Buffs search the loaded tables once and cache what they
 * find. For combo-type skills, ComboMaid finds the combo row with the same id as the skill. The
 * cost and member queries then compare that row's members against a MaidInfo list supplied by the
 * caller. StaticConfigure.ins must be loaded before any lookup, and cached results are not
 * refreshed if the tables or ids change later.
 */
using UnityEngine;
using System;
using ProtoBuf;
using CodeTitans.JSon;
using System.Collections.Generic;

[ProtoContract]
[JSonSerializable]
public class SkillConfigure
{
	[JSonMember]
	[Column("id")]
	[ProtoMember(1)]
	public int      id;
	[JSonMember]
	[Column("type")]
	[ProtoMember(2)]
	public int      type;
	[JSonMember]
	[Column("name")]
	[ProtoMember(3)]
	public string   name;
	[JSonMember]
	[Column("icon")]
	[ProtoMember(4)]
	public string   icon;
	[JSonMember]
	[Column("priority")]
	[ProtoMember(5)]
	public int      priority;
	[JSonMember]
	[Column("timing")]
	[ProtoMember(6)]
	public int      timing;
	[JSonMember]
	[Column("condition")]
	[ProtoMember(7)]
	public int      condition;
	[JSonMember]
	[Column("param_c")]
	[ProtoMember(8)]
	public float    param_c;
	[JSonMember]
	[Column("chance")]
	[ProtoMember(9)]
	public float    chance;
	[JSonMember]
	[Column("effect1")]
	[ProtoMember(10)]
	public int      effect1;
	[JSonMember]
	[Column("effect2")]
	[ProtoMember(11)]
	public int      effect2;
	[JSonMember]
	[Column("effect3")]
	[ProtoMember(12)]
	public int      effect3;
	[JSonMember]
	[Column("buff1")]
	[ProtoMember(13)]
	public int      buff1;
	[JSonMember]
	[Column("buff2")]
	[ProtoMember(14)]
	public int      buff2;
	[JSonMember]
	[Column("description")]
	[ProtoMember(15)]
	public string   description;
	
	/// <summary>
	/// The enum cast does not validate, so an undefined type number gives an E_SkillType that
	/// matches no named value.
	/// </summary>
	public E_SkillType Type
	{
		get
		{
			return (E_SkillType)type;
		}
		set
		{
			type = (int)value;
		}
	}
	
	public E_SkillTiming Timing
	{
		get
		{
			return (E_SkillTiming)timing;
		}
		set
		{
			timing = (int)value;
		}
	}
	
	public E_SkillCondition Condition
	{
		get
		{
			return (E_SkillCondition)condition;
		}
		set
		{
			condition = (int)value;
		}
	}
	
	/// <summary>
	/// Stays null until Effects is first read. After that, the same list instance is returned on
	/// every call, so a caller that edits the list changes it for every later caller.
	/// </summary>
	private List<EffectConfigure> m_effects;
	public List<EffectConfigure> Effects
	{
		get
		{
			if(m_effects == null)
			{
				
				// Each table row is tested once against all three ids, so repeating an id across
				// slots does not repeat its effect. An id that matches no row is simply missing,
				// so the list can hold fewer than three entries.
				EffectConfigure[] confs = 
					StaticConfigure.ins.effects.FindAll(x => x.id == effect1 || x.id == effect2 || x.id == effect3);
				
				m_effects = new List<EffectConfigure>(confs);
			}
			
			return m_effects;
		}
	}
	
	private List<SkillBuffConfigure> m_buffs;
	public List<SkillBuffConfigure> Buffs
	{
		get
		{
			if(m_buffs == null)
			{
				SkillBuffConfigure[] confs =
					StaticConfigure.ins.skillBuffs.FindAll(x => x.id == buff1 || x.id == buff2);
				
				m_buffs = new List<SkillBuffConfigure>(confs);
			}
			
			return m_buffs;
		}
	}
	
	private ComboMaidConfigure m_comboMaid;
	/// <summary>
	/// ComboMaid is resolved only for ActiveCombo and PassiveCombo skills. For any other type it
	/// stays null and is re-checked on every read. MaidConfs, TotalMaidCount, TotalCPCost and the
	/// Get… methods all read through it, so they expect a combo skill.
	/// </summary>
	private ComboMaidConfigure ComboMaid
	{
		get
		{
			if(m_comboMaid == null)
			{
				if(this.Type == E_SkillType.ActiveCombo || this.Type == E_SkillType.PassiveCombo)
				{
					m_comboMaid = StaticConfigure.ins.comboMaids.Find(x => x.id == this.id);
					if(m_comboMaid == null)
					{
						// A combo skill with no matching combo row gets an empty
						// ComboMaidConfigure. That placeholder is cached, so the table is not
						// searched again.
						m_comboMaid = new ComboMaidConfigure();
					}
				}
			}
			
			return m_comboMaid;
		}
	}
	
	public MaidConfigure[] MaidConfs 
	{
		get
		{
			return this.ComboMaid.MaidConfs;
		}
	}
	
	public int TotalMaidCount
	{
		get
		{
			return this.ComboMaid.MaidConfs.Length;
		}
	}
	
	/// <summary>
	/// -1 marks the total as not yet computed. For example, members with carriagePoint 3 and 5 give
	/// 8, which is then cached; a sum that is itself -1 would be recomputed on each read.
	/// </summary>
	private int m_totalCPCost = -1;
	public int TotalCPCost
	{
		get
		{
			if(m_totalCPCost == -1)
			{
				m_totalCPCost = 0;
				foreach(MaidConfigure conf in this.ComboMaid.MaidConfs)
				{
					m_totalCPCost += conf.carriagePoint;
				}
			}
			
			return m_totalCPCost;
		}
	}
	
	/// <summary>
	/// Sums carriagePoint over combo members whose id appears as no configid in comboMaids. For
	/// example, members A(3) and B(5) with only A supplied give 5. A null list returns -777 instead
	/// of a cost, and callers must tell that apart from a real total. Duplicates in comboMaids do
	/// not change the result, because only Exists is checked.
	/// </summary>
	public int GetCostNeeded(List<MaidInfo> comboMaids)
	{
		if(comboMaids == null)
		{
			return -777;
		}
		
		int required_cost = 0;
		
		foreach(MaidConfigure conf in this.ComboMaid.MaidConfs)
		{
			if(!comboMaids.Exists( x => x.configid == conf.id))
			{
				required_cost += conf.carriagePoint;
			}
		}
		
		return required_cost;
	}
	
	/// <summary>
	/// Unlike GetCostNeeded, this method has no null check for comboMaids. The returned ids follow
	/// the order of MaidConfs.
	/// </summary>
	public int[] GetMaidsNeeded(List<MaidInfo> comboMaids)
	{
		List<int> maids = new List<int>();
		
		foreach(MaidConfigure conf in this.ComboMaid.MaidConfs)
		{
			if(!comboMaids.Exists( x => x.configid == conf.id))
			{
				maids.Add(conf.id);
			}
		}
		
		return maids.ToArray();
	}
	
	/// <summary>
	/// Gives the same number as the length of GetMaidsNeeded for the same list, without building
	/// the array.
	/// </summary>
	public int GetMaidsCountNeeded(List<MaidInfo> comboMaids)
	{
		int required_count = 0;
		
		foreach(MaidConfigure conf in this.ComboMaid.MaidConfs)
		{
			if(!comboMaids.Exists( x => x.configid == conf.id))
			{
				required_count++;
			}
		}
		
		return required_count;
	}
}

/// <summary>
/// EffectConfigure has its own tag sequence, 1 to 11, independent of SkillConfigure. The Column
/// string material_id feeds the field materialID, so field names and column names do not have to
/// match here either.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class EffectConfigure : IEffectOrBuff
{
	[JSonMember]
	[Column("id")]
	[ProtoMember(1)]
	public int    id{get;set;}
	
	[JSonMember]
	[Column("target")]
	[ProtoMember(2)]
	public int    target{get;set;}
	
	[JSonMember]
	[Column("number")]
	[ProtoMember(3)]
	public int    number{get;set;}
	
	[JSonMember]
	[Column("material_id")]
	[ProtoMember(4)]
	public int    materialID;
	
	[JSonMember]
	[Column("param_x")]
	[ProtoMember(5)]
	public float   paramX{get;set;}
	
	[JSonMember]
	[Column("param_y")]
	[ProtoMember(6)]
	public float   paramY{get;set;}
	
	[JSonMember]
	[Column("param_a")]
	[ProtoMember(7)]
	public float   paramA{get;set;}
	
	[JSonMember]
	[Column("param_b")]
	[ProtoMember(8)]
	public float   paramB{get;set;}
	
	[JSonMember]
	[Column("display")]
	[ProtoMember(9)]
	public int    display;
	
	[JSonMember]
	[Column("description")]
	[ProtoMember(10)]
	public string description;
	
	[JSonMember]
	[Column("number2")]
	[ProtoMember(11)]
	public int number2{get;set;}
	
	/// <summary>
	/// Casts the stored int both ways without validation, as the skill enums do.
	/// </summary>
	public E_SkillTarget Target
	{
		get
		{
			return (E_SkillTarget)target;
		}
		set
		{
			this.target = (int)value;
		}
	}
}

/// <summary>
/// SkillBuffConfigure shares many column names with EffectConfigure, but its tags run 1 to 18 and
/// are numbered differently, so serialized effects and buffs cannot be read as each other.
/// </summary>
[JSonSerializable]
[ProtoContract]
public class SkillBuffConfigure : IEffectOrBuff
{
	[JSonMember]
	[Column("id")]
	[ProtoMember(1)]
	public int     id{get;set;}
	
	[JSonMember]
	[Column("icon")]
	[ProtoMember(2)]
	public int    icon;
	
	[JSonMember]
	[Column("good_bad")]
	[ProtoMember(3)]
	public int    good_bad;
	
	[JSonMember]
	[Column("category")]
	[ProtoMember(4)]
	public int    category;
	
	[JSonMember]
	[Column("type")]
	[ProtoMember(5)]
	public int    type;
	
	[JSonMember]
	[Column("priority")]
	[ProtoMember(6)]
	public int    priority;
	
	[JSonMember]
	[Column("round")]
	[ProtoMember(7)]
	public int    round;
	
	[JSonMember]
	[Column("target")]
	[ProtoMember(8)]
	public int     target{get;set;}
	
	[JSonMember]
	[Column("number")]
	[ProtoMember(9)]
	public int     number{get;set;}
	
	[JSonMember]
	[Column("chance")]
	[ProtoMember(10)]
	public float    chance;
	
	[JSonMember]
	[Column("material_id")]
	[ProtoMember(11)]
	public int    materialID;
	
	[JSonMember]
	[Column("param_x")]
	[ProtoMember(12)]
	public float   paramX{get;set;}
	
	[JSonMember]
	[Column("param_y")]
	[ProtoMember(13)]
	public float   paramY{get;set;}
	
	[JSonMember]
	[Column("param_a")]
	[ProtoMember(14)]
	public float   paramA{get;set;}
	
	[JSonMember]
	[Column("param_b")]
	[ProtoMember(15)]
	public float   paramB{get;set;}
	
	[JSonMember]
	[Column("display")]
	[ProtoMember(16)]
	public int    display;
	
	[JSonMember]
	[Column("description")]
	[ProtoMember(17)]
	public string description;
	
	[JSonMember]
	[Column("number2")]
	[ProtoMember(18)]
	public int number2{get;set;}
	
	public E_SkillTarget Target
	{
		get
		{
			return (E_SkillTarget)target;
		}
		set 
		{
			target = (int)value;
		}
	}
}
