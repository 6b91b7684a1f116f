/*
 * Opens the tutorial overlay as a menu that is not full screen and passes one step to its
 * UIMenuCommonTutorial controller. Both overloads call base.Show(true), then cast Controller and
 * initialize it. The shorter overload passes no press or drag callbacks.
 */
using System;
using UnityEngine;

public class MenuCommonTutorial : MenuBase<MenuCommonTutorial>
{
    public override bool IsFullScreen
    {
        get { return false; }
    }

    UIMenuCommonTutorial m_menuCtrl;

    public void Show(TutorialCommand tuCommand, Action onFinished, float delay = 0.0f)
    {
        base.Show(true);

        // The `as` cast gives null if Controller is some other component type.
        m_menuCtrl = Controller as UIMenuCommonTutorial;
        m_menuCtrl.Initialize(tuCommand, onFinished, null, null, delay);
    }

    public void Show(TutorialCommand tuCommand, Action onFinished, Action<bool> onPressed, Action onDragged, float delay = 0.0f)
    {
        base.Show(true);

        m_menuCtrl = Controller as UIMenuCommonTutorial;
        m_menuCtrl.Initialize(tuCommand, onFinished, onPressed, onDragged, delay);
    }
}
