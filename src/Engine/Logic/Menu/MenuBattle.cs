/*
 * Battle menu wrapper: Show opens the UI and passes the battle log and local player ID to the
 * controller, Unload resumes background music, and SetSpeedUp switches the global Time.timeScale
 * between 4 and 1.
 */
using UnityEngine;

public class MenuBattle : MenuBase<MenuBattle> {
    public UIMenuBattle m_menuCtrl;
    public bool m_lastSpeedFlag;

    public MenuBattle() {}

    public void Show(BattleLog battleLog, long myPlayerID) {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuBattle;
        m_menuCtrl.InitBattleUnits(battleLog, myPlayerID);
    }

    public override void Hide() {
        base.Hide();
    }

    public override void Unload() {
        base.Unload();
        BattleProxy.ResumeBGM();
    }

    /// <summary>
    /// Always returns to normal speed; canSpeedup only updates the controller flag.
    /// </summary>
    public void ResetTimeScale(bool canSpeedup = false) {
        if (m_menuCtrl != null) {
            m_menuCtrl.m_canSpeedup = canSpeedup;
        }
        SetSpeedUp(false);
    }

    public void SetSpeedUp(bool flag) {
        Time.timeScale = flag ? 4f : 1f;
        if (m_menuCtrl != null) {
            m_menuCtrl.m_spSpeedUp.enabled = flag;
        }
    }
}
