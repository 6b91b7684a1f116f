/*
 * Holds the parts of a lock cover and reacts to clicks on it. UIButtonLock drives it: Awake fills
 * the label and click settings, and the periodic check calls SetEnable with the lock result. A
 * click looks up the owning UIButtonLock among the parents and shows a message box with the unlock
 * condition. That condition is read from the same m_lockType and m_lockParam that IsLocked tests.
 */
using UnityEngine;

public class UIButtonLockController : MonoBehaviour
{
    public BoxCollider m_collider;
    public UILabel m_label;
    public UISprite m_light;
    public UISprite m_lock;
    public UIAnimController m_unlockAnim;
    public bool m_canClick = true;
    public string m_clickHint = "LOBBY_LockHint";
    bool m_curFlag = true;

    void OnLockClicked()
    {
        // When m_canClick is false the cover still catches the click but shows nothing.
        if(m_canClick)
        {
            UIButtonLock buttonLock = NGUITools.FindInParents<UIButtonLock>(gameObject);

            // player hints
            if(buttonLock.m_lockType == E_LockType.TutorialIndex)
            {
                // For TutorialIndex, m_lockParam is an index into TutorialsBeforeMission, not an
                // id. The tutorial id found there is matched against a config section to get the
                // name and unlock level.
                int tutorialID = TutorialManager.ins.TutorialsBeforeMission[buttonLock.m_lockParam].m_id;
                var conf = StaticConfigure.ins.tutorials.Find(x => x.section == tutorialID);
                MenuMessageBox.ins.Show(string.Format(Localization.instance.Get("LOBBY_LockHintMission"), Localization.instance.Get(conf.sectionName), conf.unlockLv));
            }
            else if(buttonLock.m_lockType == E_LockType.Mission)
            {
                // For Mission, m_lockParam is used directly as the mission id.
                var conf = StaticConfigure.ins.missions.Find(x => x.id == buttonLock.m_lockParam);
                MenuMessageBox.ins.Show(string.Format(Localization.instance.Get("LOBBY_LockHintMission"), Localization.instance.Get(conf.sectionName), conf.condition_level));
            }
            else if(buttonLock.m_lockType == E_LockType.PlayerLevel)
            {
                // PlayerLevel shows m_lockParam as the required level; the Collect and Tower
                // branches show the configured levels, matching IsLocked.
                MenuMessageBox.ins.Show(string.Format(Localization.instance.Get("CRG_PlayerLevel"), buttonLock.m_lockParam));
            }
            else if(buttonLock.m_lockType == E_LockType.PlayerLevel_Collect)
            {
                MenuMessageBox.ins.Show(string.Format(Localization.instance.Get("CRG_PlayerLevel"), StaticConfigure.ins.playerAttr.collectLv));
            }
            else if(buttonLock.m_lockType == E_LockType.PlayerLevel_Tower)
            {
                MenuMessageBox.ins.Show(string.Format(Localization.instance.Get("CRG_PlayerLevel"), StaticConfigure.ins.playerAttr.towerLv));
            }
        }
    }

    public void SetEnable(bool flag)
    {
        // m_curFlag starts true. A first SetEnable(false) therefore hides the parts, while a first
        // SetEnable(true) does nothing and leaves the prefab's own state.
        if(flag == m_curFlag)
        {
            return;
        }

        m_curFlag = flag;
        // Disabling the collider stops the cover from catching touches over the button's area.
        m_collider.enabled = flag;
        m_label.enabled = flag;
        m_light.enabled = flag;
        m_lock.enabled = flag;
    }

    public void PlayUnlock(float delay)
    {
        // Null means no completion callback.
        m_unlockAnim.Play(null, delay);
    }
}
