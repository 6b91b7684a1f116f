/*
 * Reward result carrying boss source, boss level and state, mapped to protobuf fields 1 to 3 and
 * JSON.
 */
using System;
using CodeTitans.JSon;
using ProtoBuf;

[ProtoContract]
[JSonSerializable]
[Serializable]
public class RewardResultInfo
{
    [ProtoMember(1), JSonMember]
    public int bossFrom;

    [ProtoMember(2),JSonMember]
    public int bossLv;

    [ProtoMember(3), JSonMember]
    public int state;
}
