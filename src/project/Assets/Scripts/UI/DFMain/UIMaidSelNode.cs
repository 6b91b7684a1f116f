/*
 * Renders one MaidSelNode row in the draggable list. SetNode stores the node, marks the item
 * initialized, then UpdateNode redraws the name, portrait, level, element, stars, selection mark
 * and reason from it. UpdateNode reads only m_node, so UIMaidSelList.UpdateList calls it again to
 * show changed flags.
 */
using UnityEngine;

public class UIMaidSelNode : UICKListItem<MaidSelNode>
{
    public UITexture m_texMaid;
    public UILabel m_lbName;
    public UILabel m_lbLevel;
    public UISprite m_spElement;
    public UIGrid m_starGrid;
    public UISprite m_spSelect;
    public Transform m_reasonTrans;
    public UILabel m_lbReason;

    public UISprite m_spPad;
    protected bool m_playingHighlight;

    public override void SetNode(MaidSelNode node)
    {
        m_node = node;
        m_initialized = true;
        UpdateNode();
    }

    public virtual void UpdateNode()
    {
        m_lbName.text = m_node.m_info.CachedConf.FullName;
        UIMaidIcon128.SetTexture(m_texMaid, m_node.m_info.SpriteName);
        m_lbLevel.text = "Lv " + m_node.m_info.ColoredLevelText;
        m_spElement.spriteName = m_node.m_info.CachedConf.Nature.GetNatureSpriteName();
        m_spElement.MakePixelPerfect();
        UIMaidDetails.SetMaidStar(m_starGrid, m_node.m_info.CachedConf.rarity, m_node.m_info.CachedConf.canSoulCombine);
        if (m_spSelect != null) { m_spSelect.enabled = m_node.m_isSelected; }

        // Unselectable nodes show their localized reason; selectable ones hide it.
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
        // Skipping calls mid-tween keeps the pad's own colour as the tween's end value.
        if (m_playingHighlight) { return; }
        m_playingHighlight = true;

        Color end = m_spPad.color;
        m_spPad.color = Color.white;
        TweenColor.Begin(m_spPad.cachedGameObject, 0.3f, end).onFinished
        = delegate(UITweener x)
        {
            m_playingHighlight = false;
        };
    }
}
