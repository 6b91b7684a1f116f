/*
 * Fades a full-screen sprite to opaque over one second and back out over a given duration; two
 * flags keep the fades from overlapping, and the fade-out ends by hiding the menu.
 */
using System;
using UnityEngine;

public class UIMenuBlackScreen : MenuRootController
{
    public UISprite m_sprBlack;
    public UISprite m_sprCarriage;

    private Action m_onFadeIn;
    
    private bool m_isFadingIn;
    private bool m_isFadingOut;

    public void FadeIn(Action onFadeIn, bool showLoadingAnim)
    {
        // Stored even while a fade-in is running, so the latest caller's callback is the one
        // invoked; showLoadingAnim, though, comes from the call that started the tween.
        m_onFadeIn = onFadeIn;
        if (!m_isFadingIn)
        {
            m_isFadingIn = true;
            m_isFadingOut = false;
            m_sprBlack.color = Singleton<MenuBlackScreen>.ins.m_color;
            m_sprBlack.alpha = 0f;
            // Alpha goes 0 to 1 over one second; the flag clears before the callback so it can
            // start a fade-out.
            TweenAlpha tween = TweenAlpha.Begin(m_sprBlack.cachedGameObject, 1f, 1f);
            tween.onFinished = (x) =>
            {
                m_isFadingIn = false;
                if (m_onFadeIn != null)
                {
                    m_onFadeIn();
                }
                if (showLoadingAnim)
                {
                    m_sprCarriage.enabled = true;
                }
            };
        }
    }

    public void FadeOut(float duration)
    {
        // Ignored while any fade is running, so a fade-out asked for mid fade-in is dropped rather
        // than queued.
        if (!m_isFadingIn && !m_isFadingOut)
        {
            m_isFadingOut = true;
            m_sprBlack.alpha = 1f;
            m_sprCarriage.enabled = false;
            TweenAlpha tween = TweenAlpha.Begin(m_sprBlack.cachedGameObject, duration, 0f);
            tween.onFinished = (x) =>
            {
                m_isFadingOut = false;
                // Hide runs only when the tween completes, after the flag is cleared.
                Hide();
            };
            tween.method = UITweener.Method.EaseIn;
        }
    }
}
