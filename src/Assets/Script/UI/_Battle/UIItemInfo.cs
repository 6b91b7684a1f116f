/*
 * Draws one item row for a node and keeps the row's selection mark, blocked-reason panel and click
 * highlight in step with that node. SetItem stores the node and fills the assigned widgets.
 * UpdateSelection and UpdateSelectState then read the same stored node, so they can be called
 * again whenever its flags change. ItemNode holds the item (null for an empty slot), its slot
 * index, and the selected and excluded flags that the list and the menu share.
 */
using UnityEngine;

public class UIItemInfo : MonoBehaviour
{
	public UILabel	m_lbName;		// 名称标签
	public UITexture m_texIcon;		// 道具图片
	public UILabel	m_lbCount;		// 数量标签
	public UILabel	m_lbCountNumber; // 数量标签
	public UISprite	m_sprInfoPad;
	public UILabel	m_lbTriggerTime; // 道具标签
	public UISprite	m_sprPad;
	public UISprite m_sprSelect;	// 选中标志
	public Transform m_reasonTrans; // 无法选中原因
	public UILabel m_lbReason;		// 无法选中原因

	public ItemNode m_node;

	public void SetItem(ItemNode itemNode)
	{
		m_node = itemNode;

		// A null item is drawn as an empty slot: a placeholder name, a hidden icon, a blank count
		// and a count number of "0". The widgets here are null-checked, so a row prefab may leave
		// them unassigned.
		if( itemNode.m_item != null )
		{
			if( m_lbName != null ) m_lbName.text = Localization.instance.Get(itemNode.m_item.CachedConf.ItemName);
			if( m_texIcon != null )
				{
					m_texIcon.gameObject.SetActive(true);
					UIItemIcon96.SetTexture( m_texIcon, itemNode.m_item.CachedConf.ItemIcon );
				}
			if( m_lbCount != null ) m_lbCount.text = string.Format(Localization.instance.Get(itemNode.m_item.CachedConf.CarryLimit > 0 ? "MAID_ItemCountAndMax" : "MAID_ItemCount"), itemNode.m_item.amount, itemNode.m_item.CachedConf.CarryLimit);
			if( m_lbCountNumber != null ) m_lbCountNumber.text = itemNode.m_item.amount.ToString();
			if( m_sprInfoPad != null ) m_sprInfoPad.enabled = true;
		}
		else
		{
			if( m_lbName != null ) m_lbName.text = Localization.instance.Get("MAID_formationNoItem");
			if( m_texIcon != null 
			   )
				{
					m_texIcon.gameObject.SetActive(false);
				}
			if( m_lbCount != null ) m_lbCount.text = string.Empty;
			if( m_lbCountNumber != null ) m_lbCountNumber.text = "0";
			if( m_sprInfoPad != null )m_sprInfoPad.enabled = false;
		}

		if( m_lbTriggerTime != null )
			m_lbTriggerTime.text = string.Format(Localization.instance.Get("MAID_itemTriggerHP"), (itemNode.m_index + 1) * 15);

		UpdateSelection();
		UpdateSelectState();
	}

	public void UpdateSelection()
	{
		if( m_sprSelect != null )
			m_sprSelect.enabled = m_node.m_isSelected; 
	}

	public void UpdateSelectState()
	{
		if( m_reasonTrans != null )
		{
			if( ! m_node.CanSelect )
			{
				m_reasonTrans.gameObject.SetActive(true);
				// m_lbReason is not null-checked here, so it must be assigned whenever
				// m_reasonTrans is.
				m_lbReason.text = Localization.instance.Get(m_node.m_reason);
			}
			else 
			{
				m_reasonTrans.gameObject.SetActive(false);
			}
		}
			
	}

	private bool m_playingHighlight;

	public void PlayHighlight()
	{
		// Calls made during a running tween are ignored. Otherwise the half-faded color would be
		// captured as origColor, and the pad would tween back to that color instead of its real
		// one.
		if( m_playingHighlight )
			return;

		m_playingHighlight = true;
		var origColor = m_sprPad.color;
		m_sprPad.color = Color.white;
		TweenColor.Begin (m_sprPad.cachedGameObject, 0.3f, origColor).onFinished = (x) => { m_playingHighlight = false; };
	}
}
public class ItemNode
{
	public ItemInfo	m_item;
	public bool		m_isSelected;
	public int		m_index;
	public bool		m_isExcluded;				// 是否完全无法选择
	public string 	m_reason = string.Empty;	// 不能选择到原因
	
	public bool CanSelect{ get{ return ! m_isExcluded; } }
}
