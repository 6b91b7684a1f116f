/*
 * Opens the friend detail screen with one friend and a flag set choosing its buttons.
 */
using UnityEngine;

public class MenuFriendDetail : MenuBase<MenuFriendDetail>
{
	public UIMenuFriendDetail m_menuCtrl;

	public MenuFriendDetail()
	{
	}

	public void Show(FriendInfo friendInfo, E_FriendDetailButtons buttons)
	{
		base.Show(true);
		m_menuCtrl = Controller as UIMenuFriendDetail;
		m_menuCtrl.Initialize(friendInfo, buttons);
	}
}
