/*
 * Runs the form picker as a non-full-screen menu: Show opens it, hands its arguments to the
 * controller and fades in, blocking input until the animation ends; FadeOut plays the confirm
 * (true) or cancel (false) animation, then unloads.
 */
using System;
using MobageUnity;
using UnityEngine;

public class MenuMaidForm : MenuBase<MenuMaidForm>
{
    public UIMenuMaidForm m_menuCtrl;

    public override bool IsFullScreen { get { return false; } }

    public void Show(int configID, int curForm, Action<int> onOK)
    {
        Show(true);
        m_menuCtrl = Controller as UIMenuMaidForm;
        m_menuCtrl.Initialize(configID, curForm, onOK);
        FadeIn();
    }

    public override void FadeIn()
    {
        BlockInput();
        m_menuCtrl.m_animFadein.Play(OpenInput);
    }

    public void FadeOut(bool flag)
    {
        BlockInput();
        if (flag) { m_menuCtrl.m_animConfirm.Play(Unload); }
        else { m_menuCtrl.m_animCancel.Play(Unload); }
    }
}
