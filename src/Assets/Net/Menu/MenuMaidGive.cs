/*
 * Shows the give menu through its singleton, then takes its UIMenuMaidGive controller and
 * initializes it.
 */
using UnityEngine;

public class MenuMaidGive : MenuBase<MenuMaidGive>
{
	public UIMenuMaidGive m_menuCtrl;

	public static bool OpenMenu(string param)
	{
		Singleton<MenuMaidGive>.ins.Show();
		return true;
	}

	public new void Show()
	{
		base.Show(true);
		this.m_menuCtrl = (this.Controller as UIMenuMaidGive);
		this.m_menuCtrl.Initialize();
	}
}
