/*
 * Drives the mission menu. Initialize fills the chapter and section labels from the mission
 * configuration and shows the captain maid's portrait. The button handlers switch between the
 * main, branch and recall tab pages. Entering recall or branch hides the three main buttons, and
 * OnBack shows them again when it returns to the main tab. The recall page receives the current
 * mission id so it can list earlier missions. Branch data arrives through OnGotoBranch and becomes
 * list nodes, and tapping a node starts that branch through the branch engine.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMenuMission : MenuRootController
{
    public UILabel m_lbChapterCount;
    public UILabel m_lbChapterName;
    public UILabel m_lbSectionName;
    public UILabel m_lbHintText;
    public UITabPage m_tabMain;

    public UITabPage m_tabBranch;
    public UITabPage m_tabRecall;


    public Transform m_btnOKTrans;
    public Transform m_btnRecallTrans;
    public Transform m_btnBranchTrans;

    public UIMissionSelList m_missionList;

    public UITexture m_texLeader;

    public UIMissionRecall m_recall;

    public UITabPage m_tabHint;
    public UITabPage m_tabLock;

    public UILabel m_lbLock;

    BranchInfo[] m_branchInfoArray;


    public void Initialize(int missionID)
    {
        MissionConfigure missionConf = StaticConfigure.ins.missions.Find(x => x.id == missionID);

        // A chapter of -1 shows no chapter text, and the section line shows the localized "please
        // wait" string instead of the configured names.
        if (missionConf.chapter == -1)
        {
            m_lbChapterCount.text = string.Empty;
            m_lbChapterName.text = string.Empty;
            m_lbSectionName.text = Localization.instance.Get("Mission_PlsWait");
        }
        else
        {
            MenuMission.SetChapterLabels(m_lbChapterCount, m_lbChapterName, missionConf.chapterName);
            MenuMission.SetSectionLabel(m_lbSectionName, missionConf.section, missionConf.sectionName);
        }

        PlayerInfo player = PlayerInfoManager.ins.LocalPlayer;
        // The captain is found by matching the profile's captain id against the ids in the
        // player's maid list.
        MaidInfo captain = player.maidList.Find(x => x.id == player.profile.captain);
        UIMaidIcon512.SetTexture(m_texLeader, captain.SpriteName);
    }

    void OnEnter()
    {
        CKDebug.Log("Enter");
        PlayerInfoManager.ins.MissionEngine.StartCurrentMission();
    }

    void OnRecall()
    {
        CKDebug.Log("Recall");

        // With the recall tab checked and the three main buttons hidden, only the recall view and
        // OnBack stay reachable.
        m_tabRecall.isChecked = true;
        m_btnOKTrans.gameObject.SetActive(false);
        m_btnRecallTrans.gameObject.SetActive(false);
        m_btnBranchTrans.gameObject.SetActive(false);
        m_recall.SetLastMissionID(PlayerInfoManager.ins.MissionEngine.GetMissionId());
    }

    //***支线***
    void OnBranch()
    {
        // Only asks the branch engine to open the branch menu; this method switches no tabs
        // itself.
        PlayerInfoManager.ins.BranchEngine.EnterBranchMenu();
    }
    
    public void OnGotoBranch(BranchInfo[] _branchInfoArray)
    {
        // Stored so that the list nodes built below refer to the same BranchInfo objects.
        m_branchInfoArray = _branchInfoArray;

        m_tabBranch.isChecked = true;

        m_btnOKTrans.gameObject.SetActive(false);
        m_btnRecallTrans.gameObject.SetActive(false);
        m_btnBranchTrans.gameObject.SetActive(false);

        List<MissionSelNode> viewNodes = new List<MissionSelNode>();
        // Each branch becomes one node, in array order, whose id is its branchid and whose m_info
        // is the branch itself.
        for(int i=0; i<m_branchInfoArray.Length; i++)
            viewNodes.Add(new MissionSelNode() { m_id=m_branchInfoArray[i].branchid, m_info=m_branchInfoArray[i] });

        m_missionList.SetNodes(viewNodes.ToArray());

    }

    void OnMission(GameObject go)
    {
        UIMissionSelNode view = go.GetComponent<UIMissionSelNode>();
        
        // A node starts only when its state is not State_Init. A missing component, a missing node
        // or a State_Init node shows the localized side-quest-locked message instead.
        if (view != null && view.m_node != null && view.m_node.m_info.State != E_MissionState.State_Init)
        {
            PlayerInfoManager.ins.BranchEngine.StartOneBranch(view.m_node.m_info.branchid, view.m_node.m_info.state);
        }
        else
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("Mission_SideQuestLocked"), string.Empty, UIWidget.Pivot.Center, null);
        }
    }

    void OnBack()
    {
        // Back goes up one level. From the branch tab it returns straight to main. From the recall
        // tab it returns only when m_recall.OnBack reports it is at its top level. From the main
        // tab it unloads the menu.
        if (m_tabBranch.isChecked)
        {
            m_tabMain.isChecked = true;

            m_btnOKTrans.gameObject.SetActive(true);
            m_btnRecallTrans.gameObject.SetActive(true);
            m_btnBranchTrans.gameObject.SetActive(true);
        }
        else if (m_tabRecall.isChecked)
        {
            if (m_recall.OnBack())
            {
                m_tabMain.isChecked = true;

                m_btnOKTrans.gameObject.SetActive(true);
                m_btnRecallTrans.gameObject.SetActive(true);
                m_btnBranchTrans.gameObject.SetActive(true);
            }
        }
        else
        {
            Unload();
        }
    }
}
