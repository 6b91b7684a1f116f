/*
 * A draggable list of selectable combos whose nodes all share one copy of the current combo team.
 * SetCombos copies the selected maids and gives every node the same list reference before passing
 * the nodes to the base list. UpdateSelection repaints only items that are already initialized.
 * GetBattleCombosByMaids builds fresh nodes from the maids' battle combos.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 连携选择列表
/// </summary>
public class UIComboSelList : UICKDraggableList<ComboSelNode>
{
    // 当前连携编成中的女仆
    public List<MaidInfo> m_comboMaids = new List<MaidInfo>();

    public void SetCombos(ComboSelNode[] nodes, List<MaidInfo> selectedMaids)
    {
        // Because the list is copied, later edits to the caller's list do not reach the nodes.
        // Edits to m_comboMaids do reach them, since they all hold this one instance. A null
        // argument becomes an empty list.
        m_comboMaids = selectedMaids != null ? new List<MaidInfo>(selectedMaids) : new List<MaidInfo>();
        if (nodes != null)
        {
            foreach (ComboSelNode node in nodes)
            {
                node.m_comboMaids = m_comboMaids;
            }
        }
        SetNodes(nodes);
    }

    // 刷新显示中的各项的选择状态
    public void UpdateSelection()
    {
        foreach (UICKListItem<ComboSelNode> item in m_dynamicItems)
        {
            UIComboSelNode node = item as UIComboSelNode;
            if (node != null && node.Initialized)
            {
                node.UpdateNode();
            }
        }
    }

    // 这些女仆能组成的所有战斗连携
    public static List<ComboSelNode> GetBattleCombosByMaids(List<MaidInfo> maidList)
    {
        List<ComboSelNode> nodes = new List<ComboSelNode>();
        foreach (SkillConfigure conf in MaidInfo.GetBattleCombosByMaids(maidList))
        {
            // Each new node carries only the skill id and configuration; the team list is attached
            // later by SetCombos.
            nodes.Add(new ComboSelNode { m_id = conf.id, m_conf = conf });
        }
        return nodes;
    }
}
