/*
 * Shows the player's current guard NPC in one slot with three layouts: a hint when there is no
 * valid guard, NPC info with the guard count, or buttons for battle history and cancelling.
 * SetGuard chooses between the hint and the info layout. ShowButtons then switches between info
 * and buttons, so SetGuard must run first to set m_guardInfo. PlayHighlight flashes the pad white
 * and fades it back.
 */
using CodeTitans.JSon;
using UnityEngine;

public class UICurrentGuard : MonoBehaviour
{
    public UILabel          m_lbName;
    public UITexture        m_texNPC;
    public UISprite         m_spElement;
    public UILabel          m_lbLeftCount;
    public UISprite         m_spPad;
    
    public Transform        m_contentTrans;
    public Transform        m_npcInfoTrans;
    public Transform        m_hintTrans;
    public Transform        m_btnBattleHistoryTrans;
    public Transform        m_btnCancelGuardTrans;
    
    public GuardInfo        m_guardInfo;
	
    private bool            m_playingHighlight = false;
	
    public void SetGuard(GuardInfo guardInfo)
    {
        m_guardInfo = guardInfo;
        // With a null or invalid guard only the hint shows, the buttons stay hidden and no earlier
        // NPC info stays visible.
        if (m_guardInfo == null || !m_guardInfo.IsValid)
        {
            m_contentTrans.gameObject.SetActive(false);
            m_npcInfoTrans.gameObject.SetActive(false);
            m_hintTrans.gameObject.SetActive(true);
            m_btnBattleHistoryTrans.gameObject.SetActive(false);
            m_btnCancelGuardTrans.gameObject.SetActive(false);
            return;
        }
        
        m_contentTrans.gameObject.SetActive(true);
        m_npcInfoTrans.gameObject.SetActive(true);
        m_hintTrans.gameObject.SetActive(false);
        // Buttons start hidden. ShowButtons(true) swaps them in for the NPC info when the temple
        // menu's guard slot is clicked.
        m_btnBattleHistoryTrans.gameObject.SetActive(false);
        m_btnCancelGuardTrans.gameObject.SetActive(false);
        
        var npc = m_guardInfo.NPCConf;
        var templeNPC = m_guardInfo.PVPTempleConf;
        m_lbName.text = Localization.instance.Get(npc.name);
        UIMaidIcon128.SetTexture(m_texNPC, npc.picture);
        m_spElement.spriteName = npc.Nature.GetNatureSpriteName();
        m_spElement.MakePixelPerfect();
        // Held count against the temple maximum, e.g. m_times 3 with maxGuideTimes 10 reads 3/10.
        m_lbLeftCount.text = m_guardInfo.m_times + "/" + templeNPC.maxGuideTimes;
    }
    
    public void ShowButtons(bool flag)
    {
        // Without a valid guard there is nothing to toggle, and the layout from SetGuard stays.
        if (!m_guardInfo.IsValid)
        {
            return;
        }
        if (flag)
        {
            m_contentTrans.gameObject.SetActive(true);
            m_npcInfoTrans.gameObject.SetActive(false);
            m_hintTrans.gameObject.SetActive(false);
            m_btnBattleHistoryTrans.gameObject.SetActive(true);
            m_btnCancelGuardTrans.gameObject.SetActive(true);	
        }
        else
        {
            m_contentTrans.gameObject.SetActive(true);
            m_npcInfoTrans.gameObject.SetActive(true);
            m_hintTrans.gameObject.SetActive(false);
            m_btnBattleHistoryTrans.gameObject.SetActive(false);
            m_btnCancelGuardTrans.gameObject.SetActive(false);
        }
    }
	
    public void PlayHighlight()
    {
        if (m_playingHighlight)
        {
            return;
        }
        m_playingHighlight = true;
        Color origin = m_spPad.color;
        m_spPad.color = Color.white;
        TweenColor.Begin(m_spPad.cachedGameObject, 0.3f, origin).onFinished = delegate(UITweener x)
        {
            m_playingHighlight = false;
        };
    }
}
