/*
 * Lays out one grid row per item node, cloning the prototype to match the count. It keeps two
 * parallel lists in which m_uiItemInfoList[i] displays m_itemNodeList[i], and the menu reads both
 * lists for clicks and selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIItemList : MonoBehaviour
{
	public UIGrid		m_itemGrid;
	public Transform	m_prototype;

	private Vector3		m_localPos;

	public List<UIItemInfo> m_uiItemInfoList = new List<UIItemInfo>();
	public List<ItemNode>	m_itemNodeList = new List<ItemNode>();

	void Awake()
	{
		// The starting position is kept so that ResetPosition can spring the scrolled list back to
		// it.
		m_localPos = transform.localPosition;
	}

	public void SetItems(List<ItemNode> itemNodes)
	{
		m_uiItemInfoList.Clear();
		m_itemNodeList.Clear();

		int newChildCount = itemNodes.Count;
		Transform parentAnchor = m_itemGrid.transform;
		MonoUtil.SetChildCount(parentAnchor, m_prototype, newChildCount);
		
		for( int i = 0; i < newChildCount; i++ )
		{
			Transform child = parentAnchor.GetChild(i);
			child.gameObject.SetActive(true);
			
			var uiItemInfo = child.GetComponent<UIItemInfo>();
			m_uiItemInfoList.Add(uiItemInfo);

			var itemNode = itemNodes[i];
			m_itemNodeList.Add(itemNode);
			
			uiItemInfo.SetItem(itemNode);
		}

		m_itemGrid.repositionNow = true;

		UpdateSelection();
	}

	public void UpdateSelection()
	{
		foreach( var item in m_uiItemInfoList )
		{
			item.UpdateSelection();
		}
	}

	public void ResetPosition()
	{
		SpringPanel.Begin( gameObject, m_localPos, 1000 );
	}
}
