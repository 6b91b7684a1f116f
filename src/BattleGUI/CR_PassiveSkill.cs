/*
 * Lets a coroutine wait on the passive-skill popup, which reports the end of its animation through
 * OnFinished.
 */
using UnityEngine;

public class CR_PassiveSkill : CoroutineReturn {

	bool m_isFinished;

	public CR_PassiveSkill( string skillType , string skillNames1 , string skillNames2 , Transform parentTrans )
	{
		UIPassiveSkill.Create( skillType , skillNames1 , skillNames2 , parentTrans , OnFinished );
	}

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
