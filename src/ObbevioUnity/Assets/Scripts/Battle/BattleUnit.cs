/*
 * Holds one fighter's serialized battle stats and lazily resolves its static configuration. The
 * m_attribute bitmask, read through HasAttribute, and m_npcType decide which config table Conf
 * searches, and a runtime-only state object is kept alongside without being serialized.
 * GetSpriteName prefers the maid table's sprite and otherwise derives a name from Conf.
 */
using UnityEngine;

using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract, JSonSerializable]
public class BattleUnit
{
	[ProtoMember(1), JSonMember]
	public long m_guid;
	
	[ProtoMember(2), JSonMember]
	public long m_playerID;
	
	[ProtoMember(3), JSonMember]
	public long m_ownerID;
	
	[ProtoMember(4), JSonMember]
	public int m_cardID;
	
	[ProtoMember(5), JSonMember]
	public int m_level;
	
	[ProtoMember(6), JSonMember]
	public int m_attribute;
	
	[ProtoMember(7), JSonMember]
	public int m_maxHealth;
	
	[ProtoMember(8), JSonMember]
	public int m_health;
	
	[ProtoMember(9), JSonMember]
	public int m_attack;
	
	[ProtoMember(10), JSonMember]
	public int m_defence;

	[ProtoMember(11), JSonMember]
	public int m_position;

	[ProtoMember(13), JSonMember]
	public int m_form;
	
	[ProtoMember(14), JSonMember]
	public int m_exp;
	
	[ProtoMember(15), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_SGCount;
	
	[ProtoMember(16), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_npcType;
	[ProtoIgnore, JSonIgnore]
	public E_NPCType NPCType
	{
		get
		{
			return (E_NPCType)m_npcType;
		}
		set
		{
			m_npcType = (int)value;
		}
	}
	
	[ProtoIgnore, JSonIgnore]
	public BattleUnitState m_state;
	
	/// <summary>
	/// True when any bit of attr is also set in m_attribute.
	/// </summary>
	public bool HasAttribute(E_BattleUnitType attr)
	{
		return ((int)attr & m_attribute) != 0;
	}
	
	/// <summary>
	/// Returns null when no state is set or when it is of another type.
	/// </summary>
	public T GetState<T>() where T : BattleUnitState
	{
		return m_state as T;
	}
	
	public class ConfInfo
	{
		public E_MaidNature nature;			// 女仆资质
		public int maxLV;					// 女仆可以升级的最大值
		public int rarity;					// 女仆星级
		public int hp;						// 女仆生命
		public int atk;						// 女仆初始攻击
		public int def;				        // 女仆初始防御
		public string spriteName;			// 女仆模型名称
		public int[] activeSkills;			// 女仆主动技能
		public int[] passiveSkills;			// 女仆被动技能
		public string voice;				// 女仆语音名称
		public int playVoice;               // 播放女仆语音用的因子
		public int attackAnim;				// 攻击动画
	    public string name;                 // 出场界面战斗女郎名称
		public int curMaxLV;				// 当前等级上限
		public int canSoulCombine;			// 是否能被灵魂牵引
        public BossAtkRatio[] bossAtkRatio; // 对boss的伤害比例
		/// <summary>
		/// Requires the prefix plus at least one more character, so "NPC_" on its own is false.
		/// </summary>
		public bool IsNPCVoice		
		{
			get
			{
				return !string.IsNullOrEmpty(voice) && voice.Length > 4 && voice.Substring(0, 4) == "NPC_";
			}
		}
	}
	
	/// <summary>
	/// Looks up the config on first read and caches it; while nothing matches, each read searches
	/// again and returns null. NPC entries also take their rarity from the config's shape.
	/// </summary>
	[ProtoIgnore, JSonIgnore]
	public ConfInfo Conf
	{
		get
		{
			if(m_conf == null)
			{
				if(!HasAttribute(E_BattleUnitType.NPC))
				{
					MaidConfigure conf = StaticConfigure.ins.maids.Find(x => x.id == m_cardID);
					if(conf != null)
					{
						m_conf = conf.GetConfInfo(m_level, m_health, m_attack, m_defence, m_form, m_SGCount);
					}
				}
				else if(NPCType == E_NPCType.SocialBoss)
				{
					AssistBossConfigure conf = StaticConfigure.ins.assistBossConfigure.Find(x => x.id == m_cardID);
					if(conf != null)
					{
						m_conf = conf.GetConfInfo(m_level);
					}
				}
				else
				{
					NPCConfigure conf = StaticConfigure.ins.battlenpcs.Find(x => x.id == m_cardID);
					if(conf != null)
					{
						m_conf = conf.GetConfInfo();
						m_conf.rarity = conf.shape;
					}
				}
			}
			return m_conf;
		}
		set
		{
			m_conf = value;
		}
	}
	private ConfInfo m_conf;
	
	/// <summary>
	/// Without a maid entry, the last character of the config sprite name is replaced by form+1;
	/// for example, "unit1" with form 2 becomes "unit3".
	/// </summary>
	public string GetSpriteName(int form)
	{
		MaidConfigure conf = StaticConfigure.ins.maids.Find(x => x.id == m_cardID);
		string name = string.Empty;
		if(conf != null)
		{
			name = conf.GetSpriteName(form);
		}
		else
		{
			name = Conf.spriteName;
			name = name.Substring(0, name.Length - 1) + (form + 1).ToString();
		}
		return name;
	}
}
