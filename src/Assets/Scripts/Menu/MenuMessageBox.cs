using System;
using UnityEngine;

/// <summary>
/// Menus the in.
/// </summary>
public class MenuMessageBox : MenuBase<MenuMessageBox>
{
	/// <summary>
	/// controller
	/// </summary>
	public UIMenuMessageBox m_menuCtrl;

	//private
	int m_curPriority;

	/// <summary>
	/// is full screen.
	/// </summary>
	public override bool IsFullScreen
	{
		get { return false; }
	}

	#region show

	/// <summary>
	/// Show the specified text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void Show(string text, string title = "", UIWidget.Pivot pivot = UIWidget.Pivot.Center, System.Action callbackEvent = null, int priority = 0, E_ModalLayer layer = E_ModalLayer.System)
	{
		SetLayer(layer);
		// A box with lower priority than the one on screen is dropped, not queued. An equal or
		// higher one replaces it: 5 over 5 replaces, 0 over 5 is ignored.
		if(IsShown && priority < m_curPriority) return;
		m_curPriority = priority;
		Show(true);

		m_menuCtrl = Controller as UIMenuMessageBox;
		m_menuCtrl.Initialize(text, title, callbackEvent, null, pivot);
		FadeIn();
	}

	/// <summary>
	/// Shows the with flag click.
	/// </summary>
	public void Show(string text, string title, System.Action<bool> onClick, UIWidget.Pivot pivot = UIWidget.Pivot.Center, int priority = 0, E_ModalLayer layer = E_ModalLayer.System)
	{
		SetLayer(layer);
		if(IsShown && priority < m_curPriority) return;
		m_curPriority = priority;
		Show(true);

		m_menuCtrl = Controller as UIMenuMessageBox;
		m_menuCtrl.Initialize(text, title, null, onClick, pivot);
		FadeIn();
	}

	/// <summary>
	/// Fades the in.
	/// </summary>
	public override void FadeIn()
	{
		// Input stays blocked until the fade-in animation ends and OpenInput runs.
		Singleton<MenuConnecting>.ins.Unload();
		BlockInput();
		// shown again from an OK/Cancel callback: the last box's fade-out must not hide this one
		m_menuCtrl.m_animConfirm.Stop();
		m_menuCtrl.m_animCancel.Stop();
		m_menuCtrl.m_animFadein.Play(OpenInput);
	}

	/// <summary>
	/// Fades the out.
	/// </summary>
	public void FadeOut(bool flag)
	{
		// Input stays blocked through the confirm or cancel animation. Hide runs when it ends.
		BlockInput();
		if (flag)
		{
			m_menuCtrl.m_animConfirm.Play(Hide);
		}
		else
		{
			m_menuCtrl.m_animCancel.Play(Hide);
		}
	}
	#endregion
}
