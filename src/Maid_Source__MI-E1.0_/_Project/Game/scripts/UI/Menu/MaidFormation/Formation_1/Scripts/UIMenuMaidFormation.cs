/*
 * Edits one formation category, Explore or Tower, made of a front team of maid ids, a combo team,
 * a captain and a set of item slots. Initialize copies the stored formation into working lists,
 * and UpdateMenu rebuilds the view for the active tab, first pruning ids that are no longer
 * eligible and re-picking the captain. Selection popups, the captain picker and auto formation
 * change the working lists and then call UpdateMenu. OnOK writes the result back: by a server
 * request when the connection state is not Local, otherwise straight into the profile through
 * SaveToLocalPlayer, and then unloads.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMenuMaidFormation : MenuRootController
{
    public UIMaidList m_maidList;
    public UITeamInfoFront m_teamInfoFront;
    public UITeamInfoCombo m_teamInfoCombo;
    public UITeamInfoItem m_teamInfoItem;
    public UITabPage m_tabFront;
    public UITabPage m_tabCombo;
    public UITabPage m_tabItem;
    public UITabPage m_tabMaidList;
    public UITabPage m_tabItemList;
    public Transform m_transTagLeaderParent;
    public Transform m_transTagLeader;
    public UIItemList m_itemList;
    public UIButtonLock m_btnLock;
    public UITabSetLeader m_tabSetLeader;
    public UILabel m_lbCP;
    public UILabel m_lbCategory;
    public UISprite[] m_sprHighlights;

    /// <summary>
    /// Eligible maids, rebuilt by each UpdateMenu from the player's maids minus the alchemy
    /// formation and, for Tower, minus maids with towerDead == 1.
    /// </summary>
    private List<MaidInfo> m_maids;
    /// <summary>
    /// Maid id of the captain, or 0 when the front team is empty; UpdateMenu keeps it a member of
    /// m_frontTeam.
    /// </summary>
    private long m_captain;
    /// <summary>
    /// Working copy of the item slots as item config ids, where 0 marks an empty slot; the profile
    /// changes only when saved.
    /// </summary>
    private int[] m_itemFormation;

    /// <summary>
    /// Ids with no zero entries; only the first four are written out when saving.
    /// </summary>
    private List<long> m_frontTeam = new List<long>();	// Team #1
    private List<long> m_comboTeam = new List<long>();	// Team #2
    public E_FormationCategory m_category;

    /// <summary>
    /// When non-null, it replaces the manager's local player for every read made through
    /// LocalPlayer.
    /// </summary>
    private PlayerInfo m_tutorialPlayer; // tutorial player
    /// <summary>
    /// Values are used as indices into m_sprHighlights, so the array must be ordered Front, Combo,
    /// Item.
    /// </summary>
    private enum E_FormationType
    {
        Front,	// Team #1
        Combo,	// Team #2
        Item,
    }
    /// <summary>
    /// Starts at Front, the first enum value, so the first UpdateMenu shows the front tab.
    /// </summary>
    private E_FormationType m_curFormation;

    private PlayerInfo LocalPlayer { get { return m_tutorialPlayer ?? Singleton<PlayerInfoManager>.ins.LocalPlayer; } }
    /// <summary>
    /// Must be called before the menu is used. The front team comes from the first four formation
    /// slots and the combo team from the slots after them, with zero ids dropped, so stored slots
    /// [5, 0, 7, 0] give a front team of [5, 7].
    /// </summary>
    public void Initialize(PlayerInfo player, E_FormationCategory category)
    {
        m_category = category;

        m_tutorialPlayer = player;
        PlayerInfo _Player = LocalPlayer;
        {
            if (m_category == E_FormationCategory.Explore)
            {
                // front team
                m_frontTeam = new List<long>(_Player.profile.formation.SubArray(0, 4)).FindAll(x => x > 0);
                // combo team
                m_comboTeam = new List<long>(_Player.profile.formation.SubArray(4, 8)).FindAll(x => x > 0);
                m_captain = _Player.profile.captain;
            }
            else
            {
                // front team
                m_frontTeam = new List<long>(_Player.profile.tower_formation.SubArray(0, 4)).FindAll(x => x > 0);
                // combo team
                m_comboTeam = new List<long>(_Player.profile.tower_formation.SubArray(4, 8)).FindAll(x => x > 0);
                m_captain = _Player.profile.tower_captain;
            }
        }
        // Copied into a new array so that item edits do not touch the profile until OnOK saves
        // them.
        m_itemFormation = new List<int>(_Player.profile.itemformation).ToArray();

        // The key is built from the enum name, so Explore looks up "MAID_ExploreTeam".
        m_lbCategory.text = Localization.instance.Get("MAID_" + m_category.ToString() + "Team");
        UpdateMenu();
        // Registered after the first UpdateMenu; OnDestroy removes the same handler.
        Singleton<SignalSlot>.ins.Register(E_SignalType.OnPlayerChange, OnPlayerChange, false);
    }
    void OnDestroy()
    {
        Singleton<SignalSlot>.ins.Unregister(E_SignalType.OnPlayerChange, OnPlayerChange);
    }
    private void OnPlayerChange(object obj)
    {
        UpdateMenu();
    }

    /// <summary>
    /// The tabs share one maid list and one item list, so every refresh fully refills whichever one
    /// the active tab shows.
    /// </summary>
    private void UpdateMenu()
    {
        m_maids = new List<MaidInfo>(LocalPlayer.maids);
        // alchemy
        MaidInfo.RemoveMaids(m_maids, LocalPlayer.profile.alchemyformation);
        if (m_category == E_FormationCategory.Tower)
        {
            // tower
            MaidInfo.RemoveMaids(m_maids, x => x.towerDead == 1);
        }
        // captain
        m_transTagLeader.parent = m_transTagLeaderParent;
        m_transTagLeader.gameObject.SetActive(false);
        // Drops team members that left the eligible pool, such as a maid moved to alchemy or one
        // that died in the tower.
        m_frontTeam.RemoveAll(id => !m_maids.Exists(maid => maid.id == id));
        m_comboTeam.RemoveAll(id => !m_maids.Exists(maid => maid.id == id));

        // With a front team of [12, 30] and captain 7, the captain becomes 12; with an empty front
        // team it becomes 0.
        if (m_frontTeam.Count < 1)
        {
            m_captain = 0;
        }
        else if (!m_frontTeam.Exists(x => x == m_captain))
        {
            m_captain = m_frontTeam[0];
        }
        if (m_curFormation == E_FormationType.Front)
        {
            m_sprHighlights[(int)E_FormationType.Front].enabled = true;
            m_sprHighlights[(int)E_FormationType.Combo].enabled = false;
            m_sprHighlights[(int)E_FormationType.Item].enabled = false;

            m_tabFront.isChecked = true;
            List<MaidInfo> _Maids = MaidInfo.GetMaidsByID(m_maids, m_frontTeam.ToArray());
            // The second argument is 4 here and 8 for combos, matching the slot counts used when
            // saving.
            m_maidList.SetMaids(_Maids.ToArray(), 4);
            if (m_captain > 0)
            {
                foreach (UIMaidInfo item in m_maidList.m_maidInfoList)
                {
                    // Entries with no maid node have no id to compare, so they are skipped.
                    if (item.m_maidNode == null)
                        continue;

                    if (item.m_maidNode.m_info.id == m_captain)
                    {
                        m_transTagLeader.parent = item.transform;
                        m_transTagLeader.localPosition = Vector3.zero;
                        m_transTagLeader.gameObject.SetActive(true);
                        break;
                    }
                }
            }

            m_teamInfoFront.SetMaids(_Maids, m_captain);
            m_maidList.ResetPosition();
            m_tabMaidList.isChecked = true;

            // The CP label always sums both teams, whichever tab is shown, against the player's
            // total.
            List<MaidInfo> _MaidsCombo = MaidInfo.GetMaidsByID(m_maids, m_comboTeam.ToArray());
            int _CP = MaidInfo.GetCPByMaids(_MaidsCombo);
            _CP += MaidInfo.GetCPByMaids(_Maids);
            m_lbCP.text = "CP: " + _CP + "/" + LocalPlayer.CPColored;
        }
        else if (m_curFormation == E_FormationType.Combo)
        {
            m_sprHighlights[(int)E_FormationType.Front].enabled = false;
            m_sprHighlights[(int)E_FormationType.Combo].enabled = true;
            m_sprHighlights[(int)E_FormationType.Item].enabled = false;

            m_tabCombo.isChecked = true;
            List<MaidInfo> _Maids = MaidInfo.GetMaidsByID(m_maids, m_comboTeam.ToArray());
            m_maidList.SetMaids(_Maids.ToArray(), 8);
            List<SkillConfigure> _Combos = MaidInfo.GetBattleCombosByMaids(_Maids);
            m_teamInfoCombo.SetCombos(_Combos);
            m_maidList.ResetPosition();
            m_tabMaidList.isChecked = true;

            List<MaidInfo> _MaidsFront = MaidInfo.GetMaidsByID(m_maids, m_frontTeam.ToArray());
            int _CP = MaidInfo.GetCPByMaids(_Maids);
            _CP += MaidInfo.GetCPByMaids(_MaidsFront);
            m_lbCP.text = "CP: " + _CP + "/" + LocalPlayer.CPColored;
        }
        else
        {
            m_sprHighlights[(int)E_FormationType.Front].enabled = false;
            m_sprHighlights[(int)E_FormationType.Combo].enabled = false;
            m_sprHighlights[(int)E_FormationType.Item].enabled = true;

            m_tabItem.isChecked = true;

            // Each node's m_index is its slot position, which OnItemClicked and
            // OnItemFormationChange use to index m_itemFormation.
            List<ItemInfo> _ItemInfoList = LocalPlayer.GetItemInfos(m_itemFormation);
            List<ItemNode> _ItemList = new List<ItemNode>();
            for (int i = 0; i < _ItemInfoList.Count; ++i)
            {
                ItemInfo item = _ItemInfoList[i];
                ItemNode node = new ItemNode
                {
                    m_item = item,
                    m_index = i
                };
                _ItemList.Add(node);
            }
            m_itemList.SetItems(_ItemList);
            m_teamInfoItem.SetItems(_ItemList);
            m_tabItemList.isChecked = true;
        }
    }

    /// <summary>
    /// Explore needs at least one front maid. Tower may be saved with an empty front team.
    /// </summary>
    private void OnOK()
    {
        if (m_frontTeam.Count < 1 && m_category == E_FormationCategory.Explore)
        {
            OnFront();
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_frontOneMaid"), string.Empty, UIWidget.Pivot.Center, null);
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            // Twelve slots: 0–3 hold the front team and 4–11 the combo team, with unused slots set
            // to 0 and members past four or eight left out.
            long[] _BattleFormation = new long[12];
            for (int i = 0; i < 4; ++i)
            {
                _BattleFormation[i] = i < m_frontTeam.Count ? m_frontTeam[i] : 0;
            }
            for (int i = 0; i < 8; ++i)
            {
                _BattleFormation[i + 4] = i < m_comboTeam.Count ? m_comboTeam[i] : 0;
            }
            SimpleJson.JsonObject _Send = new SimpleJson.JsonObject();
            _Send.Add("battleformation", _BattleFormation);
            _Send.Add("itemformation", m_itemFormation);
            _Send.Add("captain", m_captain);
            if (m_category == E_FormationCategory.Explore)
            {
                // If StandardErrorHandler returns true, the menu stays open. On success the
                // formation is copied into the profile before unloading.
                MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.adjustBattleInfo", _Send, E_SignalType.OnUpdateFormation, (data) =>
                {
                    if (data.StandardErrorHandler())
                    {
                        return;
                    }
                    SaveToLocalPlayer();
                    Unload();
                });
            }
            else
            {
                // The Tower request signals OnPlayerChange and unloads without calling
                // SaveToLocalPlayer.
                MonoSingleton<WWWConnect>.ins.Request("area.towerHandler.adjustTowerBattleInfo", _Send, E_SignalType.OnPlayerChange, (data) =>
                {
                    if (data.StandardErrorHandler())
                    {
                        return;
                    }
                    Unload();
                });
            }
        }
        else
        {
            // With a Local connection no request is made and the profile is updated directly.
            SaveToLocalPlayer();
            Unload();
        }
    }

    /// <summary>
    /// Uses the same twelve-slot layout as OnOK and writes into the existing profile arrays, which
    /// must hold at least twelve entries.
    /// </summary>
    private void SaveToLocalPlayer()
    {
        if (m_category == E_FormationCategory.Explore)
        {
            for (int i = 0; i < 4; ++i)
            {
                LocalPlayer.profile.formation[i] = i < m_frontTeam.Count ? m_frontTeam[i] : 0;
            }
            for (int i = 0; i < 8; ++i)
            {
                LocalPlayer.profile.formation[i + 4] = i < m_comboTeam.Count ? m_comboTeam[i] : 0;
            }
            LocalPlayer.profile.captain = m_captain;
        }
        else
        {
            for (int i = 0; i < 4; ++i)
            {
                LocalPlayer.profile.tower_formation[i] = i < m_frontTeam.Count ? m_frontTeam[i] : 0;
            }
            for (int i = 0; i < 8; ++i)
            {
                LocalPlayer.profile.tower_formation[i + 4] = i < m_comboTeam.Count ? m_comboTeam[i] : 0;
            }
            LocalPlayer.profile.tower_captain = m_captain;
        }
        // Stores the working array itself in the profile, not a copy.
        LocalPlayer.profile.itemformation = m_itemFormation;
    }
    private void OnBack()
    {
        Unload();
    }

    private void OnFront()
    {
        // Choosing the tab that is already open does nothing, so OnOK's call to OnFront does not
        // refresh the menu when Front is already shown.
        if (m_curFormation == E_FormationType.Front)
            return;

        m_curFormation = E_FormationType.Front;
        UpdateMenu();
    }

    private void OnCombo()
    {
        if (m_curFormation == E_FormationType.Combo)
            return;

        m_curFormation = E_FormationType.Combo;
        UpdateMenu();
    }

    private void OnItem()
    {
        if (m_curFormation == E_FormationType.Item)
            return;

        m_curFormation = E_FormationType.Item;
        UpdateMenu();
    }

    /// <summary>
    /// Builds the front-team popup from all the player's maids. The first matching reason wins, in
    /// this order: in combo, in alchemy, in carriage, CP or type, tower dead. Any other maid
    /// already in the front team is preselected.
    /// </summary>
    private void SelectFrontMaids()
    {
        PlayerInfo _Player = LocalPlayer;
        List<MaidSelNode> _MaidList = new List<MaidSelNode>();
        List<MaidInfo> _MaidsCombo = MaidInfo.GetMaidsByID(_Player.maidList, m_comboTeam.ToArray());
        int _CPCombo = MaidInfo.GetCPByMaids(_MaidsCombo);
        int _CP = _Player.CP;
        foreach (var maid in _Player.maidList)
        {
            MaidSelNode node = new MaidSelNode { m_info = maid };
            if (m_comboTeam.Exists(x => x == maid.id))
            {
                node.m_isExcluded = true;
                node.m_reason = "MAID_ReasonInCombo";
            }
            else if (_Player.profile.alchemyformation.Exists(maid.id))
            {
                node.m_isExcluded = true;
                node.m_reason = "MAID_ReasonInAlchemy";
            }
            else if (CarriageInfo.IsInCarriage(_Player, maid.id))
            {
                node.m_isExcluded = true;
                node.m_reason = "MAID_ReasonCarriage";
            }
            else if (maid.CachedConf.Type != E_MaidType.Normal || maid.CachedConf.carriagePoint > _CP - _CPCombo)
            {
                node.m_isExcluded = true;
                node.m_reason = "MAID_ReasonCP";
            }
            else if (m_category == E_FormationCategory.Tower && maid.towerDead == 1)
            {
                node.m_isExcluded = true;
                node.m_reason = "MAID_ReasonTowerDead";
            }
            else if (m_frontTeam.Exists(x => x == maid.id))
            {
                node.m_isSelected = true;
            }
            _MaidList.Add(node);
        }

        Singleton<MenuMaidSelection>.ins.Show(_MaidList, 4, _CPCombo, _CP, false, OnFrontTeamChange, true);
    }

    /// <summary>
    /// Lists the combos the player could form and checks each one against a pool of free maids: all
    /// maids minus the front team, alchemy, carriages and, for Tower, dead maids.
    /// </summary>
    private void SelectComboMaids()
    {
        PlayerInfo _Player = LocalPlayer;
        List<MaidInfo> _MaidList1 = _Player.maidList;
        List<MaidInfo> _MaidsFront = MaidInfo.GetMaidsByID(_MaidList1, m_frontTeam.ToArray());
        List<MaidInfo> _MaidsCombo = MaidInfo.GetMaidsByID(_MaidList1, m_comboTeam.ToArray());
        List<MaidInfo> _MaidsAlchemy = MaidInfo.GetMaidsByID(_MaidList1, _Player.profile.alchemyformation);
        List<MaidInfo> _MaidsCarriage = new List<MaidInfo>();
        for (int i = 0, imax = CarriageInfo.MaxCarriageCount; i < imax; ++i)
        {
            _MaidsCarriage.AddRange(MaidInfo.GetMaidsByID(_MaidList1, CarriageInfo.GetCarriageInfo(_Player, i).members));
        }

        // Current combo members stay in the pool during the checks so their own combos are not
        // marked as blocked; they are removed at the end.
        List<MaidInfo> _MaidList2 = new List<MaidInfo>(_MaidList1);
        MaidInfo.RemoveMaids(_MaidList2, m_frontTeam.ToArray());
        MaidInfo.RemoveMaids(_MaidList2, _Player.profile.alchemyformation);
        for (int i = 0, imax = CarriageInfo.MaxCarriageCount; i < imax; ++i)
        {
            MaidInfo.RemoveMaids(_MaidList2, CarriageInfo.GetCarriageInfo(_Player, i).members);
        }
        if (m_category == E_FormationCategory.Tower)
        {
            MaidInfo.RemoveMaids(_MaidList2, x => x.towerDead == 1);
        }

        // Despite its name, this holds the front team's CP, and the budget for combos is what
        // remains of the player's CP.
        int _CPCombo = MaidInfo.GetCPByMaids(_MaidsFront);
        int _CP = _Player.CP - _CPCombo;
        List<ComboSelNode> _Combos = UIComboSelList.GetBattleCombosByMaids(_MaidList1);
        foreach (var combo in _Combos)
        {
            // Combos already excluded by GetBattleCombosByMaids keep their state and reason.
            if (combo.m_isExcluded)
                continue;

            if (combo.m_conf.TotalCPCost > _CP)
            {
                combo.m_isExcluded = true;
                combo.m_reason = Localization.instance.Get("MAID_ReasonCP");
                continue;
            }

            foreach (var maidConf in combo.m_conf.MaidConfs)
            {
                // Members are matched by config id. The first member with no free maid blocks the
                // combo, and the reason gives that maid's name and the first cause found in the
                // order front, alchemy, carriage, otherwise tower dead.
                if (!_MaidList2.Exists(x => x.configid == maidConf.id))
                {
                    combo.m_isExcluded = true;
                    combo.m_reason = maidConf.FullName + "\n";
                    if (_MaidsFront.Exists(x => x.configid == maidConf.id))
                    {
                        combo.m_reason += Localization.instance.Get("MAID_ReasonInFront");
                    }
                    else if (_MaidsAlchemy.Exists(x => x.configid == maidConf.id))
                    {
                        combo.m_reason += Localization.instance.Get("MAID_ReasonInAlchemy");
                    }
                    else if (_MaidsCarriage.Exists(x => x.configid == maidConf.id))
                    {
                        combo.m_reason += Localization.instance.Get("MAID_ReasonCarriage");
                    }
                    else
                    {
                        combo.m_reason += Localization.instance.Get("MAID_ReasonTowerDead");
                    }
                    break;
                }
            }
        }

        // The popup receives the current combo members separately, plus the free pool without
        // them.
        MaidInfo.RemoveMaids(_MaidList2, m_comboTeam.ToArray());
        Singleton<MenuComboSelection>.ins.Show(_Combos.ToArray(), _MaidsCombo, _MaidList2, 8, _CPCombo, _Player.CP, OnComboTeamChange);
    }

    private void OnMaidClicked(GameObject go)
    {
        // Any tab other than Front opens the combo selection.
        if (m_curFormation == E_FormationType.Front)
        {
            SelectFrontMaids();
        }
        else
        {
            SelectComboMaids();
        }
    }

    private void ClickFirstItem()
    {
        // Opens the selection for slot 0 and needs the item list to have at least one entry.
        OnItemClicked(m_itemList.m_uiItemInfoList[0].gameObject);
    }

    private void OnItemClicked(GameObject go)
    {
        UIItemInfo _UIItemInfo = go.GetComponent<UIItemInfo>();
        int itemIndex = _UIItemInfo.m_node.m_index;
        PlayerInfo _Player = LocalPlayer;
        List<ItemNode> _ItemNodeList = new List<ItemNode>();
        List<ItemNode> _ItemNodeExclude = m_itemList.m_itemNodeList.FindAll(x => x.m_item != null);
        // Only offensive and defensive items are offered, each tagged with the clicked slot's
        // index.
        foreach (var item in _Player.itemList)
        {
            if (item.CachedConf.Type != E_ItemType.Offensive && item.CachedConf.Type != E_ItemType.Defensive)
                continue;

            ItemNode node = new ItemNode { m_item = item, m_index = itemIndex };
            // Items sharing an item group with a filled other slot are excluded. If slot 0 holds a
            // group-A item and slot 1 is clicked, every group-A item is excluded, while slot 1's
            // own current item does not count.
            if (_ItemNodeExclude.Exists(x => x.m_index != itemIndex &&
                x.m_item.CachedConf.ItemGroupType == item.CachedConf.ItemGroupType))
            {
                node.m_isExcluded = true;
                node.m_reason = "MAID_ReasonSameItem";
            }
            else if (item.configid == m_itemFormation[itemIndex])
            {
                node.m_isSelected = true;
            }
            _ItemNodeList.Add(node);
        }

        Singleton<MenuItemSelection>.ins.Show(_ItemNodeList, OnItemFormationChange);
    }

    private void OnFrontTeamChange(long[] maidIDs)
    {
        // The popup's ids replace the team, and UpdateMenu then prunes them and re-picks the
        // captain if needed.
        m_frontTeam = new List<long>(maidIDs);
        UpdateMenu();
    }

    private void OnComboTeamChange(long[] maidIDs)
    {
        m_comboTeam = new List<long>(maidIDs);
        UpdateMenu();
    }

    private void OnItemFormationChange(ItemNode itemNode)
    {
        // A null node means the selection was cancelled. A node with no item clears the slot to 0.
        if (itemNode == null)
            return;

        m_itemFormation[itemNode.m_index] = itemNode.m_item != null ? itemNode.m_item.configid : 0;
        UpdateMenu();
    }

    private void OnSetCaptain(GameObject go)
    {
        // Opens the leader picker with the front ids and highlights every front-team entry.
        m_tabSetLeader.Show(m_frontTeam.ToArray());
        foreach (Transform item in m_teamInfoFront.m_table.transform)
        {
            item.GetComponent<UIMaidSkillOutline>().Highlight(true);
        }
    }

    private void OnSetLeader(GameObject go)
    {
        m_tabSetLeader.Hide();
        UISetLeader _UISetLeader = go.GetComponent<UISetLeader>();
        // Accepts only an index inside the front team that points to a nonzero id; any other click
        // just removes the highlights.
        if (_UISetLeader != null && _UISetLeader.m_index < m_frontTeam.Count && m_frontTeam[_UISetLeader.m_index] > 0)
        {
            m_captain = m_frontTeam[_UISetLeader.m_index];
            // Each change to the front team ends in UpdateMenu, which prunes it to members of
            // m_maids, so this lookup finds the new captain.
            MaidInfo _Maid = m_maids.Find(x => x.id == m_captain);
            // The voice is played only for a maid whose form is above 0, using the key of its
            // config voice plus "_01".
            if (_Maid.form > 0)
            {
                MonoSingleton<AudioManager>.ins.StopAllVOX();
                MonoSingleton<AudioManager>.ins.PlayVOX(_Maid.CachedConf.voice + "_01", 0f);
            }
            UpdateMenu();
        }
        else
        {
            foreach (Transform item in m_teamInfoFront.m_table.transform)
            {
                item.GetComponent<UIMaidSkillOutline>().Highlight(false);
            }
        }
    }

    private void OnAutoFormation(GameObject go)
    {
        // On the item tab nothing is rebuilt and the menu just refreshes.
        if (m_curFormation == E_FormationType.Front)
        {
            DoAutoFormationFront();
        }
        else if (m_curFormation == E_FormationType.Combo)
        {
            DoAutoFormationCombo();
        }
        UpdateMenu();
    }

    /// <summary>
    /// Rebuilds the front team from maids not in alchemy, the combo team, a carriage or, for Tower,
    /// among the dead. Candidates are sorted by health plus attack plus defence, highest first.
    /// </summary>
    private void DoAutoFormationFront()
    {
        m_frontTeam.Clear();
        PlayerInfo _Player = LocalPlayer;
        List<MaidInfo> _Maids = new List<MaidInfo>(_Player.maidList);
        MaidInfo.RemoveMaids(_Maids, _Player.profile.alchemyformation);
        MaidInfo.RemoveMaids(_Maids, m_comboTeam.ToArray());
        for (int i = 0, imax = CarriageInfo.MaxCarriageCount; i < imax; ++i)
        {
            MaidInfo.RemoveMaids(_Maids, CarriageInfo.GetCarriageInfo(_Player, i).members);
        }
        if (m_category == E_FormationCategory.Tower)
        {
            MaidInfo.RemoveMaids(_Maids, x => x.towerDead == 1);
        }
        _Maids.Sort((x, y) => (y.CardHealth + y.CardAttack + y.CardDefence) - (x.CardHealth + x.CardAttack + x.CardDefence));
        // The combo team's CP is taken from the pruned m_maids, while the candidates come from the
        // full maid list.
        List<MaidInfo> _MaidsCombo = MaidInfo.GetMaidsByID(m_maids, m_comboTeam.ToArray());
        int _CPCombo = MaidInfo.GetCPByMaids(_MaidsCombo);
        int _CP = Mathf.Max(0, _Player.CP - _CPCombo);
        List<MaidInfo> _MaidsFront = new List<MaidInfo>();
        foreach (var maid in _Maids)
        {
            // Greedy choice within the budget, skipping repeated config ids. With a budget of 50
            // and sorted costs 30, 25, 15, it picks 30 (20 left), skips 25 and picks 15 (5 left).
            if (maid.CachedConf.carriagePoint <= _CP && _MaidsFront.Count < 4 &&
                !_MaidsFront.Exists(x => x.configid == maid.configid)) // The same NPC will be denied
            {
                _CP -= maid.CachedConf.carriagePoint;
                _MaidsFront.Add(maid);
                if (_MaidsFront.Count >= 4)
                    break;
            }
        }
        foreach (var maid in _MaidsFront)
        {
            m_frontTeam.Add(maid.id);
        }
    }

    /// <summary>
    /// Rebuilds the combo team from free maids within the CP left after the front team, adding
    /// whole combos cheapest-first until nothing more fits.
    /// </summary>
    private void DoAutoFormationCombo()
    {
        m_comboTeam.Clear();
        PlayerInfo _Player = LocalPlayer;
        List<MaidInfo> _Maids = new List<MaidInfo>(_Player.maidList);
        MaidInfo.RemoveMaids(_Maids, _Player.profile.alchemyformation);
        MaidInfo.RemoveMaids(_Maids, m_frontTeam.ToArray());
        for (int i = 0, imax = CarriageInfo.MaxCarriageCount; i < imax; ++i)
        {
            MaidInfo.RemoveMaids(_Maids, CarriageInfo.GetCarriageInfo(_Player, i).members);
        }
        if (m_category == E_FormationCategory.Tower)
        {
            MaidInfo.RemoveMaids(_Maids, x => x.towerDead == 1);
        }
        List<MaidInfo> _MaidsFront = MaidInfo.GetMaidsByID(m_maids, m_frontTeam.ToArray());
        int _CPFront = MaidInfo.GetCPByMaids(_MaidsFront);
        int _CP = Mathf.Max(0, _Player.CP - _CPFront);
        List<SkillConfigure> _Combos = MaidInfo.GetBattleCombosByMaids(_Maids);
        // Combos whose full cost already exceeds the budget are dropped; the index steps back
        // after each removal so no entry is skipped.
        for (int i = 0; i < _Combos.Count; ++i)
        {
            if (_Combos[i].TotalCPCost > _CP)
            {
                _Combos.RemoveAt(i);
                --i;
            }
        }
        List<MaidInfo> comboMaids = new List<MaidInfo>();
        while (true)
        {
            // Each round drops combos that the chosen maids already fully cover, then sorts the
            // rest by the cost still needed, cheapest first.
            _Combos = _Combos.FindAll(x => x.GetCostNeeded(comboMaids) > 0);
            _Combos.Sort((x, y) => x.GetCostNeeded(comboMaids) - y.GetCostNeeded(comboMaids));
            bool anyAdded = false;
            for (int i = 0; i < _Combos.Count; ++i)
            {
                // Only the cheapest combo whose missing maids fit into the free slots of eight is
                // tried. If it costs too much, the loop ends, since every later combo costs at
                // least as much. For example, with a budget of 40 and needed costs 10, 25 and 30,
                // it takes 10 and then 25, and stops at 30 > 5.
                if (_Combos[i].GetMaidsCountNeeded(comboMaids) <= 8 - comboMaids.Count)
                {
                    int _CPCost = _Combos[i].GetCostNeeded(comboMaids);
                    if (_CPCost <= _CP)
                    {
                        anyAdded = true;
                        _CP -= _CPCost;
                        // The needed maids move from the pool into the team, so the next round's
                        // costs reflect them.
                        List<MaidInfo> maidsNeeded = MaidInfo.GetMaidsByConfigID(_Maids, _Combos[i].GetMaidsNeeded(comboMaids));
                        comboMaids.AddRange(maidsNeeded);
                        MaidInfo.RemoveMaids(_Maids, maidsNeeded);
                    }
                    break;
                }
            }
            if (!anyAdded)
                break;
        }
        foreach (var maid in comboMaids)
        {
            m_comboTeam.Add(maid.id);
        }
    }

    /// <summary>
    /// Builds both teams from scratch, filtering out only alchemy maids. The front team takes the
    /// strongest maids that fit the whole CP, with no check on repeated config ids, and the
    /// leftover CP then goes to combos in the same cheapest-first way.
    /// </summary>
    void DoAutoFormation()
    {
        m_frontTeam.Clear();
        m_comboTeam.Clear();
        PlayerInfo _Player = LocalPlayer;
        List<MaidInfo> _Maids = new List<MaidInfo>(_Player.maidList);
        MaidInfo.RemoveMaids(_Maids, _Player.profile.alchemyformation);
        _Maids.Sort((x, y) => (y.CardHealth + y.CardAttack + y.CardDefence) - (x.CardHealth + x.CardAttack + x.CardDefence));
        int _CP = _Player.CP;
        List<MaidInfo> _MaidsFront = new List<MaidInfo>();
        foreach (var maid in _Maids)
        {
            if (maid.CachedConf.carriagePoint <= _CP && _MaidsFront.Count < 4)
            {
                _CP -= maid.CachedConf.carriagePoint;
                _MaidsFront.Add(maid);
                if (_MaidsFront.Count >= 4)
                    break;
            }
        }
        MaidInfo.RemoveMaids(_Maids, _MaidsFront);
        List<SkillConfigure> _Combos = MaidInfo.GetBattleCombosByMaids(_Maids);
        for (int i = 0; i < _Combos.Count; ++i)
        {
            if (_Combos[i].TotalCPCost > _CP)
            {
                _Combos.RemoveAt(i);
                --i;
            }
        }
        List<MaidInfo> comboMaids = new List<MaidInfo>();
        while (true)
        {
            _Combos = _Combos.FindAll(x => x.GetCostNeeded(comboMaids) > 0);
            _Combos.Sort((x, y) => x.GetCostNeeded(comboMaids) - y.GetCostNeeded(comboMaids));
            bool anyAdded = false;
            for (int i = 0; i < _Combos.Count; ++i)
            {
                if (_Combos[i].GetMaidsCountNeeded(comboMaids) <= 8 - comboMaids.Count)
                {
                    int _CPCost = _Combos[i].GetCostNeeded(comboMaids);
                    if (_CPCost <= _CP)
                    {
                        anyAdded = true;
                        _CP -= _CPCost;
                        List<MaidInfo> maidsNeeded = MaidInfo.GetMaidsByConfigID(_Maids, _Combos[i].GetMaidsNeeded(comboMaids));
                        comboMaids.AddRange(maidsNeeded);
                        MaidInfo.RemoveMaids(_Maids, maidsNeeded);
                    }
                    break;
                }
            }
            if (!anyAdded)
                break;
        }
        foreach (var maid in _MaidsFront)
        {
            m_frontTeam.Add(maid.id);
        }
        foreach (var maid in comboMaids)
        {
            m_comboTeam.Add(maid.id);
        }
    }
}
