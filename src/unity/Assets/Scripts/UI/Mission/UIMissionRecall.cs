/*
 * Lists earlier missions for replay on two levels. SetLastMissionID collects the missions with an
 * id below the given one that suit the player's career. It builds the chapter grid with a tutorial
 * row first and then one row per distinct chapter. Tapping a chapter fills the section grid with
 * its tutorials or missions, and tapping a section replays that tutorial or mission. OnBack tells
 * the parent menu whether it may leave the recall view.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMissionRecall : MonoBehaviour
{
    public UILabel m_lbChapterCount;
    public UILabel m_lbChapterName;

    public UITabPage m_tabChapter;
    public UIGrid m_gridChapter;
    public Transform m_chapterPrototype;

    public UITabPage m_tabSection;
    public UIGrid m_gridSection;
    public Transform m_sectionPrototype;

    public int m_lastMissionID;

    MissionConfigure[] m_missions;

    public void SetLastMissionID(int lastMissionID)
    {
        m_lastMissionID = lastMissionID;
        // A mission with job 0 is kept for every career; any other job is kept only when it equals
        // the local player's career.
        m_missions = StaticConfigure.ins.missions.FindAll(
            x => x.id < m_lastMissionID && (x.job == 0 || x.job == PlayerInfoManager.ins.LocalPlayer.profile.career)
            );

        m_tabChapter.isChecked = true;
        m_lbChapterCount.text = string.Empty;
        m_lbChapterName.text = string.Empty;

        //filter chatpers
        Dictionary<int, MissionConfigure> chapterDict = new Dictionary<int, MissionConfigure>();
        // Keeps the first mission seen in each chapter as that chapter's row, so missions in
        // chapters 1, 1 and 2 give two rows.
        foreach (MissionConfigure m in m_missions)
        {
            if (!chapterDict.ContainsKey(m.chapter))
            {
                chapterDict.Add(m.chapter, m);
            }
        }
        Transform grid = m_gridChapter.transform;
        // The extra child is the tutorial row at index 0.
        MonoUtil.SetChildCount(grid, m_chapterPrototype, chapterDict.Count + 1);

        Transform childTrans = grid.GetChild(0);
        childTrans.gameObject.SetActive(true);
        UIMissionInfo m_info = childTrans.gameObject.GetComponent<UIMissionInfo>();
        // The first tutorial configuration stands for the whole tutorial chapter.
        m_info.SetTutorial(StaticConfigure.ins.tutorials[0]);

        int index = 1;
        foreach (KeyValuePair<int, MissionConfigure> kv in chapterDict)
        {
            childTrans = grid.GetChild(index);
            childTrans.gameObject.SetActive(true);
            m_info = childTrans.gameObject.GetComponent<UIMissionInfo>();
            m_info.SetMission(kv.Value);
            index++;
        }

        m_gridChapter.repositionNow = true;
        m_lbChapterName.text = string.Empty;
    }

    public bool OnBack()
    {
        // From the section tab it returns to chapters and answers false, so the parent stays in
        // recall; from the chapter tab it answers true, so the parent returns to the main tab.
        if (m_tabSection.isChecked)
        {
            m_tabChapter.isChecked = true;

            m_lbChapterCount.text = string.Empty;
            m_lbChapterName.text = string.Empty;
            return false;
        }
        return true;
    }

    void OnMissionChapter(GameObject go)
    {
        UIMissionInfo missionInfo = go.GetComponent<UIMissionInfo>();
        m_tabSection.isChecked = true;

        Transform grid = m_gridSection.transform;
        // A null mission configuration marks the tutorial row, which lists every configured
        // tutorial.
        if (missionInfo.m_missionConf == null)
        {
            MenuMission.SetChapterLabels(m_lbChapterCount, m_lbChapterName, StaticConfigure.ins.tutorials[0].chapterName);
            MonoUtil.SetChildCount(grid, m_sectionPrototype, StaticConfigure.ins.tutorials.Length);
            for (int i = 0; i < StaticConfigure.ins.tutorials.Length; i++)
            {
                Transform childTrans = grid.GetChild(i);
                childTrans.gameObject.SetActive(true);
                UIMissionInfo m_info = childTrans.gameObject.GetComponent<UIMissionInfo>();
                m_info.SetTutorial(StaticConfigure.ins.tutorials[i]);
            }
        }
        else
        {
            MenuMission.SetChapterLabels(m_lbChapterCount, m_lbChapterName, missionInfo.m_missionConf.chapterName);

            // Sections come from the filtered m_missions, so a chapter shows only its earlier
            // missions that match the player's career.
            MissionConfigure[] missions = m_missions.FindAll(x => x.chapter == missionInfo.m_missionConf.chapter);
            MonoUtil.SetChildCount(grid, m_sectionPrototype, missions.Length);
            for (int i = 0; i < missions.Length; i++)
            {
                Transform childTrans = grid.GetChild(i);
                childTrans.gameObject.SetActive(true);
                UIMissionInfo m_info = childTrans.gameObject.GetComponent<UIMissionInfo>();
                m_info.SetMission(missions[i]);
            }
        }
        m_gridSection.repositionNow = true;
        // After the grid repositions, the parent draggable panel resets its scroll position.
        m_gridSection.onReposition = grid.parent.GetComponent<UIDraggablePanel>().ResetPosition;
    }

    void OnMissionSection(GameObject go)
    {
        UIMissionInfo missionInfo = go.GetComponent<UIMissionInfo>();
        // Tutorial rows are replayed by id through the tutorial manager, and mission rows through
        // the mission engine's recall start.
        if (missionInfo.m_missionConf == null)
        {
            TutorialManager.ins.RecallTutorial(missionInfo.m_tutorialConf.id);
        }
        else
        {
            PlayerInfoManager.ins.MissionEngine.StartOneMissionRecall(missionInfo.m_missionConf.id);
        }
    }
}
