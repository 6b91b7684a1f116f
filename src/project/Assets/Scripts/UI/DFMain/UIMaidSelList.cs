/*
 * Holds selectable maid nodes for the draggable list; UpdateList redraws every live item so
 * changed flags show. A node is selectable unless it is excluded or overflowed, and SelectionCode
 * gives 0 when selected and 1 otherwise.
 */
using UnityEngine;

public class UIMaidSelList : UICKDraggableList<MaidSelNode>
{
    public virtual void UpdateList()
    {
        foreach (UICKListItem<MaidSelNode> item in m_dynamicItems)
        {
            UIMaidSelNode cast = (item as UIMaidSelNode);
            cast.UpdateNode();
        }
    }
}

public class MaidSelNode : CKListNode
{
    public MaidInfo m_info;
    public bool m_isExcluded;
    public bool m_isOverflow;
    public bool m_isSelected;
    public string m_reason = string.Empty;

    public bool CanSelect { get { return (!m_isOverflow && !m_isExcluded); } }
    public int ExcludeCode { get { return m_isExcluded ? 1 : 0; } }
    public int SelectionCode { get { return m_isSelected ? 0 : 1; } }
}
