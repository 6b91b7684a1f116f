/*
 * Drives the tower selection screen: it clones one entry per unlocked tower plus a locked
 * placeholder, previews the selected tower's rewards in rows of three, and runs the enter and
 * reset flows. InitializeSelectTower must run first, because it fetches the sibling UIMenuTower
 * and the tower-1 info that almost every other method reads. Selecting an entry calls
 * PreviewTowerResult, which tallies configured reward slots into BoxReward records;
 * OpenPreviewReward turns these into display records, and RefreshReward builds the grid. Entries
 * and reset buttons are renamed to their tower id so the click handlers can parse the id back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Expected on the same GameObject as UIMenuTower and TowerData, since InitializeSelectTower
/// fetches both with GetComponent on its own gameObject rather than searching elsewhere.
/// </summary>
public class SelectTowerData : MonoBehaviour {

    public GameObject m_selectTowerMgr;
    /// <summary>
    /// Parent for the cloned tower entries; Reposition is called after each full rebuild so the
    /// grid lays the new children out.
    /// </summary>
    public UIGrid m_towerGrid;
    /// <summary>
    /// Parent for the cloned reward rows, each row holding up to three rewards; repositioned at the
    /// end of RefreshReward.
    /// </summary>
    public UIGrid m_rewardGrid;
    /// <summary>
    /// Template cloned once per tower entry; InitializeSelectTower deactivates it so only clones
    /// are visible, and each clone is activated right after creation.
    /// </summary>
    public GameObject m_towerItem;
    /// <summary>
    /// Template for one reward row with children SubItem0, SubItem1 and SubItem2; hidden in
    /// InitializeSelectTower and cloned by RefreshReward.
    /// </summary>
    public GameObject m_rewardItem;
    /// <summary>
    /// Shows restarts used out of the total allowance, where the total is used plus remaining.
    /// </summary>
    public UILabel m_lblTipsReset;
    /// <summary>
    /// Shows the free-entry tip while no tower is in progress and the not-free tip otherwise;
    /// RefreshSelectTowerMenu always switches it to the not-free tip.
    /// </summary>
    public UILabel m_lblTipsFree;
    /// <summary>
    /// Filled with the player's current gold each time the reset panel opens.
    /// </summary>
    public UILabel m_lblCurrGold;
    /// <summary>
    /// Current tower entries, indexed by tower id minus one; the last element is the locked
    /// placeholder. Null until the first build, which RefreshSelectTowerMenu and BtnSelectItem
    /// check before touching it.
    /// </summary>
    private GameObject[] m_towerList;
    /// <summary>
    /// Current reward rows; every RefreshReward destroys them and builds a new set.
    /// </summary>
    private GameObject[] m_rewardList;
    /// <summary>
    /// Sibling menu that receives the selected tower id and owns the reset panel widgets and the
    /// star prefab used for maid rewards.
    /// </summary>
    private UIMenuTower m_menuTower;
    private TowerData m_towerData;
    /// <summary>
    /// Info of tower 1, read as the source of current_tower, restart_times and remain_restart_times
    /// for the whole screen; it is a cached copy, reloaded only in RefreshSelectTowerMenu and
    /// RefreshResetTower. A current_tower of 0 means no tower is in progress.
    /// </summary>
    private TowerInfo m_curr1TowerInfo;
    /// <summary>
    /// Count of floor configurations, shown as the denominator next to the level reached in the
    /// tower in progress.
    /// </summary>
    private int m_towerTotalFloor;
    /// <summary>
    /// Tower id whose reset button was pressed last; starts as the tower in progress (or 1), is
    /// read by BtnSure and SureResetTower, and becomes the selection again in RefreshResetTower.
    /// </summary>
    private int m_currResetTowerId;
    /// <summary>
    /// Backing field for CurrSelectTowerId; code that changes the selection goes through the
    /// property so the menu stays in step.
    /// </summary>
    private int m_currSelectTowerId;
    /// <summary>
    /// Display records built by OpenPreviewReward and drawn by RefreshReward; cleared at the start
    /// of each preview.
    /// </summary>
    private List<TowerBoxInfo> m_boxInfo = new List<TowerBoxInfo>();

    /// <summary>
    /// Setting the id also pushes it to UIMenuTower.CurrTowerId, so m_menuTower must already be
    /// fetched; an assignment before InitializeSelectTower would hit a null reference.
    /// </summary>
    public int CurrSelectTowerId { get { return m_currSelectTowerId; } set { m_currSelectTowerId = value; m_menuTower.CurrTowerId = m_currSelectTowerId; } }

    /// <summary>
    /// 初始化塔类型界面
    /// </summary>
    public void InitializeSelectTower()
    {
        // Both components are read from this same GameObject; the CurrSelectTowerId assignments
        // below depend on m_menuTower being set here first.
        m_menuTower = gameObject.GetComponent<UIMenuTower>();
        m_towerData = gameObject.GetComponent<TowerData>();

        // Tower 1's info carries the player's overall tower state; later methods keep using this
        // cached copy until it is reloaded.
        m_curr1TowerInfo = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(1);
        // With no tower in progress both the selection and the reset target default to tower 1;
        // otherwise both follow the tower in progress, e.g. current_tower 3 selects entry 3.
        if (m_curr1TowerInfo.current_tower == 0)
        {
            CurrSelectTowerId = 1;
            m_currResetTowerId = 1;
        }
        else
        {
            CurrSelectTowerId = m_curr1TowerInfo.current_tower;
            m_currResetTowerId = m_curr1TowerInfo.current_tower;
        }

        // Total floors per tower, taken as the length of the floor configuration array.
        m_towerTotalFloor = StaticConfigure.ins.towerConfigures.Length;

        // The templates stay hidden; only their clones are shown in the grids.
        m_towerItem.SetActive(false);
        m_rewardItem.SetActive(false);

        // First entry here means current_tower is 0, which is a different test from the
        // PlayerPrefs flag checked in BtnEnterTower.
        if (IsFirstEnter())
        {
            m_lblTipsFree.text = Localization.instance.Get("TOWER_TipsFree");
        }
        else
        {
            m_lblTipsFree.text = Localization.instance.Get("TOWER_TipsNoFree");
        }
        // The second format argument is the total allowance, used plus remaining, e.g. 2 used and
        // 3 remaining is shown as 2 of 5.
        m_lblTipsReset.text = string.Format(Localization.instance.Get("TOWER_SurplusTimes"), m_curr1TowerInfo.restart_times, m_curr1TowerInfo.remain_restart_times + m_curr1TowerInfo.restart_times);
        // Builds the tower entries and, through them, the reward preview of the highlighted tower.
        RefreshSelectTower();
    }
    /// <summary>
    /// 刷新塔类型界面
    /// </summary>
    private void RefreshSelectTower()
    {
        // Previous entries are destroyed immediately so the grid does not lay out stale children
        // together with the new ones in the same frame.
        if (m_towerList != null)
        {
            for (int i = 0; i < m_towerList.Length; i++)
            {
                DestroyImmediate(m_towerList[i]);
            }
            m_towerList = null;
        }

        // +1解锁下一层的塔
        int towerCount_ = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerCount() + 1;
        // One entry per tower the engine reports plus one, the extra being the next, still locked
        // tower; e.g. a count of 2 gives entries 1 and 2 and a locked third.
        m_towerList = new GameObject[towerCount_];
        for (int i = 0; i < towerCount_; i++)
        {
            // Each clone is activated explicitly because the template it copies is inactive.
            m_towerList[i] = Instantiate(m_towerItem) as GameObject;
            m_towerList[i].SetActive(true);
            // The entry's name is its tower id as text; BtnSelectItem parses it back with
            // int.Parse, so any other name makes selection throw.
            m_towerList[i].name = (i + 1).ToString();
            // Local position and scale are reset after reparenting so only the grid decides
            // placement.
            m_towerList[i].transform.parent = m_towerGrid.transform;
            m_towerList[i].transform.localPosition = Vector3.zero;
            m_towerList[i].transform.localScale = Vector3.one;

            // Fetching per-tower info may throw; the exception is logged and towerInfo_ stays
            // null, which the state label code below checks before use.
            TowerInfo towerInfo_ = null;
            try
            {
                towerInfo_ = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(i + 1);
            }
            catch (System.Exception e)
            {
                Debug.Log(e != null ? e.Message : "<Null>");
            }

            // Every entry except the last is an unlocked tower; the last one takes the locked
            // branch below.
            if (i != towerCount_ - 1)
            {
                // The locked overlay is hidden and difficulty and name are filled from the reward
                // configuration, both used as localization keys.
                m_towerList[i].transform.FindChild("NoOpen").gameObject.SetActive(false);
                // 难度
                m_towerList[i].transform.FindChild("Open/lbl_difficulty").GetComponent<UILabel>().text = Localization.instance.Get(GetTowerDifficulty(i + 1));
                // 塔名称
                m_towerList[i].transform.FindChild("Open/lbl_name").GetComponent<UILabel>().text = Localization.instance.Get(GetTowerName(i + 1));
                // 奖励
                if (m_curr1TowerInfo.current_tower - 1 != i)
                {
                    // Only the entry for the tower in progress keeps its highlight; every other
                    // entry hides it.
                    m_towerList[i].transform.FindChild("Open/spr_selected").gameObject.SetActive(false);
                }
                else
                {
                    // The entry for the tower in progress also loads the reward preview, so after
                    // a rebuild the grid shows that tower's rewards.
                    PreviewTowerResult(m_curr1TowerInfo.current_tower);
                }
                // With no tower in progress, current_tower minus one is -1, so the test above hid
                // entry 0's highlight; this turns it back on and previews tower 1 instead.
                if (m_curr1TowerInfo.current_tower == 0 && i == 0)
                {
                    m_towerList[i].transform.FindChild("Open/spr_selected").gameObject.SetActive(true);
                    PreviewTowerResult(1);
                }

                // Before any tower is started the state label is hidden on every entry.
                if (IsFirstEnter())
                {
                    m_towerList[i].transform.FindChild("Open/lbl_state").gameObject.SetActive(false);
                }
                else
                {
                    m_towerList[i].transform.FindChild("Open/lbl_state").gameObject.SetActive(true);
                    // The tower in progress shows its reached level out of the total floors, e.g.
                    // level 4 of 20; every other entry shows the generic state text.
                    if (m_curr1TowerInfo.current_tower == (i + 1))
                    {
                        if (towerInfo_ != null)
                        {
                            m_towerList[i].transform.FindChild("Open/lbl_state").GetComponent<UILabel>().text = string.Format(Localization.instance.Get("TOWER_State1"), towerInfo_.level, m_towerTotalFloor);
                        }
                        else
                        {
                            // Missing info for the tower in progress is only logged; the label
                            // keeps whatever text the template carried.
                            Debug.Log("TowerInfo...Error... Id: " + (i + 1));
                        }
                    }
                    else
                    {
                        m_towerList[i].transform.FindChild("Open/lbl_state").GetComponent<UILabel>().text = Localization.instance.Get("TOWER_State2");
                    }
                }

                // The reset button child is renamed to the tower id; BtnResetTower parses this
                // name to learn which tower to reset.
                m_towerList[i].transform.FindChild("Open/ResetTower").name = (i + 1).ToString();
                // Path to the just-renamed reset button, e.g. Open/2 for entry 2; it only resolves
                // because the rename above has already run.
                string str = "Open/" + (i + 1).ToString();
                // Reset buttons are hidden on every entry until some tower is in progress.
                if (IsFirstEnter())
                {
                    m_towerList[i].transform.FindChild(str).gameObject.SetActive(false);
                }
                else
                {
                    m_towerList[i].transform.FindChild(str).gameObject.SetActive(true);
                }

                //塔Banner;
                UITowerBanner512.SetTexture(m_towerList[i].transform.FindChild("tex_banner").GetComponent<UITexture>(), GetTowerBg(i + 1));
            }
            else
            {
                // Locked placeholder: the open content is hidden and the click message and its
                // sound are disabled, so the entry cannot trigger a selection.
                m_towerList[i].transform.FindChild("Open").gameObject.SetActive(false);
                m_towerList[i].GetComponent<UIButtonMessage>().enabled = false;
                m_towerList[i].GetComponent<UICKButtonSound>().enabled = false;

                //塔Banner;
                UITowerBanner512.SetTexture(m_towerList[i].transform.FindChild("tex_banner").GetComponent<UITexture>(), "towerClosed");
            }
        }

        // Lays out all the new entries once each has been parented to the grid.
        m_towerGrid.Reposition();
    }
    /// <summary>
    /// 刷新选择预览界面
    /// </summary>
    /// <param name="towerId_">塔ID</param>
    public void RefreshSelectTowerMenu(int towerId_)
    {
        // The free-entry tip is replaced unconditionally, even when the screen has not been built
        // yet.
        m_lblTipsFree.text = Localization.instance.Get("TOWER_TipsNoFree");

        // Nothing to rebuild before InitializeSelectTower has created the list.
        if (m_towerList == null)
        {
            return;
        }

        // Tower 1's info is reloaded so the rebuild reflects the new current_tower and level; the
        // highlight and preview follow current_tower, not the argument.
        m_curr1TowerInfo = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(1);
        RefreshSelectTower();
    }
    /// <summary>
    /// 打开预览奖励
    /// </summary>
    /// <param name="boxRewards">此塔奖励</param>
    public void OpenPreviewReward(BoxReward[] boxRewards)
    {
        // The list is shared with RefreshReward and rebuilt from scratch on every call.
        m_boxInfo.Clear();
        // Each reward is converted by type; types with no case or with an empty case, such as
        // experience, add nothing, so the grid can show fewer entries than boxRewards holds.
        for (int i = 0; i < boxRewards.Length; i++)
        {
            switch (boxRewards[i].type)
            {
                case (int)ERewardType.REWARD_PROPS:
                    // Item rewards need a matching item configuration; an unknown id is skipped.
                    // Quality is set to -1 because only maid entries use quality, for their stars.
                    ItemConfigure itemConfigure = StaticConfigure.ins.items.Find(x => x.ItemId == boxRewards[i].id);
                    if (itemConfigure != null)
                    {
                        TowerBoxInfo towerBoxInfo = new TowerBoxInfo();
                        towerBoxInfo.id = itemConfigure.ItemId;
                        towerBoxInfo.name = itemConfigure.ItemName;
                        towerBoxInfo.quality = -1;
                        towerBoxInfo.icon = itemConfigure.ItemIcon;
                        towerBoxInfo.amount = boxRewards[i].count;
                        towerBoxInfo.type = ETowerBoxReward.ITEMS;
                        m_boxInfo.Add(towerBoxInfo);
                    }
                    break;
                case (int)ERewardType.REWARD_MAID:
                    // Maid rewards look up the maid configuration and are skipped when none
                    // matches the id.
                    MaidConfigure maidInfo = StaticConfigure.ins.maids.Find(x => x.id == boxRewards[i].id);
                    bool checkMaids = false;
                    if (maidInfo != null)
                    {
                        // A maid already in the list is merged: its amount rises by one per
                        // repeat, whatever the repeat's count, and no second entry is added.
                        for (int j = 0; j < m_boxInfo.Count; j++)
                        {
                            if (m_boxInfo[j].type == ETowerBoxReward.MAIDS && m_boxInfo[j].id == maidInfo.id)
                            {
                                m_boxInfo[j].amount++;
                                checkMaids = true;
                            }
                        }
                        if (!checkMaids)
                        {
                            TowerBoxInfo towerBoxInfo = new TowerBoxInfo();
                            towerBoxInfo.id = maidInfo.id;
                            towerBoxInfo.name = maidInfo.name;
                            // Rarity is passed on to the star display built in RefreshReward.
                            towerBoxInfo.quality = maidInfo.rarity;
                            towerBoxInfo.icon = maidInfo.pic1;
                            towerBoxInfo.amount = boxRewards[i].count;
                            towerBoxInfo.type = ETowerBoxReward.MAIDS;
                            m_boxInfo.Add(towerBoxInfo);
                        }
                    }
                    break;
                case (int)ERewardType.REWARD_SILVER:
                    // Currency rewards carry no id; the name is a localization key and the icon a
                    // sprite name shared by every reward of that type.
                    TowerBoxInfo towerBoxInfo_Silver = new TowerBoxInfo();
                    towerBoxInfo_Silver.amount = boxRewards[i].count;
                    towerBoxInfo_Silver.name = "EXPLORE_Coin";
                    towerBoxInfo_Silver.icon = "player_carriageCoin";
                    towerBoxInfo_Silver.type = ETowerBoxReward.SILVER;
                    m_boxInfo.Add(towerBoxInfo_Silver);
                    break;
                case (int)ERewardType.REWARD_GOLD:
                    TowerBoxInfo towerBoxInfo_Gold = new TowerBoxInfo();
                    towerBoxInfo_Gold.amount = boxRewards[i].count;
                    towerBoxInfo_Gold.name = "EXPLORE_Gold";
                    towerBoxInfo_Gold.icon = "player_goldCoin";
                    towerBoxInfo_Gold.type = ETowerBoxReward.GOLD;
                    m_boxInfo.Add(towerBoxInfo_Gold);
                    break;
                case (int)ERewardType.REWARD_FP:
                    TowerBoxInfo towerBoxInfo_FP = new TowerBoxInfo();
                    towerBoxInfo_FP.amount = boxRewards[i].count;
                    towerBoxInfo_FP.name = "GACHA_Friend";
                    towerBoxInfo_FP.icon = "player_friendPoint";
                    towerBoxInfo_FP.type = ETowerBoxReward.FP;
                    m_boxInfo.Add(towerBoxInfo_FP);
                    break;
                case (int)ERewardType.REWARD_GACHA:
                    TowerBoxInfo towerBoxInfo_Ticket = new TowerBoxInfo();
                    towerBoxInfo_Ticket.amount = boxRewards[i].count;
                    towerBoxInfo_Ticket.name = "BAG_GachaTicket";
                    towerBoxInfo_Ticket.icon = "player_gachaTicket";
                    towerBoxInfo_Ticket.type = ETowerBoxReward.TICKET;
                    m_boxInfo.Add(towerBoxInfo_Ticket);
                    break;
                // Experience rewards never appear in the preview.
                case (int)ERewardType.REWARD_EXP:
                    break;
            }
        }
        // Rebuilds the reward grid from the freshly filled list.
        RefreshReward();
    }
    /// <summary>
    /// 刷新奖励界面
    /// </summary>
    public void RefreshReward()
    {
        // Old rows are destroyed first so the grid holds only the rows built below.
        if (m_rewardList != null)
        {
            for (int i = 0; i < m_rewardList.Length; i++)
            {
                DestroyImmediate(m_rewardList[i]);
            }
            m_rewardList = null;
        }

        // Rows of three: Count/3 + 1 rows, e.g. 0 rewards gives 1 empty row, 3 gives 2 rows with
        // the second fully hidden, 4 gives 2 rows with one item in the second.
        int rewardCount_ = m_boxInfo.Count / 3 + 1;
        int inputRewardCount = m_boxInfo.Count;
        // Running index into m_boxInfo, advanced once per slot test whether or not that slot ends
        // up filled.
        int count = 0;

        m_rewardList = new GameObject[rewardCount_];
        for (int i = 0; i < rewardCount_; i++)
        {
            m_rewardList[i] = Instantiate(m_rewardItem) as GameObject;
            m_rewardList[i].SetActive(true);
            m_rewardList[i].transform.parent = m_rewardGrid.transform;
            m_rewardList[i].transform.localPosition = Vector3.zero;
            m_rewardList[i].transform.localScale = Vector3.one;

            // The post-increment tests the old value, so count - 1 inside the branch is the entry
            // for this slot; once the list runs out, the remaining slots are hidden.
            if (count++ < inputRewardCount)
            {
                // The stored name is a localization key set by OpenPreviewReward.
                m_rewardList[i].transform.FindChild("SubItem0/Name").GetComponent<UILabel>().text = Localization.instance.Get(m_boxInfo[count - 1].name);
                // Maids use the 128 icon set and a star row built from quality with the menu's
                // star prefab; every other type uses the 96 item icon set and no stars.
                if (m_boxInfo[count - 1].type == ETowerBoxReward.MAIDS)
                {
                    //icon;
                    UIMaidIcon128.SetTexture(m_rewardList[i].transform.FindChild("SubItem0/Icon").GetComponent<UITexture>(), m_boxInfo[count - 1].icon);
                    //stars;
                    UIMaidDetails.SetMaidStar(m_rewardList[i].transform.FindChild("SubItem0/Stars").GetComponent<UIGrid>(), m_boxInfo[count - 1].quality, 0, m_menuTower.StarPref);
                }
                else
                {
                    //icon;
                    UIItemIcon96.SetTexture(m_rewardList[i].transform.FindChild("SubItem0/Icon").GetComponent<UITexture>(), m_boxInfo[count - 1].icon);
                }
            }
            else
            {
                // An empty slot is hidden rather than destroyed, so the row keeps its layout.
                m_rewardList[i].transform.FindChild("SubItem0").gameObject.SetActive(false);
            }

            // Second slot of the row, handled the same way with the next entry.
            if (count++ < inputRewardCount)
            {
                m_rewardList[i].transform.FindChild("SubItem1/Name").GetComponent<UILabel>().text = Localization.instance.Get(m_boxInfo[count - 1].name);
                if (m_boxInfo[count - 1].type == ETowerBoxReward.MAIDS)
                {
                    //icon;
                    UIMaidIcon128.SetTexture(m_rewardList[i].transform.FindChild("SubItem1/Icon").GetComponent<UITexture>(), m_boxInfo[count - 1].icon);
                    //stars;
                    UIMaidDetails.SetMaidStar(m_rewardList[i].transform.FindChild("SubItem1/Stars").GetComponent<UIGrid>(), m_boxInfo[count - 1].quality, 0, m_menuTower.StarPref);
                }
                else
                {
                    //icon;
                    UIItemIcon96.SetTexture(m_rewardList[i].transform.FindChild("SubItem1/Icon").GetComponent<UITexture>(), m_boxInfo[count - 1].icon);
                }
            }
            else
            {
                m_rewardList[i].transform.FindChild("SubItem1").gameObject.SetActive(false);
            }

            // Third slot; after it count has moved three places, so the next row starts at the
            // following entry.
            if (count++ < inputRewardCount)
            {
                m_rewardList[i].transform.FindChild("SubItem2/Name").GetComponent<UILabel>().text = Localization.instance.Get(m_boxInfo[count - 1].name);
                if (m_boxInfo[count - 1].type == ETowerBoxReward.MAIDS)
                {
                    //icon;
                    UIMaidIcon128.SetTexture(m_rewardList[i].transform.FindChild("SubItem2/Icon").GetComponent<UITexture>(), m_boxInfo[count - 1].icon);
                    //stars;
                    UIMaidDetails.SetMaidStar(m_rewardList[i].transform.FindChild("SubItem2/Stars").GetComponent<UIGrid>(), m_boxInfo[count - 1].quality, 0, m_menuTower.StarPref);
                }
                else
                {
                    //icon;
                    UIItemIcon96.SetTexture(m_rewardList[i].transform.FindChild("SubItem2/Icon").GetComponent<UITexture>(), m_boxInfo[count - 1].icon);
                }
            }
            else
            {
                m_rewardList[i].transform.FindChild("SubItem2").gameObject.SetActive(false);
            }
        }
        // Lays out the rows once all of them are parented.
        m_rewardGrid.Reposition();
    }
    /// <summary>
    /// 选择塔类型
    /// </summary>
    /// <param name="objGame_">操作的物体</param>
    private void BtnSelectItem(GameObject objGame_)
    {
        // The clicked object's name must be a tower id, as set in RefreshSelectTower, or int.Parse
        // throws. Clicking the already selected tower, or clicking before the list exists, does
        // nothing.
        if (m_currSelectTowerId == int.Parse(objGame_.name) || m_towerList == null)
        {
            return;
        }
        // The property also updates UIMenuTower.CurrTowerId.
        CurrSelectTowerId = int.Parse(objGame_.name);

        // Exactly one entry is highlighted, the one at index selected id minus one; every other
        // entry's highlight is turned off.
        for (int i = 0; i < m_towerList.Length; i++)
        {
            if (i == m_currSelectTowerId - 1)
            {
                m_towerList[i].transform.FindChild("Open/spr_selected").gameObject.SetActive(true);
            }
            else
            {
                m_towerList[i].transform.FindChild("Open/spr_selected").gameObject.SetActive(false);
            }
        }

        // Reloads the reward preview for the new selection.
        PreviewTowerResult(m_currSelectTowerId);

        Debug.Log(objGame_.name);
    }
    /// <summary>
    /// 开始塔
    /// </summary>
    private void BtnEnterTower()
    {
        // With a tower in progress only that tower may be entered; picking another shows a notice
        // and stops. With none in progress any unlocked tower may be started.
        if (m_curr1TowerInfo.current_tower != 0 && m_curr1TowerInfo.current_tower != m_currSelectTowerId)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_TowerCloseding"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return;
        }
        else
        {
            // GetInt returns 0 for an absent key, so the first-time prompt keeps appearing until
            // FreeEnterTips stores 1.
            if (PlayerPrefs.GetInt("FirstEnterTower") != 1)
            {
                // The prompt text is passed as a key, and starting the tower is left to
                // FreeEnterTips once the player answers.
                Singleton<MenuMessageBox>.ins.Show("TOWER_FirstEnterTower", string.Empty, FreeEnterTips, UIWidget.Pivot.Center, 0, E_ModalLayer.System);
            }
            else
            {
                // Once the prompt has been accepted before, the engine starts the selected tower
                // directly.
                Singleton<PlayerInfoManager>.ins.TowerEngine.StartTower(m_currSelectTowerId);
            }
        }
        // Reached only on the paths that did not return early.
        Debug.Log("BtnEnterTower");
    }
    /// <summary>
    /// 首次进入弹出消息提示
    /// </summary>
    /// <param name="bSure_">判断</param>
    private void FreeEnterTips(bool bSure_)
    {
        // Only a confirmed prompt records the flag and starts the tower; declining leaves the flag
        // unset, so the prompt shows again next time.
        if (bSure_)
        {
            PlayerPrefs.SetInt("FirstEnterTower", 1);
            Singleton<PlayerInfoManager>.ins.TowerEngine.StartTower(m_currSelectTowerId);
        }
    }

    /// <summary>
    /// 刷新重置塔界面
    /// </summary>
    public void RefreshResetTower()
    {
        // Reloaded after a reset so the restart counts in the label are current.
        m_curr1TowerInfo = Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(1);
        m_lblTipsReset.text = string.Format(Localization.instance.Get("TOWER_SurplusTimes"), m_curr1TowerInfo.restart_times, m_curr1TowerInfo.remain_restart_times + m_curr1TowerInfo.restart_times);
        // The reset tower becomes the selection before the rebuild, which also updates the menu's
        // id through the property.
        CurrSelectTowerId = m_currResetTowerId;
        RefreshSelectTower();
    }

    /// <summary>
    /// 重置塔
    /// </summary>
    /// <param name="objGame_">操作的物体</param>
    private void BtnResetTower(GameObject objGame_)
    {
        // The clicked object is the reset button renamed to its tower id in RefreshSelectTower;
        // the id is kept for BtnSure and SureResetTower.
        m_currResetTowerId = int.Parse(objGame_.name);
        // Opens the reset panel owned by UIMenuTower and fills VIP level, restart counts and gold,
        // all read from the cached info and the local profile.
        m_menuTower.m_resetTimesMgr.SetActive(true);
        m_menuTower.m_lblVipLevel.text = string.Format(Localization.instance.Get("TOWER_VipLevel"), Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv);
        m_menuTower.m_lblsurplusTimes.text = string.Format(Localization.instance.Get("TOWER_SurplusTimes"), m_curr1TowerInfo.restart_times, m_curr1TowerInfo.remain_restart_times + m_curr1TowerInfo.restart_times);
        m_lblCurrGold.text = string.Format(Localization.instance.Get("TOWER_CurrGold"), Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold);
        // VIP players see the upgrade wording on the VIP button, others the wording for becoming
        // VIP.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv > 0)
        {
            m_menuTower.m_btnVipDesc.text = Localization.instance.Get("TOWER_BtnUpVip");
        }
        else
        {
            m_menuTower.m_btnVipDesc.text = Localization.instance.Get("TOWER_BtnVip");
        }
        // With restarts left, the price of the next one is shown; otherwise a red hint names the
        // VIP level that would allow more.
        if (IsResetTimes())
        {
            m_menuTower.m_resetTimesMoneyMgr.SetActive(true);
            m_menuTower.m_upVipDesc.gameObject.SetActive(false);
            m_menuTower.m_resetMoneyDesc.text = Localization.instance.Get("TOWER_ResetMoneyDesc");
            // The next restart is number restart_times + 1, priced at index restart_times; e.g. 2
            // restarts used shows index 2. Only restarts 1 to 5 have a case; beyond that the price
            // text keeps its previous value.
            switch (m_curr1TowerInfo.restart_times + 1)
            {
                case 1:
                    m_menuTower.m_resetMoney.text = StaticConfigure.ins.towerRefreshPriceConfigures[0].price.ToString();
                    break;
                case 2:
                    m_menuTower.m_resetMoney.text = StaticConfigure.ins.towerRefreshPriceConfigures[1].price.ToString();
                    break;
                case 3:
                    m_menuTower.m_resetMoney.text = StaticConfigure.ins.towerRefreshPriceConfigures[2].price.ToString();
                    break;
                case 4:
                    m_menuTower.m_resetMoney.text = StaticConfigure.ins.towerRefreshPriceConfigures[3].price.ToString();
                    break;
                case 5:
                    m_menuTower.m_resetMoney.text = StaticConfigure.ins.towerRefreshPriceConfigures[4].price.ToString();
                    break;
            }
        }
        else
        {
            m_menuTower.m_resetTimesMoneyMgr.SetActive(false);
            m_menuTower.m_upVipDesc.gameObject.SetActive(true);
            m_menuTower.m_upVipDesc.color = Color.red;
            // 11 is what NextResetTimesLv returns when no VIP row allows more restarts, so the
            // all-used text replaces the level. A non-VIP player lands in this branch with a
            // result of 1, so the hint names level 1.
            if (NextResetTimesLv() == 11)
            {
                m_menuTower.m_upVipDesc.text = Localization.instance.Get("TOWER_ResetTiemsOver");
            }
            else
            {
                m_menuTower.m_upVipDesc.text = string.Format(Localization.instance.Get("TOWER_UpVipDesc"), NextResetTimesLv());
            }
        }
    }

    private void BtnSure()
    {
        // Checks run in order and stop at the first failure: not VIP, no restarts at any level,
        // none at the current level, too little gold. The first and last offer the gold store
        // through BuyMoneyTips.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv < 1)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_NoVipTips"), null, BuyMoneyTips, UIWidget.Pivot.Center, 0, E_ModalLayer.System);
            return;
        }
        // Both conditions together mean no VIP row allows more restarts than have already been
        // used.
        if (!IsResetTimes() && NextResetTimesLv() == 11)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_NoResetTimes"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return;
        }
        // Here a higher VIP row would allow more restarts, so the player is told the level is too
        // low.
        if (!IsResetTimes())
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_NoVipLevel"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
            return;
        }
        // The price of the next restart is at index restart_times, the same entry BtnResetTower
        // displays.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold < StaticConfigure.ins.towerRefreshPriceConfigures[m_curr1TowerInfo.restart_times].price)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TOWER_NoMoneyTips"), null, BuyMoneyTips, UIWidget.Pivot.Center, 0, E_ModalLayer.System);
            return;
        }

        // Resetting a tower other than the selected one asks for confirmation through
        // SureResetTower; resetting the selected tower restarts it and closes the panel at once.
        if (m_currResetTowerId != m_currSelectTowerId)
        {
            Singleton<MenuMessageBox>.ins.Show("TOWER_SureResetTower", string.Empty, SureResetTower, UIWidget.Pivot.Center, 0, E_ModalLayer.System);
        }
        else
        {
            Singleton<PlayerInfoManager>.ins.TowerEngine.RestartTower(m_currResetTowerId);
            m_menuTower.m_resetTimesMgr.SetActive(false);
        }
    }
    /// <summary>
    /// 弹出消息提示操作是否正确
    /// </summary>
    /// <param name="bSure_">判断</param>
    private void SureResetTower(bool bSure_)
    {
        // Declining leaves the reset panel open; confirming restarts m_currResetTowerId and closes
        // it.
        if (bSure_)
        {
            Singleton<PlayerInfoManager>.ins.TowerEngine.RestartTower(m_currResetTowerId);
            m_menuTower.m_resetTimesMgr.SetActive(false);
        }
    }

    private void BtnCancel()
    {
        // Closing the panel leaves m_currResetTowerId as BtnResetTower set it.
        m_menuTower.m_resetTimesMgr.SetActive(false);
    }
    /// <summary>
    /// 弹出消息提示操作是否正确
    /// </summary>
    /// <param name="bSure_">判断</param>
    private void BuyMoneyTips(bool bSure_)
    {
        // Confirming opens the store on the gold exchange page; declining does nothing.
        if (bSure_)
        {
            Singleton<MenuStore>.ins.Show(MenuStore.StorePage.ExchangeGold, null);
        }
    }

    /// <summary>
    /// 购买钻石获取重置塔次数
    /// </summary>
    private void BtnVip()
    {
        // Opens the same store page as BuyMoneyTips, without a prompt.
        Singleton<MenuStore>.ins.Show(MenuStore.StorePage.ExchangeGold, null);
    }
    /// <summary>
    /// 是否还有重置塔次数
    /// </summary>
    /// <returns>判断</returns>
    private bool IsResetTimes()
    {
        // Non-VIP players have no restarts at all.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv < 1)
        {
            return false;
        }
        // The cap comes from the VIP table row at index vipLv - 1, e.g. VIP 3 reads row 2; this
        // returns false only when restart_times equals that cap.
        if (m_curr1TowerInfo.restart_times == StaticConfigure.ins.towerVipConfigures[Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv - 1].refreshTimeMax)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 返回下一个可用次数的VipLv
    /// </summary>
    /// <returns>下一个可用Vip等级</returns>
    private int NextResetTimesLv()
    {
        // A non-VIP player is pointed to VIP level 1.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv < 1)
        {
            return 1;
        }
        // The table is searched only when the current level's cap is reached; otherwise the method
        // falls through to 11.
        if (m_curr1TowerInfo.restart_times == StaticConfigure.ins.towerVipConfigures[Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv - 1].refreshTimeMax)
        {
            // Scans from the first row; the first row whose cap exceeds restart_times gives the
            // level as index plus one, e.g. caps 1, 2, 3 with 2 used returns 3.
            for (int i = 0; i < StaticConfigure.ins.towerVipConfigures.Length; i++)
            {
                if (StaticConfigure.ins.towerVipConfigures[i].refreshTimeMax > m_curr1TowerInfo.restart_times)
                {
                    return i + 1;
                }
            }
        }
        // 11 means no row qualified or the cap was not reached; callers compare against it.
        return 11;
    }

    /// <summary>
    /// 获得塔name
    /// </summary>
    /// <param name="towerId_">塔的ID</param>
    public string GetTowerName(int towerId_)
    {

        // Linear scan of the reward configuration by id; the first matching row wins, and an
        // unknown id yields an empty string. The result is used as a localization key.
        for (int i = 0; i < StaticConfigure.ins.towerRewardConfigures.Length; i++)
        {
            if (StaticConfigure.ins.towerRewardConfigures[i].id == towerId_)
            {
                return StaticConfigure.ins.towerRewardConfigures[i].towerName;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// 获得塔难度
    /// </summary>
    /// <param name="towerId_">塔ID</param>
    private string GetTowerDifficulty(int towerId_)
    {
        // Same lookup as GetTowerName, returning the difficulty localization key of the first
        // matching row.
        for (int i = 0; i < StaticConfigure.ins.towerRewardConfigures.Length; i++)
        {
            if (StaticConfigure.ins.towerRewardConfigures[i].id == towerId_)
            {
                return StaticConfigure.ins.towerRewardConfigures[i].towerDifficulty;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// 获得塔背景
    /// </summary>
    /// <param name="towerId_">塔ID</param>
    private string GetTowerBg(int towerId_)
    {
        // Same lookup, returning the banner texture name passed to UITowerBanner512.
        for (int i = 0; i < StaticConfigure.ins.towerRewardConfigures.Length; i++)
        {
            if (StaticConfigure.ins.towerRewardConfigures[i].id == towerId_)
            {
                return StaticConfigure.ins.towerRewardConfigures[i].towerBg;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// 是否首次进入塔
    /// </summary>
    private bool IsFirstEnter()
    {
        // Reads only tower 1's cached current_tower, where 0 means no tower is in progress.
        if (m_curr1TowerInfo.current_tower == 0)
        {
            return true;
        }
        return false;
    }

    private void BtnInfoText()
    {
        // Opens an info text under this object using title and content localization keys.
        InfoTextMgr.CreateInfoText(this.transform, "TOWER_InfoTitle", "TOWER_InfoContent");
    }
    private void BtnRewardL(GameObject objGame_)
    {
        // The reward button handlers only log the clicked object's name.
        Debug.Log(objGame_.name);
    }
    private void BtnRewardM(GameObject objGame_)
    {
        Debug.Log(objGame_.name);
    }
    private void BtnRewardR(GameObject objGame_)
    {
        Debug.Log(objGame_.name);
    }

    /// <summary>
    /// 预览塔的奖励
    /// </summary>
    /// <param name="towerId_">塔的ID</param>
    public void PreviewTowerResult(int towerId_)
    {
        // Type-1 slots are tallied per item id and type-2 slots per maid id, counting occurrences;
        // every other non-zero type becomes its own record with id 0 and count 1.
        Dictionary<int, int> itemReward = new Dictionary<int, int>();
        Dictionary<int, int> maidReward = new Dictionary<int, int>();
        List<BoxReward> boxRewards = new List<BoxReward>();

        // Every configuration row with this id contributes, so rewards spread over several rows
        // are combined into one preview.
        for (int i = 0; i < StaticConfigure.ins.towerRewardConfigures.Length; i++)
        {
            if (StaticConfigure.ins.towerRewardConfigures[i].id == towerId_)
            {
                // Each row has fifteen slots, itemType1 to itemType15 with matching itemID1 to
                // itemID15; a type of 0 marks an empty slot and adds nothing.
                TowerRewardConfigure Currenttrci = StaticConfigure.ins.towerRewardConfigures[i];
                // 1
                if (Currenttrci.itemType1 == 1)
                {
                    // The tally is searched for the id; if present its count rises by one,
                    // otherwise it starts at 1. E.g. slots 1 and 4 both holding item 501 end as
                    // itemReward[501] = 2.
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID1)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                // Breaking right after the write stops the enumeration once the
                                // dictionary has been changed.
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID1] = 1;
                        }
                    }
                    else
                    {
                        // An empty tally starts the id at one without searching.
                        itemReward[Currenttrci.itemID1] = 1;
                    }
                }
                else if (Currenttrci.itemType1 == 2)
                {
                    // Maid slots follow the same tally rules in maidReward.
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID1)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID1] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID1] = 1;
                    }
                }
                else if (Currenttrci.itemType1 != 0)
                {
                    // Other types are not merged: two slots of the same currency type add two
                    // records, each with count 1.
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType1;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 2
                if (Currenttrci.itemType2 == 1)
                {
                    // Slot 2 follows the slot 1 rules, reading itemType2 and itemID2 and sharing
                    // the same two tallies, so a match with slot 1 raises the existing count.
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID2)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID2] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID2] = 1;
                    }
                }
                else if (Currenttrci.itemType2 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID2)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID2] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID2] = 1;
                    }
                }
                else if (Currenttrci.itemType2 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType2;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 3
                if (Currenttrci.itemType3 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID3)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID3] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID3] = 1;
                    }
                }
                else if (Currenttrci.itemType3 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID3)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID3] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID3] = 1;
                    }
                }
                else if (Currenttrci.itemType3 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType3;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 4
                if (Currenttrci.itemType4 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID4)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID4] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID4] = 1;
                    }
                }
                else if (Currenttrci.itemType4 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID4)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID4] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID4] = 1;
                    }
                }
                else if (Currenttrci.itemType4 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType4;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 5
                if (Currenttrci.itemType5 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID5)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID5] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID5] = 1;
                    }
                }
                else if (Currenttrci.itemType5 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID5)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID5] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID5] = 1;
                    }
                }
                else if (Currenttrci.itemType5 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType5;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 6
                if (Currenttrci.itemType6 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID6)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID6] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID6] = 1;
                    }
                }
                else if (Currenttrci.itemType6 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID6)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID6] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID6] = 1;
                    }
                }
                else if (Currenttrci.itemType6 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType6;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 7
                if (Currenttrci.itemType7 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID7)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID7] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID7] = 1;
                    }
                }
                else if (Currenttrci.itemType7 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID7)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID7] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID7] = 1;
                    }
                }
                else if (Currenttrci.itemType7 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType7;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 8
                if (Currenttrci.itemType8 == 1)
                {
                    // Slot 8 again adds to the shared tallies; counts keep growing across all
                    // fifteen slots and across matching rows.
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID8)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID8] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID8] = 1;
                    }
                }
                else if (Currenttrci.itemType8 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID8)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID8] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID8] = 1;
                    }
                }
                else if (Currenttrci.itemType8 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType8;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 9
                if (Currenttrci.itemType9 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID9)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID9] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID9] = 1;
                    }
                }
                else if (Currenttrci.itemType9 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID9)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID9] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID9] = 1;
                    }
                }
                else if (Currenttrci.itemType9 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType9;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 10
                if (Currenttrci.itemType10 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID10)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID10] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID10] = 1;
                    }
                }
                else if (Currenttrci.itemType10 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID10)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID10] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID10] = 1;
                    }
                }
                else if (Currenttrci.itemType10 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType10;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 11
                if (Currenttrci.itemType11 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID11)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID11] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID11] = 1;
                    }
                }
                else if (Currenttrci.itemType11 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID11)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID11] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID11] = 1;
                    }
                }
                else if (Currenttrci.itemType11 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType11;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 12
                if (Currenttrci.itemType12 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID12)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID12] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID12] = 1;
                    }
                }
                else if (Currenttrci.itemType12 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID12)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID12] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID12] = 1;
                    }
                }
                else if (Currenttrci.itemType12 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType12;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 13
                if (Currenttrci.itemType13 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID13)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID13] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID13] = 1;
                    }
                }
                else if (Currenttrci.itemType13 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID13)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID13] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID13] = 1;
                    }
                }
                else if (Currenttrci.itemType13 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType13;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 14
                if (Currenttrci.itemType14 == 1)
                {
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID14)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID14] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID14] = 1;
                    }
                }
                else if (Currenttrci.itemType14 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID14)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID14] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID14] = 1;
                    }
                }
                else if (Currenttrci.itemType14 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType14;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
                // 15
                if (Currenttrci.itemType15 == 1)
                {
                    // Slot 15 is the last slot read from each row.
                    if (itemReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in itemReward)
                        {
                            if (kvp.Key == Currenttrci.itemID15)
                            {
                                int tempValue = kvp.Value + 1;
                                itemReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            itemReward[Currenttrci.itemID15] = 1;
                        }
                    }
                    else
                    {
                        itemReward[Currenttrci.itemID15] = 1;
                    }
                }
                else if (Currenttrci.itemType15 == 2)
                {
                    if (maidReward.Count > 0)
                    {
                        bool isCheck = false;
                        foreach (KeyValuePair<int, int> kvp in maidReward)
                        {
                            if (kvp.Key == Currenttrci.itemID15)
                            {
                                int tempValue = kvp.Value + 1;
                                maidReward[kvp.Key] = tempValue;
                                isCheck = true;
                                break;
                            }
                        }
                        if (!isCheck)
                        {
                            maidReward[Currenttrci.itemID15] = 1;
                        }
                    }
                    else
                    {
                        maidReward[Currenttrci.itemID15] = 1;
                    }
                }
                else if (Currenttrci.itemType15 != 0)
                {
                    BoxReward boxReward = new BoxReward();
                    boxReward.type = Currenttrci.itemType15;
                    boxReward.id = 0;
                    boxReward.mail = 0;
                    boxReward.count = 1;
                    boxRewards.Add(boxReward);
                }
            }
        }
        // Item tallies are appended after the per-slot records, each carrying the item id and its
        // occurrence count.
        foreach (KeyValuePair<int, int> kvp in itemReward)
        {
            BoxReward boxReward = new BoxReward();
            boxReward.type = (int)ERewardType.REWARD_PROPS;
            boxReward.id = kvp.Key;
            boxReward.mail = 0;
            boxReward.count = kvp.Value;
            boxRewards.Add(boxReward);
        }
        // Maid tallies are appended after the item tallies, each with the maid id and its
        // occurrence count.
        foreach (KeyValuePair<int, int> kvp in maidReward)
        {
            BoxReward boxReward = new BoxReward();
            boxReward.type = (int)ERewardType.REWARD_MAID;
            boxReward.id = kvp.Key;
            boxReward.mail = 0;
            boxReward.count = kvp.Value;
            boxRewards.Add(boxReward);
        }
        // Reversing the whole list puts the maid tallies first, then the item tallies, then the
        // other records in reverse slot order.
        boxRewards.Reverse();
        // Converts and draws the preview; with no matching row the list is empty and RefreshReward
        // shows a single empty row.
        OpenPreviewReward(boxRewards.ToArray());
    }
}
