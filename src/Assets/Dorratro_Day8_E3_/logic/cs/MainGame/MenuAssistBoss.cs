/*
 * Gates the assist-boss menu by player level, requests its list, then displays the menu and hands
 * on a stored close callback.
 */
using UnityEngine;
using System;

public class MenuAssistBoss : MenuBase<MenuAssistBoss> 
{
    public UIMenuAssistBoss m_menuCtrl;

    Action m_onClose;

    
    public static bool OpenMenu (string param) 
    {
        PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        // With no local player the level check is skipped and the menu opens anyway.
        if (player != null && player.profile.lv < StaticConfigure.ins.playerAttr.openLvAB)
        {
            Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("CRG_PlayerLevel"), StaticConfigure.ins.playerAttr.openLvAB));
            return false;
        }
        else
        {
            Singleton<MenuAssistBoss>.ins.Show(null);
            return true;
        }
    }

    public void Show (Action onClose = null)
    {
        // Nothing is displayed here; OpenAssistBoss does that, and its Initialize call passes
        // whatever m_onClose was stored here, so Show must come first.
        Singleton<PlayerInfoManager>.ins.AssistBossData.MsgAssistBossList();
        m_onClose = onClose;
    }

    public void OpenAssistBoss()
    {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuAssistBoss;
        m_menuCtrl.Initialize(m_onClose);
    }

}
