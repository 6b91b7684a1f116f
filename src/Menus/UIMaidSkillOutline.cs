/*
 * Fills one front-row maid's skill summary. It shows the name and level, the leader mark and
 * leader skill for the captain only, and one description slot per maid skill, hiding unused slots.
 * It then clears the highlight and flags the given table, if any, for repositioning.
 */
using UnityEngine;

/// <summary>
/// 编成界面中前排女仆的技能概要(队长另外显示队长技能)
/// </summary>
public class UIMaidSkillOutline : MonoBehaviour
{
    public UILabel m_lbName;
    public UILabel m_lbLevel;
    public Transform m_transLeader;
    public UISkillDescription m_leaderSkill;
    public UISkillDescription[] m_skillDescs = new UISkillDescription[0];
    public UISprite m_sprHighlight;

    public MaidInfo m_maid;
    private UITable m_table;

    public void SetMaid(MaidInfo maid, bool isCaptain, UITable table)
    {
        m_maid = maid;
        m_table = table;

        m_lbName.text = maid.CachedConf.FullName;
        if (m_lbLevel != null)
        {
            m_lbLevel.text = "Lv " + maid.ColoredLevelText;
        }
        if (m_transLeader != null)
        {
            m_transLeader.gameObject.SetActive(isCaptain);
        }

        if (m_leaderSkill != null)
        {
            SkillConfigure leaderSkill = maid.CachedConf.LeaderSkillConf;
            // The leader skill is hidden for non-captains, and also for a captain whose
            // configuration has no leader skill.
            if (isCaptain && leaderSkill != null)
            {
                m_leaderSkill.SetSkill(leaderSkill);
            }
            else
            {
                m_leaderSkill.Hide();
            }
        }

        SkillConfigure[] skills = maid.CachedConf.MaidSkillConfs;
        // The loop runs over the slots, not the skills. Example: 3 slots and 2 skills fill slots 0
        // and 1 and hide slot 2; a fourth skill would have no slot and not be shown.
        for (int i = 0; i < m_skillDescs.Length; i++)
        {
            if (i < skills.Length)
            {
                m_skillDescs[i].SetSkill(skills[i]);
            }
            else
            {
                m_skillDescs[i].Hide();
            }
        }

        Highlight(false);
        if (m_table != null)
        {
            m_table.repositionNow = true;
        }
    }

    // 选择队长时高亮
    public void Highlight(bool flag)
    {
        if (m_sprHighlight != null)
        {
            m_sprHighlight.enabled = flag;
        }
    }
}
