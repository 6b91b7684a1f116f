using System;
using CodeTitans.JSon;

/// <summary>
/// area.mapHandler.getLevelInfo / getActivityLevels 的回应: 一个地图(level)的各关卡记录
/// </summary>
[JSonSerializable]
public class RespLevelInfo
{
    [JSonMember]
    public int levelId;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public StageInfoData[] stages;
}
