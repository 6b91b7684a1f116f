/*
 * Shows the maid level-up popup for paired before and after lists. A second Show while the popup
 * is open reuses the controller and restarts it with the new lists and callback. Unload fades to
 * black, unloads the menu, runs onEnd, then hides the black screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuMaidLevelUpAnim : MenuBase<MenuMaidLevelUpAnim>
{
	public override bool IsFullScreen
	{
		get { return false; }
	}

	public UIMenuMaidLevelUpAnim	m_menuCtrl;

	System.Action	m_onEnd;	// 显示完成~
	
	public void Show(List<MaidInfo> maidsBefore, List<MaidInfo> maidsAfter, System.Action onEnd)
	{
		if( maidsBefore.Count < 1 || maidsAfter.Count < 1 || maidsBefore.Count != maidsAfter.Count )
			Debug.LogWarning("Invalid params.");

		if( IsShown == false )
		{
			Show(true);
			m_menuCtrl = Controller as UIMenuMaidLevelUpAnim;
		}

		m_onEnd = onEnd;
		m_menuCtrl.Initialize( maidsBefore, maidsAfter );
	}

	public override void Unload ()
	{
		Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () => { base.Unload();
			if( m_onEnd != null ) m_onEnd();
			Singleton<MenuBlackScreen>.ins.Hide();
		});
	}
}
