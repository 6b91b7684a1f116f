/*
 * Shows the CD key menu and passes an optional close callback to its controller.
 */
using System;

public class MenuCDKey : MenuBase<MenuCDKey>
{
    public UIMenuCDKey m_menuCtrl;

    public void Show(Action onClose = null)
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuCDKey;
        m_menuCtrl.Initialize(onClose);
    }
}
