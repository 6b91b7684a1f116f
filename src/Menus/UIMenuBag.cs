/*
 * Runs the bag screen's four pages, which share one detail panel and one use button. The item
 * pages filter the local player's item list, while the gift page lists mails fetched from the
 * server page by page. A list item changes the public SelectID, and Update compares it with the
 * last handled value to refresh the detail. Using an item or receiving a mail first snapshots
 * items and profile; the player-change reply is then diffed against that snapshot to fill the
 * reward result panel.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

/// <summary>
/// 背包：道具、素材、女仆核心(碎片合成女仆)、礼物(邮件)
/// </summary>
public class UIMenuBag : MenuRootController
{
    /// <summary>
    /// These numbers index m_tabPages and m_sprHighlights, so the arrays' inspector order must
    /// follow them.
    /// </summary>
    public const int PAGE_GIFT = 0;      // 礼物(邮件)
    public const int PAGE_SOUL = 1;      // 女仆核心
    public const int PAGE_MATERIAL = 2;  // 素材
    public const int PAGE_ITEM = 3;      // 道具

    /// <summary>
    /// OnBack runs this once and then clears it.
    /// </summary>
    public Action m_onClose;

    // 各页的页签(按页号)
    public UITabPage[] m_tabPages = new UITabPage[0];
    /// <summary>
    /// Highlights are indexed by page number, like m_tabPages.
    /// </summary>
    public UISprite[] m_sprHighlights = new UISprite[0];

    // 道具/素材/核心列表
    public UIItemList m_itemList;
    // 礼物列表
    public UIGrid m_mailGrid;
    public Transform m_mailPrototype;

    public UILabel m_lbEmpty;
    public UILabel m_lbBagCount;

    // 选中项的详情
    public Transform m_transDetail;
    public UITexture m_texDetail;
    public UILabel m_lbDetailName;
    public UILabel m_lbDetailDesc;
    public UILabel m_lbDetailCount;
    public Transform m_btnUseTrans;

    // 打开礼包/领取礼物的结果
    public GameObject m_boxResultMgr;
    public UIGrid m_boxGrid;
    public GameObject m_boxItem;

    // 由列表项(UIBagSelectList)设置的选中序号
    public int SelectID = -1;

    /// <summary>
    /// The last SelectID that Update handled. SelectFirst syncs it so the same change is not
    /// processed twice.
    /// </summary>
    private int m_lastSelectID = -1;
    /// <summary>
    /// This stays -1 until the first SetPage. IsInPage matches no item for -1, so an early player
    /// change draws an empty list.
    /// </summary>
    private int m_curPage = -1;
    private List<ItemInfo> m_items = new List<ItemInfo>();
    private List<MailInfo> m_mails = new List<MailInfo>();
    /// <summary>
    /// The last page number that returned mails; the second refresh callback requests the page
    /// after it.
    /// </summary>
    private int m_mailPage;

    private List<BoxInfo> m_boxInfo = new List<BoxInfo>();
    private GameObject[] m_boxItems;
    /// <summary>
    /// Set when IsFullMaidBag reports true for the maids just received. BtnSureGet shows the
    /// warning once and clears the flag.
    /// </summary>
    private bool m_bFullMaids;

    /// <summary>
    /// Snapshots taken by RecordBefore. GetBoxInfo subtracts them from the reply to find what was
    /// gained.
    /// </summary>
    private List<ItemInfo> m_itemInfoBefore = new List<ItemInfo>();
    private ProfileInfo m_profileBefore = new ProfileInfo();

    private PlayerInfo LocalPlayer
    {
        get { return Singleton<PlayerInfoManager>.ins.LocalPlayer; }
    }

    /// <summary>
    /// Register runs before SetPage so the player-change listener exists when the first page loads.
    /// </summary>
    public void Initialize(Action onClose, int page)
    {
        m_onClose = onClose;
        Register();
        SetPage(page);
    }

    public void InitializeGift(Action onClose)
    {
        m_onClose = onClose;
        Register();
        // The gift entry clears the new-mail hint before opening the gift page.
        MonoSingleton<GameHintManager>.ins.ResetFlag(E_HintType.NewMail);
        SetPage(PAGE_GIFT);
    }

    private void Register()
    {
        if (m_boxResultMgr != null)
        {
            m_boxResultMgr.SetActive(false);
        }
        if (m_boxItem != null)
        {
            m_boxItem.SetActive(false);
        }
        // Unregistering first leaves a single subscription when the menu is initialized again on
        // the same instance.
        Singleton<SignalSlot>.ins.Unregister(E_SignalType.OnPlayerChange, OnPlayerChange);
        Singleton<SignalSlot>.ins.Register(E_SignalType.OnPlayerChange, OnPlayerChange, false);
    }

    void OnDestroy()
    {
        Singleton<SignalSlot>.ins.Unregister(E_SignalType.OnPlayerChange, OnPlayerChange);
    }

    private void OnPlayerChange(object obj)
    {
        // The gift page ignores player changes; mails are redrawn only by their own requests.
        if (m_curPage != PAGE_GIFT)
        {
            UpdateItems();
        }
    }

    void Update()
    {
        // A change in SelectID is picked up here, one frame after a list item sets it.
        if (SelectID != m_lastSelectID)
        {
            m_lastSelectID = SelectID;
            UpdateDetail();
        }
    }

    /////////////////////////////////////   页签   /////////////////////////////////////
    private void OnGift()
    {
        SetPage(PAGE_GIFT);
    }

    private void OnSoul()
    {
        SetPage(PAGE_SOUL);
    }

    private void OnMaterial()
    {
        SetPage(PAGE_MATERIAL);
    }

    private void OnItem()
    {
        SetPage(PAGE_ITEM);
    }

    private void SetPage(int page)
    {
        // m_curPage must be set first because UpdateItems, IsInPage and UpdateDetail all read it.
        m_curPage = page;
        for (int i = 0; i < m_tabPages.Length; i++)
        {
            m_tabPages[i].isChecked = i == page;
        }
        for (int i = 0; i < m_sprHighlights.Length; i++)
        {
            m_sprHighlights[i].enabled = i == page;
        }

        m_itemList.gameObject.SetActive(page != PAGE_GIFT);
        m_mailGrid.gameObject.SetActive(page == PAGE_GIFT);

        if (page == PAGE_GIFT)
        {
            // The list is emptied and redrawn at once, and then page 0 is requested; its reply
            // replaces whatever is listed.
            m_mails.Clear();
            UpdateMails();
            RefreshUpDown refresh = m_mailGrid.GetComponent<RefreshUpDown>();
            if (refresh != null)
            {
                // The first callback reloads from page 0; the second asks for the page after the
                // last one that returned mails.
                refresh.CheckRefreshUpDown(() => RequestMails(0), () => RequestMails(m_mailPage + 1));
            }
            RequestMails(0);
        }
        else
        {
            UpdateItems();
        }
    }

    /////////////////////////////////////   道具   /////////////////////////////////////
    // 道具是否属于当前页
    private bool IsInPage(ItemInfo item, int page)
    {
        // A chip is any item with a PVE chip configuration or of type MaidSoul. Chips appear only
        // on the soul page, and all other items split into material or other. The gift page and
        // unknown numbers match nothing.
        bool isChip = GetChipConf(item.configid) != null || item.CachedConf.Type == E_ItemType.MaidSoul;
        switch (page)
        {
            case PAGE_SOUL:
                return isChip;
            case PAGE_MATERIAL:
                return !isChip && item.CachedConf.Type == E_ItemType.Material;
            case PAGE_ITEM:
                return !isChip && item.CachedConf.Type != E_ItemType.Material;
        }
        return false;
    }

    private static PVEChipConfigure GetChipConf(long itemID)
    {
        // This is a linear search of the chip table on every call.
        return StaticConfigure.ins.pveChips.Find(x => x.pveChipID == itemID);
    }

    private void UpdateItems()
    {
        m_items.Clear();
        foreach (ItemInfo item in LocalPlayer.itemList)
        {
            // Items with zero amount or no configuration are left out of every page.
            if (item.amount > 0 && item.CachedConf != null && IsInPage(item, m_curPage))
            {
                m_items.Add(item);
            }
        }

        List<ItemNode> nodes = new List<ItemNode>();
        for (int i = 0; i < m_items.Count; i++)
        {
            // m_index is the item's position in m_items, which SelectID also indexes.
            nodes.Add(new ItemNode { m_item = m_items[i], m_index = i });
        }
        m_itemList.SetItems(nodes);
        for (int i = 0; i < m_itemList.m_uiItemInfoList.Count; i++)
        {
            // Each created list item gets its index, so selecting it sets SelectID to the matching
            // m_items entry.
            SetSelectIndex(m_itemList.m_uiItemInfoList[i].gameObject, i);
        }

        m_lbEmpty.enabled = m_items.Count < 1;
        // The counter counts every entry in the player's item list, not just this page, against
        // bagMax.
        m_lbBagCount.text = LocalPlayer.itemList.Count + "/" + StaticConfigure.ins.playerAttr.bagMax;
        SelectFirst(m_items.Count);
    }

    private void SetSelectIndex(GameObject go, int index)
    {
        UIBagSelectList select = go.GetComponent<UIBagSelectList>();
        if (select != null)
        {
            select.IndexID = index;
        }
    }

    private void SelectFirst(int count)
    {
        // Selects the first entry, or -1 when there are none, and refreshes the detail directly.
        // Syncing m_lastSelectID keeps Update from refreshing it again.
        SelectID = count > 0 ? 0 : -1;
        m_lastSelectID = SelectID;
        UpdateDetail();
    }

    private void UpdateDetail()
    {
        if (m_curPage == PAGE_GIFT)
        {
            UpdateMailDetail();
            return;
        }

        // An out-of-range selection, including -1 on an empty page, hides the detail panel.
        if (SelectID < 0 || SelectID >= m_items.Count)
        {
            m_transDetail.gameObject.SetActive(false);
            return;
        }
        m_transDetail.gameObject.SetActive(true);

        ItemInfo item = m_items[SelectID];
        UIItemIcon96.SetTexture(m_texDetail, item.CachedConf.ItemIcon);
        m_lbDetailName.text = Localization.instance.Get(item.CachedConf.ItemName);
        m_lbDetailDesc.text = Localization.instance.Get(item.CachedConf.ItemDescription);

        PVEChipConfigure chipConf = GetChipConf(item.configid);
        if (m_curPage == PAGE_SOUL && chipConf != null)
        {
            // 碎片集齐后可以合成女仆
            bool enough = item.amount >= chipConf.requireChips;
            // Example: 7 chips with requireChips 10 show a red 7/10 and hide the use button. At 10
            // or more the count turns white and the button appears.
            m_lbDetailCount.text = (enough ? "[FFFFFF]" : "[FF0000]") + item.amount + "[-]/" + chipConf.requireChips;
            m_btnUseTrans.gameObject.SetActive(enough);
        }
        else
        {
            m_lbDetailCount.text = "x" + item.amount;
            // Outside the soul page, only gift boxes and gift bags get a use button.
            m_btnUseTrans.gameObject.SetActive(item.CachedConf.Type == E_ItemType.GiftBox || item.CachedConf.Type == E_ItemType.GiftBag);
        }
    }

    // 使用按钮：打开礼包 / 碎片合成女仆 / 领取礼物
    private void OnUse()
    {
        if (m_curPage == PAGE_GIFT)
        {
            ReceiveMail();
            return;
        }
        if (SelectID < 0 || SelectID >= m_items.Count)
        {
            return;
        }

        ItemInfo item = m_items[SelectID];
        // Ordinary items are used one at a time. A chip on the soul page spends exactly
        // requireChips so a maid can be made.
        int count = 1;
        PVEChipConfigure chipConf = GetChipConf(item.configid);
        if (m_curPage == PAGE_SOUL && chipConf != null)
        {
            count = chipConf.requireChips;
        }
        // A stale selection that no longer has enough items is ignored.
        if (item.amount < count)
        {
            return;
        }

        // Nothing happens in local mode. The reply goes to GetBoxInfo, which handles errors
        // itself.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            // The snapshot must be taken before the request, or the diff would miss the change.
            RecordBefore();
            JsonObject req = new JsonObject();
            req.Add("itemID", item.configid);
            req.Add("count", count);
            MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.useItem", req, E_SignalType.OnPlayerChange, GetBoxInfo);
        }
    }

    /////////////////////////////////////   礼物   /////////////////////////////////////
    private void RequestMails(int page)
    {
        // Mails are never requested in local mode, so the gift page stays empty there.
        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
            return;
        }
        JsonObject req = new JsonObject();
        req.Add("nPage", page);
        MonoSingleton<WWWConnect>.ins.Request("area.mailHandler.getMailList", req, E_SignalType.OnMail, (data) =>
        {
            if (data.StandardErrorHandler())
            {
                return;
            }
            RespGetMailsInfo resp = data.ToString().FromJSonString<RespGetMailsInfo>();
            // Page 0 replaces the list and later pages append. A page with no mails leaves
            // m_mailPage unchanged, so the next request asks for the same page again.
            if (page == 0)
            {
                m_mails.Clear();
            }
            if (resp.mails != null && resp.mails.Length > 0)
            {
                m_mails.AddRange(resp.mails);
                m_mailPage = page;
            }
            // The list is redrawn only if the gift page is still open when the reply arrives.
            if (m_curPage == PAGE_GIFT)
            {
                UpdateMails();
            }
        });
    }

    private void UpdateMails()
    {
        Transform gridTrans = m_mailGrid.transform;
        // The mail grid is resized to match the list, using m_mailPrototype as the template for
        // new rows.
        MonoUtil.SetChildCount(gridTrans, m_mailPrototype, m_mails.Count);
        for (int i = 0; i < m_mails.Count && i < gridTrans.childCount; i++)
        {
            Transform child = gridTrans.GetChild(i);
            child.gameObject.SetActive(true);
            MailInfo mail = m_mails[i];
            SetChildLabel(child, "lbl_title", mail.sMailTitle);
            // When nFromType is 1 the sender name is shown as is; any other type treats it as a
            // localization key.
            SetChildLabel(child, "lbl_from", mail.nFromType == 1 ? mail.sFromName : Localization.instance.Get(mail.sFromName));
            SetChildLabel(child, "lbl_count", "x" + mail.nItemValue);
            Transform iconTrans = child.FindChild("tex_icon");
            if (iconTrans != null)
            {
                SetMailIcon(iconTrans.GetComponent<UITexture>(), mail);
            }
            // The row index matches the mail's position in m_mails, which SelectID indexes on this
            // page.
            SetSelectIndex(child.gameObject, i);
        }
        m_mailGrid.repositionNow = true;

        m_lbEmpty.enabled = m_mails.Count < 1;
        // The gift page shows the mail count against bagMailMax.
        m_lbBagCount.text = m_mails.Count + "/" + StaticConfigure.ins.playerAttr.bagMailMax;
        // Each redraw, including one after paging or receiving, moves the selection back to the
        // first mail.
        SelectFirst(m_mails.Count);
    }

    private static void SetChildLabel(Transform parent, string name, string text)
    {
        Transform trans = parent.FindChild(name);
        // A missing child or label is skipped without error.
        if (trans == null)
        {
            return;
        }
        UILabel label = trans.GetComponent<UILabel>();
        if (label != null)
        {
            label.text = text;
        }
    }

    private static void SetMailIcon(UITexture tex, MailInfo mail)
    {
        if (tex == null)
        {
            return;
        }
        // A maid icon wins over an item icon; with neither, the texture is left as it was.
        if (mail.MaidConf != null)
        {
            UIMaidIcon128.SetTexture(tex, mail.MaidConf.pic1);
        }
        else if (mail.ItemConf != null)
        {
            UIItemIcon96.SetTexture(tex, mail.ItemConf.ItemIcon);
        }
    }

    private void UpdateMailDetail()
    {
        if (SelectID < 0 || SelectID >= m_mails.Count)
        {
            m_transDetail.gameObject.SetActive(false);
            return;
        }
        m_transDetail.gameObject.SetActive(true);

        MailInfo mail = m_mails[SelectID];
        SetMailIcon(m_texDetail, mail);
        m_lbDetailName.text = mail.sMailTitle;
        m_lbDetailDesc.text = mail.sMailText;
        m_lbDetailCount.text = "x" + mail.nItemValue;
        // The use button always shows for a selected mail, because here it means receive.
        m_btnUseTrans.gameObject.SetActive(true);
    }

    private void ReceiveMail()
    {
        if (SelectID < 0 || SelectID >= m_mails.Count)
        {
            return;
        }
        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
            return;
        }

        MailInfo mail = m_mails[SelectID];
        RecordBefore();
        JsonObject req = new JsonObject();
        req.Add("nMailID", mail.nMailID);
        // On success the captured mail is removed, the list redrawn and the selection reset, and
        // then the reward panel is built from the same reply.
        MonoSingleton<WWWConnect>.ins.Request("area.mailHandler.receiveMail", req, E_SignalType.OnPlayerChange, (data) =>
        {
            if (data.StandardErrorHandler())
            {
                return;
            }
            m_mails.Remove(mail);
            UpdateMails();
            GetBoxInfo(data);
        });
    }

    /////////////////////////////////////   获得物品   /////////////////////////////////////
    // 请求前记录道具和资源，用来算出得到了多少
    private void RecordBefore()
    {
        // GetBoxInfo compares the reply against these copies, so this must run before each request
        // that changes items.
        m_itemInfoBefore.Clear();
        foreach (ItemInfo item in LocalPlayer.itemList)
        {
            m_itemInfoBefore.Add(item.ToJSonString().FromJSonString<ItemInfo>());
        }
        m_profileBefore = LocalPlayer.profile.ToJSonString().FromJSonString<ProfileInfo>();
    }

    private void GetBoxInfo(JsonObject data)
    {
        // An error reply ends here, and no result panel or message is shown.
        if (data.StandardErrorHandler())
        {
            return;
        }

        RespPlayerChange playerChange = data.ToString().FromJSonString<RespPlayerChange>();
        m_boxInfo.Clear();

        // Newly added items count in full. Modified items count only their increase over the
        // snapshot: 3 before and 8 after adds an entry of 5, and a drop adds nothing. An item
        // missing from the snapshot counts from 0.
        if (playerChange.items_add != null)
        {
            for (int i = 0; i < playerChange.items_add.Length; i++)
            {
                AddItemBox(playerChange.items_add[i].configid, playerChange.items_add[i].amount);
            }
        }
        if (playerChange.items_mod != null)
        {
            for (int i = 0; i < playerChange.items_mod.Length; i++)
            {
                ItemInfo itemBefore = m_itemInfoBefore.Find(x => x.configid == playerChange.items_mod[i].configid);
                int before = itemBefore != null ? itemBefore.amount : 0;
                if (playerChange.items_mod[i].amount - before > 0)
                {
                    AddItemBox(playerChange.items_mod[i].configid, playerChange.items_mod[i].amount - before);
                }
            }
        }

        int maidCount = 0;
        if (playerChange.maids_add != null)
        {
            maidCount += playerChange.maids_add.Length;
            for (int i = 0; i < playerChange.maids_add.Length; i++)
            {
                AddMaidBox(playerChange.maids_add[i].configid);
            }
        }
        // The check uses the number of maids received in this reply. The warning waits until the
        // result panel is confirmed.
        if (AssistBossData.IsFullMaidBag(maidCount))
        {
            m_bFullMaids = true;
        }

        if (playerChange.profile != null)
        {
            // Each currency adds an entry only for a positive change: money going from 500 to 800
            // gives a silver entry of 300.
            AddCurrencyBox(EBoxReward.SILVER, playerChange.profile.money - m_profileBefore.money, "EXPLORE_Coin", "player_carriageCoin");
            AddCurrencyBox(EBoxReward.GOLD, playerChange.profile.gold - m_profileBefore.gold, "EXPLORE_Gold", "player_goldCoin");
            AddCurrencyBox(EBoxReward.FP, playerChange.profile.FP - m_profileBefore.FP, "GACHA_Friend", "player_friendPoint");
            AddCurrencyBox(EBoxReward.TICKET, playerChange.profile.gachaticket - m_profileBefore.gachaticket, "BAG_GachaTicket", "player_gachaTicket");
        }

        // When nothing was gained, the maid-bag-full message box appears instead of the result
        // panel.
        if (m_boxInfo.Count > 0)
        {
            m_boxResultMgr.SetActive(true);
            ShowBoxInfo();
        }
        else
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("BAG_BoxMaidFull"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
        }
    }

    private void AddItemBox(int itemID, int amount)
    {
        ItemConfigure itemConf = StaticConfigure.ins.items.Find(x => x.ItemId == itemID);
        if (itemConf == null)
        {
            return;
        }
        m_boxInfo.Add(new BoxInfo
        {
            id = itemConf.ItemId,
            name = itemConf.ItemName,
            quality = -1,
            icon = itemConf.ItemIcon,
            amount = amount,
            type = EBoxReward.ITEMS
        });
    }

    private void AddMaidBox(int maidConfigID)
    {
        MaidConfigure maidConf = StaticConfigure.ins.maids.Find(x => x.id == maidConfigID);
        if (maidConf == null)
        {
            return;
        }
        // Several maids of one config merge into a single entry with a higher amount. AddItemBox
        // never merges, so repeated item ids give separate entries.
        BoxInfo same = m_boxInfo.Find(x => x.type == EBoxReward.MAIDS && x.id == maidConf.id);
        if (same != null)
        {
            same.amount++;
            return;
        }
        m_boxInfo.Add(new BoxInfo
        {
            id = maidConf.id,
            name = maidConf.name,
            quality = maidConf.rarity,
            icon = maidConf.pic1,
            amount = 1,
            type = EBoxReward.MAIDS
        });
    }

    private void AddCurrencyBox(EBoxReward type, int amount, string name, string icon)
    {
        if (amount <= 0)
        {
            return;
        }
        // Currency entries use the passed localization key as name and the passed icon name, with
        // no id and default quality.
        m_boxInfo.Add(new BoxInfo { amount = amount, name = name, icon = icon, type = type });
    }

    private void ShowBoxInfo()
    {
        // Entries from the previous result are destroyed first so repeated uses don't stack them.
        if (m_boxItems != null)
        {
            for (int i = 0; i < m_boxItems.Length; i++)
            {
                Destroy(m_boxItems[i]);
            }
            m_boxItems = null;
        }

        m_boxItems = new GameObject[m_boxInfo.Count];
        for (int i = 0; i < m_boxItems.Length; i++)
        {
            // Each entry is cloned from the hidden m_boxItem template under the grid and then
            // activated.
            GameObject go = NGUITools.AddChild(m_boxGrid.gameObject, m_boxItem);
            go.SetActive(true);
            m_boxItems[i] = go;

            Transform trans = go.transform;
            SetChildLabel(trans, "lbl_countX", "x" + m_boxInfo[i].amount);
            SetChildLabel(trans, "lbl_name", Localization.instance.Get(m_boxInfo[i].name));
            Transform iconTrans = trans.FindChild("tex_icon");
            UITexture tex = iconTrans != null ? iconTrans.GetComponent<UITexture>() : null;
            if (tex != null)
            {
                // Maid entries load the maid portrait; all others, currencies included, load
                // through the item icon loader.
                if (m_boxInfo[i].type == EBoxReward.MAIDS)
                {
                    UIMaidIcon128.SetTexture(tex, m_boxInfo[i].icon);
                }
                else
                {
                    UIItemIcon96.SetTexture(tex, m_boxInfo[i].icon);
                }
            }
        }
        m_boxGrid.repositionNow = true;
    }

    // 确认获得的物品
    private void BtnSureGet()
    {
        m_boxResultMgr.SetActive(false);
        // This shows the maid-bag warning that GetBoxInfo deferred, once, after the player
        // confirms.
        if (m_bFullMaids)
        {
            m_bFullMaids = false;
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("BAG_BoxMaidFull"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
        }
    }

    private void OnBack()
    {
        // The callback is cleared after one call so a second back press can't run it again; Unload
        // runs in any case.
        if (m_onClose != null)
        {
            m_onClose();
            m_onClose = null;
        }
        Unload();
    }
}
