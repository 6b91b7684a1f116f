using System;
using CodeTitans.JSon;

/// <summary>
/// 订单奖励的一项 (tType 同 OrderSourceInfo.sType)
/// </summary>
[JSonSerializable]
public class OrderTargetInfo
{
    [JSonMember]
    public int tType;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int tID;
    [JSonMember]
    public int tNum;
}
