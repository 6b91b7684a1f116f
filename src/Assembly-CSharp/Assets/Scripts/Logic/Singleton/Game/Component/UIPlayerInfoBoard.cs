/*
 * Fills the player header from the local player's profile: name, level with an experience bar, VIP
 * and monthly badges, silver and gold, and AP and BP counts with fill bars. Start refreshes it
 * once right away, then once a second.
 */
using System;
using UnityEngine;

public class UIPlayerInfoBoard : MonoBehaviour
{
    public UILabel m_lbPlayerName;
    public UILabel m_lbPlayerLevel;
    public UISprite m_spPlayerExp;
    public UILabel m_lbVIPLevel;
    public UISprite m_spVIP;
    public UISprite m_spMonthly;
    public UILabel m_lbMoney;
    public UILabel m_lbGold;
    public UILabel m_lbAPCurrent;
    public UILabel m_lbAPMax;
    public UISprite m_spAP;
    public UILabel m_lbBPCurrent;
    public UILabel m_lbBPMax;
    public UISprite m_spBP;

    public void Start()
    {
        InvokeRepeating( "UpdatePlayerInfo", 1.0f, 1.0f );
        UpdatePlayerInfo();
    }

	public void UpdatePlayerInfo()
    {
        // Skips the refresh while the component is disabled, or before the player manager and
        // local player exist.
        if ( !enabled ) return;
        if ( !Singleton<PlayerInfoManager>.HasInstance || Singleton<PlayerInfoManager>.ins.LocalPlayer == null ) return;
        PlayerInfo pi = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        m_lbPlayerName.text = pi.profile.name;
        m_lbPlayerLevel.text = pi.profile.lv.ToString();
        // The bar shows progress from this level's threshold to the next one. Example: thresholds
        // 100 and 200 with 150 exp give 0.5. At MaxLevel the bar is simply full.
        if ( pi.profile.lv < PlayerInfo.MaxLevel )
        {
            float pexp = pi.profile.exp;
            float minexp = PlayerInfo.GetExpByLevel( pi.profile.lv );
            float maxexp = PlayerInfo.GetExpByLevel( pi.profile.lv + 1 );
            m_spPlayerExp.fillAmount = ( pexp - minexp ) / ( maxexp - minexp );
        }
        else
        {
            m_spPlayerExp.fillAmount = 1;
        }
        // Badges are hidden by scaling them to zero, not by deactivating them. VIP 1 to 4 uses
        // vip123, 5 to 7 uses vip456, and 8 and up uses vip789.
        if (pi.profile.vipLv == 0)
        {
            m_lbVIPLevel.text = String.Empty;
            m_spVIP.cachedTransform.localScale = new Vector3(0, 0, 1);
        }
        else
        {
            m_spVIP.cachedTransform.localScale = new Vector3(80, 26, 1);
             if ( pi.profile.vipLv > 7 )
                 m_spVIP.spriteName = "vip789";
            else
                 if ( pi.profile.vipLv > 4 )
                     m_spVIP.spriteName = "vip456";
                else
                         m_spVIP.spriteName = "vip123";
            m_lbVIPLevel.text = "VIP " + pi.profile.vipLv;
        }
        if (!pi.profile.IsMonthlyPlayer)
        {
            m_spMonthly.cachedTransform.localScale = new Vector3(0, 0, 1);
        }
        else
        {
            m_spMonthly.cachedTransform.localScale = new Vector3(26, 26, 1);
        }
        m_lbMoney.text = pi.profile.money.ToString() + Localization.instance.Get("LOBBY_SilverUnit");
        m_lbGold.text = pi.profile.gold.ToString() + Localization.instance.Get("LOBBY_GoldUnit");
        m_lbAPCurrent.text = pi.profile.CurAP.ToString();
        m_lbAPMax.text = pi.profile.MaxAP.ToString();
        // The casts make the fill a fraction; integer division would give 0 for any value below
        // max.
        m_spAP.fillAmount = (float)pi.profile.CurAP / (float)pi.profile.MaxAP;
        m_lbBPCurrent.text = pi.profile.CurBP.ToString();
        m_lbBPMax.text = pi.profile.MaxBP.ToString();
        m_spBP.fillAmount = (float)pi.profile.CurBP / (float)pi.profile.MaxBP;
	}
}
