using System;
using CodeTitans.JSon;

/// <summary>
/// 订单所需的一项 (sType 1道具 2女仆 3马车币 4金币 5友情点 6扭蛋券 7碎片)
/// </summary>
[JSonSerializable]
public class OrderSourceInfo
{
    [JSonMember]
    public int sType;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int sID;
    [JSonMember]
    public int sNum;
}
