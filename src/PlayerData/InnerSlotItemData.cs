using System;

/// <summary>
/// 每日登录奖励格子的状态
/// </summary>
public enum InnerSlotItemData
{
    NotActivated,   // 未到领取日
    Available,      // 可领取
    Retroactive,    // 可补领
    Claimed,        // 已领取
}
