/*
 * A list entry for one combo skill. Each property works out its state from m_conf against the
 * maids in m_comboMaids every time it is read.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 连携选择列表的一项
/// </summary>
[Serializable]
public class ComboSelNode : CKListNode
{
    public SkillConfigure m_conf;
    public bool m_isExcluded;
    public bool m_isOverflow;
    public string m_reason = string.Empty;

    // 当前连携编成中的女仆(由列表设置，所有节点共用)
    public List<MaidInfo> m_comboMaids = new List<MaidInfo>();

    // 连携需要的女仆都已经在编成中
    public bool IsSelected
    {
        get { return m_conf.GetMaidsCountNeeded(m_comboMaids) == 0; }
    }

    public bool CanSelect
    {
        // An excluded entry is never selectable; an overflowing one is selectable only if all its
        // maids are already in the team.
        get { return !m_isExcluded && (!m_isOverflow || IsSelected); }
    }

    // 还需要的CP
    public int CostNeeded
    {
        get { return m_conf.GetCostNeeded(m_comboMaids); }
    }

    // 还需要的女仆数
    public int MaidsCountNeeded
    {
        get { return m_conf.GetMaidsCountNeeded(m_comboMaids); }
    }

    public int ExcludeCode
    {
        // Gives 1 for an excluded entry and 0 otherwise.
        get { return m_isExcluded ? 1 : 0; }
    }
}
