/*
 * Opens the non-full-screen PVP result panel and passes the battle log to its controller, which
 * shows victory or defeat.
 */
using UnityEngine;

// 战斗胜负界面

public class MenuBattleResultPVP : MenuBase<MenuBattleResultPVP>
{
    public UIMenuBattleResultPVP m_menuCtrl;

    public override bool IsFullScreen
    {
        get { return false; }
    }

    public void Show(BattleLog battleLog)
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuBattleResultPVP;
        m_menuCtrl.Initialize(battleLog);
    }
}
