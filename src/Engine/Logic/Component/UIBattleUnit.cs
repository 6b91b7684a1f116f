/*
 * Battle-screen view of one BattleUnit. Init binds the unit, loads its portrait and nature icon,
 * and sets the HP bar from the unit's health ratio. UpdateHPBar recolours the bar by threshold,
 * and ChangeForm swaps the portrait for another form, then plays a shake and a smoke effect.
 */
using UnityEngine;

public class UIBattleUnit : MonoBehaviour {
    public UISprite m_spCard;
    public UITexture m_texMaid;
    public Transform m_maidTrans;
    public Transform m_barTrans;
    public UISprite m_spHPBar;
    public UISprite m_spHPFrame;
    public UISprite m_spNature;
    public UIGrid m_buffGrid;
    public UIGrid m_debuffGrid;

    public Vector3 m_cardScale;
    public UIAnchor m_anchor;
    Transform m_cachedTrans = null;
    /// <summary>
    /// Caches transform on first access so repeated reads skip the lookup.
    /// </summary>
    public Transform cachedTrans {
        get {
            if (m_cachedTrans == null) {
                m_cachedTrans = transform;
            }
            return m_cachedTrans;
        }
    }

    public BattleUnit m_bu;
    public int m_CurHP;
    public int m_MaxHP;

    void Start() {
        m_anchor = NGUITools.FindInParents<UIAnchor>(gameObject);
    }

    public void Init(BattleUnit unit) {
        m_bu = unit;
        // Tries the "Maid256/" resource first; if that yields no texture, UIMaidIcon256.SetTexture
        // fills it instead.
        m_texMaid.mainTexture = MonoSingleton<CKResMgr>.ins.Load("Maid256/" + unit.Conf.spriteName, null) as Texture;
        if (m_texMaid.mainTexture == null) {
            UIMaidIcon256.SetTexture(m_texMaid, unit.Conf.spriteName);
        }
        m_texMaid.enabled = true;
        m_cardScale = Vector3.one;
        m_spNature.spriteName = (unit.Conf.nature.GetNatureSpriteName());
        // Both values are cast to float so the ratio is not truncated: 30 of 120 gives 0.25, which
        // lands in the red band.
        UpdateHPBar(((float)unit.m_health / (float)unit.m_maxHealth));
    }

    public void UpdateHPBar(float hpAmount) {
        m_spHPBar.fillAmount = hpAmount;
        // HP标色
        if (hpAmount > 0.5f) {
            // Any TweenColor left over from the red band is disabled so it stops overriding the
            // fixed colour.
            var tc = m_spHPBar.GetComponent<TweenColor>();
            if (tc != null) tc.enabled = false;
            m_spHPBar.color = new Color(0.275f, 0.784f, 0.588f);
        }
        else if (hpAmount > 0.3f) {
            var tc = m_spHPBar.GetComponent<TweenColor>();
            if (tc != null) tc.enabled = false;
            m_spHPBar.color = new Color(0.784f, 0.667f, 0.275f);
        }
        else if (hpAmount > 0) {
            m_spHPBar.color = new Color(0.784f, 0.275f, 0.275f);
            // Pulses between red and white over 0.3 s in ping-pong; each call in this band starts
            // the tween again.
            TweenColor.Begin(m_spHPBar.cachedGameObject, 0.3f, Color.white).style = UITweener.Style.PingPong;
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
    public void ChangeForm(int form) {
        string spriteName = m_bu.GetSpriteName(form);
        m_texMaid.mainTexture = MonoSingleton<CKResMgr>.ins.Load("Maid256/" + spriteName, null) as Texture;
        if (m_texMaid.mainTexture == null) {
            UIMaidIcon256.SetTexture(m_texMaid, spriteName);
        }
        // The unit's BUS_Replay state is shaken to accompany the form change.
        m_bu.GetState<BUS_Replay>().Shake(0f);
        GameObject efx_Smoke = Resources.Load("SkillEffects/efx_Smoke") as GameObject;
        Transform tEfx_Smoke = MonoUtil.CreatePrefab(efx_Smoke, "efx_Smoke", cachedTrans);
        tEfx_Smoke.localPosition = Vector3.zero;
        tEfx_Smoke.gameObject.AddComponent<OneShotParticle>();
    }
}
