/*
 * Runs the item picker. Initialize keeps the full node list and applies the filter saved in
 * PlayerPrefs, which rebuilds the visible list; the first visible node is then shown in the detail
 * panel. Clicking a row toggles it as the single selection and shows its details. OK passes the
 * chosen node to the callback and fades the menu out. Changing the filter rebuilds the list,
 * scrolls it back to its start and saves the choice for the next opening.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIMenuItemSelection : MenuRootController
{
	public UIItemList		m_itemList;
	public UILabel			m_lbFilter;
	public UIItemDetail		m_itemDetail;
	public UIAnimController	m_fadeInAnim;
	public UIAnimController	m_fadeOutAnim;

	private Action<ItemNode> m_onOK;
	private List<ItemNode>	m_itemNodes;

	static private string[]	s_filterStrings = new string[]{"MAID_FilterOffensive", "MAID_FilterDefensive", "MAID_FilterNone"};

	public void Initialize(List<ItemNode> itemNodes, Action<ItemNode> onOK)
	{
		m_itemNodes = itemNodes;
		m_onOK = onOK;
		OnFilterChanged(PlayerPrefs.GetString("BATTLE_ITEM_FILTER","MAID_FilterNone"));
		if( m_itemList.m_itemNodeList.Count > 0 )
			m_itemDetail.SetItem(m_itemList.m_itemNodeList[0]);
	}

	private void OnOK()
	{
		if( m_onOK != null ) 
		{
			ItemNode itemNode = m_itemList.m_itemNodeList.Find(x=>x.m_isSelected == true);
			// With nothing selected, a new node carrying only the first visible node's index (and
			// no item) is passed. With no visible rows, the callback gets null.
			if( itemNode == null && m_itemList.m_itemNodeList.Count > 0 )
				itemNode = new ItemNode(){m_index = m_itemList.m_itemNodeList[0].m_index};
			m_onOK( itemNode );
		}
		Singleton<MenuItemSelection>.ins.FadeOut();
	}

	private void OnBack(GameObject go)
	{
		Singleton<MenuItemSelection>.ins.FadeOut();
	}
	
	private void SetSelection(UIItemInfo uiItemInfo)
	{
		if( ! uiItemInfo.m_node.CanSelect )
			return;

		var select = uiItemInfo.m_node.m_isSelected;
		if( select )
		{
			uiItemInfo.m_node.m_isSelected = false;
		}
		else
		{
			// Selecting one node clears every other visible node, so at most one visible node is
			// selected.
			uiItemInfo.m_node.m_isSelected = true;
			foreach( var item in m_itemList.m_itemNodeList )
				if( item != uiItemInfo.m_node )
					item.m_isSelected = false;
		}
		m_itemList.UpdateSelection();
	}

	private void ClickFirstItem()
	{
		OnItemClicked(m_itemList.m_uiItemInfoList[0].gameObject);
	}

	private void OnItemClicked( GameObject go )
	{
		var uiItemInfo = go.GetComponent<UIItemInfo>();
		SetSelection(uiItemInfo);
		uiItemInfo.PlayHighlight();
		m_itemDetail.SetItem(uiItemInfo.m_node);
	}

	private void OnFilter(GameObject go)
	{
		// The wheel starts at the saved filter, and defaults to the last entry, MAID_FilterNone.
		Singleton<MenuPopupWheel>.ins.Show( s_filterStrings, PlayerPrefs.GetString("BATTLE_ITEM_FILTER", s_filterStrings[s_filterStrings.Length - 1]), OnFilterChanged);
	}

	private void OnFilterChanged( string filter )
	{
		List<ItemNode> displayItems = null;
		switch( filter )
		{
		case "MAID_FilterOffensive":
			displayItems = m_itemNodes.FindAll(x=>x.m_item.CachedConf.Type == E_ItemType.Offensive);
			break;
		case "MAID_FilterDefensive":
			displayItems = m_itemNodes.FindAll(x=>x.m_item.CachedConf.Type == E_ItemType.Defensive);
			break;
		case "MAID_FilterNone":
			displayItems = m_itemNodes;
			break;
		default:
			break;
		}

		m_itemList.SetItems(displayItems);

		m_itemList.ResetPosition();

		PlayerPrefs.SetString("BATTLE_ITEM_FILTER", filter);

		m_lbFilter.text = Localization.instance.Get(filter);
	}
}
