/*
 * Renders one combo choice: its name, the CP cost, a grid of maid portraits, a selection mark, and
 * a reason label when the combo can't be chosen. Portraits of maids outside the current combo team
 * are grayed. SetNode marks the item initialized before painting it, and the list's
 * UpdateSelection relies on that flag. PlayHighlight flashes the pad sprite white and fades it
 * back to its color.
 */
using UnityEngine;

/// <summary>
/// 连携选择列表的一项的显示
/// </summary>
public class UIComboSelNode : UICKListItem<ComboSelNode>
{
    public UILabel m_lbName;
    public UILabel m_lbCP;
    public UIGrid m_maidGrid;
    public UISprite m_spSelect;
    public Transform m_reasonTrans;
    public UILabel m_lbReason;
    public UISprite m_spPad;

    protected bool m_playingHighlight;

    public override void SetNode(ComboSelNode node)
    {
        m_node = node;
        m_initialized = true;
        UpdateNode();
    }

    public void UpdateNode()
    {
        m_lbName.text = Localization.instance.Get(m_node.m_conf.name);
        m_lbCP.text = "CP " + m_node.m_conf.TotalCPCost;

        // 连携的女仆头像
        MaidConfigure[] maidConfs = m_node.m_conf.MaidConfs;
        Transform gridTrans = m_maidGrid.transform;
        // The grid is resized to one child per maid. The loop also stops at childCount in case
        // fewer children exist.
        MonoUtil.SetChildCount(gridTrans, null, maidConfs.Length);
        for (int i = 0; i < maidConfs.Length && i < gridTrans.childCount; ++i)
        {
            Transform child = gridTrans.GetChild(i);
            child.gameObject.SetActive(true);
            UITexture tex = child.GetComponent<UITexture>();
            if (tex != null)
            {
                UIMaidIcon128.SetTexture(tex, maidConfs[i].pic1);
                // Exists runs the lambda immediately, so it reads the current loop index.
                bool inTeam = m_node.m_comboMaids.Exists(x => x.configid == maidConfs[i].id);
                tex.color = inTeam ? Color.white : Color.gray;
            }
        }
        m_maidGrid.repositionNow = true;

        if (m_spSelect != null)
        {
            m_spSelect.enabled = m_node.IsSelected;
        }
        UpdateSelectState();
    }

    public void UpdateSelectState()
    {
        if (m_reasonTrans != null)
        {
            if (!m_node.CanSelect)
            {
                m_reasonTrans.gameObject.SetActive(true);
                m_lbReason.text = Localization.instance.Get(m_node.m_reason);
            }
            else
            {
                m_reasonTrans.gameObject.SetActive(false);
            }
        }
    }

    public void PlayHighlight()
    {
        if (m_playingHighlight)
        {
            return;
        }
        m_playingHighlight = true;

        // The sprite's present color becomes the tween target, so the pad fades from white back to
        // its own color over 0.3 seconds. The playing flag blocks a second flash, which would
        // otherwise capture white as its end color.
        Color end = m_spPad.color;
        m_spPad.color = Color.white;
        TweenColor.Begin(m_spPad.cachedGameObject, 0.3f, end).onFinished = delegate(UITweener x)
        {
            m_playingHighlight = false;
        };
    }
}
