/*
 * Shows a passive-skill popup. Create loads the prefab from Resources under the given parent and
 * fills the type sprite and the two name labels. The attack pad shows only when the first name is
 * non-empty, and the defence pad only when the second is non-empty. Start plays the
 * UIAnimController animation; when it ends, the stored callback runs and the popup destroys
 * itself.
 */
using UnityEngine;
using System;

public class UIPassiveSkill : MonoBehaviour {

	public UILabel m_lbSkillType;
	public UISprite m_sprSkillType;
	public UILabel m_lbSkillNames1;
	public UILabel m_lbSkillNames2;
	public UISprite m_padAtk;
	public UISprite m_padDef;

	bool m_isPlaying;
	Action m_onFinished;

	public static void Create( string skillType , string skillNames1 , string skillNames2 , Transform parentTrans , Action onFinished )
	{
		UIPassiveSkill uiPassiveSkill = null;
		GameObject res = Resources.Load("Prefabs/PassiveSkill") as GameObject;
		Transform trans = MonoUtil.CreatePrefab( res, "PassiveSkill", parentTrans );
		uiPassiveSkill = trans.GetComponent<UIPassiveSkill>();

		uiPassiveSkill.m_sprSkillType.spriteName = skillType;
		uiPassiveSkill.m_sprSkillType.MakePixelPerfect();

		uiPassiveSkill.m_lbSkillNames1.text = skillNames1;
		uiPassiveSkill.m_lbSkillNames2.text = skillNames2;

		uiPassiveSkill.m_padAtk.enabled = !string.IsNullOrEmpty( skillNames1 );
		uiPassiveSkill.m_padDef.enabled = !string.IsNullOrEmpty( skillNames2 );

		uiPassiveSkill.m_onFinished = onFinished;
	}

	void Start()
	{
		Play();
	}

	void Play()
	{
		// Guards against a second start of the animation.
		if( m_isPlaying )
		    return;
		m_isPlaying = true;

		UIAnimController animCtrl = GetComponent<UIAnimController>();
		animCtrl.Play( OnFinished );
	}
	
	void OnFinished()
	{
		// The callback runs before Destroy, so a waiting CR_PassiveSkill sees finished as the
		// popup goes away.
		if( m_onFinished != null )
		    m_onFinished();
		Destroy( gameObject );
	}
}
