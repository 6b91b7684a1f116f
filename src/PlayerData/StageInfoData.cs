/*
 * JSON shape of one stage's server record: its config id, a first-clear flag, five achievement
 * flags, and the last entry time and entry count.
 */
using System;
using CodeTitans.JSon;

/// <summary>
/// 关卡(stage)的服务器记录
/// </summary>
[JSonSerializable]
public class StageInfoData
{
    [JSonMember]
    public int configid;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int firstCompeleted;             // 1: 已首次通关
    /// <summary>
    /// Starts as five zeros before deserialization fills it.
    /// </summary>
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int[] achievementCompeleted = new int[5];   // 5个收集成就, 1: 已完成
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int enterTime;                   // 上次进入时间
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int enterCount;                  // 已进入次数
}
