/*
 * OpenMenu shows the singleton menu, and Show displays it and initializes its UIMenuMaidCombine
 * controller.
 */
using UnityEngine;
using SimpleJson;

public class MenuMaidCombine : MenuBase<MenuMaidCombine>
{
  public UIMenuMaidCombine m_menuCtrl;

  public static bool OpenMenu(string param)
  {
    Singleton<MenuMaidCombine>.ins.Show();
    return true;
  }

  public void Show()
  {
    Show(true);
    m_menuCtrl = Controller as UIMenuMaidCombine;

    m_menuCtrl.Initialize();
  }
}
