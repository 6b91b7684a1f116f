/*
 * Represents one maid card, serialized in protobuf and JSON, and derives its stats and progression
 * from the static configuration. CachedConf is the MaidConfigure found once by configid, and
 * EnhanceConf is picked by its rarity. Each card stat is the level-based base value plus the
 * enhancement level times the per-level gain. Soul giving (SGCount) raises the level cap, and
 * AddExp keeps level and experience within that cap before UpdateForm chooses the form. Static
 * helpers convert between level and experience through the per-rarity level table, and search,
 * total or remove maids in lists by guid, config id or predicate.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using ProtoBuf;
using UnityEngine;

[ProtoContract, JSonSerializable]
public class MaidInfo
{
    public const int MAX_STRENGTHEN_MATERIAL_COUNT = 10;
    public const int MAX_SOUL_GIVE_MATERIAL_COUNT = 5;
    /// <summary>
    /// The number of levels of cap that each soul give still unused takes away; see CurMaxLevel.
    /// </summary>
    public const int SOUL_GIVE_INCREASE = 5;

    [ProtoMember(1), JSonMember]
    public long id;
    [JSonMember, ProtoMember(2)]
    public int configid;
    /// <summary>
    /// A new instance starts at level 1.
    /// </summary>
    [ProtoMember(3), JSonMember(SuppressThrowWhenMissing = true)]
    public int lv = 1;
    [JSonMember(SuppressThrowWhenMissing = true), ProtoMember(4)]
    public int form;
    [JSonMember(SuppressThrowWhenMissing = true), ProtoMember(5)]
    public int SGCount;
    [ProtoMember(6), JSonMember(SuppressThrowWhenMissing = true)]
    public int exp;

    [JSonMember(SuppressThrowWhenMissing = true), ProtoMember(7)]
    public int SCCount;//如果是女神或者稀有卡 则是暴击次数, 如果是女仆卡, 则是晋级次数
    [JSonMember(SuppressThrowWhenMissing = true), ProtoMember(8)]
    public int towerDead;
    [JSonMember(SuppressThrowWhenMissing = true), ProtoMember(9)]
    public int ATKEnhanced; //强化等级
    [JSonMember(SuppressThrowWhenMissing = true), ProtoMember(10)]
    public int DEFEnhanced;
    [JSonMember(SuppressThrowWhenMissing = true), ProtoMember(11)]
    public int HPEnhanced;
    [JSonMember(SuppressThrowWhenMissing = true), ProtoMember(12)]
    public int ALCEnhanced;

    //本地属性
    private MaidConfigure m_cachedConf = null;

    // 缓存配置表信息
    public MaidConfigure CachedConf
    {
        get
        {
            if (m_cachedConf == null)
            {
                m_cachedConf = StaticConfigure.ins.maids.Find(x => x.id == configid);
                // A missing config is logged and the getter returns null. The cache stays null, so
                // the lookup is repeated on every later access.
                if (m_cachedConf == null) Debug.LogError("Maid not found: " + configid);
            }
            return m_cachedConf;
        }
    }

    public void ClearCacheInfo()
    {
        m_cachedConf = null;
    }

    // 包含卡片升级强化部分
    public int CardHealth
    {
        // Level- and SCCount-based health from the config, plus the health gained from
        // enhancement.
        get
        {
            return BaseHealth + EnhancedHealth;
        }
    }
    public int CardAttack
    {
        get
        {
            return BaseAttack + EnhancedAttack;
        }
    }
    public int CardDefence
    {
        get
        {
            return BaseDefence + EnhancedDefence;
        }
    }
    public int CardAlchemyValue
    {
        get
        {
            return BaseAlchemyValue + EnhancedAlchemyValue;
        }
    }
    public enum E_Attr
    {
        atk, def, hp, alc, SIZE
    }
    /// <summary>
    /// SIZE, or any value outside the four attributes, returns 0; the same holds for the other
    /// E_Attr switches below.
    /// </summary>
    public int GetCardAttribute(E_Attr attr)
    {
        switch (attr) {
            case E_Attr.atk: return CardAttack;
            case E_Attr.def: return CardDefence;
            case E_Attr.hp: return CardHealth;
            case E_Attr.alc: return CardAlchemyValue;
            default: return 0;
        }
    }
    public int GetEnhanceLevel(E_Attr attr)
    {
        switch (attr) {
            case E_Attr.atk: return ATKEnhanced;
            case E_Attr.def: return DEFEnhanced;
            case E_Attr.hp: return HPEnhanced;
            case E_Attr.alc: return ALCEnhanced;
            default: return 0;
        }
    }
    public MaidEnhanceConfigure EnhanceConf
    {
        get
        {
            // Rarity counts from 1, so rarity 1 reads maidEnhances[0].
            return StaticConfigure.ins.maidEnhances[CachedConf.rarity - 1];
        }
    }
    public int EnhancedHealth
    {
        get
        {
            //每级提升的生命值 * 强化等级
            return EnhanceConf.HPUpPerLv * HPEnhanced;
        }
    }
    public int EnhancedAttack
    {
        get
        {
            // Per-level gain times the enhancement level; for example, ATKUpPerLv 12 at
            // ATKEnhanced 3 adds 36.
            return EnhanceConf.ATKUpPerLv * ATKEnhanced;
        }
    }
    public int EnhancedDefence
    {
        get
        {
            return EnhanceConf.DEFUpPerLv * DEFEnhanced;
        }
    }
    public int EnhancedAlchemyValue
    {
        get
        {
            return EnhanceConf.ALCUpPerLv * ALCEnhanced;
        }
    }
    public int GetEnhancedAttribute(E_Attr attr)
    {
        switch (attr) {
            case E_Attr.atk: return EnhancedAttack;
            case E_Attr.def: return EnhancedDefence;
            case E_Attr.hp: return EnhancedHealth;
            case E_Attr.alc: return EnhancedAlchemyValue;
            default: return 0;
        }
    }

    public int BaseHealth
    {
        get
        {
            // The base health, attack and defence depend on both lv and SCCount. The base alchemy
            // value below depends on lv only.
            return CachedConf.GetCardHealth(lv, SCCount);
        }
    }
    public int BaseAttack
    {
        get
        {
            return CachedConf.GetCardAttack(lv, SCCount);
        }
    }
    public int BaseDefence
    {
        get
        {
            return CachedConf.GetCardDefence(lv, SCCount);
        }
    }
    public int BaseAlchemyValue
    {
        get
        {
            return CachedConf.GetCardAlchemyValue(lv);
        }
    }
    public int GetBaseAttribute(E_Attr attr)
    {
        switch (attr) {
            case E_Attr.atk: return BaseAttack;
            case E_Attr.def: return BaseDefence;
            case E_Attr.hp: return BaseHealth;
            case E_Attr.alc: return BaseAlchemyValue;
            default: return 0;
        }
    }


    // 灌注相关数据
    public int SoulGiveCount
    {
        get
        {
            return SGCount;
        }
    }
    public int SoulGiveCountLeft
    {
        get
        {
            // Never goes below 0, even if SGCount exceeds the configured soulGivenCount.
            return Math.Max(0, CachedConf.soulGivenCount - SGCount);
        }
    }
    public int CurMaxLevel
    {
        get
        {
            // Each soul give still unused takes SOUL_GIVE_INCREASE levels off maxLV. For example,
            // maxLV 60, soulGivenCount 4 and SGCount 1 give 60 - 3*5 = 45.
            return CachedConf.maxLV - SoulGiveCountLeft * SOUL_GIVE_INCREASE;
        }
    }
    public int InitMaxLevel
    {
        get
        {
            // The cap before any soul give; with the same numbers it is 60 - 4*5 = 40.
            return CachedConf.maxLV - CachedConf.soulGivenCount * SOUL_GIVE_INCREASE;
        }
    }

    public bool CanStrengthen { get { return lv < CurMaxLevel; } }
    public bool CanSoulGiven
    {
        get
        {
            // The second condition equals lv >= InitMaxLevel, so soul giving is offered only once
            // the initial cap is reached and gives remain.
            return SoulGiveCountLeft > 0 &&
                   !(lv < CachedConf.maxLV - CachedConf.soulGivenCount * SOUL_GIVE_INCREASE);     //当前等级小于初始上限则不用灌注
        }
    }
    public bool CanSoulCombined
    {
        get
        {
            // Requires canSoulCombine to be anything but False and lv to be at or above the
            // config's full maxLV.
            return CachedConf.canSoulCombine != (int)E_BinaryChoice.False &&
                   !(lv < CachedConf.maxLV);     //当前等级小于满级则不用聚魂
        }
    }
    const string COLOR_GIVE_REACH_CEILING = "[ff0000]";
    const string COLOR_GIVE_NOT_REACH_CEILING = "[00ff00]";
    const string COLOR_GIVE_END = "[-]";
    public string ColoredLevelText
    {
        get
        {
            // Color tags wrap the cap only after at least one soul give: red once SGCount reaches
            // soulGivenCount, green before that. For example, lv 42 with SGCount 1 of 4 gives
            // "42/[00ff00]45[-]", and SGCount 0 gives "42/40".
            string colorLeft =  SGCount > 0 ? (SGCount >= CachedConf.soulGivenCount ? COLOR_GIVE_REACH_CEILING : COLOR_GIVE_NOT_REACH_CEILING) : string.Empty;
            string colorRight = SGCount > 0 ? COLOR_GIVE_END : string.Empty;
            return lv + "/" + colorLeft + CurMaxLevel + colorRight;
        }
    }

    public static int GetCurMaxLevel(int maxLV, int maxSGCount, int SGCount)
    {
        // The same formula as CurMaxLevel, but taking raw values instead of this maid's config;
        // the count of remaining gives is floored at 0.
        return maxLV - Math.Max(0, maxSGCount - SGCount) * SOUL_GIVE_INCREASE;
    }

    public string SpriteName
    {
        get
        {
            // A configid below 1 returns the literal "null" without touching the config.
            if (configid < 1) return "null";
            return CachedConf.GetSpriteName(form);
        }
    }
    public void AddExp(int expToAdd)
    {
        if (expToAdd > 0)
        {
            // Level is derived from the total experience after adding. An amount of zero or less
            // changes nothing, not even the form.
            int lvByExp = GetLevelByExp(CachedConf.rarity, exp + expToAdd);
            if (lvByExp >= CurMaxLevel)
            {
                // Reaching or passing the cap pins lv to CurMaxLevel and sets exp to that level's
                // GetExpByLevel value, so the surplus experience is discarded.
                lv = CurMaxLevel;
                exp = GetExpByLevel(CachedConf.rarity, lv);
            }
            else
            {
                lv = lvByExp;
                exp += expToAdd;
            }
            // The form is recalculated after every experience gain, since level thresholds decide
            // it.
            UpdateForm();
        }
    }
    public void UpdateForm()
    {
        // A born-human card always uses the Completed form.
        if (CachedConf.isBornHuman != (int)E_BinaryChoice.False)
        {
            form = (int)E_MaidForm.Completed;//第一套
            return;
        }
        if (CachedConf.rarity == (int)E_MaidRarity.Noraml)
        {
            // Normal rarity becomes Completed at InitMaxLevel or above, Evolved at maidEvolveLevel
            // or above, and Normal otherwise. Other rarities become Completed after any soul give
            // and otherwise follow the same evolve rule.
            form = lv >= InitMaxLevel ? (int)E_MaidForm.Completed : //第一套
                (lv >= CachedConf.maidEvolveLevel ? (int)E_MaidForm.Evolved : (int)E_MaidForm.Normal);//第二套，接着看是否第一套
        }
        else
        {//如果普通卡灌注了，应该直接第几套，然后灌满了才第一套
            form = SGCount > 0 ? (int)E_MaidForm.Completed : //第一套
                (lv >= CachedConf.maidEvolveLevel ? (int)E_MaidForm.Evolved : (int)E_MaidForm.Normal);//第二套，接着看是否第一套
        }
    }
    public bool CanChangeForm
    {
        get
        {
            if (CachedConf.isBornHuman != (int)E_BinaryChoice.False)
            {
                return true;
            }
            // A born-human card can always change form. Normal rarity needs InitMaxLevel, and
            // other rarities need InitMaxLevel plus at least one soul give.
            return CachedConf.rarity == (int)E_MaidRarity.Noraml ? lv >= InitMaxLevel : 
                                                                   lv >= InitMaxLevel && SGCount > 0;
        }
    }


    public BattleUnit GetBattleUnit(int maidID, long playerID, int position, E_BattleUnitType attr)
    {
        // Copies this maid's current level, experience and card stats; health starts at the
        // maximum, and both m_playerID and m_ownerID take playerID.
        BattleUnit unit = new BattleUnit();
        unit.m_guid = id;
        unit.m_playerID = playerID;
        unit.m_ownerID = playerID;
        unit.m_cardID = configid;
        unit.m_level = lv;
        unit.m_exp = exp;
        unit.m_attribute = (int)attr;
        unit.m_maxHealth = CardHealth;
        unit.m_health = unit.m_maxHealth;
        unit.m_attack = CardAttack;
        unit.m_defence = CardDefence;
        unit.m_position = position;
        unit.m_form = form;
        unit.m_SGCount = SGCount;  // 根据不同的形态取conf

        // Conf is resolved from the unit's final level, stats, form and SGCount.
        unit.Conf = CachedConf.GetConfInfo(unit.m_level, unit.m_health, unit.m_attack, unit.m_defence, unit.m_form, unit.m_SGCount);
        return unit; //暂时只有npc调用，npc没有唯一id
    }

    public static LevelExpAnimData GetLevelExpAnimData(int rarity, int curLevel, int curMaxLevel, int curExp, int gainedExp)
    {
        // The curLevel argument is replaced by the level computed from curExp, so only curExp
        // decides the starting level.
        int calLevel = GetLevelByExp(rarity, curExp);
        curLevel = calLevel;
        // initExp is the experience already earned into the starting level, floored at 0.
        LevelExpAnimData data = new LevelExpAnimData()
        {
            // cur lv和cur exp,这次升级的lv,根据这3个信息就可以得到
            // 当前lv开始的exp和下一级的exp之差

            initLevel = curLevel,
            initExp = Math.Max(0, curExp - GetExpByLevel(rarity, curLevel)),
            gainedExp = gainedExp,
        };
        // 记录每次升一级要扣除的相应的exp值
        // 如果expArray为0,表示满级了,此时只升exp和levelup特效
        if (curLevel >= curMaxLevel)
        {
            // An empty array means no level-up steps, so only the experience gain is shown.
            data.nextLevelExpArray = new int[0];
        }
        else
        {
            List<int> nextLevelExpList = new List<int>();
            // The target level comes from the total experience and is capped at curMaxLevel.
            int ttl = GetLevelByExp(rarity, curExp + gainedExp);
            ttl = ttl > curMaxLevel ? curMaxLevel : ttl; // 升级,不会超过上限
            // The loop runs for i = 0..n inclusive, storing the experience span of every level
            // from curLevel to the target. For example, going from level 3 to level 5 stores three
            // spans: 3→4, 4→5 and 5→6.
            for (int i = 0, n = ttl - curLevel; i <= n; ++i)
            {
                nextLevelExpList.Add(GetExpByLevel(rarity, curLevel + i + 1) - GetExpByLevel(rarity, curLevel + i));
            }
            data.nextLevelExpArray = nextLevelExpList.ToArray();
        }
        
        return data;
    }

    // 取最大等级
    public static int GetMaxLevel(int rarity)
    {
        // The maximum level equals the number of level rows for that rarity.
        MaidLevelConfigure[] levelConf = StaticConfigure.ins.maidLevels.FindAll(x => x.rarity == rarity);
        return levelConf.Length;
    }

    // 根据等级取exp
    public static int GetExpByLevel(int rarity, int level)
    {
        MaidLevelConfigure[] levelConf = StaticConfigure.ins.maidLevels.FindAll(x => x.rarity == rarity);
        // The level is clamped to [1, row count], and then row level-1's nextExp is returned.
        level = level < 1 ? 1 : (level > levelConf.Length ? levelConf.Length : level);
        return levelConf[level - 1].nextExp;
    }
    // 根据exp取等级
    public static int GetLevelByExp(int rarity, int exp)
    {
        MaidLevelConfigure[] levelConf = StaticConfigure.ins.maidLevels.FindAll(x => x.rarity == rarity);
        // Defaults to the last row's level, which applies when exp reaches every threshold.
        int lv = levelConf[levelConf.Length - 1].level;
        // Returns the first index i whose nextExp exceeds exp. For example, with nextExp values
        // [0, 100, 250], exp 120 passes i=1 and stops at i=2, giving level 2, which matches
        // GetExpByLevel(2) = 100.
        for (int i = 1; i < levelConf.Length; i++)
        {
            if (exp < levelConf[i].nextExp)
            {
                lv = i;
                break;
            }
        }
        return lv;
    }
    /// <summary>
    /// Builds a bare maid with no experience, soul gives or enhancements; FriendInfo uses it for
    /// display.
    /// </summary>
    public static MaidInfo Create(int guid, int maidid, int maidlv, int maidform, int maidsccount)
    {
        return new MaidInfo
        {
            id = guid,
            configid = maidid,
            lv = maidlv,
            form = maidform,
            SCCount = maidsccount
        };
    }

    public static List<MaidInfo> GetMaidsByID(List<MaidInfo> maidList, long[] maidIDs)
    {
        List<MaidInfo> result = new List<MaidInfo>();
        // A null or empty input returns an empty list.
        if (maidList == null || maidIDs == null || maidIDs.Length < 1) return result;

        for (int i = 0; i < maidIDs.Length; i++)
        {
            // The result follows the order of maidIDs. Unknown ids are skipped, and a repeated id
            // adds the same maid again.
            MaidInfo mid = maidList.Find(x => x.id == maidIDs[i]);
            if (mid != null)
            {
                result.Add(mid);
            }
        }
        return result;
    }

    public static List<MaidInfo> GetMaidsByConfigID(List<MaidInfo> maidList, int[] confIDs)
    {
        List<MaidInfo> result = new List<MaidInfo>();
        if (maidList == null || confIDs == null || confIDs.Length < 1) return result;

        for (int i = 0; i < confIDs.Length; i++)
        {
            // Only the first maid with each config id is returned, so several copies of one config
            // yield one entry per listed id.
            MaidInfo mid = maidList.Find(x => x.configid == confIDs[i]);
            if (mid != null)
            {
                result.Add(mid);
            }
        }
        return result;
    }
    public static List<MaidInfo> GetMaidsByConfigID(List<MaidInfo> maidList, MaidConfigure[] confs)
    {
        List<MaidInfo> result = new List<MaidInfo>();
        if (maidList == null || confs == null || confs.Length < 1) return result;

        for (int i = 0; i < confs.Length; i++)
        {
            // Like the overload above, but reading the id from each MaidConfigure.
            MaidInfo mid = maidList.Find(x => x.configid == confs[i].id);
            if (mid != null)
            {
                result.Add(mid);
            }
        }
        return result;
    }

    public static List<long> GetMaidIDList(List<MaidInfo> maidList)
    {
        List<long> result = new List<long>();
        if (maidList == null) return result;

        foreach (MaidInfo mid in maidList)
        {
            // Null entries in the list are skipped.
            if (mid != null)
            {
                result.Add(mid.id);
            }
        }
        return result;
    }

    public static void RemoveMaids(List<MaidInfo> maidList, List<MaidInfo> maidInfoList)
    {
        if (maidList == null || maidInfoList == null || maidInfoList.Count < 1) return;

        // RemoveAt followed by i-- re-checks the index the next element moved into, so adjacent
        // matches are all removed.
        for (int i = 0; i < maidList.Count; i++)
        {
            if (maidInfoList.Exists(x => x.id == maidList[i].id))
            {
                maidList.RemoveAt(i);
                i--;
            }
        }
    }

    public static void RemoveMaids(List<MaidInfo> maidList, MaidConfigure[] maidConfs)
    {
        if (maidList == null || maidConfs == null || maidConfs.Length < 1) return;

        for (int i = 0; i < maidList.Count; i++)
        {
            // Removes every maid whose configid matches any given config, not just the first.
            if (maidConfs.Exists(x => x.id == maidList[i].configid))
            {
                maidList.RemoveAt(i);
                i--;
            }
        }
    }

    public static void RemoveMaids(List<MaidInfo> maidList, long[] maidIDs)
    {
        if (maidList == null || maidIDs == null || maidIDs.Length < 1) return;

        for (int i = 0; i < maidList.Count; i++)
        {
            // Every maid whose id appears in maidIDs is removed, with the same index step-back as
            // above.
            if (maidIDs.Exists(maidList[i].id))
            {
                maidList.RemoveAt(i);
                i--;
            }
        }
    }
    public static void RemoveMaids(List<MaidInfo> maidList, long maidID)
    {
        if (maidList == null) return;

        // Removes only the first maid with that id.
        MaidInfo mid = maidList.Find(x => x.id == maidID);
        if (mid != null)
        {
            maidList.Remove(mid);
        }
    }

    public static void RemoveMaids(List<MaidInfo> maidList, Predicate<MaidInfo> match)
    {
        if (maidList == null || match == null) return;

        for (int i = 0; i < maidList.Count; i++)
        {
            // Removes every maid the predicate accepts.
            if (match(maidList[i]))
            {
                maidList.RemoveAt(i);
                i--;
            }
        }
    }


    public static int GetCPByMaids(List<MaidInfo> maidList)
    {
        int result = 0;
        // Sums carriagePoint over the list; a null list throws when enumerated.
        foreach (MaidInfo mid in maidList)
        {
            result += mid.CachedConf.carriagePoint;
        }
        return result;
    }

    public static List<SkillConfigure> GetBattleCombosByMaids(List<MaidInfo> maidList)
    {
        Dictionary<int, SkillConfigure> allComboDict = new Dictionary<int, SkillConfigure>();
        // maidDict serves only as a set of the config ids present; its values are never read.
        Dictionary<int, int> maidDict = new Dictionary<int, int>();
        foreach (MaidInfo mid in maidList)
        {
            if (!maidDict.ContainsKey(mid.configid))
            {
                maidDict.Add(mid.configid, 0);
            }
            // Gathers each distinct combo, keyed by id, that appears in any maid's config.
            foreach (SkillConfigure com in mid.CachedConf.MaidComboConfs)
            {
                if (!allComboDict.ContainsKey(com.id))
                {
                    allComboDict.Add(com.id, com);
                }
            }
        }

        List<SkillConfigure> validCombos = new List<SkillConfigure>();
        foreach (KeyValuePair<int, SkillConfigure> pair in allComboDict)
        {
            SkillConfigure add = pair.Value;
            bool bValid = true;
            // A combo is kept only if every maid config it lists is present among the maids'
            // config ids.
            foreach (MaidConfigure mid in add.MaidConfs)
            {
                if (!maidDict.ContainsKey(mid.id))
                {
                    bValid = false;
                    break;
                }
            }
            if (bValid)
            {
                validCombos.Add(add);
            }
        }
        return validCombos;

    }

}
