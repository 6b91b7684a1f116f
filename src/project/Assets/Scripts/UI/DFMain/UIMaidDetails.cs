/*
 * Shows one maid's card with a compact profile view and an expandable detail view. SetMaid fills
 * the portrait, name, stars, element, growth sprite, attributes, description and skill and combo
 * slots, and skips any optional reference left null. OnDetail flips between the views: a coroutine
 * resizes and moves the pad, fades one panel out, waits for that tween, then fades the other in.
 * SetMaidStar is static and is also used by the list items to build their star rows.
 */
using UnityEngine;
using System.Collections;

public class UIMaidDetails : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of every pad and panel tween in the detail toggle.
    /// </summary>
    private const float ANIM_DURATION = 0.2f;

    public UISprite m_infoPad;

    public UIPanel m_profilePanel;
    public UIPanel m_detailPanel;
    public UIPanel m_scrollBarPanel;
    public UITexture m_maidTexture;
    public UILabel m_lbName;
    public UIGrid m_starGrid;
    public UISprite m_sprElement;
    public UISprite m_sprGrow;
    public UIMaidAttributes m_profileAttrs;
    public UIMaidAttributes m_detailedAttrs;

    public UISkillDescription m_leaderSkillDescs;
    public Transform m_transSkillBegin;
    public UISkillDescription[] m_skillDescs;

    public Transform m_transComboBegin;
    public UIComboDescription[] m_comboDescs;

    public UILabel m_lbDesc;

    public UITable m_detailTable;

    public UISprite m_sprArrowUp;
    public UISprite m_sprArrowDown;

    public MaidInfo m_maid;

    /// <summary>
    /// Target pad scale and position for the two views; ShowDetail tweens to the detail values and
    /// HideDetail tweens back to the profile values.
    /// </summary>
    public Vector3 m_profilePadSize = new Vector3(360f, 170f, 1);
    public Vector3 m_detailPadSize = new Vector3(360f, 500f, 1);
    public Vector3 m_profilePadPos = new Vector3(0f, 0f, 0f);
    public Vector3 m_detailPadPos = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Flipped by OnDetail, and picks which coroutine ToggleDetail starts.
    /// </summary>
    private bool m_isDetailed = false;
    private Collider m_infoPadCollider = null;

    public void SetMaid(MaidInfo maid)
    {
        // Wraps a bare MaidInfo in an unselected node so both overloads share one fill path.
        MaidSelNode node = new MaidSelNode();
        node.m_info = maid;
        node.m_isSelected = false;
        SetMaid(node);
    }

    public void SetMaid(MaidSelNode maid)
    {
        // Only m_info is read from the node, so its selection and exclusion flags do not affect
        // this view.
        m_maid = maid.m_info;

        UIMaidIcon512.SetTexture(m_maidTexture, m_maid.SpriteName);
        m_lbName.text = m_maid.CachedConf.FullName;
        SetMaidStar(m_starGrid, m_maid.CachedConf.rarity, m_maid.CachedConf.canSoulCombine);
        UICenterGrid.CenterGrid(m_starGrid);
        m_sprElement.spriteName = m_maid.CachedConf.Nature.GetNatureSpriteName();
        m_sprElement.MakePixelPerfect();
        if (m_sprGrow != null) { m_sprGrow.spriteName = m_maid.CachedConf.GrowthTypeSpriteName; }
        if (m_profileAttrs != null) { m_profileAttrs.SetMaid(m_maid); }
        if (m_detailedAttrs != null) { m_detailedAttrs.SetMaid(m_maid); }

        if (m_lbDesc != null) { m_lbDesc.text = Localization.instance.Get(m_maid.CachedConf.maidDescID); }

        if (m_leaderSkillDescs != null)
        {
            if (m_maid.CachedConf.LeaderSkillConf != null)
            {
                m_leaderSkillDescs.SetSkill(m_maid.CachedConf.LeaderSkillConf);
            }
            else
            {
                m_leaderSkillDescs.Hide();
            }
        }

        // Skill slots take the maid's own skills first, then the alchemy skills, and any slots
        // left over are hidden. With 2 own skills, 1 alchemy skill and 5 slots, slots 0–1 get own
        // skills, slot 2 gets AlchemySkillConfs[0] (index 2 - 2), and slots 3–4 are hidden. Skills
        // beyond the slot count are not shown.
        int belongSkillCount = m_maid.CachedConf.MaidSkillConfs.Length;
        int alchemySkillCount = m_maid.CachedConf.AlchemySkillConfs.Length;
        // The skill section header shows only when the maid has at least one skill of either kind.
        if (m_transSkillBegin != null) { m_transSkillBegin.gameObject.SetActive((belongSkillCount + alchemySkillCount) > 0); }
        if (m_skillDescs != null)
        {
            for (int i = 0; i < m_skillDescs.Length; i++)
            {
                if (i < belongSkillCount)
                {
                    m_skillDescs[i].SetSkill(m_maid.CachedConf.MaidSkillConfs[i]);
                }
                else if (i < belongSkillCount + alchemySkillCount)
                {
                    m_skillDescs[i].SetSkill(m_maid.CachedConf.AlchemySkillConfs[i - belongSkillCount]);
                }
                else
                {
                    m_skillDescs[i].Hide();
                }
            }
        }

        // The same two counters are reused for combos, which fill the combo slots by the same
        // rule.
        belongSkillCount = m_maid.CachedConf.MaidComboConfs.Length;
        alchemySkillCount = m_maid.CachedConf.AlchemyComboConfs.Length;
        if (m_transComboBegin != null) { m_transComboBegin.gameObject.SetActive((belongSkillCount + alchemySkillCount) > 0); }
        if (m_comboDescs != null)
        {
            for (int i = 0; i < m_comboDescs.Length; i++)
            {
                if (i < belongSkillCount)
                {
                    m_comboDescs[i].SetSkill(m_maid.CachedConf.MaidComboConfs[i]);
                }
                else if (i < belongSkillCount + alchemySkillCount)
                {
                    m_comboDescs[i].SetSkill(m_maid.CachedConf.AlchemyComboConfs[i - belongSkillCount]);
                }
                else
                {
                    m_comboDescs[i].Hide();
                }
            }
        }

        // Slot visibility changed above, so the table is asked to lay out again, then the detail
        // panel springs back to its start.
        if (m_detailTable != null) { m_detailTable.repositionNow = true; }
        if (m_detailPanel != null) { ResetDetailPanel(); }
    }

    void Awake()
    {
        // Caches the pad's collider for ShowDetail to enable once the detail view is in place.
        m_infoPadCollider = m_infoPad.collider;
    }

    void ToggleDetail(bool isDetailed)
    {
        if (isDetailed)
        {
            StartCoroutine(ShowDetail());
        }
        else
        {
            StartCoroutine(HideDetail());
        }
    }

    IEnumerator ShowDetail()
    {
        TweenScale.Begin(m_infoPad.cachedGameObject, ANIM_DURATION, m_detailPadSize).method = UITweener.Method.EaseIn;
        TweenPosition.Begin(m_infoPad.cachedGameObject, ANIM_DURATION, m_detailPadPos).method = UITweener.Method.EaseIn;
        // Cleared by the profile fade's onFinished; the loop below yields one frame at a time
        // until then, so the detail panel fades in only after the profile has faded out.
        bool isWaiting = true;
        TweenAlpha.Begin(m_profilePanel.cachedGameObject, ANIM_DURATION, 0).onFinished
        = delegate(UITweener x)
        {
            isWaiting = false;
        };
        while (isWaiting) { yield return null; }
        TweenAlpha.Begin(m_detailPanel.cachedGameObject, ANIM_DURATION, 1);
        TweenAlpha.Begin(m_scrollBarPanel.cachedGameObject, ANIM_DURATION, 1);

        // The pad collider is turned on only after the detail view has been shown.
        m_infoPadCollider.enabled = true;
        ResetDetailPanel();
    }

    IEnumerator HideDetail()
    {
        // The collider goes off before any tween starts, so the pad takes no input for the whole
        // collapse.
        m_infoPad.collider.enabled = false;
        TweenScale.Begin(m_infoPad.cachedGameObject, ANIM_DURATION, m_profilePadSize).method = UITweener.Method.EaseIn;
        TweenPosition.Begin(m_infoPad.cachedGameObject, ANIM_DURATION, m_profilePadPos).method = UITweener.Method.EaseIn;
        bool isWaiting = true;
        // The wait follows only the detail panel's fade; the scroll bar fades at the same time
        // over the same duration.
        TweenAlpha.Begin(m_scrollBarPanel.cachedGameObject, ANIM_DURATION, 0);
        TweenAlpha.Begin(m_detailPanel.cachedGameObject, ANIM_DURATION, 0).onFinished
        = delegate(UITweener x)
        {
            isWaiting = false;
        };
        while (isWaiting) { yield return null; }

        TweenAlpha.Begin(m_profilePanel.cachedGameObject, ANIM_DURATION, 1);
    }

    void ResetDetailPanel()
    {
        // Springs the detail panel to the fixed local position (0, -20, -2) with strength 1000.
        SpringPanel.Begin(m_detailPanel.cachedGameObject, new Vector3(0f, -20f, -2f), 1000f);
    }

    void OnDetail(GameObject go)
    {
        m_isDetailed = !m_isDetailed;
        ToggleDetail(m_isDetailed);

        // Flipping the sign of the Y scale mirrors the arrow sprites vertically: the detailed view
        // uses -15 and the profile view 15.
        Vector3 scale = m_isDetailed ? new Vector3(23f, -15f, 1f) : new Vector3(23f, 15f, 1f);
        if (m_sprArrowUp != null) { m_sprArrowUp.cachedTransform.localScale = scale; }
        if (m_sprArrowDown != null) { m_sprArrowDown.cachedTransform.localScale = scale; }
    }

    public static void SetMaidStar(UIGrid starGrid, int rarity, int canSoulCombine, Transform starPrototype = null)
    {
        // The star count is rarity plus the soul-combine value. With rarity 3 and canSoulCombine 1
        // there are 4 stars: indices 0–2 use img_star and index 3 uses img_star_2. With
        // canSoulCombine 0 every star uses img_star.
        int starCount = rarity + canSoulCombine;
        Transform starGridTrans = starGrid.transform;
        if (starCount == 0)
        {
            // With no stars the grid keeps one child, hidden, and returns before repositionNow is
            // set.
            starGridTrans.SetChildCount(starPrototype, 1);
            starGridTrans.GetChild(0).gameObject.SetActive(false);
            return;
        }
        else
        {
            starGridTrans.SetChildCount(starPrototype, starCount);
            for (int i = 0; i < starCount; ++i)
            {
                Transform star = starGridTrans.GetChild(i);
                star.gameObject.SetActive(true);
                // The sprite may sit on the star itself or on a child; a star with neither is left
                // unchanged.
                UISprite spr = star.GetComponent<UISprite>() ?? star.GetComponentInChildren<UISprite>();
                if (spr != null)
                {
                    spr.spriteName = (canSoulCombine != 0 && i >= rarity) ? "img_star_2" : "img_star";
                }
            }
        }
        starGrid.repositionNow = true;
    }
}
