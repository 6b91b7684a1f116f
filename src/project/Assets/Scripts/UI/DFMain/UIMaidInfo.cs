/*
 * Draws one maid slot in a grid. SetMaidInfo shows the contents for a node or a hint for null,
 * then fills the name, portrait, level, element, stars, selection mark and unselectable reason.
 * The Show* methods switch between the info view and the leader/remove button layouts.
 * PlayHighlight flashes the pad white and tweens it back.
 */
using UnityEngine;

public class UIMaidInfo : MonoBehaviour
{
    /// <summary>
    /// Global switch: when true, every slot labels the maid with its id and config id instead of
    /// the full name.
    /// </summary>
    public static bool s_showMaidID = false;

    public UILabel m_lbName;
    public UITexture m_texMaid;
    public UILabel m_lbLevel;
    public UISprite m_spElement;
    public UIGrid m_starGrid;

    public UISprite m_spPad;
    public UISprite m_spSelect;

    public Transform m_contentTrans;
    public Transform m_hintTrans;
    public Transform m_maidInfoTrans;
    public Transform m_btnRemoveTrans;
    public Transform m_btnLeaderTrans;
    public Transform m_reasonTrans;
    public UILabel m_lbReason;

    public MaidSelNode m_maidNode;

    /// <summary>
    /// Transform of the star grid, cached on the first read of StarGridTrans.
    /// </summary>
    private Transform m_starGridTrans;
    public Transform StarGridTrans
    {
        get
        {
            if (m_starGridTrans == null)
            {
                m_starGridTrans = m_starGrid.transform;
            }
            return m_starGridTrans;
        }
    }

    /// <summary>
    /// Setting false first shrinks the grid to one child; in both cases the first child's sprite is
    /// then enabled or disabled to match.
    /// </summary>
    private bool StarGridEnabled
    {
        set
        {
            if (!value)
            {
                StarGridTrans.SetChildCount(null, 1);
            }

            StarGridTrans.GetChild(0).GetComponent<UISprite>().enabled = value;
        }
    }

    /// <summary>
    /// Set while a highlight tween runs and cleared by its onFinished.
    /// </summary>
    bool m_playingHighlight;

    public void SetMaidInfo(MaidSelNode maidNode)
    {
        m_maidNode = maidNode;
        // A null node leaves the slot as an empty hint and skips every field below.
        bool isAvailableNode = (m_maidNode != null);

        if (isAvailableNode) { ShowContents(); }
        else { ShowHint(); }

        if (isAvailableNode) 
        {
            if (s_showMaidID)
            {
                m_lbName.text = m_maidNode.m_info.id.ToString() + " " + m_maidNode.m_info.configid.ToString();
            }
            else
            {
                m_lbName.text = m_maidNode.m_info.CachedConf.FullName;
            }
            UIMaidIcon128.SetTexture(m_texMaid, m_maidNode.m_info.SpriteName);
            m_lbLevel.text = string.Format("Lv {0}", m_maidNode.m_info.ColoredLevelText);
            m_spElement.spriteName = m_maidNode.m_info.CachedConf.Nature.GetNatureSpriteName();
            m_spElement.MakePixelPerfect();
            UIMaidDetails.SetMaidStar(m_starGrid, m_maidNode.m_info.CachedConf.rarity, m_maidNode.m_info.CachedConf.canSoulCombine);
            // UpdateSelectState reads m_maidNode without a null check, so it is called only on
            // this non-null path.
            SetSelection(m_maidNode.m_isSelected);
            UpdateSelectState();
        }
    }

    public void SetSelection(bool flag)
    {
        if (m_spSelect != null) { m_spSelect.enabled = flag; }
    }

    public void UpdateSelectState()
    {
        if (m_reasonTrans != null)
        {
            // A node that is overflowed or excluded shows its reason, with m_reason used as a
            // localization key.
            if (!m_maidNode.CanSelect)
            {
                m_reasonTrans.gameObject.SetActive(true);
                m_lbReason.text = Localization.instance.Get(m_maidNode.m_reason);
            }
            else
            {
                m_reasonTrans.gameObject.SetActive(false);
            }
        }
    }

    public void PlayHighlight()
    {
        // Ignoring calls during the tween keeps the pad's real colour as the end value; a call
        // mid-tween would capture a partly white colour and leave the pad that way.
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

    /// <summary>
    /// Virtual so subclasses can change the normal info layout: content on, hint off, info visible,
    /// both deck buttons hidden.
    /// </summary>
    public virtual void ShowContents()
    {
        if (m_contentTrans != null) { m_contentTrans.gameObject.SetActive(true); }
        if (m_hintTrans != null) { m_hintTrans.gameObject.SetActive(false); }

        // maid info object
        if (m_maidInfoTrans != null) { m_maidInfoTrans.gameObject.SetActive(true); }

        // battle members
        if (m_btnLeaderTrans != null) { m_btnLeaderTrans.gameObject.SetActive(false); }
        if (m_btnRemoveTrans != null) { m_btnRemoveTrans.gameObject.SetActive(false); }
    }

    /// <summary>
    /// Only the content and hint roots switch; the info and button objects keep their current
    /// state.
    /// </summary>
    public void ShowHint()
    {
        if (m_contentTrans != null) { m_contentTrans.gameObject.SetActive(false); }
        if (m_hintTrans != null) { m_hintTrans.gameObject.SetActive(true); }
    }

    // deck action
    public void ShowLeaderAndRemove()
    {
        if (m_contentTrans != null) { m_contentTrans.gameObject.SetActive(true); }
        if (m_hintTrans != null) { m_hintTrans.gameObject.SetActive(false); }

        // maid info object
        if (m_maidInfoTrans != null) { m_maidInfoTrans.gameObject.SetActive(false); }

        // battle members
        if (m_btnLeaderTrans != null) { m_btnLeaderTrans.gameObject.SetActive(true); }
        if (m_btnRemoveTrans != null) { m_btnRemoveTrans.gameObject.SetActive(true); }
    }

    /// <summary>
    /// Same as ShowLeaderAndRemove but with the remove button hidden; ShowRemove below is the
    /// reverse.
    /// </summary>
    public void ShowLeader()
    {
        if (m_contentTrans != null) { m_contentTrans.gameObject.SetActive(true); }
        if (m_hintTrans != null) { m_hintTrans.gameObject.SetActive(false); }

        // maid info object
        if (m_maidInfoTrans != null) { m_maidInfoTrans.gameObject.SetActive(false); }

        // battle members
        if (m_btnLeaderTrans != null) { m_btnLeaderTrans.gameObject.SetActive(true); }
        if (m_btnRemoveTrans != null) { m_btnRemoveTrans.gameObject.SetActive(false); }

    }

    public void ShowRemove()
    {
        if (m_contentTrans != null) { m_contentTrans.gameObject.SetActive(true); }
        if (m_hintTrans != null) { m_hintTrans.gameObject.SetActive(false); }

        // maid info object
        if (m_maidInfoTrans != null) { m_maidInfoTrans.gameObject.SetActive(false); }

        // battle members
        if (m_btnLeaderTrans != null) { m_btnLeaderTrans.gameObject.SetActive(false); }
        if (m_btnRemoveTrans != null) { m_btnRemoveTrans.gameObject.SetActive(true); }
    }
}
