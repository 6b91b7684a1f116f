using System;
using CodeTitans.JSon;

/// <summary>
/// onUpdateFormation 推送: 新的战斗阵容 (12个女仆ID, 0为空位)
/// </summary>
[JSonSerializable]
public class RespUpdateFormation
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    public long[] battleformation;
}
