/*
 * Describes one battle tower floor as a row readable from protobuf, JSON or a column-mapped table.
 * It holds a type, a boss value, up to five battle NPC ids, a monster picture name and an
 * ignoreAssist flag. Unlike the PVE battle row it has no derived background or music properties.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract, JSonSerializable]
public class PVEBattleTowerConfigure
{
    [ProtoMember(1), Column("id"), JSonMember]
    public int id;
    [ProtoMember(2), Column("type"), JSonMember]
    public int type;
    [ProtoMember(3), Column("boss"), JSonMember]
    public int boss;
    [ProtoMember(4), Column("battleNPC1"), JSonMember]
    public int battleNPC1;
    [ProtoMember(5), Column("battleNPC2"), JSonMember]
    public int battleNPC2;
    [ProtoMember(6), Column("battleNPC3"), JSonMember]
    public int battleNPC3;
    [ProtoMember(7), Column("battleNPC4"), JSonMember]
    public int battleNPC4;
    [ProtoMember(8), Column("battleNPC5"), JSonMember]
    public int battleNPC5;
    [ProtoMember(9), Column("monsterPic"), JSonMember]
    public string monsterPic;
    /// <summary>
    /// Kept as a raw int, so it has no bool view here.
    /// </summary>
    [ProtoMember(10), Column("ignoreAssist"), JSonMember]
    public int ignoreAssist;
}
