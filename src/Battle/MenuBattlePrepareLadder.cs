using System;
using System.Collections.Generic;

// 天梯战斗准备界面

public class MenuBattlePrepareLadder : MenuBase<MenuBattlePrepareLadder>
{
    public UIMenuBattlePrepareLadder m_menuCtrl;

    public BattleLog m_battleLog;

    Action<BattleLog> m_onFinished;

    /// <summary>
    /// My front maids against the ladder enemy's (npcs: player 1); onFinished gets the battle log (null when
    /// the player backed out) once the menu is unloaded.
    /// </summary>
    public void Show(List<BattleUnit> npcs, Action<BattleLog> onFinished)
    {
        m_battleLog = null;
        m_onFinished = onFinished;

        List<BattleUnit> allUnits = new List<BattleUnit>();
        allUnits.AddRange(Singleton<PlayerInfoManager>.ins.LocalPlayer.GetFrontBattleUnits(E_FormationCategory.Explore));
        allUnits.AddRange(npcs);

        base.Show(true);
        m_menuCtrl = Controller as UIMenuBattlePrepareLadder;
        m_menuCtrl.Initialize(allUnits, 0, 1);
    }

    public override void Unload()
    {
        base.Unload();
        BattleProxy.ResumeBGM();

        if (m_onFinished != null)
        {
            Action<BattleLog> onFinished = m_onFinished;
            m_onFinished = null;
            onFinished(m_battleLog);
        }
    }

    public BattleUnit GetOppositUnit(long playerID, int position)
    {
        if (m_menuCtrl == null)
        {
            return null;
        }
        return m_menuCtrl.m_units.Find((x) => { return x.m_position == position && x.m_playerID != playerID; });
    }
}
