/*
 * A recycling scroll list. It creates only a pool of item objects, sized to cover the visible area
 * plus two spare lines. As the panel moves, Update finds the first visible node index and
 * UpdateItems reassigns pooled items to the nodes in view, placing each by index in a grid of
 * m_columnCount columns. SetNodes, InsertNodes and AppendNodes each recompute the pool size, last
 * line and largest first index that GetFirstVisibleIndex and UpdateItems rely on. Update does
 * nothing until SetNodes has run. After a drag ends, pulling past either end is reported through
 * m_onPullRefresh once the spring animation finishes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class UICKDraggableList<T> : MonoBehaviour where T : CKListNode
{
	#region inspector settings
	public E_CKDragDir m_direction = E_CKDragDir.Vertical;
	public int m_columnCount = 1;
	public Transform m_transItemRoot;
	public Transform m_prototype;
	public UISprite m_sprHead;
	public UISprite m_sprTail;

	/// <summary>
	/// Called with -1 when pulled past the start and 1 when pulled past the end; if null,
	/// drag-finish does nothing.
	/// </summary>
	public Action<int> m_onPullRefresh;

	public T[] m_nodes = new T[0];
	[HideInInspector]
	public List<UICKListItem<T>> m_dynamicItems = new List<UICKListItem<T>>();
	#endregion

	#region cached values
	protected Transform m_trans;
	public    Transform CachedTrans
	{
		get
		{
			if (m_trans == null) m_trans = transform;
			return m_trans;
		}
	}

	protected UIPanel m_panel;
	public    UIPanel CachedPanel
	{
		get
		{
			if (m_panel == null) m_panel = GetComponent<UIPanel>();
			return m_panel;
		}
	}

	protected UIDraggablePanel m_dragPanel;
	public    UIDraggablePanel CachedDragPanel
	{
		get
		{
			if (m_dragPanel == null) m_dragPanel = GetComponent<UIDraggablePanel>();
			return m_dragPanel;
		}
	}

	protected UICKListItem<T> m_item;
	public UICKListItem<T> CachedItem
	{
		get
		{
			// Taken from the prototype; its collider size is the cell size for all layout math, so
			// m_prototype must carry a UICKListItem<T> and a BoxCollider.
			if (m_item == null) m_item = m_prototype.gameObject.GetComponent<UICKListItem<T>>();
			return m_item;
		}
	}
	#endregion

	#region private fields
	/// <summary>
	/// -1 means no layout yet, so the next Update always lays out items.
	/// </summary>
	protected int m_firstIndexLastFrame = -1;

	protected bool m_initialized;
	protected int  m_poolSize;
	/// <summary>
	/// Zero-based index of the last line (a row when vertical, a column when horizontal).
	/// </summary>
	protected int  m_maxLine;
	/// <summary>
	/// Largest first index at which a full pool still fits inside m_nodes; this keeps UpdateItems
	/// within bounds.
	/// </summary>
	protected int  m_firstIndexMax;
	//0:stay, 1:pull up, -1: pull down
	protected int m_lastPull;
	#endregion
	
	#region public interface
	public void SetNodes(T[] nodes)
	{
		m_initialized = true;

		m_nodes = nodes;
		// On null or empty input the sizes are zeroed and the item root is reset, so Update then
		// places nothing.
		if (m_nodes == null || m_nodes.Length < 1)
		{
			MonoUtil.SetChildCount(m_transItemRoot);
			m_poolSize   = 0;
			m_maxLine    = 0;
			m_firstIndexMax = 0;
			return;
		}

		int visibleLines = GetVisibleLines();
		// Example: clip height 400 and item height 100 give 6 lines; with 2 columns and 25 nodes,
		// pool = 12, maxLine = 24/2 = 12, firstIndexMax = 13.
		m_poolSize   = Mathf.Min(m_nodes.Length, visibleLines * m_columnCount);
		m_maxLine    = Mathf.Max(0, (m_nodes.Length - 1) / m_columnCount);
		m_firstIndexMax = Mathf.Max(0, m_nodes.Length - m_poolSize);

		SetHeadAndTailSpritePosition();

		MonoUtil.SetChildCount(m_transItemRoot);
		MonoUtil.SetChildCount(m_transItemRoot, m_prototype, m_poolSize);
		m_dynamicItems.Clear();

		for (int i = 0; i < m_poolSize; i++)
		{
			Transform child = m_transItemRoot.GetChild(i);
			child.gameObject.SetActive(true);
			UICKListItem<T> item = child.GetComponent<UICKListItem<T>>();
			m_dynamicItems.Add(item);
		}

		// Reset so the first visible index always counts as changed.
		m_firstIndexLastFrame = -1;

		CachedDragPanel.ResetPosition();
		CachedDragPanel.onDragFinished = OnPanelDragFinished;
		// Lays out from index 0 straight away to match the panel position that was just reset,
		// instead of waiting for Update.
		UpdateItems(0);
		m_lastPull = 0;
	}

	public void InsertNodes(T[] nodes)
	{
		// New nodes go in front of the existing ones, so every old index shifts by nodes.Length.
		var newNodes = new List<T>();
		newNodes.AddRange(nodes);
		if (m_nodes != null) newNodes.AddRange(m_nodes);
		int oldCount = m_nodes != null ? m_nodes.Length : 0;
		m_nodes = newNodes.ToArray();

		int visibleLines = GetVisibleLines();
		m_poolSize   = Mathf.Min(m_nodes.Length, visibleLines * m_columnCount);
		m_maxLine    = Mathf.Max(0, (m_nodes.Length - 1) / m_columnCount);
		m_firstIndexMax = Mathf.Max(0, m_nodes.Length - m_poolSize);

		SetHeadAndTailSpritePosition();

		// The pool is rebuilt only when its size changed; otherwise the existing items stay and
		// UpdateItems reuses those whose node id still matches.
		if (m_transItemRoot.childCount != m_poolSize)
		{
			MonoUtil.SetChildCount(m_transItemRoot, m_prototype, m_poolSize);
			m_dynamicItems.Clear();
			for (int i = 0; i < m_poolSize; i++)
			{
				Transform child = m_transItemRoot.GetChild(i);
				child.gameObject.SetActive(true);
				UICKListItem<T> item = child.GetComponent<UICKListItem<T>>();
				m_dynamicItems.Add(item);
			}
		}
		// Starts the layout at the first old node, clamped to the largest valid first index, so
		// the content that was in view stays in view.
		UpdateItems(Mathf.Min(nodes.Length, m_firstIndexMax));

		if (m_direction == E_CKDragDir.Vertical)
		{
			// Scroll fraction = inserted count / (total count − visible lines). Example: 5
			// inserted, 20 total, 4 visible lines → 5/16 ≈ 0.31.
			float newAmount = nodes.Length / (float)(m_nodes.Length - CachedPanel.clipRange.w / CachedItem.CachedCollider.size.y);
			if (newAmount > 1.0f) {
				// Above 1, the panel restriction is lifted for two frames so the panel is not
				// snapped back while moving past its normal range.
				StartCoroutine(TemporarilyOpenPanelRestriction());
			}

			CachedDragPanel.SetDragAmount(0.0f, newAmount, false, newAmount > 1.0f);
		}
		else
		{
			float newAmount = nodes.Length / (float)(m_nodes.Length - CachedPanel.clipRange.z / CachedItem.CachedCollider.size.x);
			if (newAmount > 1.0f) {
				StartCoroutine(TemporarilyOpenPanelRestriction());
			}

			CachedDragPanel.SetDragAmount(newAmount, 0.0f, false, newAmount > 1.0f);
		}
		m_lastPull = 0;
	}
	
	/// <summary>
	/// Disables restrictWithinPanel, waits two frames, then restores it.
	/// </summary>
	private System.Collections.IEnumerator TemporarilyOpenPanelRestriction() {
		CachedDragPanel.restrictWithinPanel = false;
		yield return null;
		yield return null;
		CachedDragPanel.restrictWithinPanel = true;
	}

	public void AppendNodes(T[] nodes)
	{
		var newNodes = new List<T>();
		// New nodes go after the existing ones, so old indices stay valid.
		if (m_nodes != null) newNodes.AddRange(m_nodes);
		newNodes.AddRange(nodes);
		int oldCount = m_nodes != null ? m_nodes.Length : 0;
		m_nodes = newNodes.ToArray();

		int visibleLines = GetVisibleLines();
		m_poolSize   = Mathf.Min(m_nodes.Length, visibleLines * m_columnCount);
		m_maxLine    = Mathf.Max(0, (m_nodes.Length - 1) / m_columnCount);
		m_firstIndexMax = Mathf.Max(0, m_nodes.Length - m_poolSize);

		SetHeadAndTailSpritePosition();

		if (m_transItemRoot.childCount != m_poolSize)
		{
			MonoUtil.SetChildCount(m_transItemRoot, m_prototype, m_poolSize);
			m_dynamicItems.Clear();
			for (int i = 0; i < m_poolSize; i++)
			{
				Transform child = m_transItemRoot.GetChild(i);
				child.gameObject.SetActive(true);
				UICKListItem<T> item = child.GetComponent<UICKListItem<T>>();
				m_dynamicItems.Add(item);
			}
		}

		// Forcing -1 makes the following Update re-lay out items even if the first visible index
		// did not change.
		m_firstIndexLastFrame = -1;
		Update();	//Update items, hence reposition 

		//reposition panel
		if (m_direction == E_CKDragDir.Vertical)
		{
			// Fraction = (oldCount − visible lines) / (total − visible lines), capped at 1, so the
			// old last screenful ends at the bottom. Example: 20 old, 10 new, 4 visible → 16/26 ≈
			// 0.62.
			float newAmount = (oldCount - CachedPanel.clipRange.w / CachedItem.CachedCollider.size.y) / (float)(m_nodes.Length - CachedPanel.clipRange.w / CachedItem.CachedCollider.size.y); 
			if (newAmount > 1.0f) newAmount = 1.0f;
			CachedDragPanel.SetDragAmount(0.0f, newAmount, false, false);
		}
		else
		{
			float newAmount = (oldCount - CachedPanel.clipRange.z / CachedItem.CachedCollider.size.x) / (float)(m_nodes.Length - CachedPanel.clipRange.z / CachedItem.CachedCollider.size.x); 
			if (newAmount > 1.0f) newAmount = 1.0f;
			CachedDragPanel.SetDragAmount(newAmount, 0.0f, false, false);
		}
		m_lastPull = 0;
	}

	public void JumpToIndex(int index)
	{
		if (m_nodes != null)
		{
			// Maps the index linearly over the node range: index 5 of 11 nodes → 0.5. With one
			// node or none the amount is 0.
			float newAmount = m_nodes.Length > 1 ? Mathf.Clamp01(index / (float)(m_nodes.Length - 1)) : 0f;
			if (m_direction == E_CKDragDir.Vertical)
			{
				CachedDragPanel.SetDragAmount(0.0f, newAmount, false, false);
			}
			else
			{
				CachedDragPanel.SetDragAmount(newAmount, 0.0f, false, false);
			}
		}
		else
		{
			CachedDragPanel.SetDragAmount(0.0f, 0.0f, false, false);
		}
	}
	#endregion

	protected void Update()
	{
		if (!m_initialized) return;

		// Items are rearranged only when the first visible index changes, not on every frame.
		int firstVisibleIndex = GetFirstVisibleIndex();
		if (firstVisibleIndex != m_firstIndexLastFrame)
		{
			UpdateItems(firstVisibleIndex);
		}
	}

	protected void UpdateItems(int firstVisibleIndex)
	{
		// Covers indices first through first+pool−1; this stays in range because first never
		// exceeds m_firstIndexMax = length − pool.
		int lastVisibleIndex = firstVisibleIndex + m_poolSize;
		
		var  newEntries      = new List<T>();
		var  newEntryIndices = new List<int>();
		// Working copy of the pool. Items that keep their current node are removed from it, and
		// the rest are handed out in order to the nodes that need one.
		var  indexingUsed    = new List<UICKListItem<T>>(m_dynamicItems);
		
		for (int i = firstVisibleIndex; i < lastVisibleIndex; i++)
		{
			T node = m_nodes[i];
			
			UICKListItem<T> reusableItem = null;
			if (node != null)
			{
				// Matching on m_id lets an item that already shows a node keep it and only move,
				// skipping SetNode; null nodes always take a free item.
				reusableItem = indexingUsed.Find(x => x.m_node != null && x.m_node.m_id == node.m_id);
			}
			if (reusableItem != null && reusableItem.Initialized)
			{
				indexingUsed.Remove(reusableItem);
				reusableItem.CachedTrans.localPosition = GetPositionByIndex(i);
			}
			else
			{
				newEntries.Add(node);
				newEntryIndices.Add(i);
			}
		}
		
		for (int i = 0; i < newEntries.Count; i++)
		{
			// The counts match: each pass of the first loop either removes one item or adds one
			// entry, and the range holds exactly pool-size indices.
			UICKListItem<T> itemToReuse = indexingUsed[i];
			T newData = newEntries[i];
			itemToReuse.SetNode(newData);
			itemToReuse.CachedTrans.localPosition = GetPositionByIndex(newEntryIndices[i]);
		}
		
		m_firstIndexLastFrame = firstVisibleIndex;
	}

	protected void OnPanelDragFinished()
	{
		if (m_onPullRefresh != null)
		{
			int pull = CheckPullToRefresh();
			// Stored so the spring callback can confirm the latest drag still ended in a pull; a
			// later neutral drag sets it to 0 and cancels the pending refresh.
			m_lastPull = pull;
			SpringPanel springPanel = CachedPanel.GetComponent<SpringPanel>();
			if (springPanel == null) 
			{
				// Added disabled when missing so onFinished can be attached before the panel
				// springs back.
				springPanel = CachedPanel.cachedGameObject.AddComponent<SpringPanel>();
				springPanel.enabled = false;
			}
			if (pull != 0)
			{
				springPanel.onFinished = () => {
					//Check direction
					if (m_lastPull != 0)
					{
						m_onPullRefresh(pull);
					}
				};
			}
		}
	}
	
	protected int GetVisibleLines()
	{
		if (m_direction == E_CKDragDir.Vertical)
		{
			// Counts whole lines that fit in the clip height, plus two so partly visible lines at
			// both edges also get items. Example: clip 450, item 100 → 4 + 2 = 6.
			return Mathf.FloorToInt(CachedPanel.clipRange.w / CachedItem.CachedCollider.size.y) + 2;
		}
		else
		{
			return Mathf.FloorToInt(CachedPanel.clipRange.z / CachedItem.CachedCollider.size.x) + 2;
		}
	}

	protected void SetHeadAndTailSpritePosition()
	{
		if (m_direction == E_CKDragDir.Vertical)
		{
			//head place top
			Vector3 pos = GetPositionByIndex(0);
			pos.x = 0.0f;
			m_sprHead.cachedTransform.localPosition = pos;

			//tail place bottom
			pos = GetPositionByIndex(Mathf.Max(0, m_nodes.Length - 1));
			pos.x  = 0.0f;
			// The tail sits one item height below the last item.
			pos.y -= CachedItem.CachedCollider.size.y;
			m_sprTail.cachedTransform.localPosition = pos;
		}
		else
		{
			//head place left
			Vector3 pos = GetPositionByIndex(0);
			pos.y = 0.0f;
			m_sprHead.cachedTransform.localPosition = pos;

			//tail place right
			pos = GetPositionByIndex(Mathf.Max(0, m_nodes.Length - 1));
			pos.y  = 0.0f;
			pos.x += CachedItem.CachedCollider.size.x;
			m_sprTail.cachedTransform.localPosition = pos;
		}
	}

	protected Vector3 GetPositionByIndex(int index)
	{
		float width  = CachedItem.CachedCollider.size.x;
		float height = CachedItem.CachedCollider.size.y;
		
		if (m_direction == E_CKDragDir.Vertical)
		{
			float centerY = CachedItem.CachedCollider.center.y;
			// Vertical layout centres the columns on x = 0, and rows run downward. Example: width
			// 100, height 80, 3 columns, centre.y 0, index 4 → x = 100 − 100 = 0, y = −80 − 40 =
			// −120.
			float posX = index % m_columnCount * width - width * (m_columnCount - 1) * 0.5f;
			float posY = index / m_columnCount * -height - height * 0.5f - centerY;
			return new Vector3(posX, posY, 0.0f);
		}
		else
		{
			float centerX = CachedItem.CachedCollider.center.x;
			// Horizontal layout: index % columns picks the row, counting down from the centre, and
			// index / columns picks the column, counting right.
			float posY = index % m_columnCount * -height + height * (m_columnCount - 1) * 0.5f;
			float posX = index / m_columnCount * width + width * 0.5f - centerX;
			return new Vector3(posX, posY, 0.0f);
		}
	}

	protected int GetFirstVisibleIndex()
	{
		if (m_direction == E_CKDragDir.Vertical)
		{
			float posY = CachedTrans.localPosition.y;
			float height = CachedItem.CachedCollider.size.y;
			int line = Mathf.Clamp(Mathf.FloorToInt(posY / height), 0, m_maxLine);
			return Mathf.Clamp(line * m_columnCount, 0, m_firstIndexMax);
		}
		else
		{
			// Horizontal content moves left when scrolling forward, hence the negated x.
			float posX = -CachedTrans.localPosition.x;
			float width = CachedItem.CachedCollider.size.x;
			int line = Mathf.Clamp(Mathf.FloorToInt(posX / width), 0, m_maxLine);
			return Mathf.Clamp(line * m_columnCount, 0, m_firstIndexMax);
		}
	}

	protected int CheckPullToRefresh()
	{
		if (m_direction == E_CKDragDir.Vertical)
		{
			float posY   = CachedTrans.localPosition.y;
			float height = CachedItem.CachedCollider.size.y;

			float line   = posY / height;
			float visibleLines = CachedPanel.clipRange.w / height;

			// Returns -1 when dragged at least one item height before the start, and 1 when the
			// line reaches maxLine − visible lines + 2. Example: maxLine 12 and 4 visible → 1 once
			// line ≥ 10.
			return line <= -1f ? -1 : line >= m_maxLine - visibleLines + 2 ? 1 : 0;
		}
		else
		{
			float posX  = -CachedTrans.localPosition.x;
			float width = CachedItem.CachedCollider.size.x;
			
			float column = posX / width;
			float visibleColumns = CachedPanel.clipRange.z / width;
			
			return column <= -1f ? -1 : column >= m_maxLine - visibleColumns + 2 ? 1 : 0;
		}
	}
}
