using System.Linq.Expressions;
using CodeTitans.JSon;
using UnityEngine;

using System;
using System.Collections.Generic;

using ProtoBuf;

#if UNITY_IPHONE || UNITY_STANDALONE_OSX
using Mobage;
#endif

[JSonSerializable]
[ProtoContract]
public class MaidConfigure
{
	[ProtoMember(1)]
	[Column("id")]
	[JSonMember]
	public int id;
	[ProtoMember(2)]
	[Column("maidNameID")]
	[JSonMember]
	public string name;
	[ProtoMember(3)]
	[Column("maidTitleID")]
	[JSonMember]
	public string title;
	[ProtoMember(4)]
	[Column("maidNature")]
	[JSonMember]
	public int nature;
	[ProtoMember(5)]
	[Column("maidRarity")]
	[JSonMember]
	public int rarity;

	[ProtoMember(6)]
	[Column("canSoulEnhance")]
	[JSonMember]
	public int canSoulEnhance;
	[ProtoMember(7)]
	[Column("soulGivenCount")]
	[JSonMember]
	public int soulGivenCount;
	[ProtoMember(8)]
	[Column("canSoulCombine")]
	[JSonMember]
	public int canSoulCombine;
	[ProtoMember(9)]
	[Column("combinedMaidID")]
	[JSonMember]
	public int combinedMaidID;
	[ProtoMember(10)]
	[Column("canSoulDismiss")]
	[JSonMember]
	public int canSoulDismiss;
	[ProtoMember(11)]
	[Column("costPoint")]
	[JSonMember]
	public int carriagePoint;

	[ProtoMember(12)]
	[Column("form1PicID")]
	[JSonMember]
	public string pic1;
	[ProtoMember(13)]
	[Column("form2PicID")]
	[JSonMember]
	public string pic2;
	[ProtoMember(14)]
	[Column("form3PicID")]
	[JSonMember]
	public string pic3;
	[ProtoMember(15)]
	[Column("brPicID")]
	[JSonMember]
	public string bgPic;
	[ProtoMember(16)]
	[Column("startEXP")]
	[JSonMember]
	public int startEXP;
	[ProtoMember(17)]
	[Column("startLV")]
	[JSonMember]
	public int startLV;
	[ProtoMember(18)]
	[Column("startHP")]
	[JSonMember]
	public int startHP;
	[ProtoMember(19)]
	[Column("startATK")]
	[JSonMember]
	public int startATK;
	[ProtoMember(20)]
	[Column("startDEF")]
	[JSonMember]
	public int startDEF;
	[ProtoMember(21)]
	[Column("startalc")]
	[JSonMember]
	public int startALC;
	[ProtoMember(22)]
	[Column("growType")]
	[JSonMember]
	public int growType;
	[ProtoMember(23)]
	[Column("alcType")]
	[JSonMember]
	public int alcType;
	[ProtoMember(24)]
	[Column("maxLV")]
	[JSonMember]
	public int maxLV;
	[ProtoMember(25)]
	[Column("maxHP")]
	[JSonMember]
	public int maxHP;
	[ProtoMember(26)]
	[Column("maxATK")]
	[JSonMember]
	public int maxATK;
	[ProtoMember(27)]
	[Column("maxDEF")]
	[JSonMember]
	public int maxDEF;
	[ProtoMember(28)]
	[Column("maxalc")]
	[JSonMember]
	public int maxALC;
	[ProtoMember(29)]
	[Column("seCost")]
	[JSonMember]
	public int seCost;
	[ProtoMember(30)]
	[Column("sdGain")]
	[JSonMember]
	public int sdGain;

	[ProtoMember(31)]
	[Column("leaderSkillID")]
	[JSonMember]
	public int leaderSkillID;

	[ProtoMember(32)]
	[Column("activeCharSkill1ID")]
	[JSonMember]
	public int activeCharSkill1ID;
	[ProtoMember(33)]
	[Column("activeCharSkill2ID")]
	[JSonMember]
	public int activeCharSkill2ID;
	[ProtoMember(34)]
	[Column("passiveCharSkill1ID")]
	[JSonMember]
	public int passiveCharSkill1ID;
	[ProtoMember(35)]
	[Column("passiveCharSkill2ID")]
	[JSonMember]
	public int passiveCharSkill2ID;
	[ProtoMember(36)]
	[Column("passiveCharSkill3ID")]
	[JSonMember]
	public int passiveCharSkill3ID;
	[ProtoMember(37)]
	[Column("alchemySkill1ID")]
	[JSonMember]
	public int alchemySkill1ID;
	[ProtoMember(38)]
	[Column("alchemySkill2ID")]
	[JSonMember]
	public int alchemySkill2ID;
	[ProtoMember(39)]
	[Column("activeComboSkill1ID")]
	[JSonMember]
	public int activeComboSkill1ID;
	[ProtoMember(40)]
	[Column("activeComboSkill2ID")]
	[JSonMember]
	public int activeComboSkill2ID;
	[ProtoMember(41)]
	[Column("activeComboSkill3ID")]
	[JSonMember]
	public int activeComboSkill3ID;
	[ProtoMember(42)]
	[Column("passiveComboSkill1ID")]
	[JSonMember]
	public int passiveComboSkill1ID;
	[ProtoMember(43)]
	[Column("passiveComboSkill2ID")]
	[JSonMember]
	public int passiveComboSkill2ID;
	[ProtoMember(44)]
	[Column("passiveComboSkill3ID")]
	[JSonMember]
	public int passiveComboSkill3ID;
	[ProtoMember(45)]
	[Column("alchemyComboSkill1ID")]
	[JSonMember]
	public int alchemyComboSkill1ID;
	[ProtoMember(46)]
	[Column("alchemyComboSkill2ID")]
	[JSonMember]
	public int alchemyComboSkill2ID;
	[ProtoMember(47)]
	[Column("alchemyComboSkill3ID")]
	[JSonMember]
	public int alchemyComboSkill3ID;

	[ProtoMember(48)]
	[Column("normalATKAnim1ID")]
	[JSonMember]
	public int normalATKAnim1ID;
	[ProtoMember(49)]
	[Column("normalATKAnim2ID")]
	[JSonMember]
	public int normalATKAnim2ID;
	[ProtoMember(50)]
	[Column("normalATKAnim3ID")]
	[JSonMember]
	public int normalATKAnim3ID;

	[ProtoMember(51)]
	[Column("maidDescID")]
	[JSonMember]
	public string maidDescID;
	[ProtoMember(52)]
	[Column("voice")]
	[JSonMember]
	public string voice;
    [ProtoMember(53)]
    [Column("CollectId")]
    [JSonMember]
    public int collectId;
    [ProtoMember(54)]
    [Column("isBornHuman")]
    [JSonMember]
    public int isBornHuman;
    [ProtoMember(55)]
    [Column("maidEvolveLevel")]
    [JSonMember]
    public int maidEvolveLevel;
    [ProtoMember(56)]
    [Column("maidType")]
    [JSonMember]
    public int maidType;

    [ProtoMember(57)]
    [Column("seGoldCost")]
    [JSonMember]
    public int seGoldCost;

    [ProtoMember(58)]
    [Column("canSoulSacrifice")]
    [JSonMember]
    public int canSoulSacrifice;

    [JSonMember]
    [Column("riseitemID")]
    [ProtoMember(59)]
    public int riseitemID;

    [JSonMember]
    [Column("riseitemNum")]
    [ProtoMember(60)]
    public int riseitemNum;

    public SkillConfigure m_leaderSkillConf;
    SkillConfigure[] m_maidSkillConfs;
    SkillConfigure[] m_maidComboConfs;
    AlchemySkillConfigure[] m_alchemySkillConfs;
    AlchemySkillConfigure[] m_alchemyComboConfs;
    int[] m_activeSkills;
    int[] m_passiveSkills;
	
	public MaidConfigure () { }



    public string FullName { get {
		string head = Localization.instance.Get(title);
		if (string.IsNullOrEmpty(head)) return Localization.instance.Get(name);
		return head + "・" + Localization.instance.Get(name);
    } }
	public E_MaidNature Nature { 
		get{ return (E_MaidNature) nature; }
		set{ nature = (int) value; } 
	}
    public E_MaidType Type
    {
        get { return (E_MaidType)maidType; }
        set { maidType = (int)value; }
    }

    public string GrowthTypeSpriteName { get {
		if (growType == 0) {
			return "icon_GrowAverage";
		}
		else if (growType <= 7) {
			return "icon_GrowEarly";
		}
		return "icon_GrowLate";
    } }

	public E_MaidGrowth GetGrowthType(E_MaidGrowthIndex index)
	{
		return MaidExtension.s_growthTypes[growType][(int)index];
	}

	public int GetCardHealth(int curLv, int SCCount) {
		E_MaidGrowth growthType = GetGrowthType(E_MaidGrowthIndex.HP);
		return GetCardAttributes(growthType, startHP, maxHP, curLv, maxLV, SCCount);
	}
	public int GetCardAttack(int curLv, int SCCount) {
		E_MaidGrowth growthType = GetGrowthType(E_MaidGrowthIndex.ATK);
		return GetCardAttributes(growthType, startATK, maxATK, curLv, maxLV, SCCount);
	}
	public int GetCardDefence(int curLv, int SCCount) {
		E_MaidGrowth growthType = GetGrowthType(E_MaidGrowthIndex.DEF);
		return GetCardAttributes(growthType, startDEF, maxDEF, curLv , maxLV, SCCount);
	}
	public int GetCardAlchemyValue(int curLv) {
		E_MaidGrowth growthType = (E_MaidGrowth) alcType;
		return GetCardAttributes(growthType, startALC, maxALC, curLv , maxLV, 0);
	}

	public string GetSpriteName(int form) { return form == 0 ? pic1 : form == 1 ? pic2 : pic3; }

	public int GetAttackAnim(int form) { return form == 0 ? normalATKAnim1ID : form == 1 ? normalATKAnim2ID : normalATKAnim3ID; }

	static int GetCardAttributes(E_MaidGrowth growthType, int initVal, int maxVal, int curLv , int maxLv, int SCCount) {
		float fixVal = 0.0f;
		if (curLv >= maxLv) {
			fixVal = maxVal;
		}
		else {
			float a = 0.0f;
			switch (growthType) {
			case E_MaidGrowth.Early:
				a = (maxVal - initVal)/((maxLv+1f)*maxLv/2f);
				fixVal = initVal + a * ((curLv-1f)*(maxLv+2f) - ((1f+curLv)*curLv/2f-1f));	
				break;
			case E_MaidGrowth.Average:
				if (maxLv > 1) {
				    a = (maxVal - initVal)/(maxLv-1f);
				    fixVal = initVal + a * (curLv-1f);
				} else {
					fixVal = initVal;
				}
				break;
			case E_MaidGrowth.Late:
				a = (maxVal - initVal)/((maxLv-1f)*maxLv/2f);
				fixVal = initVal + a * ((1f+curLv)*curLv/2f-1f - (curLv-1f) );	
				break;
			default:
				throw new ArgumentException("invalid growthType : "+growthType);
			}
		}
		fixVal = fixVal * (1+SCCount*0.02f);
		return (int)fixVal;
	}

	public static void AddSkillConf(ref List<SkillConfigure> skillConfs, int skillID)
	{
		if (skillID <= 0) return;
		SkillConfigure conf = StaticConfigureExtension.Find<SkillConfigure>(StaticConfigure.ins.skills, x => x.id == skillID);
		if (conf != null)
			skillConfs.Add(conf);
	}

	static void AddAlchemySkillConf(ref List<AlchemySkillConfigure> skillConfs, int skillID)
	{
		if (skillID <= 0) return;
		AlchemySkillConfigure conf = StaticConfigureExtension.Find<AlchemySkillConfigure>(StaticConfigure.ins.alchemySkills, x => x.id == skillID);
		if (conf != null)
			skillConfs.Add(conf);
	}

	public SkillConfigure LeaderSkillConf { get {
		if (m_leaderSkillConf == null && leaderSkillID > 0) {
			m_leaderSkillConf = StaticConfigureExtension.Find<SkillConfigure>(StaticConfigure.ins.skills, x => x.id == leaderSkillID);
		}
		return m_leaderSkillConf;
	} }

	public SkillConfigure[] MaidSkillConfs { get {
		if (m_maidSkillConfs == null) {
			var skillConfs = new List<SkillConfigure>();
			AddSkillConf(ref skillConfs, activeCharSkill1ID);
			AddSkillConf(ref skillConfs, activeCharSkill2ID);
			AddSkillConf(ref skillConfs, passiveCharSkill1ID);
			AddSkillConf(ref skillConfs, passiveCharSkill2ID);
			AddSkillConf(ref skillConfs, passiveCharSkill3ID);
			m_maidSkillConfs = skillConfs.ToArray();
		}
		return m_maidSkillConfs;
	} }

	public SkillConfigure[] MaidComboConfs { get {
		if (m_maidComboConfs == null) {
			var skillConfs = new List<SkillConfigure>();
			AddSkillConf(ref skillConfs, activeComboSkill1ID);
			AddSkillConf(ref skillConfs, activeComboSkill2ID);
			AddSkillConf(ref skillConfs, activeComboSkill3ID);
			AddSkillConf(ref skillConfs, passiveComboSkill1ID);
			AddSkillConf(ref skillConfs, passiveComboSkill2ID);
			AddSkillConf(ref skillConfs, passiveComboSkill3ID);
			m_maidComboConfs = skillConfs.ToArray();
		}
		return m_maidComboConfs;
	} }

	public AlchemySkillConfigure[] AlchemySkillConfs { get {
        if (m_alchemySkillConfs == null)
        {
			var skillConfs = new List<AlchemySkillConfigure>();
			AddAlchemySkillConf(ref skillConfs, alchemySkill1ID);
			AddAlchemySkillConf(ref skillConfs, alchemySkill2ID);

			m_alchemySkillConfs = skillConfs.ToArray();
		}
		return m_alchemySkillConfs;
	} }
    
	public AlchemySkillConfigure[] AlchemyComboConfs { get {
        if (m_alchemyComboConfs == null)
        {
			var skillConfs = new List<AlchemySkillConfigure>();
			AddAlchemySkillConf(ref skillConfs, alchemyComboSkill1ID);
			AddAlchemySkillConf(ref skillConfs, alchemyComboSkill2ID);
			AddAlchemySkillConf(ref skillConfs, alchemyComboSkill3ID);
			m_alchemyComboConfs = skillConfs.ToArray();
		}
        return m_alchemyComboConfs;
	} }

	public int[] ActiveSkills { get {
		if (m_activeSkills == null) {
			var skillIDs = new List<int>();
			if (activeCharSkill1ID > 0) skillIDs.Add(activeCharSkill1ID);
			if (activeCharSkill2ID > 0) skillIDs.Add(activeCharSkill2ID);
			m_activeSkills = skillIDs.ToArray();
		}
		return m_activeSkills;
	} }

	public int[] PassiveSkills { get {
		if (m_passiveSkills == null) {
			var skillIDs = new List<int>();
			if (passiveCharSkill1ID > 0) skillIDs.Add(passiveCharSkill1ID);
			if (passiveCharSkill2ID > 0) skillIDs.Add(passiveCharSkill2ID);
			if (passiveCharSkill3ID > 0) skillIDs.Add(passiveCharSkill3ID);
			m_passiveSkills = skillIDs.ToArray();
		}
		return m_passiveSkills;
	} }

	public BattleUnit.ConfInfo GetConfInfo(int curLv, int health, int attack, int defence, int form, int SGCount) {
		string spriteName = GetSpriteName(form);
		int playVoice = form == 0 ? 0 : 1;
		int attackAnim = GetAttackAnim(form);
		BossAtkRatio[] bossAtkRatios = new BossAtkRatio[0];
		MaidBossAtkRatioConfigure conf = StaticConfigureExtension.Find<MaidBossAtkRatioConfigure>(StaticConfigure.ins.maidBossAtkRatio, x => x.id == id);
		if (conf != null)
		{
			bossAtkRatios = conf.bossAtkRatio;
		}
		return new BattleUnit.ConfInfo() {
			nature = Nature, maxLV = maxLV, rarity = rarity, hp = health, atk = attack, def = defence,
			spriteName = spriteName, activeSkills = new List<int>(ActiveSkills).ToArray(), passiveSkills = new List<int>(PassiveSkills).ToArray(),
			voice = voice, playVoice = playVoice, attackAnim = attackAnim, name = FullName, curMaxLV = MaidInfo.GetCurMaxLevel(maxLV, soulGivenCount, SGCount), canSoulCombine = canSoulCombine,
            bossAtkRatio = bossAtkRatios
		};
	}
}


[JSonSerializable]
[ProtoContract]
public class MaidLevelConfigure
{
	[ProtoMember(1)]
	[Column("Rarity")]
	[JSonMember]
	public int rarity;
	[ProtoMember(2)]
	[Column("level")]
	[JSonMember]
	public int level;
	[ProtoMember(3)]
	[Column("NextExp")]
	[JSonMember]
	public int nextExp;

	public MaidLevelConfigure () { }
	
}


[JSonSerializable]
[ProtoContract]
public class PVPMaidConfigure
{
	[ProtoMember(1)]
	[Column("id")]
	[JSonMember]
	public int id;
	[ProtoMember(2)]
	[Column("name")]
	[JSonMember]
	public string name;
	[ProtoMember(3)]
	[Column("pieceIcon")]
	[JSonMember]
	public string pieceIcon;
	[ProtoMember(4)]
	[Column("stoneIcon")]
	[JSonMember]
	public string stoneIcon;
	[ProtoMember(5)]
	[Column("unlockLv")]
	[JSonMember]
	public int unlockLv;
	[ProtoMember(6)]
	[Column("normalMaidID")]
	[JSonMember]
	public int normalMaidID;
	[ProtoMember(7)]
	[Column("specialMaidID")]
	[JSonMember]
	public int specialMaidID;
	[ProtoMember(8)]
	[Column("desc")]
	[JSonMember]
	public string desc;

	MaidConfigure m_cachedNormalConf;
	MaidConfigure m_cachedSpecialConf;
	
	public PVPMaidConfigure() {}

	public MaidConfigure CachedNormalConf { get {
		if (m_cachedNormalConf == null) {
			m_cachedNormalConf = StaticConfigureExtension.Find<MaidConfigure>(StaticConfigure.ins.maids, x => x.id == normalMaidID);
		}
		return m_cachedNormalConf;
	} }
	public MaidConfigure CachedSpecialConf { get {
		if (m_cachedSpecialConf == null) {
			m_cachedSpecialConf = StaticConfigureExtension.Find<MaidConfigure>(StaticConfigure.ins.maids, x => x.id == specialMaidID);
		}
		return m_cachedSpecialConf;
	} }
}


[ProtoContract]
[JSonSerializable]
public class PVEChipConfigure
{
	[ProtoMember(1)]
	[Column("id")]
	[JSonMember]
	public int pveChipID;
	[ProtoMember(2)]
	[Column("maidID")]
	[JSonMember]
	public int maidID;
	[ProtoMember(3)]
	[Column("requireChips")]
	[JSonMember]
	public int requireChips;

	private ItemConfigure m_itemConf;
	private MaidConfigure m_maidConf;
	
	public PVEChipConfigure () { }

	public ItemConfigure CachedItemConf{ get{
		if (m_itemConf == null) {
			m_itemConf = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, x => x.ItemId == pveChipID);
		}
		return m_itemConf;
	}}
	public MaidConfigure CachedMaidConf{ get{
		if(m_maidConf == null) {
			m_maidConf = StaticConfigureExtension.Find<MaidConfigure>(StaticConfigure.ins.maids, x => x.id == maidID);
		}
		return m_maidConf;
		}}
}


[JSonSerializable]
[ProtoContract]
public class PVPTempleConfigure
{
	[ProtoMember(1)]
	[Column("id")]
	[JSonMember]
	public int id;
	[ProtoMember(2)]
	[Column("unlockLv")]
	[JSonMember]
	public int unlockLv;
	[ProtoMember(3)]
	[Column("costType")]
	[JSonMember]
	public int costType;
	[ProtoMember(4)]
	[Column("cost")]
	[JSonMember]
	public int cost;
	[ProtoMember(5)]
	[Column("guideTimes")]
	[JSonMember]
	public int guideTimes;
	[ProtoMember(6)]
	[Column("maxGuideTimes")]
	[JSonMember]
	public int maxGuideTimes;
	
	public PVPTempleConfigure () { }

	public int guideCostGoldCoin { get { return costType == 0 ? cost : 0; } }
	public int guideCostSilverCoin { get { return costType == 1 ? cost : 0; } }
}
