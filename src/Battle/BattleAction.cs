using ProtoBuf;
using CodeTitans.JSon;

/// <summary>
/// One step of a battle log: who did what to whom. JFTeam/JFFighter write them while a battle is computed
/// (in BattleInitTeam.m_actions before the first round, in BattleRound.m_actionList during the rounds),
/// BattleView plays them back. The server's battle log brings them as JSON, the stored logs as protobuf.
/// Actor and target IDs are seat + team * 5; for team-wide actions (Combo, BattleItem) the actor ID is the team.
/// </summary>
[ProtoContract, JSonSerializable]
public class BattleAction
{
    [ProtoMember(1), JSonMember(SuppressThrowWhenMissing=true)]
    public int m_action;

    [ProtoMember(2), JSonMember(SuppressThrowWhenMissing=true)]
    public long[] m_actorIDs;

    [ProtoMember(3), JSonMember(SuppressThrowWhenMissing=true)]
    public long[] m_targetIDs;

    // Damage per target (Attack, Effect), or the value of the action (Damage, StartImmune, StopImmune).
    [ProtoMember(4), JSonMember(SuppressThrowWhenMissing=true)]
    public int[] m_damages;

    // Heal per target (Heal); max HP and HP (ChangeHP); max HP and HP per target (Revive).
    [ProtoMember(5), JSonMember(SuppressThrowWhenMissing=true)]
    public int[] m_heals;

    // Whether the buff took hold, per target (AddBuff).
    [ProtoMember(6), JSonMember(SuppressThrowWhenMissing=true)]
    public bool[] m_buffResults;

    // Skill ID; the item ID for BattleItem.
    [ProtoMember(7), JSonMember(SuppressThrowWhenMissing=true)]
    public int m_skillID;

    [ProtoMember(8), JSonMember(SuppressThrowWhenMissing=true)]
    public int m_effectID;

    [ProtoMember(9), JSonMember(SuppressThrowWhenMissing=true)]
    public int m_buffID;

    [ProtoMember(10), JSonMember(SuppressThrowWhenMissing=true)]
    public int m_actorTeam;

    [ProtoIgnore, JSonIgnore]
    public E_BattleAction Action
    {
        get
        {
            return (E_BattleAction)m_action;
        }
        set
        {
            m_action = (int)value;
        }
    }

    private SkillConfigure m_skillConf;

    /// <summary>
    /// The configure of m_skillID, null where there is none.
    /// </summary>
    [ProtoIgnore, JSonIgnore]
    public SkillConfigure SkillConf
    {
        get
        {
            if (m_skillConf == null || m_skillConf.id != m_skillID)
            {
                m_skillConf = m_skillID != 0 ? StaticConfigure.ins.skills.Find(x => x.id == m_skillID) : null;
            }
            return m_skillConf;
        }
    }

    /// <summary>
    /// A new action that stops the replay until BattleView.m_paused is cleared (tutorials insert it).
    /// </summary>
    public static BattleAction Pause
    {
        get
        {
            return new BattleAction() { Action = E_BattleAction.Pause };
        }
    }
}
