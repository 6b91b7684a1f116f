/*
 * Redraws each visible list item in place from its current node.
 */
using UnityEngine;

public class UIMaidColList : UICKDraggableList<MaidColNode>
{
    public void UpdateList()
    {
        foreach (UIMaidColNode uiNode in m_dynamicItems)
        {
            uiNode.UpdateNode();
        }
    }
}
