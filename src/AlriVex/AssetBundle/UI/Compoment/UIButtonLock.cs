/*
 * Puts a lock cover over a button and keeps it in step with the player's progress. Awake creates
 * the ButtonLock prefab as a child and copies this object's BoxCollider bounds onto the cover's
 * collider so both cover the same area. It also passes the localized label and click settings to
 * the UIButtonLockController and moves any external widgets onto the cover. It checks the lock
 * once, then again every second after a random 0.5–1.5 s start, which spreads instances apart in
 * time. IsLocked applies the rule picked by m_lockType, and s_unlockAll opens every rule.
 */
using UnityEngine;

public class UIButtonLock : MonoBehaviour
{
    public E_LockType m_lockType = E_LockType.TutorialIndex;
    public int m_lockParam;
    public string m_lockText = "LOBBY_Locked";
    public bool m_canClick = true;
    public string m_hintText = "LOBBY_LockHint";
    public UIWidget m_externalWidget;
    public UIWidget m_externalWidget2;

    static public bool s_unlockAll = false;

    UIButtonLockController m_ctrl;

    void Awake()
    {
        var prefab = Resources.Load("Prefabs/ButtonLock") as GameObject;
        Transform trans = prefab.CreatePrefab("ButtonLock", transform);
        m_ctrl = trans.GetComponent<UIButtonLockController>();

        // Runs only when this object has its own BoxCollider; otherwise the cover keeps the
        // prefab's collider size.
        BoxCollider collider = GetComponent<BoxCollider>();
        if(null != collider)
        {
            m_ctrl.m_collider.center = collider.center;
            m_ctrl.m_collider.size = collider.size;
        }

        m_ctrl.m_label.text = Localization.instance.Get(m_lockText);
        m_ctrl.m_canClick = m_canClick;
        m_ctrl.m_clickHint = m_hintText;
        
        if(null != m_externalWidget)
        {
            // The widget becomes a child of the cover's collider, so it is shown and hidden with
            // the cover. Its z is set to -1 here and the second widget's to -0.25, which places
            // them at different depths.
            m_externalWidget.transform.parent = m_ctrl.m_collider.transform;
            Vector3 localP = m_externalWidget.transform.localPosition;
            localP.z = -1f;
            m_externalWidget.transform.localPosition = localP;
        }

        if(null != m_externalWidget2)
        {
            m_externalWidget2.transform.parent = m_ctrl.m_collider.transform;
            Vector3 localP = m_externalWidget2.transform.localPosition;
            localP.z = -0.25f;
            m_externalWidget2.transform.localPosition = localP;
        }

        CheckLock();

        // InvokeRepeating finds the method by its string name, so renaming CheckLock silently
        // stops the periodic check.
        InvokeRepeating("CheckLock", Random.Range(0.5f, 1.5f), 1.0f);
    }

    void CheckLock()
    {
        // A locked result turns the cover on; an unlocked result turns it off.
        m_ctrl.SetEnable(IsLocked());
    }

    public bool IsLocked()
    {
        // TutorialIndex uses <=, so with m_lockParam 3 the button stays locked for tutorialIndex 0
        // to 3 and opens at 4. The level rules use <, so a param of 10 opens at level 10.
        if(m_lockType == E_LockType.TutorialIndex)
        {
            // If the player data is still null, the branch falls through to return false, so the
            // button shows as unlocked until the data arrives.
            if(PlayerInfoManager.ins.LocalPlayer != null)
            {
                return !s_unlockAll && 
                    PlayerInfoManager.ins.LocalPlayer.profile.tutorialIndex <= m_lockParam;
            }
        }
        else if(m_lockType == E_LockType.Mission)
        {
            if(PlayerInfoManager.ins.MissionEngine != null)
            {
                return !s_unlockAll && 
                       PlayerInfoManager.ins.MissionEngine.GetMissionId() <= m_lockParam;
            }
        }
        else if(m_lockType == E_LockType.PlayerLevel)
        {
            if(PlayerInfoManager.ins.LocalPlayer != null)
            {
                return !s_unlockAll && 
                    PlayerInfoManager.ins.LocalPlayer.profile.lv < m_lockParam;
            }
        }
        else if(m_lockType == E_LockType.PlayerLevel_Collect)
        {
            if(PlayerInfoManager.ins.LocalPlayer != null)
            {
                return !s_unlockAll && 
                    PlayerInfoManager.ins.LocalPlayer.profile.lv < StaticConfigure.ins.playerAttr.collectLv;
            }
        }
        else if(m_lockType == E_LockType.PlayerLevel_Tower)
        {
            if(PlayerInfoManager.ins.LocalPlayer != null)
            {
                return !s_unlockAll &&
                    PlayerInfoManager.ins.LocalPlayer.profile.lv < StaticConfigure.ins.playerAttr.towerLv;
            }
        }
    
        // Also reached for any lock type not handled above.
        return false;
    }

    public void PlayUnlock(float delay)
    {
        // Only plays the animation; the cover's enabled state still follows the next CheckLock.
        m_ctrl.PlayUnlock(delay);
    }
}
