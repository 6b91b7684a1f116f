/*
 * Shows, in the CN region only, the maid-specific item a combine needs and how many of it the
 * player owns. Awake decides the region and Start hides the object outside it.
 * ShowMaidCombineUseItem stores the chosen maid and the needed amount, Update recounts owned items
 * every frame while the info tab is up, and IsEnoughItemNum compares the two.
 */
using System;

using UnityEngine;
using SimpleJson;

public class UIMenuMaidCombineUseItem : MonoBehaviour
{
  public GameObject m_useItemGo;
  public GameObject m_hintLabel;

  public UITabPage m_selectMaid;
  public UITexture  m_itemIcon;
  public UILabel    m_itemName;
  public UILabel    m_needItem;
  public UILabel    m_ownItem;

  private bool        isCN;
  private int         needNum;
  private int         ownNum;
  private MaidInfo    m_curMaidInfo;
  
  private void Awake()
  {
    isCN = "CN".Equals(StaticConfigure.APP_REAGION.ToUpper());
  }

  private void Start()
  {
    gameObject.SetActive(isCN);
  }

  private void  Update()
  {
    if(m_selectMaid.isChecked)
    {
      m_useItemGo.SetActive(false);
      m_hintLabel.SetActive(true);
    }
    else
    {
      m_useItemGo.SetActive(true);
      m_hintLabel.SetActive(false);

      // Needs m_curMaidInfo to be set by ShowMaidCombineUseItem before the selection tab is
      // unchecked.
      var maidConfigure = StaticConfigure.ins.maids.Find(x => x.id == m_curMaidInfo.configid);
      var item = Singleton<PlayerInfoManager>.ins.LocalPlayer.itemList.Find( a=>  a.configid == maidConfigure.riseitemID );
      ownNum  = item == null  ? 0 : item.amount;
      m_ownItem.text = string.Format(Localization.instance.Get("MAID_CombineItemOwn"),ownNum);
    }
  }

  public void ShowMaidCombineUseItem(MaidInfo maidInfo)
  {
    if(!isCN)
    {
      return;
    }
    m_curMaidInfo = maidInfo;
    var maidConfigure = StaticConfigure.ins.maids.Find(x => x.id == maidInfo.configid);
    // For a maid that cannot combine, needNum keeps its earlier value.
    if (maidConfigure.canSoulCombine > 0)
    {
      needNum = maidConfigure.riseitemNum;
      var combineUseItemID = maidConfigure.riseitemID;
      var itemConfigure = StaticConfigure.ins.items.Find(x => x.ItemId == combineUseItemID);
      var  icon = itemConfigure.ItemIcon;
      var  name = itemConfigure.ItemName;

      m_itemName.text = Localization.instance.Get(name);
      UIItemIcon96.SetTexture(m_itemIcon, icon);

      m_needItem.text = string.Format(Localization.instance.Get("MAID_CombineItemNeed"), needNum);
    }
  }

  public bool IsEnoughItemNum()
  {
    // Before any maid is shown, needNum is 0 and this returns true.
    return  needNum <= ownNum;
  }
}
