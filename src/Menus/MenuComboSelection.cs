/*
 * Opens the combo selection menu, passes the data on to its controller and plays fade animations
 * in and out.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 连携选择菜单
/// </summary>
public class MenuComboSelection : MenuBase<MenuComboSelection>
{
    public UIMenuComboSelection m_menuCtrl;

    public void Show(
        ComboSelNode[] combos,
        List<MaidInfo> selectedMaids,
        List<MaidInfo> idleMaids,
        int maxSelectionCount,
        int reservedCP,
        int maxCP,
        Action<long[]> onOK
    )
    {
        Show(true);
        m_menuCtrl = Controller as UIMenuComboSelection;
        // Initialize must run before FadeIn, because FadeIn plays an animation on m_menuCtrl.
        m_menuCtrl.Initialize(combos, selectedMaids, idleMaids, maxSelectionCount, reservedCP, maxCP, onOK);

        FadeIn();
    }

    public override void FadeIn()
    {
        // Input stays blocked while the animation plays and reopens only when it finishes.
        BlockInput();
        m_menuCtrl.m_fadeInAnim.Play(OpenInput);
    }

    public override void FadeOut()
    {
        BlockInput();
        // The menu unloads only once the fade-out animation has finished.
        m_menuCtrl.m_fadeOutAnim.Play(Unload);
    }
}
