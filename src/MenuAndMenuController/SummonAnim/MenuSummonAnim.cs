/*
 * Wraps the summon animation menu: stores a completion callback, shows the menu once, and passes
 * ids and chip name to the controller. Unload fades to black, removes the menu, runs the callback
 * and lifts the black screen.
 */
using System;
using UnityEngine;

public class MenuSummonAnim : MenuBase<MenuSummonAnim>
{
    public UIMenuSummonAnim m_menuCtrl;
    Action m_onEnd;

    public void Show(int[] maidIDs, string chipName, Action onEnd)
    {
        // Each call replaces the stored callback, so only the latest one runs on unload.
        m_onEnd = onEnd;

        if (!IsShown)
        {
            Show(true);
            m_menuCtrl = Controller as UIMenuSummonAnim;
        }

        m_menuCtrl.Initialize(maidIDs, chipName);
    }

    public override void Unload()
    {
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () =>
        {
            base.Unload();
            // The callback runs after base.Unload but before the black screen hides, so anything
            // it opens appears under the fade.
            if (m_onEnd != null)
                m_onEnd();
            Singleton<MenuBlackScreen>.ins.Hide();
        }, false);
    }
}
