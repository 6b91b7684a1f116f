/*
 * Opens the ladder result menu, which reports itself as not full screen, and hands the battle log
 * straight to its UIMenuBattleResultLadder controller.
 */
using UnityEngine;

// 天梯战斗胜负界面

public class MenuBattleResultLadder : MenuBase<MenuBattleResultLadder>
{
    public UIMenuBattleResultLadder m_menuCtrl;

    public override bool IsFullScreen
    {
        get { return false; }
    }

    public void Show(BattleLog battleLog)
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuBattleResultLadder;
        m_menuCtrl.Initialize(battleLog);
    }
}
