/*
 * Shows one chip tile. It switches between a count view and a lock view by the local player's
 * level, and keeps a selection marker and a short flash on the pad.
 */
using CodeTitans.JSon;
using UnityEngine;

public class UIChipInfo : MonoBehaviour
{
    public UITexture    m_texChip;
    public UILabel      m_lbName;
    public UILabel      m_lbChipCount;
    public UISprite     m_sprSelected;
    public UISprite     m_sprPad;
    public Transform    m_ChipInfoTrans;
    public Transform    m_LockInfoTrans;
    public UILabel      m_lbUnlock;
    
    public ChipInfo     m_chip;
	
    private bool        m_playingHighlight = false;
	
    public void SetChipInfo(ChipInfo chip)
    {
        m_chip = chip;
        UIChipIcon128.SetTexture(m_texChip, m_chip.CachedConf.pieceIcon);
        m_lbName.text = Localization.instance.Get(m_chip.CachedConf.name);
        if (m_chip.IsLocked(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv))
        {
            m_lbUnlock.text = string.Format(Localization.instance.Get("PVPMaid_UnlockLevel"), m_chip.CachedConf.unlockLv);
            m_ChipInfoTrans.gameObject.SetActive(false);
            m_LockInfoTrans.gameObject.SetActive(true);
        }
        else
        {
            m_lbChipCount.text = m_chip.amount + "/8";
            m_ChipInfoTrans.gameObject.SetActive(true);
            m_LockInfoTrans.gameObject.SetActive(false);
        }
        // Each refresh clears the marker, so callers that want it kept, such as the menu's resume
        // handler, set it again afterwards.
        SetSelection(false);
    }
	
    public void SetSelection(bool flag)
    {
        if (m_sprSelected != null)
        {
            m_sprSelected.enabled = flag;
        }
    }
	
    public void PlayHighlight()
    {
        // Prevents a second click during the 0.3 second tween from capturing the current white or
        // mid-fade colour as the origin, which would leave the pad stuck white.
        if (m_playingHighlight)
        {
            return;
        }
        m_playingHighlight = true;
        Color origin = m_sprPad.color;
        m_sprPad.color = Color.white;
        TweenColor.Begin(m_sprPad.cachedGameObject, 0.3f, origin).onFinished = delegate(UITweener x)
        {
            m_playingHighlight = false;
        };
    }
}
