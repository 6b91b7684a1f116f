/*
 * A menu that does not cover the whole screen and shows a confirm/cancel tip: Show opens the menu,
 * then hands the text and callbacks to its UIMenuCommonTip controller.
 */
using UnityEngine;

public class MenuCommonTip : MenuBase<MenuCommonTip> {

	public UIMenuCommonTip m_menuCtrl;

	public override bool IsFullScreen {
		get { return false; }
	}

	public void Show(string text, System.Action onSure, System.Action onCancel = null)
	{
		Show(true);
		m_menuCtrl = Controller as UIMenuCommonTip;
		m_menuCtrl.Initiate(text, onSure, onCancel);
	}
}
