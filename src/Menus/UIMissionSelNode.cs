/*
 * List row for one branch mission: SetNode stores the node and renders it at once, and UpdateNode
 * can be called again later to refresh the row.
 */
using UnityEngine;

/// <summary>
/// 支线任务列表的一项
/// </summary>
public class UIMissionSelNode : UICKListItem<MissionSelNode>
{
    public UILabel m_lbName;
    public UISprite m_spSelect;
    public Transform m_transLock;

    public override void SetNode(MissionSelNode node)
    {
        m_node = node;
        m_initialized = true;
        UpdateNode();
    }

    public void UpdateNode()
    {
        BranchConfigure conf = m_node.m_info.CachedConf;
        // Falls back to the raw branch id when no configuration exists.
        m_lbName.text = conf != null ? Localization.instance.Get(conf.name) : m_node.m_info.branchid.ToString();

        if (m_spSelect != null)
        {
            m_spSelect.enabled = m_node.m_isSelected;
        }
        if (m_transLock != null)
        {
            // The lock shows when the branch engine reports the branch cannot run; both optional
            // parts are skipped when not assigned.
            m_transLock.gameObject.SetActive(!PlayerInfoManager.ins.BranchEngine.CanOneBranchRun(m_node.m_info.branchid));
        }
    }
}
