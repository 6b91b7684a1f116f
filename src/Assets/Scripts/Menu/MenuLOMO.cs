using System;
using UnityEngine;

/// <summary>
/// Menus the in.
/// </summary>
public class MenuLOMO : MenuBase<MenuLOMO>
{
	public UIMenuLOMO m_menuCtrl;

	/// <summary>
	/// param
	/// </summary>
	public Color m_color;
	public float m_duration;

	/// <summary>
	/// is full screen.
	/// </summary>
	public override bool IsFullScreen
	{
		get { return false; }
	}

	/// <summary>
	/// start fade in.
	/// </summary>
	public void FadeIn(Color color, float duration, System.Action onFadeIn = null)
	{
		SetLayer(E_ModalLayer.Top);
		Show(false);

		// Must be set before the controller's FadeIn, which reads m_color and m_duration from this
		// singleton.
		m_color = color;
		m_duration = duration;
		m_menuCtrl = Controller as UIMenuLOMO;
		m_menuCtrl.FadeIn(onFadeIn);
	}

	/// <summary>
	/// Fade out.
	/// </summary>
	public override void FadeOut()
	{
		// Does nothing until FadeIn has run once and set m_menuCtrl.
		if (IsShown && m_menuCtrl != null)
		{
			m_menuCtrl.FadeOut();
		}
	}
}
