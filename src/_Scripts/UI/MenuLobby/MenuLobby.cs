/*
 * Lobby menu wrapper: Show starts the lobby music, shows and initializes its controller, then
 * reopens the world map when LoadMap asks to go back there. ActiveStoneMaid and SetPage do nothing
 * unless the menu is shown.
 */
using System.Collections.Generic;

public class MenuLobby : MenuBase<MenuLobby>
{

	public UIMenuLobby m_menuCtrl;

	public List<LoginMessage> m_loginMessage = new List<LoginMessage>();

	public void Show()
	{
		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");
		base.Show(true);
		m_menuCtrl = (Controller as UIMenuLobby);
		m_menuCtrl.Initialize();
		if (MonoSingleton<LoadMap>.ins.BackWorldMap)
		{
			Singleton<MenuWorldMap>.ins.Show(null);
		}
	}

	public void ActiveStoneMaid()
	{
		if (!IsShown)
		{
			return;
		}
		m_menuCtrl.m_stone.Activate();
	}

	public void SetPage(int index)
	{
		if (IsShown)
		{
			m_menuCtrl.m_pageCtrl.SetPage(index);
		}
	}
}
