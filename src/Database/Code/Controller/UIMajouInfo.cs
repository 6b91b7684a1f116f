/*
 * Shows one battle unit's slot: nature icon, level label, rarity stars, leader and assist markers,
 * and up or down arrows that compare its nature with the enemy unit in the same position.
 * UpdateMajouInfo fills every element, while SwapMajou and RefreshNatureIcon only redo the arrows.
 * All three find the opposite unit through MenuBattlePrepare when its menu controller is set, or
 * else through MenuBattlePrepareLadder. If neither has a controller, the arrows stay hidden. The
 * stored unit is shared state, so RefreshNatureIcon and SetNatureEffect use whichever unit was
 * passed in last. A looping light sweep, driven by a coroutine and tweens, is switched on and off
 * through a flag.
 */
using UnityEngine;
using System.Collections;

public class UIMajouInfo : MonoBehaviour {

    public UISprite m_spPad;
    public UISprite m_spElement;
    public UISprite m_spLight;
    public GameObject m_atkUp;
    public GameObject m_atkDown;
    public UILabel m_lbLevel;
    public UIGrid m_starGrid;
    public UISprite m_spLeader;
    public UISprite m_spAssist;

    /// <summary>
    /// Last unit given to UpdateMajouInfo or SwapMajou. SetNatureEffect reads its nature, and
    /// RefreshNatureIcon reuses it.
    /// </summary>
    BattleUnit m_unit = null;
    /// <summary>
    /// Current state of the light sweep. SetLightEffect returns early when asked for the same
    /// state, so the coroutine is never started twice in a row.
    /// </summary>
    bool m_lightEffectFlag = false;
    Transform m_starGridTrans = null;
    /// <summary>
    /// Caches the grid's transform on first access.
    /// </summary>
    public Transform StarGridTrans { get { if(m_starGridTrans == null) m_starGridTrans = m_starGrid.transform; return m_starGridTrans; } }

    /// <summary>
    /// With hideMajouInfo, the level reads "Lv ??" and the stars are hidden, but the nature icon
    /// and arrows are still shown.
    /// </summary>
    public void UpdateMajouInfo(BattleUnit unit, bool hideMajouInfo = false)
    {
        m_unit = unit;
        if (m_unit == null)
        {
            m_spPad.enabled = false;
            m_spElement.enabled = false;
            m_lbLevel.enabled = false;
            // An empty slot hides the sprite of the grid's first child. GetChild(0) depends on the
            // grid having at least one child.
            MonoUtil.SetChildCount(StarGridTrans, null, 1);
            StarGridTrans.GetChild(0).GetComponent<UISprite>().enabled = false;
            SetNatureEffect(null);
            m_spLeader.enabled = false;
            m_spAssist.enabled = false;
            return;
        }
        m_spPad.enabled = true;
        m_spElement.enabled = true;
        m_lbLevel.enabled = true;
        BattleUnit otherUnit = null;
        // The normal preparation menu is checked first. The ladder menu is used only when the
        // normal one has no controller.
        if( Singleton<MenuBattlePrepare>.ins.m_menuCtrl != null && Singleton<MenuBattlePrepare>.ins.m_menuCtrl != null)
            otherUnit = Singleton<MenuBattlePrepare>.ins.GetOppositUnit(m_unit.m_playerID, m_unit.m_position);
		else if (Singleton<MenuBattlePrepareLadder>.ins.m_menuCtrl != null && Singleton<MenuBattlePrepareLadder>.ins.m_menuCtrl != null)
			otherUnit = Singleton<MenuBattlePrepareLadder>.ins.GetOppositUnit(m_unit.m_playerID, m_unit.m_position);
		
        m_spElement.spriteName = MaidExtension.GetNatureSpriteName(m_unit.Conf.nature);
        m_spElement.MakePixelPerfect();
        SetNatureEffect(otherUnit);
        if (hideMajouInfo == true)
        {
            m_lbLevel.text = "Lv ??";
            MonoUtil.SetChildCount(StarGridTrans, null, 1);
            StarGridTrans.GetChild(0).GetComponent<UISprite>().enabled = false;
        }
        else
        {
            m_lbLevel.text = string.Format("Lv {0}", m_unit.m_level);
            // Re-enables the first star, which an earlier empty or hidden update may have turned
            // off, before SetMaidStar lays out the stars.
            StarGridTrans.GetChild(0).GetComponent<UISprite>().enabled = true;
            UIMaidDetails.SetMaidStar(m_starGrid, m_unit.Conf.rarity, m_unit.Conf.canSoulCombine, null);
        }
        m_spLeader.enabled = unit.HasAttribute(E_BattleUnitType.Leader);
        // An assist unit that is also an NPC gets no assist marker.
        m_spAssist.enabled = unit.HasAttribute(E_BattleUnitType.Assist) && !unit.HasAttribute(E_BattleUnitType.NPC);
    }

    /// <summary>
    /// Updates only the stored unit and the arrows. Sprites, label and stars stay as they are.
    /// </summary>
    public void SwapMajou(BattleUnit unit)
    {
        m_unit = unit;
        if (m_unit == null)
        {
            SetNatureEffect(null);
            return;
        }
        BattleUnit otherUnit = null;
        if (Singleton<MenuBattlePrepare>.ins.m_menuCtrl != null && Singleton<MenuBattlePrepare>.ins.m_menuCtrl != null)
            otherUnit = Singleton<MenuBattlePrepare>.ins.GetOppositUnit(m_unit.m_playerID, m_unit.m_position);
		else if(Singleton<MenuBattlePrepareLadder>.ins.m_menuCtrl != null && Singleton<MenuBattlePrepareLadder>.ins.m_menuCtrl != null)
			otherUnit = Singleton<MenuBattlePrepareLadder>.ins.GetOppositUnit(m_unit.m_playerID, m_unit.m_position);
		
        SetNatureEffect(otherUnit);
    }

    /// <summary>
    /// Recomputes the arrows against the current opposite unit, for example after the other side
    /// changes. Does nothing if no unit is stored.
    /// </summary>
    public void RefreshNatureIcon()
    {
        if (m_unit == null)
            return;
        BattleUnit otherUnit = null;
        if (Singleton<MenuBattlePrepare>.ins.m_menuCtrl != null && Singleton<MenuBattlePrepare>.ins.m_menuCtrl != null)
            otherUnit = Singleton<MenuBattlePrepare>.ins.GetOppositUnit(m_unit.m_playerID, m_unit.m_position);
		else if (Singleton<MenuBattlePrepareLadder>.ins.m_menuCtrl != null && Singleton<MenuBattlePrepareLadder>.ins.m_menuCtrl != null)
			otherUnit = Singleton<MenuBattlePrepareLadder>.ins.GetOppositUnit(m_unit.m_playerID, m_unit.m_position);
		
        SetNatureEffect(otherUnit);
    }

    /// <summary>
    /// The sign of the nature factor picks the arrow: positive gives up, negative gives down, and
    /// zero or no opponent gives none. For example, a factor of 0.2 leads to SetAtkIcon(1).
    /// </summary>
    private void SetNatureEffect(BattleUnit oppositeUnit)
    {
        if (oppositeUnit == null)
        {
            SetAtkIcon(0);
        }
        else
        { 
            float natureFactor = MaidExtension.GetNatureFactor(m_unit.Conf.nature, oppositeUnit.Conf.nature);
            if (natureFactor > 0)
            {
                SetAtkIcon(1);
            }
            else if (natureFactor < 0)
            {
                SetAtkIcon(-1);
            }
            else
            {
                SetAtkIcon(0);
            }
        }
    }

    /// <summary>
    /// Only the sign of scale matters, and at most one arrow is active at a time.
    /// </summary>
    private void SetAtkIcon(int scale)
    {
        if (scale > 0)
        {
            m_atkUp.SetActive(true);
            m_atkDown.SetActive(false);
        }
        else if (scale < 0)
        {
            m_atkUp.SetActive(false);
            m_atkDown.SetActive(true);
        }
        else
        {
            m_atkUp.SetActive(false);
            m_atkDown.SetActive(false);
        }
    }

    /// <summary>
    /// Turning the sweep off stops every coroutine on this component and disables both tweens. It
    /// also zeroes alpha, so the sprite is not left frozen mid-fade.
    /// </summary>
    private void SetLightEffect(bool flag)
    {
        if (flag == m_lightEffectFlag)
            return;
        m_lightEffectFlag = flag;
        if (flag)
        {
            m_spLight.enabled = true;
            StartCoroutine(BeginLightEffect());
        }
        else
        {
            StopAllCoroutines();
            TweenPosition tp = m_spLight.GetComponent<TweenPosition>();
            if (tp != null)
                tp.enabled = false;
            TweenAlpha ta = m_spLight.GetComponent<TweenAlpha>();
            if (ta != null)
                ta.enabled = false;
            m_spLight.alpha = 0;
            m_spLight.enabled = false;
        }
    }    

    IEnumerator BeginLightEffect()
    {
        // A random 0–2 s delay keeps several slots from sweeping in sync.
        yield return new WaitForSeconds(Random.Range(0.0f, 2.0f));
        m_spLight.cachedTransform.localPosition = Vector3.zero;
        m_spLight.alpha = 1;
        // An unrotated sprite sweeps toward x = -470, and a rotated one toward x = +470.
        int dir = m_spLight.cachedTransform.localRotation == Quaternion.identity ? -1 : 1;
        // The move and the fade both last 2 seconds and loop, so the fade restarts with each
        // sweep.
        TweenPosition.Begin(m_spLight.cachedGameObject, 2, new Vector3(470 * dir, 0, 0)).style = UITweener.Style.Loop;
        TweenAlpha ta = TweenAlpha.Begin(m_spLight.cachedGameObject, 2, 0);
        ta.style = UITweener.Style.Loop;
        ta.method = UITweener.Method.EaseIn;
    }
}
