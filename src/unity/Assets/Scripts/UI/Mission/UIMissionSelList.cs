/*
 * Draggable list of mission selection nodes; UpdateList refreshes every dynamic item, and each
 * node carries a BranchInfo and a selection flag.
 */
using System;

public class UIMissionSelList : UICKDraggableList<MissionSelNode>
{
    public void UpdateList()
    {
        foreach (UICKListItem<MissionSelNode> x in m_dynamicItems)
        {
            UIMissionSelNode xNode = x as UIMissionSelNode;

            xNode.UpdateNode();
        }
    }
}

[Serializable]
public class MissionSelNode : CKListNode
{
    public BranchInfo m_info;

    public bool m_isSelected;
}
