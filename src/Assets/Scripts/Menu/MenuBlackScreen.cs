/*
 * Drives a non-full-screen black overlay on the Top modal layer; FadeIn stores the colour that
 * UIMenuBlackScreen reads, and FadeOut delegates to it.
 */
using UnityEngine;

public class MenuBlackScreen : MenuBase<MenuBlackScreen>
{
    public UIMenuBlackScreen m_menuCtrl;
    public Color m_color;

    public override bool IsFullScreen
    {
        get
        {
            return false;
        }
    }
    
    public void FadeIn(Color color, System.Action onFadeIn, bool showLoadingAnim = false)
    {
        SetLayer(E_ModalLayer.Top);
        base.Show(true);
        // Must be set before the controller's FadeIn, which reads this colour through the
        // singleton.
        m_color = color;
        m_menuCtrl = Controller as UIMenuBlackScreen;
        m_menuCtrl.FadeIn(onFadeIn, showLoadingAnim);
    }

    public override void FadeOut()
    {
        FadeOut(1f);
    }

    public void FadeOut(float duration)
    {
        // Ignored until FadeIn has shown the menu and cached its controller.
        if (IsShown && m_menuCtrl != null)
        {
            m_menuCtrl.FadeOut(duration);
        }
    }
}
