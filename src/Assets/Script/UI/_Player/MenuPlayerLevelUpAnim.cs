/*
 * Opens the player level-up popup for a clamped level range. On unload it fades to black, unloads
 * the menu, and runs onEnd before hiding the black screen.
 */
using UnityEngine;

public class MenuPlayerLevelUpAnim : MenuBase<MenuPlayerLevelUpAnim>
{
	public override bool IsFullScreen
	{
		get { return false; }
	}

	public UIMenuPlayerLevelUpAnim	m_menuCtrl;

	System.Action	m_onEnd;
	
	public void Show(int levelBefore, int levelNow, System.Action onEnd)
	{
		levelBefore = Mathf.Clamp( levelBefore, 1, PlayerInfo.MaxLevel );
		levelNow = Mathf.Clamp( levelNow, 1, PlayerInfo.MaxLevel );
		// After both levels are clamped to 1..MaxLevel, a range with no gain (for example 5 to 5)
		// returns without showing the popup, and onEnd is not called.
		if( levelNow <= levelBefore ) return;

		if( IsShown == false )
		{
			Show(true);
			m_menuCtrl = Controller as UIMenuPlayerLevelUpAnim;
		}

		m_onEnd = onEnd;
		m_menuCtrl.Initialize( levelBefore, levelNow );
	}

	public override void Unload ()
	{
		Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () => { base.Unload();
			if( m_onEnd != null ) m_onEnd();
			Singleton<MenuBlackScreen>.ins.Hide();
		});
	}
}
