/*
 * Opens the item picker for a list of item nodes: it passes the list and the OK callback to its
 * controller, then plays the fade-in. Fading out unloads the menu when the animation ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MenuItemSelection : MenuBase<MenuItemSelection>
{
	public UIMenuItemSelection m_menuCtrl;

	
	public void Show(List<ItemNode> itemNodes, Action<ItemNode> onOK)
	{
		// A null or empty list shows an error box instead, and the menu stays closed.
		if( itemNodes == null || itemNodes.Count < 1 )
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_NoItemToSelect"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			return;
		}

		Show(true);
		m_menuCtrl = Controller as UIMenuItemSelection;
		m_menuCtrl.Initialize( itemNodes, onOK );

		FadeIn();
	}

	public override void FadeIn ()
	{
		BlockInput();
		m_menuCtrl.m_fadeInAnim.Play(OpenInput);
	}

	public override void FadeOut ()
	{
		BlockInput();
		m_menuCtrl.m_fadeOutAnim.Play(Unload);
	}
}
