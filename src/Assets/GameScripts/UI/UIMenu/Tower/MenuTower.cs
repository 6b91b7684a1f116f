/*
 * Blocks the tower menu for players below the configured tower level, and otherwise opens it in
 * two stages. OpenMenu and Show each compare the local player's level with towerLv and show a
 * modal message when it is lower. Show then calls TowerEngine.EnterTowerMenu and stores the close
 * callback. OpenTower must run after Show, because it passes that stored callback to the
 * UIMenuTower controller it caches. EnterTower needs OpenTower to have run, because it uses that
 * cached controller.
 */
using System;

public class MenuTower : MenuBase<MenuTower>
{
    public UIMenuTower m_menuCtrl;

    private Action m_onClose;

    public static bool OpenMenu(string param)
    {
        var player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        // With no local player the level check is skipped and Show is called directly.
        if (player != null)
        {
            if (player.profile.lv < StaticConfigure.ins.playerAttr.towerLv)
            {
                Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("CRG_PlayerLevel"), StaticConfigure.ins.playerAttr.towerLv), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
                return false;
            }
        }
        Singleton<MenuTower>.ins.Show(null);
        return true;
    }

    public void Show(Action onClose = null)
    {
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv < StaticConfigure.ins.playerAttr.towerLv)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_CantEnter"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return;
        }

        Singleton<PlayerInfoManager>.ins.TowerEngine.EnterTowerMenu();
        m_onClose = onClose;
    }

    public void OpenTower()
    {
        base.Show(true);
        // The `as` cast gives null if the controller is not a UIMenuTower, and the next line then
        // throws.
        m_menuCtrl = Controller as UIMenuTower;
        m_menuCtrl.Initialize(m_onClose);
    }

    public void EnterTower()
    {
        m_menuCtrl.EnterTower();
    }
}
