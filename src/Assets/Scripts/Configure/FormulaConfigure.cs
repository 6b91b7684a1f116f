/*
 * Describes one crafting formula as a row readable from protobuf, JSON or a column-mapped table.
 * It holds the requirements (alchemy level, time, currency, maid class), seven material id and
 * count pairs, and four possible result items, each with a chance, a type and an id. It also holds
 * a crit chance parameter, a fail return type and an expiry value. Enum-typed values are
 * serialized through int wrapper properties that read and write public enum fields. Setting either
 * side changes the other, because the wrapper stores nothing of its own.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract, JSonSerializable]
public class FormulaConfigure
{
    [ProtoMember(1), Column("id"), JSonMember]
    public long FormulaId;

    [ProtoMember(2), Column("formulaName"), JSonMember]
    public string FormulaName;

    [ProtoMember(3), Column("spriteName"), JSonMember]
    public string SpriteName;

    [ProtoMember(4), Column("atlasName"), JSonMember]
    public string AtlasName;

    /// <summary>
    /// The serializer reads and writes this int property, and FormulaType is the stored value. The
    /// cast both ways is unchecked, so an int outside FORMULA_TYPE survives a round trip unchanged.
    /// </summary>
    [ProtoMember(5), Column("formulaType"), JSonMember]
    public int iFormulaType
    {
        get { return (int)FormulaType; }
        set { FormulaType = (FORMULA_TYPE)value; }
    }
    public FORMULA_TYPE FormulaType;

    [ProtoMember(6), Column("requireAlchemyLv"), JSonMember]
    public int RequireAlchemyLevel;

    [ProtoMember(7), Column("requireTime"), JSonMember]
    public int RequireTime;

    /// <summary>
    /// Kept as a raw int; how it is scaled into a probability is not decided here.
    /// </summary>
    [ProtoMember(8), Column("chance"), JSonMember]
    public int Chance;

    [ProtoMember(9), Column("requireMaidClass"), JSonMember]
    public long  RequireMaidClass;

    [ProtoMember(10), Column("successGainEXP"), JSonMember]
    public int SuccessGainEXP;

    /// <summary>
    /// Material slots 1 to 7 each pair an id with a count. Nothing here checks that an unused slot
    /// has both values empty.
    /// </summary>
    [ProtoMember(11), Column("material1ID"), JSonMember]
    public long  Material1ID;
    [ProtoMember(12), Column("material1Count"), JSonMember]
    public int Material1Count;

    [ProtoMember(13), Column("material2ID"), JSonMember]
    public long  Material2ID;
    [ProtoMember(14), Column("material2Count"), JSonMember]
    public int Material2Count;

    [ProtoMember(15), Column("material3ID"), JSonMember]
    public long  Material3ID;
    [ProtoMember(16), Column("material3Count"), JSonMember]
    public int Material3Count;

    [ProtoMember(17), Column("material4ID"), JSonMember]
    public long  Material4ID;
    [ProtoMember(18), Column("material4Count"), JSonMember]
    public int Material4Count;

    [ProtoMember(19), Column("material5ID"), JSonMember]
    public long  Material5ID;
    [ProtoMember(20), Column("material5Count"), JSonMember]
    public int Material5Count;

    [ProtoMember(21), Column("material6ID"), JSonMember]
    public long  Material6ID;
    [ProtoMember(22), Column("material6Count"), JSonMember]
    public int Material6Count;

    [ProtoMember(23), Column("material7ID"), JSonMember]
    public long  Material7ID;
    [ProtoMember(24), Column("material7Count"), JSonMember]
    public int Material7Count;

    /// <summary>
    /// Result slots 1 to 4 each hold a chance, a type and an id, in that column order. The type
    /// goes through an int property just as formulaType does.
    /// </summary>
    [ProtoMember(25), Column("item1Chance"), JSonMember]
    public int Item1Chance;
    [ProtoMember(26), Column("item1Type"), JSonMember]
    public int iItem1Type
    {
        get { return (int)Item1Type; }
        set { Item1Type = (ITEM_TYPE)value; }
    }
    /// <summary>
    /// This is the stored value behind iItem1Type, and the same pattern repeats for items 2 to 4.
    /// </summary>
    public ITEM_TYPE Item1Type;
    [ProtoMember(27), Column("item1Id"), JSonMember]
    public long Item1Id;

    [ProtoMember(28), Column("item2Chance"), JSonMember]
    public int Item2Chance;
    [ProtoMember(29), Column("item2Type"), JSonMember]
    public int iItem2Type
    {
        get { return (int)Item2Type; }
        set { Item2Type = (ITEM_TYPE)value; }
    }
    public ITEM_TYPE Item2Type;
    [ProtoMember(30), Column("item2Id"), JSonMember]
    public long Item2Id;

    [ProtoMember(31), Column("item3Chance"), JSonMember]
    public int Item3Chance;
    [ProtoMember(32), Column("item3Type"), JSonMember]
    public int iItem3Type
    {
        get { return (int)Item3Type; }
        set { Item3Type = (ITEM_TYPE)value; }
    }
    public ITEM_TYPE Item3Type;
    [ProtoMember(33), Column("item3Id"), JSonMember]
    public long Item3Id;

    [ProtoMember(34), Column("item4Chance"), JSonMember]
    public int Item4Chance;
    [ProtoMember(35), Column("item4Type"), JSonMember]
    public int iItem4Type
    {
        get { return (int)Item4Type; }
        set { Item4Type = (ITEM_TYPE)value; }
    }
    public ITEM_TYPE Item4Type;
    [ProtoMember(36), Column("item4Id"), JSonMember]
    public long Item4Id;

    /// <summary>
    /// This is the only float column in the row.
    /// </summary>
    [ProtoMember(37), Column("critChanceParam"), JSonMember]
    public float CritChanceParam;

    [ProtoMember(38), Column("formulaDescription"), JSonMember]
    public string FormulaDescription;

    [ProtoMember(39), Column("requireCurrency"), JSonMember]
    public int RequireCurrency;

    /// <summary>
    /// Stored as a raw int with no enum view, unlike the type columns.
    /// </summary>
    [ProtoMember(40), Column("failReturnType"), JSonMember]
    public int FailReturnType;

    [ProtoMember(41), Column("formulaExpired"), JSonMember]
    public int FormulaExpired;
}
