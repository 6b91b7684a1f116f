using System;
using CodeTitans.JSon;

/// <summary>
/// 订单活动的订单列表 (OnOrderEvent 推送)
/// </summary>
[JSonSerializable]
public class OrderEventInfo
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    public OrderInfo[] orderlist = new OrderInfo[0];
}
