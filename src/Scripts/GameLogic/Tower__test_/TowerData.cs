/*
 * Defines data contracts for tower responses, marked for both CodeTitans JSON and protobuf-net
 * serialization. CTowerEngine parses TowerInfoArray from the getTowerInfo response and
 * BoxRewardArray from the openTowerBox response. Every member carries SuppressThrowWhenMissing, so
 * an absent JSON member does not raise an error. The ProtoMember numbers are protobuf field tags,
 * and renumbering them changes how existing encoded data is read.
 */
using System;
using UnityEngine;
using CodeTitans.JSon;
using ProtoBuf;

// 活动列表

[JSonSerializable, ProtoContract]
public class TowerInfoArray
{
    /// <summary>
    /// Initialised to an empty array, so a freshly constructed wrapper does not hold a null array.
    /// </summary>
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(1)]
    public TowerInfo[] towerInfoArray = new TowerInfo[0];
}

/// <summary>
/// CTowerEngine.StartOneNode compares level and state with the clicked node, and it uses state as a
/// 1-based index into the configure arrays. GetTowerNewTips reads current_tower of tower 1.
/// </summary>
[Serializable, JSonSerializable, ProtoContract]
public class TowerInfo
{
    // id
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(1)]
    public int towerid;

    // 当前等级(对应p列)
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(2)]
    public int level;

    // 当前状态(对应p行)
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(3)]
    public int state;

    // 单日得分
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(4)]
    public int once_score;

    // 剩余次数
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(5)]
    public int restart_times;

    // 事件记录 当前等级
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(6)]
    public int level_record;

    // 事件记录 当前状态
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(7)]
    public int state_record;

    // 最后一次挂机日
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(8)]
    public int last_day;

    // 剩余重开次数
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(9)]
    public int remain_restart_times;

    // 活动额外战力
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(10)]
    public int battle_score;

    // 活动额外战力 活动期间
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(11)]
    public int in_activity;

    // 是否开启活动
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(12)]
    public int current_tower;
}

// 宝箱

[JSonSerializable, ProtoContract]
public class BoxRewardArray
{
    /// <summary>
    /// Initialised to an empty array in the same way as towerInfoArray.
    /// </summary>
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(1)]
    public BoxReward[] boxRewardArray = new BoxReward[0];
}

/// <summary>
/// One reward entry from an opened box, handed as part of an array to the menu's OpenBoxResult.
/// </summary>
[Serializable, JSonSerializable, ProtoContract]
public class BoxReward
{
    // 类型 
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(1)]
    public int type;

    // ID
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(2)]
    public int id;

    // 数量
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(3)]
    public int count;

    // 是否邮件
    [JSonMember(SuppressThrowWhenMissing=true), ProtoMember(4)]
    public int mail;
}
