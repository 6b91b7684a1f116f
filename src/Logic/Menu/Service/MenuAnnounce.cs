/*
 * Shows the announcement bulletin and runs the caller's callback once when the menu is hidden or
 * unloaded. Hide and Unload share the same cleanup: the web view is hidden on iOS and Android, the
 * Mobage menubar is shown again when enabled, and then the callback fires.
 */
using UnityEngine;
using System;

public class MenuAnnounce : MenuBase<MenuAnnounce>
{
	public Action m_onClose;
	
	public void Show(Action onClose = null)
	{
		m_onClose = onClose;
		Singleton<MenuBulletin>.ins.Show();
	}

	public override void Unload()
	{
		base.Unload();
		if (Application.platform == RuntimePlatform.IPhonePlayer 
			|| Application.platform == RuntimePlatform.Android)
		{
			if(MonoSingleton<WebViewManager>.ins.IsVisibilityWebView())
				MonoSingleton<WebViewManager>.ins.DeactivateWebView();
		}
		
		if (Singleton<GameDefine>.ins.MOBAGE)
		{
			MobageClient.Instance.setMenubarShown ();
		}
		if (m_onClose != null)
		{
			// Clearing the field before invoking means the callback runs only once, even if it
			// hides or unloads this menu again.
			Action cb = m_onClose;
			m_onClose = null;
			cb();
		}
	}
	
	public override void Hide()
	{
		base.Hide();
		if (Application.platform == RuntimePlatform.IPhonePlayer 
			|| Application.platform == RuntimePlatform.Android)
		{
			if(MonoSingleton<WebViewManager>.ins.IsVisibilityWebView())
				MonoSingleton<WebViewManager>.ins.DeactivateWebView();
		}
		
		if (Singleton<GameDefine>.ins.MOBAGE)
		{
			MobageClient.Instance.setMenubarShown ();
		}
		if (m_onClose != null)
		{
			Action cb = m_onClose;
			m_onClose = null;
			cb();
		}
	}
}
