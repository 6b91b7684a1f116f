/*
 * Opens the evolve tutorial menu, caches its UI controller in m_menuCtrl and hands that controller
 * the callback to run when the tutorial ends.
 */
using System;

/// <summary>
/// 新手引导：进化说明动画
/// </summary>
public class MenuEvolveTutorial : MenuBase<MenuEvolveTutorial>
{
    public UIMenuEvolveTutorial m_menuCtrl;

    public void Show(Action onEnd)
    {
        Show(true);
        m_menuCtrl = Controller as UIMenuEvolveTutorial;
        m_menuCtrl.Initialize(onEnd);
    }
}
