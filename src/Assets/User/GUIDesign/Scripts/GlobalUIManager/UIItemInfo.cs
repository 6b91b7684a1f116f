/*
 * Shows one item cell on the PVP rank screen with its localized name, owned amount and icon. The
 * buy button appears only when a shop configuration sells the item's config ID. Buying opens the
 * store's item page, and the store's callback tells the rank menu to refresh player info.
 */
using UnityEngine;
public class UIItemInfoUsedPVPRank : MonoBehaviour
{
    public UILabel m_labName;

    public UILabel m_labOwn;

    public UITexture m_texItem;

    public UIButton m_btnBuy;

    public UILabel m_labNoOpen;

    public ItemInfo m_itemInfo;

    public void SetItemInfo(ItemInfo item_info)
    {
        if (item_info == null)
        {
            return;
        }

        m_itemInfo = item_info;
        m_labName.text = Localization.instance.Get(item_info.CachedConf.ItemName);
        m_labOwn.text = Localization.instance.Get("PVPLadder_Own") + ":" + item_info.amount;

        UIItemIcon96.SetTexture(m_texItem, item_info.CachedConf.ItemIcon);

        bool is_open = false;

        // Searches the static shop list for an entry whose ItemId matches the item's configid; a
        // match shows the buy button, and no match shows the not-open label instead.
        ShopConfigure conf = StaticConfigureExtension.Find<ShopConfigure>(StaticConfigure.ins.Shops, (x) =>
        {
            return x.ItemId == item_info.configid;
        });

        if (conf != null)
        {
            is_open = true;
        }

        if (is_open)
        {
            m_btnBuy.gameObject.SetActive(true);
            m_labNoOpen.enabled = false;
        }
        else
        {
            m_btnBuy.gameObject.SetActive(false);
            m_labNoOpen.enabled = true;
        }
    }


    private void OnButtonClickBuy(GameObject go)
    {
        Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, OnShowMenuStoreCallback);
    }


    private void OnShowMenuStoreCallback()
    {
        Debug.Log("FUN >>> OnShowMenuStoreCallback");

        // Reaches the controller through the rank menu singleton, so that menu must have been
        // initialized.
        Singleton<MenuPVPRank>.ins.m_menuCtrl.UpdatePlayerInfo();
    }

}
