/*
 * Opens the AP/BP/sweep-point restore popup as a non-full-screen menu, except that in the "CN"
 * region an AP request is sent to the item-based MenuAPItems popup instead.
 */
using System;

public class MenuAPBP : MenuBase<MenuAPBP>
{
	public UIMenuAPBP m_menuCtrl;

	public override bool IsFullScreen
	{
		get
		{
			return false;
		}
	}

	public void Show(E_MenuAPBP APOrBPOrSweepPoint, Action onChanged = null)
	{
		if (StaticConfigure.APP_REAGION == "CN" && APOrBPOrSweepPoint == E_MenuAPBP.AP)
		{
			Singleton<MenuAPItems>.ins.Show(onChanged);
			return;
		}
		base.Show(true);
		this.m_menuCtrl = (base.Controller as UIMenuAPBP);
		this.m_menuCtrl.Initialize(APOrBPOrSweepPoint, onChanged);
	}
}
