/*
 * Opens the world map menu and passes an optional close callback to its controller.
 */
using System;
using UnityEngine;
using Ext;
using Utility;
public class MenuWorldMap : MenuBase<MenuWorldMap>
{
    public UIMenuWorldMap m_menuWorldMap;

    public static bool OpenMenu(string param)
    {
        MenuWorldMap.ins.Show(null);
        // "Activity" also sends BtnActivity to the menu's transform. If nothing receives it,
        // nothing happens, and OpenMenu still returns true.
        if (param == "Activity")
        {
            MenuWorldMap.ins.m_menuTrans.SendMessage("BtnActivity", SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }
    public void Show(Action onClose = null)
    {
        base.Show(true);
        m_menuWorldMap = Controller as UIMenuWorldMap;
        m_menuWorldMap.Initialize(onClose);
    }
}
