/*
 * Describes one NPC enemy as a row readable from protobuf, JSON or a column-mapped table, with
 * stats, four skills, drop and reward columns, and voice and animation settings. SkillConfs
 * resolves the skill ids once and caches them. GetBattleUnit builds a BattleUnit at the row's own
 * level and fills its Conf through GetConfInfo, which sorts the cached skills into active and
 * passive id arrays. Drop, drop NPC, exp and money columns are carried but not used by these
 * methods.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract, JSonSerializable]
public class NPCConfigure
{
    [ProtoMember(1), Column("id"), JSonMember]
    public int id;
    [ProtoMember(2), Column("Npcname"), JSonMember]
    public string name;
    [ProtoMember(3), Column("Boss"), JSonMember]
    public int boss;
    [ProtoMember(4), Column("Pictures"), JSonMember]
    public string picture;
    [ProtoMember(5), Column("Shape"), JSonMember]
    public int shape;
    [ProtoMember(6), Column("Level"), JSonMember]
    public int level;
    [ProtoMember(7), Column("Nature"), JSonMember]
    public int nature;
    /// <summary>
    /// Unchecked cast wrapper over nature, so values outside E_MaidNature pass through unchanged.
    /// </summary>
    public E_MaidNature Nature
    {
        get { return (E_MaidNature)nature; }
        set { nature = (int)value; }
    }
    [ProtoMember(8), Column("Hp"), JSonMember]
    public int hp;
    [ProtoMember(9), Column("Atk"), JSonMember]
    public int atk;
    [ProtoMember(10), Column("Def"), JSonMember]
    public int def;

    [ProtoMember(11), Column("Skill1"), JSonMember]
    public int skill1;
    [ProtoMember(12), Column("Skill2"), JSonMember]
    public int skill2;
    [ProtoMember(13), Column("Skill3"), JSonMember]
    public int skill3;
    [ProtoMember(14), Column("Skill4"), JSonMember]
    public int skill4;

    [ProtoMember(15), Column("Drop1"), JSonMember]
    public int drop1;
    [ProtoMember(16), Column("Drop2"), JSonMember]
    public int drop2;
    [ProtoMember(17), Column("Drop3"), JSonMember]
    public int drop3;
    [ProtoMember(18), Column("Drop4"), JSonMember]
    public int drop4;
    [ProtoMember(19), Column("Drop5"), JSonMember]
    public int drop5;
    [ProtoMember(20), Column("Drop6"), JSonMember]
    public int drop6;
    [ProtoMember(21), Column("Drop7"), JSonMember]
    public int drop7;

    [ProtoMember(22), Column("DropNpcid1"), JSonMember]
    public int dropNPCid1;
    [ProtoMember(23), Column("DropNpcid2"), JSonMember]
    public int dropNPCid2;
    [ProtoMember(24), Column("DropNpcid3"), JSonMember]
    public int dropNPCid3; 

    [ProtoMember(25), Column("Experience"), JSonMember]
    public int exp;
    [ProtoMember(26), Column("Money"), JSonMember]
    public int money;

    [ProtoMember(27), Column("voice"), JSonMember]
    public string voice;
    [ProtoMember(28), Column("PlayVoice"), JSonMember]
    public int PlayVoice;
    [ProtoMember(29), Column("AttackAnim"), JSonMember]
    public int AttackAnim;

    /// <summary>
    /// Built on first access from skill1..skill4 in order and then kept, so edits to those fields
    /// after the first read are ignored.
    /// </summary>
    SkillConfigure[] m_SkillConfs;
    public SkillConfigure[] SkillConfs
    {
        get {
            if (m_SkillConfs == null)
            {
                var list = new System.Collections.Generic.List<SkillConfigure>();
                MaidConfigure.AddSkillConf(ref list, skill1);
                MaidConfigure.AddSkillConf(ref list, skill2);
                MaidConfigure.AddSkillConf(ref list, skill3);
                MaidConfigure.AddSkillConf(ref list, skill4);
                m_SkillConfs = list.ToArray();
            }
            return m_SkillConfs; 
        }
    }

    public BattleUnit GetBattleUnit(long guid, long playerID, int position, E_BattleUnitType attr)
    {
        var maid = new BattleUnit();
        maid.m_guid = guid;
        maid.m_playerID = playerID;
        maid.m_ownerID = playerID;

        maid.m_cardID = id;
        maid.m_level = level;
        maid.m_exp = 0;
        // Bit 0 is forced on. An attr of 2 gives 3, and an attr of 1 stays 1.
        maid.m_attribute = 1 | (int)attr;
        // Health starts full, since current and maximum both take hp.
        maid.m_maxHealth = hp;
        maid.m_health = hp;
        maid.m_attack = atk;
        maid.m_defence = def;

        maid.m_position = position;

        // Unlike the assist boss builder, NPCType is not set here, so it keeps whatever BattleUnit
        // starts with.
        maid.Conf = this.GetConfInfo();
        return maid;
    }

    public BattleUnit.ConfInfo GetConfInfo()
    {
        var ret = new BattleUnit.ConfInfo();
        ret.nature = this.Nature;
        // Both level caps use the row's level, so a level 10 NPC reports maxLV and curMaxLV of 10.
        ret.maxLV = level;
        // The shape column is what fills rarity.
        ret.rarity = shape;
        ret.hp = hp;
        ret.atk = atk;
        ret.def = def;
        ret.spriteName = this.picture;
        ret.voice = this.voice;
        ret.playVoice = this.PlayVoice;
        ret.attackAnim = this.AttackAnim;
        ret.name = Localization.instance.Get(this.name);
        ret.curMaxLV = this.level;
        // Always empty, so no per-boss attack correction applies to these units.
        ret.bossAtkRatio = new BossAtkRatio[0];
        {
            var activeMask = new System.Collections.Generic.List<int>();
            var passiveMask = new System.Collections.Generic.List<int>();
            // Only ActiveMajou and PassiveMajou skills are copied, and any other type is skipped.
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
