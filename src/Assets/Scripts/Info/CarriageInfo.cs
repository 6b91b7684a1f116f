/*
 * Holds one carriage's state as sent by the server, serialized both as protobuf (numbered members)
 * and JSON, and derives display values from it using the StaticConfigure tables and ServerTime.
 * The daily counters for damage intensity and cooldown clears are reported only while
 * ServerTime.Now is before resetTime plus one day, so values from an earlier day read as zero
 * without being changed. Seat counts and damage limits compare purchase counts against the Tail
 * entry of their configuration arrays. The "current condition" getters scan those arrays for the
 * first entry whose id exceeds the count. Static helpers look carriages up in
 * PlayerInfo.carriageList by index and hand back fresh placeholders for slots the player does not
 * own.
 */
using System;
using System.Linq;
using CodeTitans.JSon;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ProtoMember numbers are the protobuf wire tags, so changing them breaks reading data that
/// was written with the old numbers.
/// </summary>
[JSonSerializable, ProtoContract]
public class CarriageInfo
{
    [ProtoMember(1), JSonMember]
    public int id;
    [ProtoMember(2), JSonMember]
    public int state;
    [ProtoMember(3), JSonMember]
    public int seatExtendCount;
    /// <summary>
    /// Starts as an empty array, and the JSON attribute tolerates the field being absent, so
    /// GetMaids and IsInCarriage can iterate it directly.
    /// </summary>
    [ProtoMember(4), JSonMember(SuppressThrowWhenMissing = true)]
    public long[] members = new long[0];
    [ProtoMember(5), JSonMember]
    public int region;
    [ProtoMember(6), JSonMember]
    public int clearCDCount;         //清理冷却时间次数
    [ProtoMember(7), JSonMember]
    public int damageIntensity;     //当天受到的暴击强度
    [ProtoMember(8), JSonMember]
    public int harvestTime;         //完成时间
    [ProtoMember(9), JSonMember]
    public int resetTime;           //重置清理冷却时间的日期
    [ProtoMember(10), JSonMember]
    public int intensityExtendCount;//购买暴击强度的次数
    [ProtoMember(11), JSonMember(SuppressThrowWhenMissing = true)]
    public int unlocked;            //是否解锁

    // 委托状态
    public enum E_State
    {
        Idle,       // 未委托,空闲
        Collecting, // 委托进行中
        ToHarvest   // 到期了,可收获
    }
    public E_State State
    {
        get
        {
            // A state of 0 means idle whatever the time. Any nonzero state is Collecting until
            // HarvestTime and ToHarvest from then on. For example, with state 1 and harvest at
            // 10:00, 9:59 gives Collecting and 10:00 gives ToHarvest.
            return state == 0 ? E_State.Idle :
                   ServerTime.Now < HarvestTime ? E_State.Collecting : E_State.ToHarvest;
        }
    }
    // 完成时间(收获时间),以这个时间为准.
    public DateTime HarvestTime
    {
        get
        {
            // harvestTime is an integer timestamp that ServerTime.CPPTime2DateTime converts; every
            // state check compares against this value.
            return ServerTime.CPPTime2DateTime(harvestTime);
        }
    }
    // 清理冷却次数的重置时间点(跨天刷新)
    public DateTime ResetTime
    {
        get
        {
            // Adding one day means the counters stored for resetTime stay valid for exactly one
            // day after it. CurDamage and CDResetTimes compare ServerTime.Now against this value.
            return ServerTime.CPPTime2DateTime(resetTime).AddDays(1d);
        }
    }
    // 当前最大可用马车数量
    public static int MaxCarriageCount
    {
        get
        {
            CarriageUnlockConfigure[] confs = StaticConfigure.ins.carriageUnlocks;
            // Unlock ids are treated as zero-based, so the Tail entry's id plus one is the total;
            // a Tail id of 3 gives 4 carriages.
            return confs.Tail().id + 1;
        }
    }
    // 当前已有马车数量
    public static int GetCurCarriageCount(PlayerInfo player)
    {
        return player.carriageList.Count;
    }
    // 当前最近解锁马车的条件
    public CarriageUnlockConfigure GetCurUnlockConf(PlayerInfo player)
    {
        foreach (var conf in StaticConfigure.ins.carriageUnlocks)
        {
            // With N owned carriages this returns the first entry whose id is at least N. For
            // example, 2 owned returns the first entry with id 2 or more. It returns null once
            // every entry's id is below N.
            if (conf.id > GetCurCarriageCount(player) - 1)//最后一个不用+1
            {
                return conf;
            }
        }
        return null;
    }
    // 当前最大可用位置
    public static int MaxSeatCount
    {
        get
        {
            // The Tail id of the add-seat table is the largest number of seat extensions, and it
            // is added to the initial seat count.
            return StaticConfigure.ins.carriageAttr.initSeatCount + StaticConfigure.ins.carriageAddSeats.Tail().id;
        }
    }
    // 当前已有位置
    public int CurSeatCount
    {
        get
        {
            // The cap stops a seatExtendCount beyond the table from inflating seats. For example,
            // initSeatCount 3, Tail id 5 and seatExtendCount 7 give min(10, 8) = 8.
            return Mathf.Min(StaticConfigure.ins.carriageAttr.initSeatCount + seatExtendCount, MaxSeatCount);
        }
    }
    // 当前最近增加位置的条件
    public CarriageAddSeatConfigure CurAddSeatConf
    {
        get
        {
            foreach (var item in StaticConfigure.ins.carriageAddSeats)
            {
                // Returns the first entry whose id exceeds the extensions already bought. Null
                // means no further seat can be added.
                if (item.id > seatExtendCount)
                {
                    return item;
                }
            }
            return null;
        }
    }

    // 当前购买暴击强度的次数,限制在[0, 最大可购买次数]
    int clampedDamageExtendCount
    {
        get
        {
            // The clamp keeps the count usable as an index into carriageAddDamageLimits in
            // CurDamageLimit.
            return Mathf.Clamp(intensityExtendCount, 0, StaticConfigure.ins.carriageAddDamageLimits.Tail().id);
        }
    }
    // 当前可以达到的最大的暴击强度
    public static int MaxDamageLimit
    {
        get
        {
            // The Tail entry's damageLimitBonus is added on its own, not summed with earlier
            // entries, matching CurDamageLimit, which also reads a single entry.
            return StaticConfigure.ins.carriageAttr.initDamageLimit + StaticConfigure.ins.carriageAddDamageLimits.Tail().damageLimitBonus;
        }
    }
    // 当前拥有的暴击强度限制
    public int CurDamageLimit
    {
        get
        {
            // With k purchases the bonus comes from entry k-1 alone, so two purchases read index
            // 1. Zero purchases give just initDamageLimit.
            return StaticConfigure.ins.carriageAttr.initDamageLimit + (clampedDamageExtendCount == 0 ? 0 : StaticConfigure.ins.carriageAddDamageLimits[clampedDamageExtendCount - 1].damageLimitBonus);
        }
    }
    // 当前购买增加暴击伤害上限的条件
    public CarriageAddDamageLimitConfigure CurAddDamageLimitConf
    {
        get
        {
            foreach (var item in StaticConfigure.ins.carriageAddDamageLimits)
            {
                if (item.id > intensityExtendCount)
                {
                    return item;
                }
            }
            return null;
        }
    }
    // 当前已申请受到的押送强度,跨天刷新
    public int CurDamage
    {
        get
        {
            // Before ResetTime the stored damageIntensity counts. From then on it reads 0 until a
            // new value is stored.
            return ServerTime.Now < ResetTime ? damageIntensity : 0;
        }
    }
    // 当前清理冷却时间的次数,跨天刷新
    public int CDResetTimes
    {
        get
        {
            // Follows the same daily rule as CurDamage: clearCDCount counts only before ResetTime.
            return ServerTime.Now < ResetTime ? clearCDCount : 0;
        }
    }
    // 当前重置冷却时间的条件,如果当前次数>配置的最大次数，则取最后一项.
    public CarriageColldownResetConfigure CurCDResetConf
    {
        get
        {
            // Counts past the table keep using its last entry. For example, 7 clears against 5
            // entries use index 4.
            int clampedTime = Mathf.Clamp(CDResetTimes, 0, StaticConfigure.ins.carriageCooldownResets.Length - 1);
            return StaticConfigure.ins.carriageCooldownResets[clampedTime];
        }
    }

    // 取得第几个马车
    public static CarriageInfo GetCarriageInfo(PlayerInfo player, int carriageIndex)
    {
        // Indices outside [0, MaxCarriageCount-1] are clamped rather than rejected.
        int index = Mathf.Clamp(carriageIndex, 0, MaxCarriageCount - 1);
        if (index >= player.carriageList.Count)
        {
            // An unowned slot yields a new placeholder whose id is index+1. The placeholder is not
            // added to player.carriageList.
            return new CarriageInfo() { id = index + 1 };
        }
        else
        {
            return player.carriageList[index];
        }
    }

    // 取得其他的马车的抗暴数据
    public static CarriageInfo[] GetOtherCarriageInfos(PlayerInfo player, int carriageIndex)
    {
        int count = MaxCarriageCount;
        int clampedIndex = Mathf.Clamp(carriageIndex, 0, count - 1);
        // The array has one slot for each carriage except the clamped index, and j advances only
        // when a slot is filled, so no gaps remain. For example, 4 carriages and index 1 give
        // carriages 0, 2 and 3.
        CarriageInfo[] carriages = new CarriageInfo[count - 1];
        for (int i = 0, j = 0; i < count; i++)
        {
            if (i != clampedIndex)
            {
                carriages[j] = GetCarriageInfo(player, i); ++j;
            }
        }
        return carriages;
    }

    public List<MaidInfo> GetMaids(PlayerInfo player)
    {
        // Resolves the member ids against the player's maid list. Ids with no matching maid are
        // skipped by GetMaidsByID.
        return MaidInfo.GetMaidsByID(player.maidList, members);
    }
    public static bool IsInCarriage(PlayerInfo player, long maidID)
    {
        // True when any of the player's carriages lists maidID among its members.
        return player.carriageList.Exists(x => x.members.Exists(maidID));
    }
}
