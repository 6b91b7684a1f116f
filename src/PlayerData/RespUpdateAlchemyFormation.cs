using System;
using CodeTitans.JSon;

/// <summary>
/// area.playerHandler.adjustAlchemyInfo 的回应: 新的炼金阵容 (3个炉子 x 4个女仆ID, 0为空位)
/// </summary>
[JSonSerializable]
public class RespUpdateAlchemyFormation
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    public long[] alchemyformation;
}
