/*
 * Opens the friend list screen, either on its default tab or directly on the request tab, and
 * refuses both in local mode with a message box.
 */
using UnityEngine;

public class MenuFriendList : MenuBase<MenuFriendList>
{
	public UIMenuFriendList m_menuCtrl;

	/// <summary>
	/// Any param other than "Request" opens the default view; the result is always true.
	/// </summary>
	public static bool OpenMenu(string param)
	{
		switch(param)
		{
		case "Request":
			Singleton<MenuFriendList>.ins.ShowRequestList();
			break;
		default:
			Singleton<MenuFriendList>.ins.Show();
			break;
		}
		return true;
	}

	public void Show()
	{
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_LocalModeNotSupported"));
			return;
		}
		base.Show(true);
		m_menuCtrl = Controller as UIMenuFriendList;
		m_menuCtrl.Initialize();
	}

	public void ShowRequestList()
	{
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_LocalModeNotSupported"));
			return;
		}
		base.Show(true);
		m_menuCtrl = Controller as UIMenuFriendList;
		m_menuCtrl.InitializeRequestList();
	}
}
