/*
 * Opens the bag menu and hands its controller, cast to UIMenuBag, a starting view: mode 3 for the
 * default bag, mode 1 for the soul view, or a separate gift setup. Each entry calls Show(true)
 * before reading Controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuBag : MenuBase<MenuBag>
{
    public UIMenuBag m_menuCtrl;

    /// <summary>
    /// Maps a string to a view, where null or unknown strings fall to the default bag with no close
    /// callback; it always returns true.
    /// </summary>
    public static bool OpenMenu(string param)
    {
        switch (param)
        {
            case "Soul":
                MenuBag.ins.ShowSoul();
                break;
            case "Gift":
                MenuBag.ins.ShowGift();
                break;
            default:
                MenuBag.ins.Show(null);
                break;
        }
        return true;
    }

    //显示背包菜单
    public void Show(System.Action onClose = null)
    {
        Show(true);

        m_menuCtrl = this.Controller as UIMenuBag;

        m_menuCtrl.Initialize(onClose, 3);
    }

    //显示背包菜单
    public void ShowSoul()
    {
        Show(true);

        m_menuCtrl = this.Controller as UIMenuBag;

        m_menuCtrl.Initialize(null, 1);
    }

    //背包礼品界面
    public void ShowGift(System.Action onClose)
    {
        Show(true);

        m_menuCtrl = this.Controller as UIMenuBag;

        m_menuCtrl.InitializeGift(onClose);
    }
    /// <summary>
    /// Same as ShowGift(onClose) but with no close callback.
    /// </summary>
    public void ShowGift()
    {
        Show(true);

        m_menuCtrl = this.Controller as UIMenuBag;

        m_menuCtrl.InitializeGift(null);
    }

    static Dictionary<string, int> xp;
}
