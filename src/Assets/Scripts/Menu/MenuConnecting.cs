/*
 * Reference-counts a Top-layer "connecting" overlay so nested callers share one instance, fading
 * its widget alpha from 0 to 0.35 over 1.2 seconds when first shown.
 */
using UnityEngine;

public class MenuConnecting : MenuBase<MenuConnecting>
{
    public UIMenuConnecting m_menuCtrl;
    private int m_refCount;

    public override bool IsFullScreen
    {
        get
        {
            return false;
        }
    }

    public void Show()
    {
        // Only the first caller shows and starts the tween; two Shows and one Hide leave it
        // visible.
        if (m_refCount == 0)
        {
            SetLayer(E_ModalLayer.Top);
            base.Show(true);
            m_menuCtrl = Controller as UIMenuConnecting;
            m_menuCtrl.m_tweenAlpha.GetComponent<UIWidget>().alpha = 0;
            TweenAlpha.Begin(m_menuCtrl.m_tweenAlpha.gameObject, 1.2f, 0.35f);
        }
        m_refCount++;
    }

    public override void Hide()
    {
        if (m_refCount > 0)
        {
            m_refCount--;
        }
        // Hiding happens only when the count reaches zero; extra Hides keep it at zero.
        if (m_refCount <= 0)
        {
            base.Hide();
        }
    }

    public override void Unload()
    {
        // Resetting lets the next Show open it again after an unload.
        m_refCount = 0;
        base.Unload();
    }
}
