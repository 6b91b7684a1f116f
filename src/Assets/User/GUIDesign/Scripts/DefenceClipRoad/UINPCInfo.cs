/*
 * NPCNode holds one NPC's configuration, its temple configuration and its selection flags, and
 * UINPCInfo shows one such node as a list cell. A node can be selected only when it is neither
 * excluded nor overflowed; otherwise the cell shows the node's reason text. PlayHighlight flashes
 * the pad white and tweens it back to its previous colour, and ignores calls while a flash is
 * running.
 */
using UnityEngine;

public class NPCNode
{
    public NPCConfigure m_npcConf;

    public PVPTempleConfigure m_templeConf;

    public bool m_isExcluded;

    public bool m_isOverflow;

    public bool m_isSelected;

    /// <summary>
    /// Text the cell shows when the node cannot be selected; it starts empty.
    /// </summary>
    public string m_reason = string.Empty;

    public bool CanSelect
    {
        // Overflow and exclusion each block selection on their own.
        get { return !m_isOverflow && !m_isExcluded; }
    }

    public int ExcludeCode
    {
        // Exclusion as 1 or 0; overflow does not affect this code.
        get { return m_isExcluded ? 1 : 0; }
    }

    /// <summary>
    /// Copies only the two configurations from the guard; every flag starts false and the reason
    /// starts empty.
    /// </summary>
    public static NPCNode Create(GuardInfo guard)
    {
        NPCNode npc = new NPCNode();
        npc.m_npcConf = guard.NPCConf;
        npc.m_templeConf = guard.PVPTempleConf;

        return npc;
    }

}

public class UINPCInfo : MonoBehaviour
{
    public UILabel m_lbName;

    public UITexture m_texNPC;

    public UILabel m_lbLevel;

    public UISprite m_spElement;

    public UISprite m_spPad;

    public Transform m_npcInfoTrans;

    public Transform m_reasonTrans;

    public UILabel m_lbReason;

    public UISprite m_spCost;

    public UILabel m_lbCost;

    public NPCNode m_npcNode;

    private bool m_playingHighlight;

    public void SetNPC(NPCNode npcNode)
    {
        m_npcNode = npcNode;

        m_lbName.text = Localization.instance.Get(m_npcNode.m_npcConf.name);

        UIMaidIcon128.SetTexture(m_texNPC, m_npcNode.m_npcConf.picture);

        m_lbLevel.text = "Lv " + m_npcNode.m_npcConf.level;

        m_spElement.spriteName = MaidExtension.GetNatureSpriteName(m_npcNode.m_npcConf.Nature);

        m_spElement.MakePixelPerfect();

        // Unselectable nodes show the reason panel with the node's text; selectable ones hide it.
        if (!m_npcNode.CanSelect)
        {
            m_reasonTrans.gameObject.SetActive(true);
            m_lbReason.text = m_npcNode.m_reason;
        }
        else
        {
            m_reasonTrans.gameObject.SetActive(false);
        }

        if (m_spCost != null && m_npcNode.m_templeConf != null)
        {
            // The icon depends on whether cost is zero, while the unit suffix below depends on
            // costType; e.g. cost 0 with costType 0 shows the gold coin icon and "0G".
            m_spCost.spriteName = m_npcNode.m_templeConf.cost == 0 ? "icon_goldCoin" : "tag_icon_money";
        }

        if (m_lbCost != null && m_npcNode.m_templeConf != null)
        {
            // Cost and suffix are joined into one string before the localized format is applied,
            // e.g. cost 50 with costType 1 becomes "50cc".
            m_lbCost.text = string.Format(Localization.instance.Get("PVPMaid_CostPerGuard"),
                                          m_npcNode.m_templeConf.cost + (m_npcNode.m_templeConf.costType == 0 ? "G" : "cc"));
        }
    }

    public void PlayHighlight()
    {
        if (m_playingHighlight)
        {
            return;
        }

        // The flag blocks re-entry until the tween's onFinished clears it. This makes sure the
        // saved colour is the pad's real colour and not the white of a flash still in progress.
        m_playingHighlight = true;
        
        Color clr = m_spPad.color;
        m_spPad.color = Color.white;
        
        TweenColor.Begin(m_spPad.cachedGameObject, 0.3f, clr).onFinished = delegate(UITweener x) { m_playingHighlight = false; };
    }

    public void ShowNPCInfo(bool flag)
    {
        if (m_npcInfoTrans != null)
        {
            m_npcInfoTrans.gameObject.SetActive(flag);
        }
    }
}
