/*
 * Shows the skill cut-in for one to five units. Create picks the prefab from the number of picture
 * names, sets each unit texture, and fills or hides the text bubble. It also tints the battle
 * menu's front sprite and fills the spell labels in random order. Start plays the animation, and
 * at its end the callback runs and the object destroys itself.
 */
using System;
using UnityEngine;

public class UISkillImage : MonoBehaviour {

	public UITexture[] m_maids;
	public UISprite m_spBubble1;
	public UISprite m_spBubble2;
	public UILabel  m_lbSkill;

	// 连携技能
	public UILabel[] m_lbSpells;

	public int m_maidCount;

	bool m_isPlaying;
	System.Action m_onFinished;


	public static void Create( string[] maidPicNames , Transform parentTrans ,  string text , Color bubbleColor , Color labelColor , Color bgColor , string[] spells , Action onFinished )
	{

		// The count is capped at five; for example, seven names load Combo5 and show only the
		// first five.
		int count = Mathf.Min(maidPicNames.Length,5);

		UISkillImage uiSkillImage = null;

		string resName = string.Empty;
		switch( count ) {
		case 1:  resName = "Skill"; break;
		case 2:  resName = "Combo2"; break;
		case 3:  resName = "Combo3"; break;
		case 4:  resName = "Combo4"; break;
		case 5:  resName = "Combo5"; break;
		default: resName = string.Empty; break;
		}

		GameObject res = BattleManager.ins.m_res.Load<GameObject>(resName);
		Transform trans = MonoUtil.CreatePrefab( res, resName, parentTrans );
		uiSkillImage = trans.GetComponent<UISkillImage>();

		for( int i=0;i<count;++i )
		{
			UIMaidIcon512.SetTexture( uiSkillImage.m_maids[i] , maidPicNames[i] );
		}

		uiSkillImage.m_maidCount = count;
		uiSkillImage.m_onFinished = onFinished;

		// Empty text hides the label and both bubbles and leaves their colours alone; the
		// background tint is applied either way.
		if( !string.IsNullOrEmpty( text ) )
		{
			uiSkillImage.m_lbSkill.text = Localization.instance.Get( text );
			uiSkillImage.m_spBubble1.color = bubbleColor;
			uiSkillImage.m_spBubble2.color = bubbleColor;
			uiSkillImage.m_lbSkill.color   = labelColor;
		}
		else
		{
			uiSkillImage.m_lbSkill.enabled    = false;
			uiSkillImage.m_spBubble1.enabled  = false;
			uiSkillImage.m_spBubble2.enabled  = false;
		}
		Singleton<MenuBattle>.ins.m_menuCtrl.m_frontSprite.color = bgColor;

		if( uiSkillImage.m_lbSpells != null && uiSkillImage.m_lbSpells.Length > 0 &&
			spells != null && spells.Length > 0
			)
		{

			int destLen = uiSkillImage.m_lbSpells.Length;
			int srcLen  = spells.Length;

			int[] e_arr = new int[destLen];
			for( int k=0;k<destLen;++k )
			{
				// Label slots up to the number of spells get the spells in order, and extra slots
				// get a random spell; for example, 3 labels and 2 spells give [0, 1, random].
				e_arr[k] = ( k < srcLen ) ? k : s_Rand.Range(0, srcLen );
			}

			int[] x_arr = s_Rand.GetRandArray(0, destLen , destLen);

			for( int k=0;k<destLen;++k )
			{
				// Label k shows the spell at e_arr[x_arr[k]], so x_arr decides which e_arr entry
				// each label receives.
				uiSkillImage.m_lbSpells[k].text = spells[e_arr[x_arr[k]]];
			}
		}
	}

	static private BattleRandom s_rand;
	/// <summary>
	/// Created on first use with a seed from Unity's Random, then shared by every cut-in.
	/// </summary>
	static private BattleRandom s_Rand{
		get{
			if( s_rand == null )
			{
				s_rand = new BattleRandom( UnityEngine.Random.Range(0,int.MaxValue) );
			}
			return s_rand;
		}
	}
	void Start()
	{
		Play();
	}

	void Play()
	{
		if( m_isPlaying )
		    return;
		m_isPlaying = true;

		UIAnimController animCtrl = GetComponent<UIAnimController>();
		animCtrl.Play( OnFinished );
	}

	void OnFinished()
	{
		if( m_onFinished != null )
		    m_onFinished();
		Destroy( gameObject );
	}
}
