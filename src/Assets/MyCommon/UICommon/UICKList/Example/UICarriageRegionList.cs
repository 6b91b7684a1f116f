/*
 * Region list that refreshes its live items: UpdateList redraws each node in full, while
 * UpdateSelection only toggles the selection marks.
 */
using UnityEngine;

/// <summary>
/// <description>掠夺资源区域列表</description>
/// </summary>

public class UICarriageRegionList : UICKDraggableList<CarriageRegionNode>
{
	public virtual void UpdateList()
	{
		foreach (UICKListItem<CarriageRegionNode> item in m_dynamicItems)
		{
			UICarriageRegionNode regionNode = item as UICarriageRegionNode;
			regionNode.UpdateNode();
		}
	}
	
	/// <summary>
	/// Lighter than UpdateList when only m_isSelected has changed.
	/// </summary>
	public virtual void UpdateSelection()
	{
		foreach (UICKListItem<CarriageRegionNode> item in m_dynamicItems)
		{
			UICarriageRegionNode regionNode = item as UICarriageRegionNode;
			regionNode.UpdateSelection();
		}
	}
}
