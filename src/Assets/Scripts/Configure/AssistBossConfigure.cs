/*
 * Describes one assist boss as a table row that can be read from protobuf, JSON or a column-mapped
 * table, and turns it into battle data. SkillConfs resolves the six skill ids into skill
 * configurations once and keeps them. GetBattleUnit builds a BattleUnit whose level comes from the
 * caller rather than the row. It then fills that unit's Conf through GetConfInfo, which sorts the
 * cached skills into active and passive id arrays.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract, JSonSerializable]
public class AssistBossConfigure
{
    [ProtoMember(1), Column("id"), JSonMember]
    public int id;
    [ProtoMember(2), Column("Npcname"), JSonMember]
    public string name;
    [ProtoMember(3), Column("Pictures"), JSonMember]
    public string picture;
    [ProtoMember(4), Column("Nature"), JSonMember]
    public int nature;
    /// <summary>
    /// Typed view over the stored int; the cast is unchecked, so an int with no matching
    /// E_MaidNature member is still kept as is.
    /// </summary>
    public E_MaidNature Nature
    {
        get { return (E_MaidNature)nature; }
        set { nature = (int)value; }
    }
    [ProtoMember(5), Column("Hp"), JSonMember]
    public int hp;
    [ProtoMember(6), Column("Atk"), JSonMember]
    public int atk;
    [ProtoMember(7), Column("Def"), JSonMember]
    public int def;

    [ProtoMember(8), Column("CharSkill1"), JSonMember]
    public int skill1;
    [ProtoMember(9), Column("CharSkill2"), JSonMember]
    public int skill2;
    [ProtoMember(10), Column("CharSkill3"), JSonMember]
    public int skill3;

    [ProtoMember(11), Column("PassiveSkill1"), JSonMember]
    public int skill4;
    [ProtoMember(12), Column("PassiveSkill2"), JSonMember]
    public int skill5;
    [ProtoMember(13), Column("PassiveSkill3"), JSonMember]
    public int skill6;

    [ProtoMember(14), Column("DisappearTime"), JSonMember]
    public int disappearTime;

    [ProtoMember(15), Column("voice"), JSonMember]
    public string voice;
    [ProtoMember(16), Column("PlayVoice"), JSonMember]
    public int PlayVoice;
    [ProtoMember(17), Column("AttackAnim"), JSonMember]
    public int AttackAnim;
    [ProtoMember(18), Column("GrowSpeedRate"), JSonMember]
    public float growSpeedRate;

    /// <summary>
    /// Filled on the first read of SkillConfs and never rebuilt, so later changes to skill1..skill6
    /// do not show up in it.
    /// </summary>
    SkillConfigure[] m_SkillConfs;
    public SkillConfigure[] SkillConfs
    {
        // The ids are handed to MaidConfigure.AddSkillConf in column order, active ones first and
        // passive ones after. If no skill is added the result is an empty array, which is not
        // null, so the cache still holds.
        get {
            if (m_SkillConfs == null)
            {
                var list = new System.Collections.Generic.List<SkillConfigure>();
                MaidConfigure.AddSkillConf(ref list, skill1);
                MaidConfigure.AddSkillConf(ref list, skill2);
                MaidConfigure.AddSkillConf(ref list, skill3);
                MaidConfigure.AddSkillConf(ref list, skill4);
                MaidConfigure.AddSkillConf(ref list, skill5);
                MaidConfigure.AddSkillConf(ref list, skill6);
                m_SkillConfs = list.ToArray();
            }
            return m_SkillConfs; 
        }
    }

    public BattleUnit GetBattleUnit(long guid, long playerID, int position, E_BattleUnitType attr, int bossLevel)
    {
        var maid = new BattleUnit();
        maid.m_guid = guid;
        maid.m_playerID = playerID;
        maid.m_ownerID = playerID;

        maid.m_cardID = id;
        maid.m_level = bossLevel;
        maid.m_exp = 0;
        // Bit 0 is always set whatever attr is. An attr of 4 gives 5, and an attr that already has
        // bit 0 set is unchanged.
        maid.m_attribute = 1 | (int)attr;
        maid.NPCType = E_NPCType.SocialBoss;
        maid.m_maxHealth = hp;
        maid.m_health = hp;
        maid.m_attack = atk;
        maid.m_defence = def;

        maid.m_position = position;

        // Conf is built with the same bossLevel as m_level, so the unit's level and its Conf level
        // limits agree.
        maid.Conf = this.GetConfInfo(bossLevel);
        return maid;
    }

    public BattleUnit.ConfInfo GetConfInfo(int bossLevel)
    {
        var ret = new BattleUnit.ConfInfo();
        ret.nature = this.Nature;
        ret.maxLV = bossLevel;
        ret.hp = hp;
        ret.atk = atk;
        ret.def = def;
        ret.spriteName = this.picture;
        ret.voice = this.voice;
        ret.playVoice = this.PlayVoice;
        ret.attackAnim = this.AttackAnim;

        ret.name = Localization.instance.Get(this.name);
        ret.curMaxLV = bossLevel;
        // The boss attack table is always empty here, whatever the boss id.
        ret.bossAtkRatio = new BossAtkRatio[0];
        {
            var activeMask = new System.Collections.Generic.List<int>();
            var passiveMask = new System.Collections.Generic.List<int>();
            // Skills whose Type is neither ActiveMajou nor PassiveMajou are dropped. Order follows
            // SkillConfs, so three active skills and one passive skill give arrays of three and
            // one.
            foreach(var skillConf in this.SkillConfs)
            {
                if (skillConf.Type == E_SkillType.ActiveMajou) activeMask.Add(skillConf.id);
                if (skillConf.Type == E_SkillType.PassiveMajou) passiveMask.Add(skillConf.id);
            }
            ret.activeSkills = activeMask.ToArray();
            ret.passiveSkills = passiveMask.ToArray();
        }
        return ret;
    }
}
