/*
 * Fades a tinted texture up to full alpha, then back to zero before hiding. MenuLOMO.FadeIn sets
 * m_color and m_duration before it calls FadeIn here, so those values must already be set when
 * this code reads them. The two flags stop fades from overlapping.
 */
using System;
using UnityEngine;

/// <summary>
/// UI lomo.
/// </summary>
public class UIMenuLOMO : MenuRootController
{
	/// <summary>
	/// texture.
	/// </summary>
	public UITexture m_texLOMO;

	//callback
	Action m_onFadeIn;

	bool m_isFadingIn;
	bool m_isFadingOut;

	/// <summary>
	/// Fades the in.
	/// </summary>
	public void FadeIn(Action onFadeIn)
	{
		// This is stored even when a fade-in is already running, so the running tween's finish
		// calls the newest callback.
		m_onFadeIn = onFadeIn;
		if (!m_isFadingIn)
		{
			m_isFadingIn = true;
			m_isFadingOut = false;
			m_texLOMO.color = Singleton<MenuLOMO>.ins.m_color;
			m_texLOMO.alpha = 0.0f;
			TweenAlpha.Begin(m_texLOMO.cachedGameObject, Singleton<MenuLOMO>.ins.m_duration, 1.0f).onFinished = (x) =>
			{
				m_isFadingIn = false;
				if (m_onFadeIn != null)
				{
					m_onFadeIn();
				}
			};
		}
	}

	/// <summary>
	/// Fades the out.
	/// </summary>
	public void FadeOut()
	{
		// A fade-out requested during a fade-in is dropped, not queued.
		if (!m_isFadingIn && !m_isFadingOut)
		{
			m_isFadingOut = true;
			m_texLOMO.alpha = 1.0f;
			// The fade-out always takes 1 second, whatever m_duration is.
			TweenAlpha.Begin(m_texLOMO.cachedGameObject, 1.0f, 0.0f).onFinished = (x) =>
			{
				m_isFadingOut = false;
				Hide();
			};
		}
	}
}
