/*
 * Controls the popup that spends one item to refill AP, BP or the sweep-point pool. Initialize
 * picks the item and labels for the chosen kind. Update refreshes the item count and the countdown
 * to full recovery every frame, and records whether the pool is not full. OnUse reads that flag
 * and checks the item count. It then either resets the pool locally in local connection mode, or
 * asks the server and handles the reply in OnAPBPChanged. The change callback runs after either
 * path.
 */
using System;
using UnityEngine;

public class UIMenuAPBP : MenuRootController
{

	public UILabel m_lbICLabel;

	public UILabel m_lbItemCount;

	public UILabel m_lbCDLabel;

	public UILabel m_lbCountdown;

	private E_MenuAPBP m_APOrBPOrSweepPoint;

	private Action m_onChanged;

	private ItemConfigure m_itemConf;

	private DateTime m_dtNextRecoverTime;

	private DateTime m_dtFullRecoverTime;

	private bool m_updateCountdown;

	public void Initialize(E_MenuAPBP APOrBPOrSweepPoint, Action onChanged)
	{
		m_APOrBPOrSweepPoint = APOrBPOrSweepPoint;
		m_onChanged = onChanged;
		// Each kind maps to an item id and a cooldown label key: AP uses 108, BP 109 and
		// SweepPoint 110. Initialize must run before the first Update, which reads m_itemConf.
		if (m_APOrBPOrSweepPoint == E_MenuAPBP.AP)
		{
			m_itemConf = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == 108);
			m_lbCDLabel.text = Localization.instance.Get("LOBBY_APCD");
		}
		else if (m_APOrBPOrSweepPoint == E_MenuAPBP.BP)
		{
			m_itemConf = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == 109);
			m_lbCDLabel.text = Localization.instance.Get("LOBBY_BPCD");
		}
		else if (m_APOrBPOrSweepPoint == E_MenuAPBP.SweepPoint)
		{
			m_itemConf = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == 110);
			m_lbCDLabel.text = Localization.instance.Get("LOBBY_SweepPointCD");
		}
		m_lbICLabel.text = string.Format(Localization.instance.Get("LOBBY_UseItemConfirm"), Localization.instance.Get(m_itemConf.ItemName));
	}

	private void Update()
	{
		PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		m_lbItemCount.text = Localization.instance.Get(m_itemConf.ItemName) + " x " + localPlayer.GetItemCount((int)m_itemConf.ItemId);
		switch (m_APOrBPOrSweepPoint)
		{
		case E_MenuAPBP.AP:
			// The IsXFull calls fill both recovery times through ref, and only the full-recovery
			// time is shown.
			m_updateCountdown = !localPlayer.profile.IsAPFull(ref m_dtNextRecoverTime, ref m_dtFullRecoverTime);
			break;
		case E_MenuAPBP.BP:
			m_updateCountdown = !localPlayer.profile.IsBPFull(ref m_dtNextRecoverTime, ref m_dtFullRecoverTime);
			break;
		case E_MenuAPBP.SweepPoint:
			m_updateCountdown = !localPlayer.profile.IsSweepPointFull(ref m_dtNextRecoverTime, ref m_dtFullRecoverTime);
			break;
		}
		if (m_updateCountdown)
		{
			TimeSpan timeSpan = m_dtFullRecoverTime - ServerTime.Now;
			m_lbCountdown.text = timeSpan.FormatStringHour();
		}
		else
		{
			m_lbCountdown.text = "--:--:--";
		}
	}

	private void OnUse(GameObject go)
	{
		PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		// The not-full flag comes from the last Update, so a full pool is reported before the item
		// count is checked.
		if (!m_updateCountdown)
		{
			switch (m_APOrBPOrSweepPoint)
			{
			case E_MenuAPBP.AP:
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("LOBBY_APIsFull"), string.Empty, UIWidget.Pivot.Center);
				break;
			case E_MenuAPBP.BP:
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("LOBBY_BPIsFull"), string.Empty, UIWidget.Pivot.Center);
				break;
			case E_MenuAPBP.SweepPoint:
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("LOBBY_SweepPointIsFull"), string.Empty, UIWidget.Pivot.Center);
				break;
			}
			return;
		}
		if (localPlayer.GetItemCount((int)m_itemConf.ItemId) < 1)
		{
			// With no item, the box offers the store, and the store opens only when the callback
			// receives true.
			Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("LOBBY_ItemNotEnoughAndBuy"), Localization.instance.Get(m_itemConf.ItemName)), string.Empty, delegate(bool flag)
			{
				if (flag)
				{
					Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, null);
				}
			});
			return;
		}
		// In local mode no message box is shown and the popup stays open; the profile's counter
		// and its use time are set to zero directly.
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
		{
			switch (m_APOrBPOrSweepPoint)
			{
			case E_MenuAPBP.AP:
				localPlayer.profile.AP = 0;
				localPlayer.profile.useAPTime = 0;
				break;
			case E_MenuAPBP.BP:
				localPlayer.profile.BP = 0;
				localPlayer.profile.useBPTime = 0;
				break;
			case E_MenuAPBP.SweepPoint:
				localPlayer.profile.sweepPoint = 0;
				localPlayer.profile.lastSweepTime = 0;
				break;
			}
			if (m_onChanged != null)
			{
				m_onChanged();
			}
		}
		else
		{
			SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
			// The server receives the enum's integer value as "type".
			jsonObject.Add("type", (int)m_APOrBPOrSweepPoint);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.restoreAPBP", jsonObject, E_SignalType.OnPlayerChange, new Action<SimpleJson.JsonObject>(this.OnAPBPChanged));
		}
	}

	private void OnAPBPChanged(SimpleJson.JsonObject data)
	{
		// When the handler reports an error, neither a message nor the callback follows.
		if (data.StandardErrorHandler())
		{
			return;
		}
		switch (m_APOrBPOrSweepPoint)
		{
		case E_MenuAPBP.AP:
			// base.Unload is handed to the message box instead of being called here.
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("LOBBY_APRestored"), string.Empty, UIWidget.Pivot.Center, base.Unload);
			break;
		case E_MenuAPBP.BP:
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("LOBBY_BPRestored"), string.Empty, UIWidget.Pivot.Center, base.Unload);
			break;
		case E_MenuAPBP.SweepPoint:
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("LOBBY_SweepPointRestored"), string.Empty, UIWidget.Pivot.Center, base.Unload);
			break;
		}
		if (m_onChanged != null)
		{
			m_onChanged();
		}
	}

	private void OnClose(GameObject go)
	{
		base.Unload();
	}
}
