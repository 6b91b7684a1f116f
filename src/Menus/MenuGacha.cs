/*
 * Opens the gacha menu from a string-keyed entry point or directly, and passes an optional close
 * callback to the cached UI controller.
 */
using System;

/// <summary>
/// 扭蛋(女仆委托)菜单
/// </summary>
public class MenuGacha : MenuBase<MenuGacha>
{
    public UIMenuGacha m_menuCtrl;

    /// <summary>
    /// The param string is not read; the method opens the menu and reports success without
    /// condition.
    /// </summary>
    public static bool OpenMenu(string param)
    {
        Singleton<MenuGacha>.ins.Show();
        return true;
    }

    public void Show()
    {
        Show(null);
    }

    public void Show(Action onClose)
    {
        Show(true);
        m_menuCtrl = Controller as UIMenuGacha;
        m_menuCtrl.Initialize(onClose);
    }
}
