/*
 * Lists, for one maid row, up to four bosses together with an attack correction against each of
 * them, readable from protobuf, JSON or a column-mapped table. The bossAtkRatio property packs the
 * filled slots into BossAtkRatio pairs once and caches the resulting array.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

/// <summary>
/// A plain id and ratio pair with no serializer attributes. It is only built from the numbered
/// columns below.
/// </summary>
public class BossAtkRatio
{
    public int bossID;
    public int ratio;
}

[ProtoContract, JSonSerializable]
public class MaidBossAtkRatioConfigure
{
    [ProtoMember(1), Column("id"), JSonMember]
    public int id;//女仆表ID
    [ProtoMember(2), Column("atkBonusBOSS1ID"), JSonMember]
    public int atkBonusBOSS1ID;//boss编号1
    [ProtoMember(3), Column("atkBonusValue1"), JSonMember]
    public int atkBonusValue1;//boss1攻击修正
    [ProtoMember(4), Column("atkBonusBOSS2ID"), JSonMember]
    public int atkBonusBOSS2ID;//boss编号2
    [ProtoMember(5), Column("atkBonusValue2"), JSonMember]
    public int atkBonusValue2;//boss2攻击修正
    [ProtoMember(6), Column("atkBonusBOSS3ID"), JSonMember]
    public int atkBonusBOSS3ID;//boss编号3
    [ProtoMember(7), Column("atkBonusValue3"), JSonMember]
    public int atkBonusValue3;//boss3攻击修正
    [ProtoMember(8), Column("atkBonusBOSS4ID"), JSonMember]
    public int atkBonusBOSS4ID;//boss编号4
    [ProtoMember(9), Column("atkBonusValue4"), JSonMember]
    public int atkBonusValue4;//boss4攻击修正

    /// <summary>
    /// Built on the first read and never rebuilt, so later edits to the slot fields are not
    /// reflected.
    /// </summary>
    BossAtkRatio[] m_bossAtkRatio;
    public BossAtkRatio[] bossAtkRatio
    {
        get
        {
            // A slot is kept only when its boss id is above 0, and slot order is preserved. For
            // example, BOSS1ID 0 and BOSS2ID 7 with value2 120 give a single entry {7, 120}. If
            // all ids are 0 or below, the result is an empty array, not null.
            if (m_bossAtkRatio == null)
            {
                var list = new System.Collections.Generic.List<BossAtkRatio>();
                if (atkBonusBOSS1ID > 0)
                {
                    var one = new BossAtkRatio();
                    one.bossID = atkBonusBOSS1ID;
                    one.ratio = atkBonusValue1;
                    list.Add(one);
                }
                if (atkBonusBOSS2ID > 0)
                {
                    var one = new BossAtkRatio();
                    one.bossID = atkBonusBOSS2ID;
                    one.ratio = atkBonusValue2;
                    list.Add(one);
                }
                if (atkBonusBOSS3ID > 0)
                {
                    var one = new BossAtkRatio();
                    one.bossID = atkBonusBOSS3ID;
                    one.ratio = atkBonusValue3;
                    list.Add(one);
                }
                if (atkBonusBOSS4ID > 0)
                {
                    var one = new BossAtkRatio();
                    one.bossID = atkBonusBOSS4ID;
                    one.ratio = atkBonusValue4;
                    list.Add(one);
                }
                m_bossAtkRatio = list.ToArray();
            }
            return m_bossAtkRatio;
        }
    }
}
