/*
 * Shows a small, non-full-screen dialog that spends items with config id SPID to restore sweep
 * points. MenuSP.Show opens it and hands the caller's onChanged callback to UIMenuSP.Initialize,
 * which finds the player's matching item. Each use button closes the dialog, checks the item
 * count, then restores either locally or through a server request, and calls onChanged. Update
 * rewrites the content label every frame with the max sweep points, items held and, when not full,
 * the time until full recovery.
 */
using System;
using UnityEngine;

public class MenuSP : MenuBase<MenuSP>
{
	public UIMenuSP	m_menuCtrl;

	public override bool IsFullScreen
    {
        get
        {
            return false;
        }
    }

    public void Show(System.Action onChanged)
	{
		// The controller is fetched only after base.Show(true), then cast and initialized with the
		// callback.
		base.Show(true);
		m_menuCtrl = Controller as UIMenuSP;
		m_menuCtrl.Initialize(onChanged);
	}
}

public class UIMenuSP : MenuRootController
{
    private const int SPID = 110;

    public UILabel title;
	public UILabel content;
    
    private System.Action m_OnChanged;
    private bool m_updateCountdown;
	private DateTime m_dtNextRecoverTime, m_dtFullRecoverTime;

    private ItemInfo itemInfo;

    #region method

    public void Initialize(System.Action onChanged)
	{
        // itemInfo stays null when the player holds none of the item; IsEnoughSP and Update treat
        // that as zero.
        title.text = string.Empty;
		m_OnChanged = onChanged;
        itemInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer.items.Find(x => x.configid == SPID);
	}
    #endregion

    #region callback

    private void OnUseOne()
    {
        // The dialog closes before the check, so a shortage leaves only the shop prompt on screen.
        OnClose();
        if (!IsEnoughSP(1)) return;
        UseSp(1);
        if (m_OnChanged != null) m_OnChanged();
    }
	
	private void OnUseMany()
	{
        OnClose();
        // Number of items needed to fill up, rounded up from the missing points divided by 5.
        // Example: max 30 and current 12 give ceil(18 / 5.0) = 4. When already full this is 0;
        // UseSp then returns at once, but onChanged still fires.
        int needSP = (int)Math.Ceiling((Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint 
                     - Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurSweepPoint) / 5.0);
        if (!IsEnoughSP(needSP)) return;
        UseSp(needSP);
        if (m_OnChanged != null) m_OnChanged();
	}
	
	private void OnClose()
	{
        Hide();
	}
    #endregion

    #region Helper

    private bool IsEnoughSP(int needSP)
    {
        // On a shortage, shows a box whose close callback GoToShop opens the item store only when
        // isGo is true.
        if (itemInfo == null || itemInfo.amount < needSP)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("LOBBY_ItemNotEnoughSweepPointNeedBuy"), string.Empty, GoToShop, UIWidget.Pivot.Center, 0);
            return false;
        }
        return true;
    }
    private void UseSp(int amount)
    {
        // Amounts below 1 do nothing. Online, the request carries restore type 3, the item id and
        // the amount, and OnUseSPChanged handles the reply.
        if (amount < 1) return;
        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.SP = amount;
            m_OnChanged();
        }
        else
        {
            var json = new SimpleJson.JsonObject();
            json.Add("type", 3);
            json.Add("itemid", SPID);
            json.Add("amount", amount);

            MonoSingleton<WWWConnect>.ins.Request(
                "area.playerHandler.restoreAPBP",
                json,
                E_SignalType.OnPlayerChange,
                OnUseSPChanged);
        }
    }

    private void OnUseSPChanged(SimpleJson.JsonObject data)
    {
        // When StandardErrorHandler returns true, onChanged is not called.
        if ( ErrorCodeExtension.StandardErrorHandler( data ) )
            return;

        if (m_OnChanged != null) m_OnChanged();
    }

    private void GoToShop(bool isGo)
    {
        if (!isGo) return;
        Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem);
    }
    #endregion

    #region update
    void Update()
    {
        PlayerInfo playerinfo = Singleton<PlayerInfoManager>.ins.LocalPlayer;
        // IsSweepPointFull fills the next and full recovery times through ref. When not full, the
        // label includes the time to full recovery, except for region CN, whose text has no time
        // slot. When full, the time shows as dashes.
        m_updateCountdown = !playerinfo.profile.IsSweepPointFull(ref m_dtNextRecoverTime, ref m_dtFullRecoverTime);
        if (m_updateCountdown)
        {
            if ( StaticConfigure.APP_REAGION != "CN" )
            {
                TimeSpan tsTotalRecover = m_dtFullRecoverTime - ServerTime.Now;
                content.text = string.Format( Localization.instance.Get( "LOBBY_UseSPContent" ),
                                              Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint.ToString( ),
                                              itemInfo == null ? "0" : itemInfo.amount.ToString( ),
                                              tsTotalRecover.FormatStringHour( ) );
            }
            else
            {
                content.text = string.Format( Localization.instance.Get( "LOBBY_UseSPContent_CN" ),
                                              Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint.ToString( ),
                                              itemInfo == null ? "0" : itemInfo.amount.ToString( ) );
            }
        }
        else
        {
            content.text = string.Format(Localization.instance.Get("LOBBY_UseSPContent"),
                                          Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MaxSweepPoint.ToString(),
                                          itemInfo == null ? "0" : itemInfo.amount.ToString(),
                                          "--:--:--");
        }
    }
    #endregion
}
