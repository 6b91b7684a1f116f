/*
 * Fills the detail panel with the node's item name, icon, count and description, so the node's
 * m_item must be non-null.
 */
using UnityEngine;

public class UIItemDetail : MonoBehaviour
{
	public UITexture m_texIcon;
	public UILabel	m_lbName;
	public UILabel	m_lbCount;
	public UILabel	m_lbDescription;

	public void SetItem(ItemNode itemNode)
	{
		m_lbName.text = Localization.instance.Get(itemNode.m_item.CachedConf.ItemName);
		UIItemIcon96.SetTexture( m_texIcon, itemNode.m_item.CachedConf.ItemIcon );
		// Both amount and CarryLimit are always passed as format arguments; a CarryLimit above
		// zero only chooses the format key that also shows the maximum.
		m_lbCount.text = string.Format(Localization.instance.Get(itemNode.m_item.CachedConf.CarryLimit > 0 ? "MAID_ItemCountAndMax" : "MAID_ItemCount"), itemNode.m_item.amount, itemNode.m_item.CachedConf.CarryLimit);
		m_lbDescription.text = Localization.instance.Get(itemNode.m_item.CachedConf.ItemDescription);
	}
}
