/*
 * Opens the maid enhance menu, or refuses with a localized message when the local player's level
 * is below the configured collectLv; with no local player the level check is skipped. Show
 * displays the menu and initializes its UIMenuMaidEnhance controller.
 */
using UnityEngine;
using SimpleJson;

public class MenuMaidEnhance : MenuBase<MenuMaidEnhance>
{
  public UIMenuMaidEnhance m_menuCtrl;

  public static bool OpenMenu(string param)
  {
    var pf = Singleton<PlayerInfoManager>.ins.LocalPlayer;
    if(null != pf && pf.profile.lv < StaticConfigure.ins.playerAttr.collectLv)
    {
      Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("CRG_PlayerLevel"),StaticConfigure.ins.playerAttr.collectLv));
      return false;
    }

    Singleton<MenuMaidEnhance>.ins.Show();
    return true;
  }

  public void Show()
  {
    Show(true);
    m_menuCtrl = Controller as UIMenuMaidEnhance;

    m_menuCtrl.Initialize();
  }
}
