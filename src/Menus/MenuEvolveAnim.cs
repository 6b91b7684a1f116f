/*
 * Opens the evolution animation menu as a window that does not cover the whole screen. On unload,
 * it fades to black, tears the menu down, runs the onEnd callback and hides the black screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 女仆进化(形态变化)动画菜单
/// </summary>
public class MenuEvolveAnim : MenuBase<MenuEvolveAnim>
{
    public override bool IsFullScreen
    {
        get { return false; }
    }

    public UIMenuEvolveAnim m_menuCtrl;

    private Action m_onEnd;

    public void Show(List<MaidInfo> maidsBefore, List<MaidInfo> maidsAfter, Action onEnd)
    {
        // Mismatched or empty lists only log a warning; the menu still opens with them.
        if (maidsBefore.Count < 1 || maidsAfter.Count < 1 || maidsBefore.Count != maidsAfter.Count)
        {
            Debug.LogWarning("Invalid params.");
        }

        if (!IsShown)
        {
            Show(true);
            m_menuCtrl = Controller as UIMenuEvolveAnim;
        }

        // A later Show replaces the callback, so only the last onEnd passed in runs.
        m_onEnd = onEnd;
        m_menuCtrl.Initialize(maidsBefore, maidsAfter);
    }

    public override void Unload()
    {
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () =>
        {
            base.Unload();
            Action onEnd = m_onEnd;
            // The callback is cleared before it runs, so it fires at most once per Show.
            m_onEnd = null;
            if (onEnd != null)
            {
                onEnd();
            }
            Singleton<MenuBlackScreen>.ins.Hide();
        });
    }
}
