/*
 * Shows the dedication menu, then initializes its UIMaidDedication controller.
 */
using UnityEngine;
using SimpleJson;

public class MenuMaidDedication : MenuBase<MenuMaidDedication>
{
  private UIMaidDedication m_menuCtrl;

  public void Show()
  {
    Show(true);
    m_menuCtrl = Controller as UIMaidDedication;

    m_menuCtrl.Initialize();
  }
}
