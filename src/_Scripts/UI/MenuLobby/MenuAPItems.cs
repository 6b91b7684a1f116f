/*
 * Shows the AP item popup as a non-full-screen menu and passes the change callback to its
 * controller.
 */
using System;

public class MenuAPItems : MenuBase<MenuAPItems>
{
	public UIMenuAPItems m_menuCtrl;

	public override bool IsFullScreen
	{
		get
		{
			return false;
		}
	}

	public void Show(Action onChanged)
	{
		base.Show(true);
		this.m_menuCtrl = (base.Controller as UIMenuAPItems);
		this.m_menuCtrl.Initialize(onChanged);
	}
}
