/*
 * Fills an NPC details pad from an NPCNode's configuration and switches the pad between a compact
 * profile view and an expanded detail view. SetNPC pushes the config's picture, localized name,
 * nature sprite, attributes and skills into the widgets, then asks the table and draggable panel
 * to lay out again. OnDetail flips m_isDetailed and starts ShowDetail or HideDetail. Each
 * coroutine tweens the pad's scale and position, fades one panel out, waits for that fade's
 * onFinished callback, then fades the other panel in. Awake caches the pad's collider, which
 * HideDetail turns off before collapsing and ShowDetail turns back on after expanding.
 */
using UnityEngine;
using System.Collections;

public class UINPCDetails : MonoBehaviour 
{
    public UISprite m_infoPad;

    public UIPanel m_profilePanel;

    public UIPanel m_detailPanel;

    public UIPanel m_scrollBarPanel;

    public UIDraggablePanel m_draggableDetail;

    public UITexture m_npcTexture;

    public UILabel m_lbName;

    public UISprite m_sprElement;

    public UIMaidAttributes m_profileAttrs;

    public UIMaidAttributes m_detailedAttrs;

    public Transform m_transSkillBegin;

    public UISkillDescription[] m_skillDescs;

    public UITable m_detailTable;

    public UISprite m_sprArrowUp;

    public UISprite m_sprArrowDown;

    public NPCNode m_npcNode;

    /// <summary>
    /// Seconds used by every scale, position and alpha tween in ShowDetail and HideDetail.
    /// </summary>
    private const float ANIM_DURATION = 0.2f;

    /// <summary>
    /// Pad scale and position for the compact profile view; HideDetail tweens the pad back to
    /// these.
    /// </summary>
    public Vector3 m_profilePadSize = new Vector3(380.0f, 200.0f, 1.0f);

    /// <summary>
    /// Pad scale and position for the expanded view; ShowDetail tweens the pad to these.
    /// </summary>
    public Vector3 m_detailPadSize = new Vector3(380.0f, 500.0f, 1.0f);

    public Vector3 m_profilePadPos = new Vector3(0.0f, -100.0f, 0.0f);

    public Vector3 m_detailPadPos = new Vector3(0.0f, 0.0f, 0.0f);
    
    /// <summary>
    /// True while the expanded view is shown or being shown; OnDetail flips it before starting a
    /// coroutine.
    /// </summary>
    private bool m_isDetailed;

    /// <summary>
    /// Cached in Awake, so m_infoPad must be assigned before Awake runs.
    /// </summary>
    private Collider m_infoPadCollider;

    public void SetNPC(NPCNode npcNode)
    {
        m_npcNode = npcNode;

        UIMaidIcon512.SetTexture(m_npcTexture, m_npcNode.m_npcConf.picture);

        m_lbName.text = Localization.instance.Get(m_npcNode.m_npcConf.name);

        m_sprElement.spriteName = MaidExtension.GetNatureSpriteName(m_npcNode.m_npcConf.Nature);

        m_sprElement.MakePixelPerfect();

        if (m_profileAttrs != null)
        {
            m_profileAttrs.SetNPC(m_npcNode.m_npcConf);
        }

        if (m_detailedAttrs != null)
        {
            m_detailedAttrs.SetNPC(m_npcNode.m_npcConf);
        }

        // SkillConfs must be non-null; its length decides whether the skill header shows and how
        // many description slots are filled.
        int skillCount = m_npcNode.m_npcConf.SkillConfs.Length;

        if (m_transSkillBegin != null)
        {
            m_transSkillBegin.gameObject.SetActive(skillCount > 0);
        }

        if (m_skillDescs != null)
        {
            // Slots past the NPC's skill count are hidden so skills from a previously shown NPC do
            // not stay visible, and skills past the slot count are not shown; e.g. 2 skills and 4
            // slots fill slots 0-1 and hide 2-3.
            for (int i=0; i<m_skillDescs.Length; ++i)
            {
                if (i < skillCount)
                {
                    m_skillDescs[i].SetSkill(m_npcNode.m_npcConf.SkillConfs[i]);
                }
                else 
                {
                    m_skillDescs[i].Hide();
                }
            }
        }

        if (m_detailTable != null)
        {
            // Slot visibility may have changed above, so the table is flagged to reposition its
            // rows.
            m_detailTable.repositionNow = true;
        }

        if (m_draggableDetail != null)
        {
            // Returns the detail scroll view to its start so a new NPC does not open at the last
            // NPC's scroll offset.
            m_draggableDetail.ResetPosition();
        }
    }

    private void Awake()
    {
        m_infoPadCollider = m_infoPad.collider;
    }

    private IEnumerator ShowDetail()
    {
        TweenScale.Begin(m_infoPad.cachedGameObject, ANIM_DURATION, m_detailPadSize).method = UITweener.Method.EaseIn;
        TweenPosition.Begin(m_infoPad.cachedGameObject, ANIM_DURATION, m_detailPadPos).method = UITweener.Method.EaseIn;

        // Cleared by the profile fade's onFinished callback; the loop below checks it once per
        // frame, so the detail panels start fading in only after the profile panel is fully faded
        // out.
        bool isWaiting = true;
        
        TweenAlpha.Begin(m_profilePanel.cachedGameObject, ANIM_DURATION, 0.0f).onFinished = delegate(UITweener x)
        {
            isWaiting = false;
        };
        
        while (isWaiting)
        {
            yield return null;
        }

        TweenAlpha.Begin(m_detailPanel.cachedGameObject, ANIM_DURATION, 1.0f);
        TweenAlpha.Begin(m_scrollBarPanel.cachedGameObject, ANIM_DURATION, 1.0f);

        // Turned back on only after the expanded layout's fades have started; HideDetail turns it
        // off first.
        m_infoPadCollider.enabled = true;

        m_draggableDetail.ResetPosition();
    }

    private IEnumerator HideDetail()
    {
        // Disables the pad collider before anything moves, so it stays off for the whole collapse.
        m_infoPad.collider.enabled = false;

        TweenScale.Begin(m_infoPad.cachedGameObject, ANIM_DURATION, m_profilePadSize).method = UITweener.Method.EaseIn;
        TweenPosition.Begin(m_infoPad.cachedGameObject, ANIM_DURATION, m_profilePadPos).method = UITweener.Method.EaseIn;

        bool isWaiting = true;

        // The scroll bar fades out together with the detail panel; only the detail panel's fade
        // end is awaited.
        TweenAlpha.Begin(m_scrollBarPanel.cachedGameObject, ANIM_DURATION, 0.0f);
        TweenAlpha.Begin(m_detailPanel.cachedGameObject, ANIM_DURATION, 0.0f).onFinished = delegate(UITweener x)
        {
            isWaiting = false;
        };

        while (isWaiting)
        {
            yield return null;
        }

        // The profile panel fades back in only after the detail panel has finished fading out.
        TweenAlpha.Begin(m_profilePanel.cachedGameObject, ANIM_DURATION, 1.0f);
    }
    
    private void OnDetail(GameObject go)
    {
        m_isDetailed = !m_isDetailed;

        if (m_isDetailed)
        {
            StartCoroutine(ShowDetail());
        }
        else
        {
            StartCoroutine(HideDetail());
        }

        // A negative Y scale flips the arrow sprites vertically: (23, -15, 1) while expanded, (23,
        // 15, 1) while collapsed.
        Vector3 localScale = m_isDetailed ? new Vector3(23.0f, -15.0f, 1.0f) : new Vector3(23.0f, 15.0f, 1.0f);
        
        if (m_sprArrowUp != null)
        {
            m_sprArrowUp.cachedTransform.localScale = localScale;
        }

        if (m_sprArrowDown != null)
        {
            m_sprArrowDown.cachedTransform.localScale = localScale;
        }
    }
}
