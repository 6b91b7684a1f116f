/*
 * Shows one combo skill in the formation screen: the icon if there is one, the localized name, and
 * a description that opens with the combo's maid names, all in one highlight color.
 */
using UnityEngine;

/// <summary>
/// 编成界面中连携队伍的一个连携技能
/// </summary>
public class UIComboInfo : MonoBehaviour
{
    public UISprite m_sprIcon;
    public UILabel m_lbName;
    public UILabel m_lbDesc;

    public SkillConfigure m_conf;

    public void SetCombo(SkillConfigure conf)
    {
        m_conf = conf;
        if (m_sprIcon != null)
        {
            m_sprIcon.spriteName = conf.icon;
        }
        m_lbName.text = Localization.instance.Get(conf.name);

        string text = string.Empty;
        foreach (MaidConfigure maidConf in conf.MaidConfs)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text += ", ";
            }
            text += "[ffe3b5]" + maidConf.FullName + "[-]";
        }
        // The line break is added only when at least one maid name was written, so a skill with no
        // maids shows only its description.
        if (!string.IsNullOrEmpty(text))
        {
            text += "\n";
        }
        m_lbDesc.text = text + Localization.instance.Get(conf.description);
    }
}
