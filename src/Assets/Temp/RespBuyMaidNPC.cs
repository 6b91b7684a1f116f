/*
 * JSON response for buying maid NPCs: the maid ID plus succeeded, failed and attempted counts.
 */
using UnityEngine;

using CodeTitans.JSon;

[JSonSerializable]
public class RespBuyMaidNPC
{
    // 购买的菜鸟ID
    [JSonMember]
    public int nMaidID;

    // 成功购买的个数
    [JSonMember]
    public int nSucceed;

    // 失败的购买个数
    [JSonMember]
    public int nFailed;

    // 购买的次数
    [JSonMember]
    public int nTimes;
 }
