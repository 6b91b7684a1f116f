/*
 * Fills a table with one UIItemInfo row per item node, then requests a layout. After that layout,
 * the item panel springs back to its Awake position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITeamInfoItem : MonoBehaviour
{
	public Transform m_itemInfoPrototype;

	public UITable m_table;

	public UIPanel m_panelItem;

	public UILabel m_lbItemCount;

	private List<ItemNode> m_itemNodeList;

	private Vector3 m_panelItemInitPos;

	private void Awake()
	{
		this.m_panelItemInitPos = this.m_panelItem.cachedTransform.localPosition;
	}

	public void SetItems(List<ItemNode> itemNodeList)
	{
		this.m_itemNodeList = itemNodeList;
		Transform transform = this.m_table.transform;
		MonoUtil.SetChildCount(transform, this.m_itemInfoPrototype, this.m_itemNodeList.Count);
		for (int i = 0; i < this.m_itemNodeList.Count; i++)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive(true);
			UIItemInfo component = child.GetComponent<UIItemInfo>();
			component.SetItem(this.m_itemNodeList[i]);
		}
		this.m_table.onReposition = new UITable.OnReposition(this.ResetSItemPanel);
		this.m_table.repositionNow = true;
		// Counts only nodes with an item: five nodes with two empty give "3", though five rows are
		// shown.
		this.m_lbItemCount.text = itemNodeList.FindAll((ItemNode x) => x.m_item != null).Count.ToString();
	}

	private void ResetSItemPanel()
	{
		SpringPanel.Begin(this.m_panelItem.cachedGameObject, this.m_panelItemInitPos, 1000f);
	}
}
