/*
 * Shows a mission-start card for a tutorial id. MenuMissionStart opens the menu and passes the id
 * to UIMenuMissionStart.Initialize. Initialize blocks input during the fade-in, fills the chapter
 * and section labels and the picture from the tutorial configuration, and plays the start sound.
 * OnOK fades to black, unloads the menu and fades back.
 */
using UnityEngine;

public class MenuMissionStart : MenuBase<MenuMissionStart>
{
    public UIMenuMissionStart m_menuCtrl;

    public void Show(int tutorialID)
    {
        Show(true);

        m_menuCtrl = Controller as UIMenuMissionStart;
        m_menuCtrl.Initialize(tutorialID);
    }
}

public class UIMenuMissionStart : MenuRootController
{
    public UILabel m_lbChapterCount;
    public UILabel m_lbChapterName;
    public UILabel m_lbSectionName;
    public UITexture m_texNPC;
    public UIAnimController m_animFadein;

    public void Initialize(int tutorialID)
    {
        MenuMissionStart.ins.BlockInput();
        m_animFadein.Play(MenuMissionStart.ins.OpenInput);

        TutorialConfigure tutorialConf = StaticConfigure.ins.tutorials.Find(x => x.id == tutorialID);
        // An unknown id shows only the raw id in the chapter count label and skips the picture and
        // the start sound.
        if (tutorialConf == null)
        {
            m_lbChapterCount.text = tutorialID.ToString();
            return;
        }

        MenuMission.SetChapterLabels(m_lbChapterCount, m_lbChapterName, tutorialConf.chapterName);
        MenuMission.SetSectionLabel(m_lbSectionName, tutorialConf.section, tutorialConf.sectionName);
        if (!string.IsNullOrEmpty(tutorialConf.picture))
        {
            m_texNPC.enabled = true;
            // A pictureType of 0 loads the picture as a maid icon; any other value loads it as an
            // NPC icon.
            if (tutorialConf.pictureType == 0)
            {
                UIMaidIcon512.SetTexture(m_texNPC, tutorialConf.picture);
            }
            else
            {
                UINPCIcon512.SetTexture(m_texNPC, tutorialConf.picture);
            }
        }
        else
        {
            m_texNPC.enabled = false;
        }
        MonoSingleton<AudioManager>.ins.PlaySFX("SFX_MissionStart");
    }

    void OnOK(GameObject go)
    {
        MenuBlackScreen.ins.FadeIn(Color.black, delegate
        {
            Unload();
            MenuBlackScreen.ins.FadeOut();
        });
    }
}
