/*
 * Fills the player level-up labels, plays the level-up animation, waits for a click, then unloads.
 * The main label shows the player's name and the level change. The second label collects one line
 * for each unlock or increase between the two levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMenuPlayerLevelUpAnim : MenuRootController
{
	public UIAnimController m_animLevelup;	//进度条动画
	public UITexture m_tex;		//游侠图片（512）
	public UILabel m_label1;	//UI 主标签
	public UILabel m_label2;	//UI 子标签

	int m_levelBefore;
	int m_levelNow;

	public void Initialize( int levelBefore, int levelNow )
	{
		m_levelBefore = levelBefore;
		m_levelNow = levelNow;
		UpdateLabels();
		StartCoroutine(PlayAnim());
	}

	void UpdateLabels()
	{
		var player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		UIRolePhoto512.SetTexture(m_tex, player.profile.career, NPCExpression.Common);

		m_label1.text = string.Format(Localization.instance.Get("PLAYER_LvUp"), player.profile.name);
		m_label1.text += "\n" + string.Format("Lv {0} -> Lv {1}", m_levelBefore, m_levelNow);

		m_label2.text = string.Empty;
		
		// A stage counts when its required level is above the old level and no higher than the new
		// one. From 4 to 6, required levels 5 and 6 count, and only the last match in the array is
		// named.
		SceneConfigure[] newStages = StaticConfigure.ins.sceneConfig.FindAll(x => x.requireLv > m_levelBefore && x.requireLv <= m_levelNow);
		if( newStages.Length > 0 )
			m_label2.text += string.Format(Localization.instance.Get("PLAYER_StageUnlock"), Localization.instance.Get(newStages[newStages.Length-1].StageName)) + '\n';

		if( Singleton<PlayerInfoManager>.ins.LocalPlayer.HasUnlockedQuest(m_levelBefore, m_levelNow) )
			m_label2.text += Localization.instance.Get("PLAYER_QuestUnlock") + '\n';
		
		PlayerLevelConfigure levelConfBefore = StaticConfigure.ins.playerLevels.Find(x => x.level == m_levelBefore);
		PlayerLevelConfigure levelConfNow = StaticConfigure.ins.playerLevels.Find(x => x.level == m_levelNow);
		
		// Both level entries are assumed to exist in playerLevels. A line is added only when cp or
		// maxFriend actually increases.
		if( levelConfNow.cp > levelConfBefore.cp )
			m_label2.text += string.Format(Localization.instance.Get("PLAYER_CostUp"), levelConfBefore.cp, levelConfNow.cp) + '\n';
		
		if( levelConfNow.maxFriend > levelConfBefore.maxFriend )
			m_label2.text += string.Format(Localization.instance.Get("PLAYER_FriendCountUp"), levelConfBefore.maxFriend, levelConfNow.maxFriend) + '\n';
	}

	private bool m_waitingForClick;

	IEnumerator PlayAnim()
	{
		bool playing = true;
		m_animLevelup.Play(()=>playing=false);
		while( playing )
			yield return null;
		
		// The popup stays open until OnClicked clears this flag.
		m_waitingForClick = true;
		while( m_waitingForClick ) yield return null;

		Unload();
	}

	void OnClicked(GameObject go)
	{
		m_waitingForClick = false;
	}
}
