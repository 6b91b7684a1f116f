/*
 * Describes one PVE battle as a row readable from protobuf, JSON or a column-mapped table: stage,
 * boss flag, up to five battle NPC ids and a background number. Two derived properties choose the
 * background resource name and the music track from those columns.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract, JSonSerializable]
public class PVEBattleConfigure
{
    [ProtoMember(1), Column("id"), JSonMember]
    public int id;
    [ProtoMember(2), Column("type"), JSonMember]
    public int type;
    [ProtoMember(3), Column("levelId"), JSonMember]
    public int levelId;
    [ProtoMember(4), Column("boss"), JSonMember]
    public int boss;
    [ProtoMember(5), Column("stageId"), JSonMember]
    public int stageId;
    [ProtoMember(6), Column("battleNPC1"), JSonMember]
    public int battleNPC1;
    [ProtoMember(7), Column("battleNPC2"), JSonMember]
    public int battleNPC2;
    [ProtoMember(8), Column("battleNPC3"), JSonMember]
    public int battleNPC3;
    [ProtoMember(9), Column("battleNPC4"), JSonMember]
    public int battleNPC4;
    [ProtoMember(10), Column("battleNPC5"), JSonMember]
    public int battleNPC5;
    [ProtoMember(11), Column("bg"), JSonMember]
    public int bg;

    public string BGPath
    {
        // Both 0 and 1 map to "bg_1", and any other value n maps to "bg_" followed by n, so 4
        // gives "bg_4".
        get { return bg == 0 ? "bg_1" : ("bg_" + bg); }
    }

    public string BGM
    {
        // Any nonzero boss value, including a negative one, selects the boss track.
        get { return boss == 0 ? "BGM_Battle" : "BGM_Boss"; }
    }
}
