/*
 * Fills the detail panel for the selected combo node from its skill configuration. It shows the
 * icon if there is one, the localized name and description, the CP cost, and a comma-separated
 * list of the combo's maids. Each maid is colored bright when it is in the current combo team and
 * gray otherwise.
 */
using UnityEngine;

/// <summary>
/// 连携选择界面右侧的连携详情
/// </summary>
public class UIComboDetail : MonoBehaviour
{
    public UISprite m_sprIcon;
    public UILabel m_lbName;
    public UILabel m_lbMaids;
    public UILabel m_lbDesc;
    public UILabel m_lbCP;

    public ComboSelNode m_node;

    public void SetCombo(ComboSelNode node)
    {
        m_node = node;
        SkillConfigure conf = node.m_conf;

        if (m_sprIcon != null)
        {
            m_sprIcon.spriteName = conf.icon;
        }
        m_lbName.text = Localization.instance.Get(conf.name);

        // 已在编成中的女仆显示为亮色，其他为灰色
        string maids = string.Empty;
        foreach (MaidConfigure maidConf in conf.MaidConfs)
        {
            if (!string.IsNullOrEmpty(maids))
            {
                maids += ", ";
            }
            // Team membership is matched by config id against the node's shared m_comboMaids list,
            // so that list must not be null here.
            bool inTeam = node.m_comboMaids.Exists(x => x.configid == maidConf.id);
            maids += (inTeam ? "[ffe3b5]" : "[808080]") + maidConf.FullName + "[-]";
        }
        m_lbMaids.text = maids;
        m_lbDesc.text = Localization.instance.Get(conf.description);
        if (m_lbCP != null)
        {
            m_lbCP.text = "CP " + conf.TotalCPCost;
        }
    }
}
