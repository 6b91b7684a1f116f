/*
 * Shows the non-full-screen PVE battle result panel and tears the battle down afterwards. Show
 * opens the menu, takes its controller and passes it the battle log. FinishBattle, which the PVP
 * result controller also calls, runs the teardown at once if the black screen is already shown;
 * otherwise it runs inside a fade to black, followed by a fade out.
 */
using UnityEngine;

// 战斗胜负界面

public class MenuBattleResultPVE : MenuBase<MenuBattleResultPVE>
{
    public UIMenuBattleResultPVE m_menuCtrl;

    public override bool IsFullScreen
    {
        get { return false; }
    }

    public void Show(BattleLog battleLog)
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuBattleResultPVE;
        m_menuCtrl.Initialize(battleLog);
    }

    #region Close
    public static void FinishBattle()
    {
        if (Singleton<MenuBlackScreen>.ins.IsShown)
        {
            DoFinishBattle();
        }
        else
        {
            Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () =>
            {
                DoFinishBattle();
                Singleton<MenuBlackScreen>.ins.FadeOut();
            }, false);
        }
       
    }

    static void DoFinishBattle()
    {
        // The battle manager object is destroyed first, then every battle-related menu is
        // unloaded, this one included.
        GameObject.Destroy(BattleManager.ins.gameObject);

        // 关闭UI
        Singleton<MenuBattle>.ins.Unload();
        Singleton<MenuBattlePrepare>.ins.Unload();
        Singleton<MenuBattlePrepareLadder>.ins.Unload();
        Singleton<MenuBattleResultPVE>.ins.Unload();
        Singleton<MenuBattleResultPVP>.ins.Unload();
        Singleton<MenuBattleResultLadder>.ins.Unload();
        Singleton<MenuMaidCatch>.ins.Unload();
    }
    #endregion
}
