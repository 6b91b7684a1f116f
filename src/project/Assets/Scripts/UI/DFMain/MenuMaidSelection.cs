/*
 * Opens the maid selection menu: Show checks the list, opens the menu, passes the maids, limits
 * and callback to its controller, toggles the strengthen button and fades in. Input stays blocked
 * during each fade, and the fade-out ends by unloading the menu.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using MobageUnity;

public class MenuMaidSelection : MenuBase<MenuMaidSelection>
{
    public const int MAX_MAID_SELECTION_COUNT = 1000;

    public UIMenuMaidSelection m_menuCtrl;

    public void Show(
        List<MaidSelNode> maids, 
        int maxSelectionCount, 
        int reservedCP, 
        int maxCP, 
        bool canHaveSameMaids, 
        Action<long[]> onOK, 
        bool showStrengthenButton = false
    )
    {
        // An empty or null list shows an error box and returns before the menu opens, so
        // m_menuCtrl keeps its previous value and no fade starts.
        if (maids == null || maids.Count < 1)
        {
            Singleton<MenuMessageBox>.ins.Show(
                Localization.instance.Get("ERR_NoMaidToSelect"),
                string.Empty,
                UIWidget.Pivot.Center,
                null,
                0,
                E_ModalLayer.System
                );
            return;
        }
        Show(true);
        m_menuCtrl = Controller as UIMenuMaidSelection;
        m_menuCtrl.Initialize(maids, maxSelectionCount, reservedCP, maxCP, canHaveSameMaids, onOK);
        m_menuCtrl.m_transBtnStrengthen.gameObject.SetActive(showStrengthenButton);

        FadeIn();
    }

    public override void FadeIn()
    {
        BlockInput();
        m_menuCtrl.m_fadeInAnim.Play(OnFadeInEnd);
    }

    private void OnFadeInEnd()
    {
        OpenInput();
    }

    public override void FadeOut()
    {
        BlockInput();
        m_menuCtrl.m_fadeOutAnim.Play(Unload);
    }
}
