/*
 * Builds one UINPCInfo cell per NPCNode under the grid, using MonoUtil.SetChildCount with
 * m_prototype to size the grid's children, and keeps cells and nodes in two index-aligned lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINPCList : MonoBehaviour 
{
    public UIGrid m_grid;

    public Transform m_prototype;

    public List<UINPCInfo> m_uiNPCInfoList = new List<UINPCInfo>();

    public List<NPCNode> m_npcNodeList = new List<NPCNode>();

    public void SetNPCs(List<NPCNode> npcNodes)
    {
        m_uiNPCInfoList.Clear();
        m_npcNodeList.Clear();

        Transform transNPCs = m_grid.transform;
        // npcNodes must be non-null, and child i must carry a UINPCInfo component.
        MonoUtil.SetChildCount(transNPCs, m_prototype, npcNodes.Count);

        for (int i = 0; i < npcNodes.Count; ++i)
        {
            Transform child = transNPCs.GetChild(i);
            child.gameObject.SetActive(true);

            UINPCInfo uiNPCInfo = child.GetComponent<UINPCInfo>();
            m_uiNPCInfoList.Add(uiNPCInfo);

            NPCNode npcNode = npcNodes[i];
            m_npcNodeList.Add(npcNode);
            uiNPCInfo.SetNPC(npcNode);
        }

        // Flags the grid to lay out its cells again after the content changes.
        m_grid.repositionNow = true;
    }
}
