/*
 * Holds one tier row: a soul crystal point range with its cost, readable from protobuf, JSON or a
 * column-mapped table.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

//献祭的转化率
[ProtoContract, JSonSerializable]
public class MaidDedication
{
    [ProtoMember(1), Column("id"), JSonMember]
    public string id;//献祭的转化率
    [ProtoMember(2), Column("minSoulCrystal"), JSonMember]
    public int minSoulCrystal;//到达档次的最低DP点数
    [ProtoMember(3), Column("maxSoulCrystal"), JSonMember]
    public int maxSoulCrystal;//到达档次的最高DP点数
    [ProtoMember(4), Column("costmoney"), JSonMember]
    public int costmoney;//需要的RMB元数
}
