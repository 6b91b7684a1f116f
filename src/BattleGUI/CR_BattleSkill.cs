/*
 * Lets a coroutine wait on a skill cut-in. Each constructor creates a UISkillImage with OnFinished
 * as its callback, and finished reads true once that callback has run.
 */
using UnityEngine;

public class CR_BattleSkill : CoroutineReturn
{
	bool m_isFinished;

#region 单人技能构造函数

	public CR_BattleSkill( string maidPicName, Transform parentTrans,  string text , Color bubbleColor , Color labelColor , Color bgColor )
	{
		// The single-unit form wraps its one picture name in an array and passes no spells.
		UISkillImage.Create( new string[] { maidPicName } , parentTrans , text , bubbleColor , labelColor , bgColor , null , OnFinished );
	}
#endregion

#region 连携技能构造函数
	public CR_BattleSkill(string[] maidPicNames, Transform parentTrans, string text , Color bubbleColor , Color labelColor , Color bgColor , string[] spells )
	{
		UISkillImage.Create( maidPicNames , parentTrans , text , bubbleColor , labelColor , bgColor , spells , OnFinished );
	}
#endregion

	void OnFinished()
	{
		m_isFinished = true;
	}

	public override bool finished {
		get {
			return m_isFinished;
		}
		set {
			base.finished = value;
		}
	}
}
