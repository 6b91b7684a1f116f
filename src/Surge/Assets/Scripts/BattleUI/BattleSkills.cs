/*
 * Describes how skills are displayed and includes a small driver to try them. BattleSkillCommand
 * and BattleSkill are protobuf contracts: a skill is an ordered list of commands, each with
 * effect, sound and timing arrays. BattleSkillLib holds a list of skills on a GameObject.
 * BattleSkills checks a flag every frame and, when it is set, plays skill m_display against a
 * chosen number of targets.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[ProtoBuf.ProtoContract]
public class BattleSkillCommand
{
    [ProtoBuf.ProtoMember(1)]
    public E_SkillCommand m_command;

    [ProtoBuf.ProtoMember(2)]
    public bool m_displayDamage = true;

    [ProtoBuf.ProtoMember(3)]
    public E_SkillShakeType m_shakeType;

    [ProtoBuf.ProtoMember(4)]
    public bool m_vibrate;

    [ProtoBuf.ProtoMember(5)]
    public bool m_flashScreen;

    [ProtoBuf.ProtoMember(6)]
    public bool m_playOneByOne;
    
    [ProtoBuf.ProtoMember(7)]
    public bool m_repeatSound;

    [ProtoBuf.ProtoMember(8)]
    public float[] m_durations;

    [ProtoBuf.ProtoMember(9)]
    public string[] m_prefabNames;

    [ProtoBuf.ProtoMember(10)]
    public string[] m_soundNames;

    [ProtoBuf.ProtoMember(11)]
    public float[] m_soundDelays;

    /// <summary>
    /// m_posOffsets has no ProtoMember of its own; it is serialized through this float array using
    /// Vector3ToArray and MonoUtil.ArrayToVector3. A null conversion keeps the previous offsets.
    /// </summary>
    [ProtoBuf.ProtoMember(12)]
    public float[] m_posOffsetsArray
    {
        get { return m_posOffsets.Vector3ToArray(); }
        set
        {
            Vector3[] os = MonoUtil.ArrayToVector3(value);
            if (os != null)
            {
                m_posOffsets = os;
            }
        }
    }   
    
    [ProtoBuf.ProtoMember(13)]
    public bool m_inverseBullet;

    public Vector3[] m_posOffsets;
}

[System.Serializable]
[ProtoBuf.ProtoContract]
public class BattleSkill
{
    [ProtoBuf.ProtoMember(1)]
    public int m_displayID;
    
    [ProtoBuf.ProtoMember(2)]
    public List<BattleSkillCommand> m_commands = new List<BattleSkillCommand>();

    [ProtoBuf.ProtoMember(3)]
    public bool m_extendListView;

    /// <summary>
    /// Only the command list is copied, and the command objects are shared; m_displayID and
    /// m_extendListView stay as they were. Null is ignored. Copying a skill onto itself empties its
    /// list, because Clear runs before AddRange.
    /// </summary>
    public void CopyFrom(BattleSkill other)
    {
        if (other == null) return;

        m_commands.Clear();
        m_commands.AddRange(other.m_commands);
    }
}

public class BattleSkillLib : MonoBehaviour
{
    //--------------------------------------------------------------------------
    // Public members.
    //--------------------------------------------------------------------------
	public bool m_extendListView;
    public List<BattleSkill> m_skillList = new List<BattleSkill>();
} // EOF class BattleSkillLib : MonoBehaviour

public partial class BattleSkills : MonoSingleton<BattleSkills>
{
	public int m_targetCount;
	public bool m_playNow;
	public bool m_myAttack = true;
	public int m_display = 101;
    
    // Use this for initialization
    void Start ()
    {
		Singleton<MenuBattle>.ins.Show(BattleLog.TestReport, 0);
    }
	
	// Update is called once per frame
	void Update ()
    {
		// A one-shot trigger: clearing the flag first means each setting plays exactly one attack.
		if (m_playNow)
		{
			m_playNow = false;
			Play();
		}
	}
	
	void Play()
	{
		// The clamped value is stored back into the field. For example, 9 becomes 5 and gives
		// targets {1,2,3,4,5}, and -2 becomes 1 and gives {1}. Each value from 1 to 5 has a case,
		// so defIdxes is always filled.
		m_targetCount = Mathf.Clamp(m_targetCount, 1, 5);
		int[] defIdxes = null;
		switch (m_targetCount)
		{
		case 1:
			defIdxes = new int[] { 1 };
			break;
		case 2:
			defIdxes = new int[] { 1, 2 };
			break;
		case 3:
			defIdxes = new int[] { 1, 2, 3 };
			break;
		case 4:
			defIdxes = new int[] { 1, 2, 3, 4 };
			break;
		case 5:
			defIdxes = new int[] { 1, 2, 3, 4, 5 };
			break;
		}
		
		StartCoroutine(RadicalRoutine.Run(PlaySkillAttack(m_display, 1, defIdxes)));
	}
}
