/*
 * Fills the item grid with one UIItemInfoUsedPVPRank cell per item, treating a null array as
 * empty, and keeps cells and items in two index-aligned lists.
 */
using AssemblyCSharp;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;

public class UIItemListUsedPVPRank : MonoBehaviour
{
    public UIGrid m_itemGrid;

    public Transform m_prototype;

    public List<UIItemInfoUsedPVPRank> m_uiItemInfoList = new List<UIItemInfoUsedPVPRank>();

    public List<ItemInfo> m_itemInfoList = new List<ItemInfo>();

    public void SetItems(ItemInfo[] items)
    {
        m_uiItemInfoList.Clear();
        m_itemInfoList.Clear();

        int n_items = items == null ? 0 : items.Length;

        Transform transItems = m_itemGrid.transform;
        MonoUtil.SetChildCount(transItems, m_prototype, n_items);
        for (int i = 0; i < n_items; ++i)
        {
            Transform transItem = transItems.GetChild(i);
            transItem.gameObject.SetActive(true);

            UIItemInfoUsedPVPRank uiItemInfo = transItem.GetComponent<UIItemInfoUsedPVPRank>();
            m_uiItemInfoList.Add(uiItemInfo);

            ItemInfo itemInfo = items[i];
            // Null entries are still added to the list; SetItemInfo ignores null, so that cell
            // keeps its earlier content.
            m_itemInfoList.Add(itemInfo);
            uiItemInfo.SetItemInfo(itemInfo);
        }

        // Flags the grid to lay out its cells again after the content changes.
        m_itemGrid.repositionNow = true;
    }
}
