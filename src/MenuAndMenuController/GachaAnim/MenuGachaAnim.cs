/*
 * Wraps the gacha result animation menu: it shows the menu once, hands the drawn maid ids to its
 * controller, and unloads behind a black fade.
 */
using UnityEngine;

public class MenuGachaAnim : MenuBase<MenuGachaAnim>
{
    UIMenuGachaAnim m_menuCtrl;

    public void Show(int[] maidIDs)
    {
        if (!IsShown)
        {
            Show(true);
            // Controller is cached only on the first show; a later Show while already shown reuses
            // it and calls Initialize again.
            m_menuCtrl = Controller as UIMenuGachaAnim;
        }

        m_menuCtrl.Initialize(maidIDs);
    }

    public override void Unload()
    {
        // Fading to black first means base.Unload runs while the screen is covered, and the black
        // screen is hidden only after the menu is gone.
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () =>
        {
            base.Unload();
            Singleton<MenuBlackScreen>.ins.Hide();
        }, false);
    }
}
