/*
 * Dedication screen: the sell screen initialized in Dedication mode, plus a rules popup.
 */
using UnityEngine;

public class UIMaidDedication : UIMenuMaidSell
{
  public void Initialize()
  {
    Initialize(E_MaidDisintegrateType.Dedication);
  }

  private void OnOpenRulePanel()
  {
    Singleton<MenuDynamicMessage>.ins.Show("DynUI_DedicationRule");
  }
}
