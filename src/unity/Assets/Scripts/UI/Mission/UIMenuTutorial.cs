/*
 * Shows the pre-mission tutorial card. MenuTutorial.Show opens it only while the profile's
 * tutorialIndex is below the length of TutorialsBeforeMission; otherwise it unloads and enters the
 * mission menu. Initialize reads the tutorial at that index, fills the labels and the captain
 * portrait, and enables OK only when the player's level reaches the tutorial's unlock level.
 * OnEnter then starts that tutorial.
 */
using UnityEngine;

public class MenuTutorial : MenuBase<MenuTutorial>
{
    public UIMenuTutorial m_menuCtrl;

    public void Show()
    {
        // For example, with 3 pre-mission tutorials, indexes 0 to 2 show this menu and 3 or more
        // go on to missions.
        if (PlayerInfoManager.ins.LocalPlayer.profile.tutorialIndex < TutorialManager.ins.TutorialsBeforeMission.Length)
        {
            Show(true);

            m_menuCtrl = Controller as UIMenuTutorial;
            m_menuCtrl.Initialize();
        }
        else
        {
            Unload();
            PlayerInfoManager.ins.MissionEngine.EnterMissionMenu();
        }
    }
}

public class UIMenuTutorial : MenuRootController
{
    public UILabel m_lbChapterCount;
    public UILabel m_lbChapterName;
    public UILabel m_lbSectionName;
    public UILabel m_lbHintText;
    public UITexture m_texLeader;

    public UITabPage m_tabHint;
    public UITabPage m_tabLock;

    public UILabel m_lbLock;

    public Transform m_btnOKTrans;

    public void Initialize()
    {
        PlayerInfo player = PlayerInfoManager.ins.LocalPlayer;
        int mindex = player.profile.tutorialIndex;
        int tutorialID = TutorialManager.ins.TutorialsBeforeMission[mindex].m_id;

        TutorialConfigure tutorialConf = StaticConfigure.ins.tutorials.Find(x => x.id == tutorialID);
        // With no configuration, only the id is shown; the hint, portrait, button state and tab
        // are left unchanged.
        if (tutorialConf == null)
        {
            m_lbChapterCount.text = tutorialID.ToString();
            return;
        }

        MenuMission.SetChapterLabels(m_lbChapterCount, m_lbChapterName, tutorialConf.chapterName);
        MenuMission.SetSectionLabel(m_lbSectionName, tutorialConf.section, tutorialConf.sectionName);

        m_lbHintText.text = Localization.instance.Get("Mission_MaidWord2");
        MaidInfo captain = player.maidList.Find(x => x.id == player.profile.captain);
        UIMaidIcon512.SetTexture(m_texLeader, captain.SpriteName);

        // At or above unlockLv, the hint tab shows with OK enabled. Below it, the lock tab shows
        // the localized lock text formatted with the unlock level, and OK is disabled.
        if (player.profile.lv >= tutorialConf.unlockLv)
        {
            UIButtonState.AttachTo(m_btnOKTrans.gameObject).WidgetsEnable(true);
            m_tabHint.isChecked = true;
        }
        else
        {
            m_lbLock.text = string.Format(Localization.instance.Get("Mission_Lock1"), tutorialConf.unlockLv);
            UIButtonState.AttachTo(m_btnOKTrans.gameObject).WidgetsEnable(false);
            m_tabLock.isChecked = true;
        }
    }

    void OnEnter()
    {
        // Uses the same profile index that Initialize read, so the tutorial started matches the
        // one displayed.
        TutorialManager.ins.StartBeforeMission(PlayerInfoManager.ins.LocalPlayer.profile.tutorialIndex);
    }

    void OnBack()
    {
        Unload();
    }
}
