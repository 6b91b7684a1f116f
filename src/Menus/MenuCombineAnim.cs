/*
 * Opens the soul-combine animation menu with a maid's state before and after. On unload, it fades
 * to black before tearing down.
 */
using System;
using UnityEngine;

/// <summary>
/// 女仆灵魂合成(升星)动画菜单
/// </summary>
public class MenuCombineAnim : MenuBase<MenuCombineAnim>
{
    public UIMenuCombineAnim m_menuCtrl;

    public void Show(MaidInfo before, MaidInfo after)
    {
        if (before == null)
            throw new ArgumentNullException("before");

        if (after == null)
            throw new ArgumentNullException("after");

        // The controller is fetched only on the first show; a repeat call reuses m_menuCtrl and
        // initializes it again.
        if (!IsShown)
        {
            Show(true);
            m_menuCtrl = Controller as UIMenuCombineAnim;
        }

        m_menuCtrl.Initialize(before, after);
    }

    public override void Unload()
    {
        // base.Unload runs in the fade callback, once the screen is black, and then the black
        // screen is hidden.
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () =>
        {
            base.Unload();
            Singleton<MenuBlackScreen>.ins.Hide();
        }, false);
    }
}
