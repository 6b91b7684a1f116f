/*
 * JSON shape of a reply carrying an array of RespLevelInfo map records.
 */
using System;
using CodeTitans.JSon;

/// <summary>
/// area.mapHandler.getAllLevelInfo 的回应
/// </summary>
[JSonSerializable]
public class RespLevelInfoArray
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    public RespLevelInfo[] levels;
}
