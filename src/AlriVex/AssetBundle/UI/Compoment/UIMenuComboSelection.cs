using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ComboSelectMenu script attached on ComboSelectMenu prefab
/// </summary>
public class UIMenuComboSelection : MenuRootController
{
    /// <summary>
    /// Combo list
    /// </summary>
    public UIComboSelList m_comboList;

    /// <summary>
    /// Combo detail
    /// </summary>
    public UIComboDetail m_comboDetail;

    /// <summary>
    /// Selected count
    /// </summary>
    public UILabel m_lbSelected;

    /// <summary>
    /// Max selection count
    /// </summary>
    public UILabel m_lbSelectMax;

    /// <summary>
    /// Maids CP count
    /// </summary>
    public UILabel m_lbCP;

    /// <summary>
    /// Current sort method
    /// </summary>
    public UILabel m_lbSort;

    /// <summary>
    /// Fade in
    /// </summary>
    public UIAnimController m_fadeInAnim;

    /// <summary>
    /// Fade out
    /// </summary>
    public UIAnimController m_fadeOutAnim;

    /// <summary>
    /// Sort stings
    /// </summary>
    private static string[] s_sortStrings =
    {
        "MAID_SortByCPDesc",
        "MAID_SortByCPAsc",
        "MAID_SortByMaidCountDesc",
        "MAID_SortByMaidCountAsc",
        "MAID_SortByActive"
    };

    /// <summary>
    /// Max maid count in combo
    /// </summary>
    private int m_maxSelectionCount;

    /// <summary>
    /// Reserved maid CP
    /// </summary>
    private int m_reservedMaidCP;

    /// <summary>
    /// Max maid CP count
    /// </summary>
    private int m_maxMaidCP;

    /// <summary>
    /// On OK
    /// </summary>
    private Action<long[]> m_onOK;

    /// <summary>
    /// Idle maids
    /// </summary>
    private List<MaidInfo> m_idleMaids;

    /// <summary>
    /// Initialize
    /// </summary>
    /// <param name="comboNodes">Combo nodes</param>
    /// <param name="selectedMaids">Selected maids</param>
    /// <param name="idleMaids">Idle maids</param>
    /// <param name="maxSelectionCount">Max selection count</param>
    /// <param name="reservedCP">Reserved maid CP</param>
    /// <param name="maxCP">Max maids CP</param>
    /// <param name="onOK">On OK</param>
    public void Initialize(ComboSelNode[] comboNodes, List<MaidInfo> selectedMaids, List<MaidInfo> idleMaids, int maxSelectionCount, int reservedCP, int maxCP, Action<long[]> onOK)
    {
        // The idle list is stored, not copied. SetSelection moves maids in and out of it, so the
        // caller's list changes too.
        m_maxSelectionCount = maxSelectionCount;
        m_reservedMaidCP = reservedCP;
        m_maxMaidCP = maxCP;
        m_onOK = onOK;
        m_idleMaids = idleMaids;

        // If the stored sort key matches no case in DoSort, the nodes keep the order they arrived
        // in.
        string sort = "MAID_SortByCPDesc";

        if(PlayerPrefs.HasKey("COMBO_SORT"))
        {
            sort = PlayerPrefs.GetString("COMBO_SORT");
        }

        // Sorting happens before SetCombos, so the list is built in the sorted order.
        DoSort(comboNodes, sort);
        m_lbSort.text = Localization.instance.Get(sort);
        m_comboList.SetCombos(comboNodes, selectedMaids);
        UpdateCPDisplay();

        if(m_comboList.m_nodes.Length > 0)
        {
            m_comboDetail.SetCombo(m_comboList.m_nodes[0]);
        }

        m_lbSelectMax.text = "/" + m_maxSelectionCount;
    }

    /// <summary>
    /// Update CP display
    /// </summary>
    private void UpdateCPDisplay()
    {
        // Used CP is the selected maids' CP plus the reserved CP. E.g. selected 30, reserved 10,
        // max 100 shows "CP: 40/100" and leaves 60.
        int curCP = MaidInfo.GetCPByMaids(m_comboList.m_comboMaids) + m_reservedMaidCP;
        int availableMaidCP = m_maxMaidCP - curCP;
        int availableMaidCount = m_maxSelectionCount - m_comboList.m_comboMaids.Count;
        m_lbCP.text = "CP: "+curCP+"/"+m_maxMaidCP;

        foreach(var node in m_comboList.m_nodes)
        {
            // Excluded and selected nodes keep their flag. CP is checked first, so when both
            // limits are exceeded the reason is CP. The else branch leaves m_reason unchanged.
            if(!node.m_isExcluded && !node.IsSelected)
            {
                if(node.CostNeeded > availableMaidCP)
                {
                    node.m_isOverflow = true;
                    node.m_reason = "MAID_ReasonCP";
                }
                else if(node.MaidsCountNeeded > availableMaidCount)
                {
                    node.m_isOverflow = true;
                    node.m_reason = "MAID_ReasonMaidCount";
                }
                else
                {
                    node.m_isOverflow = false;
                }
            }
        }

        // Update combo list
        m_comboList.UpdateSelection();
        m_lbSelected.text = m_comboList.m_comboMaids.Count.ToString();
    }

    /// <summary>
    /// On OK Button
    /// </summary>
    private void OnOK()
    {
        if(m_onOK != null)
        {
            // The IDs follow the order of m_comboMaids.
            long[] maidIDs = new long[m_comboList.m_comboMaids.Count];
            int i = 0;
            
            foreach(MaidInfo maid in m_comboList.m_comboMaids)
            {
                maidIDs[i] = maid.id;
                ++i;
            }

            m_onOK(maidIDs);
        }
        
        // The menu fades out whether or not a callback was given.
        MenuComboSelection.ins.FadeOut();
    }

    /// <summary>
    /// On Back button
    /// </summary>
    /// <param name="go">UI Object</param>
    private void OnBack(GameObject go)
    {
        MenuComboSelection.ins.FadeOut();
    }

    /// <summary>
    /// Select combo
    /// </summary>
    /// <param name="uiComboState">Combo state</param>
    private void SetSelection(UIComboSelNode uiComboState)
    {
        if(!uiComboState.m_node.CanSelect)
        {
            return;
        }

        // Deselecting returns the combo's maids to the idle pool. Selecting takes only the maids
        // GetMaidsNeeded reports, given the current selection.
        if(uiComboState.m_node.IsSelected)
        {
            List<MaidInfo> removedMaids = MaidInfo.GetMaidsByConfigID(m_comboList.m_comboMaids, uiComboState.m_node.m_conf.MaidConfs);
            MaidInfo.RemoveMaids(m_comboList.m_comboMaids, removedMaids);
            m_idleMaids.AddRange(removedMaids);
        }
        else
        {
            int[] configIDs = uiComboState.m_node.m_conf.GetMaidsNeeded(m_comboList.m_comboMaids);
            List<MaidInfo> addedMaids = MaidInfo.GetMaidsByConfigID(m_idleMaids, configIDs);
            MaidInfo.RemoveMaids(m_idleMaids, addedMaids);
            m_comboList.m_comboMaids.AddRange(addedMaids);
        }

        // UpdateCPDisplay calls UpdateSelection again at its end.
        m_comboList.UpdateSelection();
        UpdateCPDisplay();
    }

    /// <summary>
    /// On click combo node
    /// </summary>
    /// <param name="go">UI Object</param>
    private void OnComboClicked(GameObject go)
    {
        UIComboSelNode uiState = go.GetComponent<UIComboSelNode>();
        SetSelection(uiState);
        uiState.PlayHighlight();
        m_comboDetail.SetCombo(uiState.m_node);
    }

    /// <summary>
    /// On combo texture clicked
    /// </summary>
    /// <param name="go">Object</param>
    private void OnComboTextureClicked(GameObject go)
    {
        // The texture sits two levels below the node. Clicking it shows the details without
        // toggling the selection.
        UIComboSelNode uiState = go.transform.parent.parent.GetComponent<UIComboSelNode>();
        uiState.PlayHighlight();
        m_comboDetail.SetCombo(uiState.m_node);
    }

    /// <summary>
    /// Auto click first combo
    /// </summary>
    private void ClickFirstCombo()
    {
        ClickComboByIndex(0);
    }

    /// <summary>
    /// Auto click given index
    /// </summary>
    /// <param name="index">Combo index</param>
    private void ClickComboByIndex(int index)
    {
        // The copy is sorted by on-screen y, top first, so the index counts from the top of the
        // screen and not in item order. The int casts make items within one unit of each other
        // compare equal.
        var list = new List<UICKListItem<ComboSelNode>>(m_comboList.m_dynamicItems);
        list.Sort((x, y) => (int)y.CachedTrans.localPosition.y - (int)x.CachedTrans.localPosition.y);
        OnComboClicked(list[index].gameObject);
    }

    /// <summary>
    /// On sort button
    /// </summary>
    /// <param name="go">UI object</param>
    private void OnSort(GameObject go)
    {
        MenuPopupWheel.ins.Show(s_sortStrings, PlayerPrefs.GetString("COMBO_SORT", "MAID_SortByCPDesc"), OnSortChanged);
    }

    /// <summary>
    /// Sort
    /// </summary>
    /// <param name="nodes">Nodes</param>
    /// <param name="sort">Sort method</param>
    private void DoSort(ComboSelNode[] nodes, string sort)
    {
        switch(sort)
        {
            case "MAID_SortByCPDesc":
                // ExcludeCode ascending always comes first, then the chosen key. These comparers
                // subtract, so the values must be small enough not to overflow.
                Array.Sort(nodes, (x, y) => (x.ExcludeCode != y.ExcludeCode ? x.ExcludeCode - y.ExcludeCode : y.m_conf.TotalCPCost - x.m_conf.TotalCPCost));
                break;
            case "MAID_SortByCPAsc":
                Array.Sort(nodes, (x, y) => (x.ExcludeCode != y.ExcludeCode ? x.ExcludeCode - y.ExcludeCode : x.m_conf.TotalCPCost - y.m_conf.TotalCPCost));
                break;
            case "MAID_SortByMaidCountDesc":
                Array.Sort(nodes, (x, y) => (x.ExcludeCode != y.ExcludeCode ? x.ExcludeCode - y.ExcludeCode : y.m_conf.TotalMaidCount - x.m_conf.TotalMaidCount));
                break;
            case "MAID_SortByMaidCountAsc":
                Array.Sort(nodes, (x, y) => (x.ExcludeCode != y.ExcludeCode ? x.ExcludeCode - y.ExcludeCode : x.m_conf.TotalMaidCount - y.m_conf.TotalMaidCount));
                break;
            case "MAID_SortByActive":
                // Active sorts by type descending, then by CP descending.
                Array.Sort(nodes, (x, y) =>
                    (x.ExcludeCode != y.ExcludeCode ? x.ExcludeCode - y.ExcludeCode : (x.m_conf.type != y.m_conf.type ? y.m_conf.type - x.m_conf.type : y.m_conf.TotalCPCost - x.m_conf.TotalCPCost)));
            break;
        }
    }

    /// <summary>
    /// On sort change
    /// </summary>
    /// <param name="sort">Sort</param>
    private void OnSortChanged(string sort)
    {
        // The current nodes are re-sorted and the choice is stored, and the next Initialize reads
        // it back.
        DoSort(m_comboList.m_nodes, sort);
        m_comboList.SetNodes(m_comboList.m_nodes);
        PlayerPrefs.SetString("COMBO_SORT", sort);
        m_lbSort.text = Localization.instance.Get(sort);
    }
}
