/*
 * CKListNode carries the id that UICKDraggableList uses to match nodes to items already on screen.
 * UICKListItem is the base view for one pooled entry: it shows the id and caches its transform,
 * collider and parent list.
 */
using LitJson;
using UnityEngine;

[System.Serializable]
public class CKListNode
{
	public int m_id = 0;
}

public class UICKListItem<T> : MonoBehaviour where T : CKListNode
{
	public UILabel m_label;
	public T m_node;

	protected bool m_initialized;
	public    bool Initialized
	{
		get{ return m_initialized; }
	}

	protected Transform m_trans;
	public    Transform CachedTrans
	{
		get
		{
			if (m_trans == null) m_trans = transform;
			return m_trans;
		}
	}

	protected BoxCollider m_collider;
	public    BoxCollider CachedCollider
	{
		get
		{
			if (m_collider == null) m_collider = GetComponent<BoxCollider>();
			return m_collider;
		}
	}

	protected UICKDraggableList<T> m_dragList;
	public    UICKDraggableList<T> DragList{
		get
		{
			if (m_dragList == null) m_dragList = NGUITools.FindInParents<UICKDraggableList<T>>(gameObject);
			return m_dragList;
		}
	}
	
	public virtual void SetNode(T node)
	{
		// Marks the item as reusable by id in UpdateItems. It expects a non-null node, because it
		// reads m_id for the label.
		m_initialized = true;
		m_node = node;
		m_label.text = m_node.m_id.ToString();
	}
}
