/*
 * Deserialized order; only id is required, and a missing limit, count or list stays at zero or an
 * empty array.
 */
using System;
using CodeTitans.JSon;

/// <summary>
/// 订单活动里的一个订单 (convertLimit 0 表示不限次数, lastCount 为已兑换次数)
/// </summary>
[JSonSerializable]
public class OrderInfo
{
    [JSonMember]
    public int id;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int convertLimit;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int lastCount;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public OrderSourceInfo[] orderSource = new OrderSourceInfo[0];
    [JSonMember(SuppressThrowWhenMissing = true)]
    public OrderTargetInfo[] orderTarget = new OrderTargetInfo[0];
}
