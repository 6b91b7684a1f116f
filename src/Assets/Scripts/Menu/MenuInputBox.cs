/*
 * Shows a non-full-screen text input dialog and passes text, title, character limit and result
 * callback to its UIMenuInputBox controller.
 */
using System;
using UnityEngine;

public class MenuInputBox : MenuBase<MenuInputBox>
{
    public UIMenuInputBox m_menuCtrl;

    public override bool IsFullScreen
    {
        get
        {
            return false;
        }
    }

    public void Show(string text, string title, int maxChars, Action<string> onClick)
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuInputBox;
        m_menuCtrl.Initialize(text, title, maxChars, onClick);
    }

    /// <summary>
    /// This overload also carries curSpellIndex, and its callback receives an int alongside the
    /// string.
    /// </summary>
    public void Show(string text, string title, int maxChars, int curSpellIndex, Action<int, string> onClick)
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuInputBox;
        m_menuCtrl.Initialize(text, title, maxChars, curSpellIndex, onClick);
    }
}
