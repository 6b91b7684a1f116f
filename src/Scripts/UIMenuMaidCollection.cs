/*
 * Runs the collection screen over every configured maid that has a positive collect ID. The node
 * list is shown whole or filtered by nature. The current form decides which nodes count as
 * collected and which sprite each cell draws, so switching form redraws the cells in place.
 * Clicking a collected cell shows its details, clicking it again opens its card, and the voice
 * button cycles through its voice lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMenuMaidCollection : MenuRootController
{
    /// <summary>
    /// Localization keys for the filter wheel; OnFilterChanged switches on these exact strings.
    /// </summary>
    static string[] s_filterStrings = new string[]
    {
        "MAID_FilterAll",
        "MAID_FilterSolid",
        "MAID_FilterLiquid",
        "MAID_FilterGas",
    };

    /// <summary>
    /// Voice line suffixes, played in turn; maids of rarity 3 or more use the longer rare list.
    /// </summary>
    static string[] s_voxPostfixes = new string[]
    {
        "_01",
        "_04",
        "_05",
        "_06",
        "_07",
        "_08",
    };

    static string[] s_voxPostfixesRare = new string[]
    {
        "_01",
        "_04",
        "_05",
        "_06",
        "_07",
        "_08",
        "_09",
    };

    public UIMaidColList m_list;
    public UIMaidDetails m_maidDetails;
    public UILabel m_lbHint;
    public UILabel m_lbFilter;
    public UILabel m_lbCollection;

    public UISprite[] m_sprHighlights;

    private List<MaidColNode> m_allMaids;
    private uint[] m_collectInfos;
    /// <summary>
    /// The current filter key, passed to the wheel as its current value.
    /// </summary>
    string m_curFilter = s_filterStrings[0];

    int m_curForm = 0;
    MaidColNode m_curSelectedNode;
    /// <summary>
    /// Index of the next voice suffix; SetCurNode resets it to 0 on every selection change.
    /// </summary>
    int m_curVOXIndex;

    public int CurForm
    {
        get { return m_curForm; }
    }

    public MaidColNode CurNode
    {
        get { return m_curSelectedNode; }
    }

    public void Initialize(uint[] collectInfos)
    {
        m_allMaids = new List<MaidColNode>();
        for (int i = 0; i < StaticConfigure.ins.maids.Length; i++)
        {
            MaidConfigure config = StaticConfigure.ins.maids[i];
            // Maids without a positive collect ID stay out of the collection.
            if (config.collectId <= 0)
            {
                continue;
            }
            MaidColNode node = new MaidColNode()
            {
                m_id = config.collectId - 1,
                m_maidInfo = new MaidInfo
                {
                    id = i + 1,
                    configid = config.id,
                    lv = 1,
                }
            };
            m_allMaids.Add(node);
        }
        UpdateList(m_allMaids);
        SetCurNode(null);

        m_lbFilter.text = Localization.instance.Get(m_curFilter);
    }

    private void UpdateList(List<MaidColNode> nodeList)
    {
        // Null keeps the current nodes and redraws them, as after a form or selection change; a
        // list replaces the nodes. Either way the label shows collected over total, such as 12/40.
        if (nodeList == null)
        {
            m_list.UpdateList();
            int cnt = m_list.m_nodes.FindAll(x => x.m_isCollected).Length;
            m_lbCollection.text = cnt + "/" + m_list.m_nodes.Length.ToString();
        }
        else
        {
            m_list.SetNodes(nodeList.ToArray());
            int cnt = nodeList.FindAll(x => x.m_isCollected).Count;
            m_lbCollection.text = cnt + "/" + nodeList.Count.ToString();
        }
        // Only the highlight whose index equals the current form is lit.
        for (int i = 0; i < m_sprHighlights.Length; ++i)
        {
            m_sprHighlights[i].enabled = i == m_curForm;
        }
    }

    private void OnBack(GameObject go)
    {
        Unload();
    }

    private void OnNodeClicked(GameObject go)
    {
        UIMaidColNode uiNode = go.GetComponent<UIMaidColNode>();
        SelectNode(uiNode);
    }

    private void SelectNode(UIMaidColNode uiNode)
    {
        // Uncollected cells cannot be selected.
        if (!uiNode.m_node.m_isCollected)
        {
            return;
        }

        // A second click on the selected cell opens its full card.
        if (m_curSelectedNode == uiNode.m_node)
        {
            Singleton<MenuMaidCard>.ins.Show(m_curSelectedNode.m_maidInfo);
        }
        else
        {
            SetCurNode(uiNode.m_node);
            uiNode.m_node.m_isSelected = true;
            UpdateList(null);
        }
    }

    private void SetCurNode(MaidColNode node)
    {
        // The old node's flag is cleared first, so only one node stays selected.
        if (m_curSelectedNode != null)
        {
            m_curSelectedNode.m_isSelected = false;
        }
        m_curSelectedNode = node;
        m_curVOXIndex = 0;
        if (m_curSelectedNode == null)
        {
            m_maidDetails.gameObject.SetActive(false);
            m_lbHint.enabled = true;
        }
        else
        {
            m_maidDetails.gameObject.SetActive(true);
            // The details use the form currently shown in the list.
            m_curSelectedNode.m_maidInfo.form = m_curForm;
            m_maidDetails.SetMaid(m_curSelectedNode.m_maidInfo);
            m_lbHint.enabled = false;
        }
    }

    private void OnBeast(GameObject go)
    {
        // OnBeast, OnOrc and OnHuman set forms 0, 1 and 2, and pressing the current form does
        // nothing. Otherwise the selection is dropped and the cells redraw, keeping the current
        // filter.
        if (m_curForm == 0)
        {
            return;
        }
        m_curForm = 0;
        SetCurNode(null);
        UpdateList(null);
    }

    private void OnOrc(GameObject go)
    {
        if (m_curForm == 1)
        {
            return;
        }
        m_curForm = 1;
        SetCurNode(null);
        UpdateList(null);
    }

    private void OnHuman(GameObject go)
    {
        if (m_curForm == 2)
        {
            return;
        }
        m_curForm = 2;
        SetCurNode(null);
        UpdateList(null);
    }

    private void OnFilter(GameObject go)
    {
        Singleton<MenuPopupWheel>.ins.Show(s_filterStrings, m_curFilter, OnFilterChanged);
    }

    private void OnFilterChanged(string filter)
    {
        switch (filter)
        {
            case "MAID_FilterAll":
                UpdateList(m_allMaids);
                break;
            case "MAID_FilterSolid":
                UpdateList(m_allMaids.FindAll(x => x.m_maidInfo.CachedConf.Nature == E_MaidNature.Solid));
                break;
            case "MAID_FilterLiquid":
                UpdateList(m_allMaids.FindAll(x => x.m_maidInfo.CachedConf.Nature == E_MaidNature.Liquid));
                break;
            case "MAID_FilterGas":
                UpdateList(m_allMaids.FindAll(x => x.m_maidInfo.CachedConf.Nature == E_MaidNature.Gas));
                break;
            default:
                break;
        }
        // An unknown key leaves the list as it was, but the selection is still cleared and the key
        // is adopted.
        SetCurNode(null);
        m_curFilter = filter;
        m_lbFilter.text = Localization.instance.Get(m_curFilter);
    }

    private void OnVoice(GameObject go)
    {
        // The voice is unlocked by collection in form 1, whatever form is shown.
        if (!Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.IsCollected(m_maidDetails.m_maid.CachedConf, 1))
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MAID_VoiceHint"),
                                               string.Empty,
                                               UIWidget.Pivot.Center, null);
            return;
        }
        MonoSingleton<AudioManager>.ins.StopAllVOX();
        // Rarity 3 uses 7 suffixes: index 6 plays _09, and then the index wraps back to 0.
        string[] postfixes = m_maidDetails.m_maid.CachedConf.rarity >= 3 ? s_voxPostfixesRare : s_voxPostfixes; 
        MonoSingleton<AudioManager>.ins.PlayVOX(m_maidDetails.m_maid.CachedConf.voice + postfixes[m_curVOXIndex]);
        m_curVOXIndex = (m_curVOXIndex + 1) % postfixes.Length;
    }
}
