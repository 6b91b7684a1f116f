/*
 * Backs one row of the chapter or section list, holding either a mission or a tutorial
 * configuration, never both, and filling the chapter and section labels from it. Callers tell the
 * two kinds apart by whether m_missionConf is null.
 */
using System;
using UnityEngine;

public class UIMissionInfo : MonoBehaviour
{
    public int m_missionID;
    public UILabel m_lbName;
    public UIGrid m_gridMaid;
    public Transform m_prototypeMaid;
    public UIGrid m_gridSeperator;
    public Transform m_prototypeSeperator;

    public UISprite m_sprFrame;
    public UIWidget m_new;
    public UILabel m_lbChapterName;
    public UILabel m_lbSectionName;

    public MissionConfigure m_missionConf;
    public TutorialConfigure m_tutorialConf;


    public void SetMission(MissionConfigure missionConf)
    {
        m_missionConf = missionConf;
        m_tutorialConf = null;

        if (m_lbChapterName != null)
        {
            // The chapter label is optional; underscores in the localized chapter name become
            // spaces.
            m_lbChapterName.text = Localization.instance.Get(m_missionConf.chapterName).Replace('_', ' ');
        }
        MenuMission.SetSectionLabel(m_lbSectionName, m_missionConf.section, m_missionConf.sectionName);
    }

    public void SetTutorial(TutorialConfigure tutorialConf)
    {
        // Clearing the other field keeps exactly one of the two configurations set.
        m_missionConf = null;
        m_tutorialConf = tutorialConf;

        if (m_lbChapterName != null)
        {
            m_lbChapterName.text = Localization.instance.Get(m_tutorialConf.chapterName).Replace('_', ' ');
        }
        MenuMission.SetSectionLabel(m_lbSectionName, m_tutorialConf.section, m_tutorialConf.sectionName);
    }
}
