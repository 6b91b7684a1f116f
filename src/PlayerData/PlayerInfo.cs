/*
 * Holds the local player's full data and the rules derived from it. The serializer reads and
 * writes the maids, items, chips and carriage arrays, which copy to and from the list fields the
 * rest of the class works on. Static helpers turn levels and experience into values from the
 * playerLevels table, clamping levels into its range. Formation helpers pick the front maids and
 * captain for either the tower formation or the normal one. Update merges a change record into the
 * existing objects, where -1, null or an empty name means the field is left unchanged.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using UnityEngine;

/// <summary>
/// 玩家的全部数据 (服务器的 onPlayerAll 推送), 由 onPlayerChange 推送的 RespPlayerChange 更新
/// </summary>
[JSonSerializable]
public class PlayerInfo
{
    // 出战的前排位置数 (formation 的前4个, 后8个为连携)
    public const int FRONT_MAID_COUNT = 4;

    /// <summary>
    /// Colour tag pair wrapped around the CP text; the second tag closes the colour.
    /// </summary>
    const string COLOR_CP_BONUS = "[00ff00]";
    const string COLOR_END = "[-]";

    [JSonMember]
    public long uid;
    [JSonMember]
    public long id;
    [JSonMember]
    public ProfileInfo profile;

    [JSonMember(SuppressThrowWhenMissing = true)]
    public AlchemyPotInfo[] pots = new AlchemyPotInfo[0];
    [JSonMember(SuppressThrowWhenMissing = true)]
    public BranchInfo[] branchInfo = new BranchInfo[0];
    [JSonMember(SuppressThrowWhenMissing = true)]
    public TowerInfo[] towerInfo = new TowerInfo[0];
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int pvp_score;

    /// <summary>
    /// Working storage; the array properties below are only the serialized view of these lists.
    /// </summary>
    public List<MaidInfo> maidList = new List<MaidInfo>();
    public List<ItemInfo> itemList = new List<ItemInfo>();
    public List<ChipInfo> chipList = new List<ChipInfo>();
    public List<CarriageInfo> carriageList = new List<CarriageInfo>();

    /// <summary>
    /// Each read builds a new array, so changing it does not touch the list; the setter copies its
    /// input and turns null into an empty list.
    /// </summary>
    [JSonMember(SuppressThrowWhenMissing = true)]
    public MaidInfo[] maids
    {
        get { return maidList.ToArray(); }
        set { maidList = value == null ? new List<MaidInfo>() : new List<MaidInfo>(value); }
    }

    [JSonMember(SuppressThrowWhenMissing = true)]
    public ItemInfo[] items
    {
        get { return itemList.ToArray(); }
        set { itemList = value == null ? new List<ItemInfo>() : new List<ItemInfo>(value); }
    }

    [JSonMember(SuppressThrowWhenMissing = true)]
    public ChipInfo[] chips
    {
        get { return chipList.ToArray(); }
        set { chipList = value == null ? new List<ChipInfo>() : new List<ChipInfo>(value); }
    }

    [JSonMember(SuppressThrowWhenMissing = true)]
    public CarriageInfo[] carriage
    {
        get { return carriageList.ToArray(); }
        set
        {
            carriageList = value == null ? new List<CarriageInfo>() : new List<CarriageInfo>(value);
            // Kept in ascending id order, e.g. ids 3, 1, 2 are stored as 1, 2, 3; Update re-sorts
            // after merging.
            carriageList.Sort((a, b) => a.id.CompareTo(b.id));
        }
    }

    public int PVPScore
    {
        get { return pvp_score; }
        set { pvp_score = value; }
    }

    #region level & exp
    // 最大等级
    public static int MaxLevel
    {
        get
        {
            // Levels run from 1 to the table length, with level n read from row n - 1.
            return StaticConfigure.ins.playerLevels.Length;
        }
    }

    static PlayerLevelConfigure GetLevelConf(int level)
    {
        PlayerLevelConfigure[] levelConf = StaticConfigure.ins.playerLevels;
        // Out-of-range levels are clamped, e.g. with 50 rows, level 0 reads row 0 and level 60
        // reads row 49.
        level = level < 1 ? 1 : (level > levelConf.Length ? levelConf.Length : level);
        return levelConf[level - 1];
    }

    // 根据等级取exp (到达该等级所需的总经验)
    public static int GetExpByLevel(int level)
    {
        return GetLevelConf(level).exp;
    }

    // 根据exp取等级
    public static int GetLevelByExp(int exp)
    {
        PlayerLevelConfigure[] levelConf = StaticConfigure.ins.playerLevels;
        // Starts at the last row's level, so experience at or above the last threshold gives the
        // top level.
        int lv = levelConf[levelConf.Length - 1].level;
        // Row i holds the threshold of level i + 1, so the first row whose threshold exceeds exp
        // gives level i; with thresholds 0, 100, 250, 450, an exp of 320 stops at i = 3 and
        // returns 3.
        for (int i = 1; i < levelConf.Length; i++)
        {
            if (exp < levelConf[i].exp)
            {
                lv = i;
                break;
            }
        }
        return lv;
    }

    // PVP对战一次消耗的金钱
    public static int GetPVPCostByLevel(int level)
    {
        return GetLevelConf(level).matchCost;
    }

    public static LevelExpAnimData GetLevelExpAnimData(int curLevel, int curExp, int gainedExp)
    {
        int curMaxLevel = MaxLevel;
        // The passed level is replaced by the level computed from curExp, so only curExp decides
        // the starting point.
        curLevel = GetLevelByExp(curExp);
        // initExp is the experience above the current level's threshold, never below zero.
        LevelExpAnimData data = new LevelExpAnimData()
        {
            initLevel = curLevel,
            initExp = Math.Max(0, curExp - GetExpByLevel(curLevel)),
            gainedExp = gainedExp,
        };
        // 记录每次升一级要扣除的相应的exp值
        // 如果expArray为0,表示满级了,此时只升exp和levelup特效
        if (curLevel >= curMaxLevel)
        {
            data.nextLevelExpArray = new int[0];
        }
        else
        {
            List<int> nextLevelExpList = new List<int>();
            // Target level after the gain, capped at MaxLevel.
            int ttl = GetLevelByExp(curExp + gainedExp);
            ttl = ttl > curMaxLevel ? curMaxLevel : ttl;
            // Adds ttl - curLevel + 1 spans: one for each level crossed, plus the span of the
            // level reached. With thresholds 0, 100, 250, 450, a curExp of 120 and a gain of 200,
            // the start is level 2 with 20 exp and the target is level 3. The array is then 250 -
            // 100 = 150 and 450 - 250 = 200. A span past MaxLevel reads the clamped last row twice
            // and comes out as 0.
            for (int i = 0, n = ttl - curLevel; i <= n; ++i)
            {
                nextLevelExpList.Add(GetExpByLevel(curLevel + i + 1) - GetExpByLevel(curLevel + i));
            }
            data.nextLevelExpArray = nextLevelExpList.ToArray();
        }
        return data;
    }

    // 升级(levelBefore -> levelNow)是否解锁了当前的主线任务
    public bool HasUnlockedQuest(int levelBefore, int levelNow)
    {
        // Only a mission whose state is 0 counts; a missing mission config also gives false.
        if (profile.missionState != 0)
            return false;
        MissionConfigure conf = StaticConfigure.ins.missions.Find(x => x.id == profile.missionId);
        if (conf == null)
            return false;
        // True only when the requirement lies in the range just crossed, e.g. a requirement of 10
        // gives true for 9 to 10 and false for 10 to 11.
        return conf.condition_level > levelBefore && conf.condition_level <= levelNow;
    }
    #endregion

    #region cost point
    // 月卡增加的Cost
    int MonthlyCPAdd
    {
        get
        {
            if (!profile.IsMonthlyPlayer)
                return 0;
            // Only the monthly configuration with Id 1 is read; without it, or without a monthly
            // card, the bonus is 0.
            MonthlyConfigure conf = StaticConfigure.ins.monthlyConfigures.Find(x => x.Id == 1);
            return conf == null ? 0 : conf.CPAdd;
        }
    }

    // 可用的Cost上限 (等级 + 月卡)
    public int CP
    {
        get
        {
            // The level's base CP, clamped through GetLevelConf, plus the monthly bonus.
            return GetLevelConf(profile.lv).cp + MonthlyCPAdd;
        }
    }

    // 有月卡加成时显示为绿色
    public string CPColored
    {
        get
        {
            return MonthlyCPAdd > 0 ? COLOR_CP_BONUS + CP + COLOR_END : CP.ToString();
        }
    }
    #endregion

    #region items & chips
    public int GetItemCount(int configid)
    {
        ItemInfo item = itemList.Find(x => x.configid == configid);
        // An item the player does not own counts as 0.
        return item == null ? 0 : item.amount;
    }

    // 道具阵容对应的道具, 空位或没有的道具为null
    public List<ItemInfo> GetItemInfos(int[] itemFormation)
    {
        // The result keeps one entry per formation slot in the same order; a null formation gives
        // an empty list.
        List<ItemInfo> result = new List<ItemInfo>();
        if (itemFormation == null)
            return result;
        foreach (int configid in itemFormation)
        {
            // Slots with ids of 0 or less, and ids not in itemList, become null.
            result.Add(configid > 0 ? itemList.Find(x => x.configid == configid) : null);
        }
        return result;
    }

    public int GetChipCount(int configid)
    {
        ChipInfo chip = chipList.Find(x => x.configid == configid);
        return chip == null ? 0 : chip.amount;
    }
    #endregion

    #region formation
    long[] GetFormation(E_FormationCategory category)
    {
        // The tower category uses the tower formation; every other category uses the main one.
        return category == E_FormationCategory.Tower ? profile.tower_formation : profile.formation;
    }

    long GetCaptain(E_FormationCategory category)
    {
        return category == E_FormationCategory.Tower ? profile.tower_captain : profile.captain;
    }

    // 前排出战的女仆 (爬塔时不含已阵亡的)
    public List<MaidInfo> GetFrontMaids(E_FormationCategory category)
    {
        List<MaidInfo> result = new List<MaidInfo>();
        long[] formation = GetFormation(category);
        if (formation == null)
            return result;
        // Only the first FRONT_MAID_COUNT slots are read; empty slots, ids not in maidList and,
        // for the tower, maids with towerDead 1 are skipped.
        for (int i = 0; i < FRONT_MAID_COUNT && i < formation.Length; i++)
        {
            long maidID = formation[i];
            if (maidID <= 0)
                continue;
            MaidInfo maid = maidList.Find(x => x.id == maidID);
            if (maid == null)
                continue;
            if (category == E_FormationCategory.Tower && maid.towerDead == 1)
                continue;
            result.Add(maid);
        }
        return result;
    }

    // 前排出战女仆的战斗单位 (玩家方 playerID 为0, 位置1~4, 队长带 Leader 属性, 没有队长时为第一个)
    public List<BattleUnit> GetFrontBattleUnits(E_FormationCategory category)
    {
        List<BattleUnit> result = new List<BattleUnit>();
        long[] formation = GetFormation(category);
        if (formation == null)
            return result;
        List<MaidInfo> frontMaids = GetFrontMaids(category);
        long captain = GetCaptain(category);
        // The captain is checked against the filtered front maids, so a captain who is absent, or
        // dead in the tower, hands the Leader role to the first remaining front maid; with none
        // left the captain is 0.
        if (!frontMaids.Exists(x => x.id == captain))
        {
            captain = frontMaids.Count > 0 ? frontMaids[0].id : 0;
        }
        // Walks the formation again so positions follow the slot index, e.g. maids in slots 0 and
        // 2 get positions 1 and 3.
        for (int i = 0; i < FRONT_MAID_COUNT && i < formation.Length; i++)
        {
            long maidID = formation[i];
            MaidInfo maid = frontMaids.Find(x => x.id == maidID);
            if (maid == null)
                continue;
            E_BattleUnitType attr = maid.id == captain ? E_BattleUnitType.Leader : E_BattleUnitType.None;
            result.Add(maid.GetBattleUnit((int)maid.id, 0, i + 1, attr));
        }
        return result;
    }
    #endregion

    public static PlayerInfo GetDefaultPlayerInfo()
    {
        return SingletonProvider<DataCenter>.Instance.GetDefaultPlayerInfo();
    }

    #region update
    // 应用服务器推送的变化 (-1, 空串, null 表示不变)
    public void Update(RespPlayerChange change)
    {
        if (change == null)
            return;

        if (change.profile != null)
        {
            // A missing profile is created before merging so the change can fill it.
            if (profile == null) profile = new ProfileInfo();
            UpdateProfile(profile, change.profile);
        }

        // maids
        if (change.maids_add != null)
        {
            // Added and modified maids are merged the same way: an unknown id creates a maid
            // holding only that id, which UpdateMaid then fills.
            foreach (RespMaidChange mc in change.maids_add)
            {
                MaidInfo maid = maidList.Find(x => x.id == mc.id);
                if (maid == null)
                {
                    maid = new MaidInfo { id = mc.id };
                    maidList.Add(maid);
                }
                UpdateMaid(maid, mc);
            }
        }
        if (change.maids_mod != null)
        {
            foreach (RespMaidChange mc in change.maids_mod)
            {
                MaidInfo maid = maidList.Find(x => x.id == mc.id);
                if (maid == null)
                {
                    maid = new MaidInfo { id = mc.id };
                    maidList.Add(maid);
                }
                UpdateMaid(maid, mc);
            }
        }
        if (change.maids_del != null)
        {
            long[] deleted = change.maids_del;
            // Deletions run after the merges, so an id that is both modified and deleted in one
            // change ends up removed.
            maidList.RemoveAll(x => Array.IndexOf(deleted, x.id) >= 0);
        }

        // items
        UpdateItems(change.items_add);
        UpdateItems(change.items_mod);
        if (change.items_del != null)
        {
            int[] deleted = change.items_del;
            // Items and chips are deleted by configid, after their additions and modifications.
            itemList.RemoveAll(x => Array.IndexOf(deleted, x.configid) >= 0);
        }

        // chips
        UpdateChips(change.chips_add);
        UpdateChips(change.chips_mod);
        if (change.chips_del != null)
        {
            int[] deleted = change.chips_del;
            chipList.RemoveAll(x => Array.IndexOf(deleted, x.configid) >= 0);
        }

        // pots
        if (change.pots != null)
        {
            foreach (RespPotChange pc in change.pots)
            {
                // Pots are only updated, never added; a change for an unknown pot id is ignored.
                AlchemyPotInfo pot = Array.Find(pots, x => x.id == pc.id);
                if (pot == null)
                    continue;
                // Only state, formulation and end time are merged; -1 leaves a field as it is.
                if (pc.potState != -1) pot.potState = pc.potState;
                if (pc.currentFormulation != -1) pot.currentFormulation = pc.currentFormulation;
                if (pc.endTime != -1) pot.endTime = pc.endTime;
            }
        }

        if (change.pvp_score != -1)
        {
            pvp_score = change.pvp_score;
        }

        // carriages
        if (change.carriage != null)
        {
            foreach (CarriageInfo ci in change.carriage)
            {
                // Carriages are replaced as whole objects rather than merged field by field, then
                // re-sorted by id.
                int index = carriageList.FindIndex(x => x.id == ci.id);
                if (index >= 0)
                    carriageList[index] = ci;
                else
                    carriageList.Add(ci);
            }
            carriageList.Sort((a, b) => a.id.CompareTo(b.id));
        }
    }

    void UpdateItems(RespItemChange[] changes)
    {
        if (changes == null)
            return;
        foreach (RespItemChange ic in changes)
        {
            // Upsert by configid; a new item starts at amount 0 and keeps it if the change carries
            // -1.
            ItemInfo item = itemList.Find(x => x.configid == ic.configid);
            if (item == null)
            {
                item = new ItemInfo { configid = ic.configid };
                itemList.Add(item);
            }
            if (ic.amount != -1) item.amount = ic.amount;
        }
    }

    void UpdateChips(RespChipChange[] changes)
    {
        if (changes == null)
            return;
        foreach (RespChipChange cc in changes)
        {
            // Same merge as UpdateItems, for chips.
            ChipInfo chip = chipList.Find(x => x.configid == cc.configid);
            if (chip == null)
            {
                chip = new ChipInfo { configid = cc.configid };
                chipList.Add(chip);
            }
            if (cc.amount != -1) chip.amount = cc.amount;
        }
    }

    static void UpdateMaid(MaidInfo maid, RespMaidChange c)
    {
        // A changed configid clears the maid's cached config so the next lookup uses the new id.
        if (c.configid != -1 && c.configid != maid.configid)
        {
            maid.configid = c.configid;
            maid.ClearCacheInfo();
        }
        if (c.lv != -1) maid.lv = c.lv;
        if (c.form != -1) maid.form = c.form;
        if (c.SGCount != -1) maid.SGCount = c.SGCount;
        if (c.exp != -1) maid.exp = c.exp;
        if (c.SCCount != -1) maid.SCCount = c.SCCount;
        if (c.towerDead != -1) maid.towerDead = c.towerDead;
        if (c.ATKEnhanced != -1) maid.ATKEnhanced = c.ATKEnhanced;
        if (c.DEFEnhanced != -1) maid.DEFEnhanced = c.DEFEnhanced;
        if (c.HPEnhanced != -1) maid.HPEnhanced = c.HPEnhanced;
        if (c.ALCEnhanced != -1) maid.ALCEnhanced = c.ALCEnhanced;
    }

    static void UpdateProfile(ProfileInfo p, RespProfileChange c)
    {
        // A null or empty name keeps the old one.
        if (!string.IsNullOrEmpty(c.name)) p.name = c.name;
        if (c.lv != -1) p.lv = c.lv;
        if (c.AP != -1) p.AP = c.AP;
        if (c.BP != -1) p.BP = c.BP;
        if (c.CP != -1) p.CP = c.CP;
        if (c.FP != -1) p.FP = c.FP;
        if (c.exp != -1) p.exp = c.exp;
        if (c.Aexp != -1) p.Aexp = c.Aexp;
        if (c.money != -1) p.money = c.money;
        if (c.gold != -1) p.gold = c.gold;
        if (c.gachaticket != -1) p.gachaticket = c.gachaticket;
        if (c.captain != -1) p.captain = c.captain;
        if (c.missionId != -1) p.missionId = c.missionId;
        if (c.missionState != -1) p.missionState = c.missionState;
        if (c.useAPTime != -1) p.useAPTime = c.useAPTime;
        if (c.useBPTime != -1) p.useBPTime = c.useBPTime;
        if (c.career != -1) p.career = c.career;
        if (c.notify != -1) p.notify = c.notify;
        if (c.lastSCTime != -1) p.lastSCTime = c.lastSCTime;
        if (c.pkWin != -1) p.pkWin = c.pkWin;
        if (c.pkLose != -1) p.pkLose = c.pkLose;
        if (c.dailyFlag != -1) p.dailyFlag = c.dailyFlag;
        if (c.alchemyAssistCount != -1) p.alchemyAssistCount = c.alchemyAssistCount;
        if (c.sayHelloCount != -1) p.sayHelloCount = c.sayHelloCount;
        if (c.missionChapter != -1) p.missionChapter = c.missionChapter;
        if (c.guideFlag != -1) p.guideFlag = c.guideFlag;
        if (c.lastMysteryGachaTime != -1) p.lastMysteryGachaTime = c.lastMysteryGachaTime;
        if (c.sweepPoint != -1) p.sweepPoint = c.sweepPoint;
        if (c.lastSweepTime != -1) p.lastSweepTime = c.lastSweepTime;
        if (c.additiveMaidSlot != -1) p.additiveMaidSlot = c.additiveMaidSlot;
        if (c.monthly != -1) p.monthly = c.monthly;
        if (c.vip != -1) p.vip = c.vip;
        if (c.goldrealin != -1) p.goldrealin = c.goldrealin;
        if (c.tower_captain != -1) p.tower_captain = c.tower_captain;
        // Array fields are kept when null and replaced as a whole otherwise, so an empty array
        // does clear them.
        if (c.tower_formation != null) p.tower_formation = c.tower_formation;
        if (c.formation != null) p.formation = c.formation;
        if (c.itemformation != null) p.itemformation = c.itemformation;
        if (c.alchemyformation != null) p.alchemyformation = c.alchemyformation;
        if (c.collection != null) p.collection = c.collection;
        if (c.SP != -1) p.SP = c.SP;
        if (c.useSPTime != -1) p.useSPTime = c.useSPTime;
        if (c.soulCrystal != -1) p.soulCrystal = c.soulCrystal;
        if (c.achievementFlag0 != -1) p.achievementFlag0 = c.achievementFlag0;
        if (c.achievementFlag1 != -1) p.achievementFlag1 = c.achievementFlag1;
        if (c.monthlyShineFlag != -1) p.monthlyShineFlag = c.monthlyShineFlag;
        if (c.socBossFRTimes != -1) p.socBossFRTimes = c.socBossFRTimes;
    }
    #endregion
}
