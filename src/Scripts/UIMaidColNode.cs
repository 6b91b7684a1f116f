/*
 * Draws one collection cell: the maid's sprite for the current form when collected, otherwise a
 * question mark, plus a highlight while selected.
 */
using UnityEngine;

public class UIMaidColNode : UICKListItem<MaidColNode>
{
    public UITexture m_texMaid;
    public UISprite m_sprPad;
    public UISprite m_sprHighlight;

    /// <summary>
    /// Marks the item initialized and draws it at once, so the cell reflects the new node
    /// immediately.
    /// </summary>
    public override void SetNode(MaidColNode node)
    {
        m_node = node;
        m_initialized = true;
        UpdateNode();
    }

    public void UpdateNode()
    {
        if (m_node.m_isCollected)
        {
            m_label.enabled = false;
            m_texMaid.gameObject.SetActive(true);
            UIMaidIcon128.SetTexture(m_texMaid, m_node.m_maidInfo.CachedConf.GetSpriteName(Singleton<MenuMaidCollection>.ins.m_menuCtrl.CurForm));
        }
        else
        {
            m_label.enabled = true;
            m_label.text = "?";
            m_texMaid.gameObject.SetActive(false);
        }
        m_sprHighlight.enabled = m_node.m_isSelected;
    }
}
