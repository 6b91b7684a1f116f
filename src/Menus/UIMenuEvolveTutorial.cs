/*
 * Initialize stores the callback and starts the animation at once, with OnAnimEnd as its end
 * handler.
 */
using System;
using UnityEngine;

/// <summary>
/// 新手引导的进化说明：播放说明动画，放完后回调(由引导流程关闭界面)
/// </summary>
public class UIMenuEvolveTutorial : MenuRootController
{
    public UIAnimController m_anim;

    private Action m_onEnd;

    public void Initialize(Action onEnd)
    {
        m_onEnd = onEnd;
        m_anim.Play(OnAnimEnd);
    }

    private void OnAnimEnd()
    {
        Action onEnd = m_onEnd;
        // Cleared before the call so the callback runs at most once per Initialize, even if the
        // end handler fires again.
        m_onEnd = null;
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
