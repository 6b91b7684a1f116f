/*
 * Holds one alchemy pot's state as sent by the server and derives its remaining time, and the cost
 * to finish early, from endTime and the current server time.
 */
using System;
using CodeTitans.JSon;

/// <summary>
/// 炼金炉 (玩家有3个, id 0~2)
/// </summary>
[JSonSerializable]
public class AlchemyPotInfo
{
    // 立即完成: 1点友情点减少的炼金时间(秒), 同 Global.mUnitFrienPtReduceAlcheTime
    public const int SECONDS_PER_FRIENDSHIP_POINT = Global.mUnitFrienPtReduceAlcheTime;
    // 立即完成: 1个金币减少的炼金时间(秒)
    public const int SECONDS_PER_GOLD = 60;

    [JSonMember]
    public int id;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int potState;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public long currentFormulation;     // 装载的配方ID, 0为未装载
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int endTime;                 // 炼金结束时间
    [JSonMember(SuppressThrowWhenMissing = true)]
    public long[] memberIds;            // 炉中的女仆ID, 为空时由 profile.alchemyformation 生成
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int duration;                // 炼金所需时间(秒)

    public AlchemyPotState PotState
    {
        get
        {
            return (AlchemyPotState)potState;
        }
        set
        {
            potState = (int)value;
        }
    }

    // 剩余的炼金时间(秒), 结束后为0
    public int GetLeftTime()
    {
        // Seconds until endTime on the server clock, clamped at zero so a finished pot never
        // reports negative time.
        int left = endTime - ServerTime.DateTime2CPPTime(ServerTime.Now);
        return left > 0 ? left : 0;
    }

    // 炼金中且时间已到, 可以取出成品
    public bool Complete
    {
        get
        {
            // Both conditions are needed: a pot in any other state reports false even when its
            // time has passed.
            return PotState == AlchemyPotState.Metallurge && GetLeftTime() <= 0;
        }
    }

    // 立即完成所需的金币
    public int GetGoldFinishAlchemy()
    {
        // Rounds up: 61 seconds left gives (61 + 59) / 60 = 2 gold, and a finished pot costs 0.
        return (GetLeftTime() + SECONDS_PER_GOLD - 1) / SECONDS_PER_GOLD;
    }

    // 立即完成所需的友情点
    public int GetFriendshipPointFinishAlchemy()
    {
        return (GetLeftTime() + SECONDS_PER_FRIENDSHIP_POINT - 1) / SECONDS_PER_FRIENDSHIP_POINT;
    }
}
