/*
 * Controls the AP popup that offers two restore items, a small one (116) and a big one (115).
 * Their configs are looked up lazily in StaticConfigure and cached. Initialize fills in icons,
 * names and descriptions. Update refreshes both counts and the AP countdown each frame, and the
 * left and right buttons pass the last frame's counts into UseItem. UseItem checks that AP is not
 * full and the item is owned, then either resets AP locally or sends a restore request naming the
 * item.
 */
using System;
using UnityEngine;

public class UIMenuAPItems : MenuRootController
{
	private const int SMALL_ID = 116;

	private const int BIG_ID = 115;

	private ItemConfigure _SMALL_CONF;

	private ItemConfigure _BIG_CONF;

	public UILabel m_lbCountdown;

	public UITexture m_texSmall;

	public UILabel m_lbSmallName;

	public UILabel m_lbSmallDesc;

	public UILabel m_lbSmallCount;

	public UITexture m_texBig;

	public UILabel m_lbBigName;

	public UILabel m_lbBigDesc;

	public UILabel m_lbBigCount;

	private Action m_onChanged;

	private DateTime m_dtNextRecoverTime;

	private DateTime m_dtFullRecoverTime;

	private bool m_updateCountdown;

	private int m_smallCount;

	private int m_bigCount;

	private ItemConfigure SMALL_CONF
	{
		get
		{
			// A null result is not cached, so a missing item is searched again on every access.
			if (this._SMALL_CONF == null)
			{
				this._SMALL_CONF = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == 116);
			}
			return this._SMALL_CONF;
		}
	}

	private ItemConfigure BIG_CONF
	{
		get
		{
			if (this._BIG_CONF == null)
			{
				this._BIG_CONF = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == 115);
			}
			return this._BIG_CONF;
		}
	}

	private string SMALL_NAME
	{
		get
		{
			return Localization.instance.Get(SMALL_CONF.ItemName);
		}
	}

	private string BIG_NAME
	{
		get
		{
			return Localization.instance.Get(BIG_CONF.ItemName);
		}
	}

	public void Initialize(Action onChanged)
	{
		m_onChanged = onChanged;
		UIItemIcon96.SetTexture(m_texSmall, SMALL_CONF.ItemIcon);
		m_lbSmallName.text = SMALL_NAME;
		m_lbSmallDesc.text = Localization.instance.Get(SMALL_CONF.ItemDescription);

		UIItemIcon96.SetTexture(m_texBig, BIG_CONF.ItemIcon);
		m_lbBigName.text = BIG_NAME;
		m_lbBigDesc.text = Localization.instance.Get(BIG_CONF.ItemDescription);
	}

	private void Update()
	{
		PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		m_smallCount = localPlayer.GetItemCount(116);
		m_bigCount = localPlayer.GetItemCount(115);
		m_lbSmallCount.text = string.Format(Localization.instance.Get("CRG_CurrentCount"), m_smallCount);
		m_lbBigCount.text = string.Format(Localization.instance.Get("CRG_CurrentCount"), m_bigCount);
		// m_updateCountdown is true while AP is not full, and UseItem reads it as its first guard.
		m_updateCountdown = !localPlayer.profile.IsAPFull(ref m_dtNextRecoverTime, ref m_dtFullRecoverTime);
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

	private void UseItem(int itemID, string itemName, int itemCount)
	{
		PlayerInfo localPlayer = Singleton<PlayerInfoManager>.ins.LocalPlayer;
		if (!m_updateCountdown)
		{
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("LOBBY_APIsFull"), string.Empty, UIWidget.Pivot.Center);
			return;
		}
		if (itemCount < 1)
		{
			// The buy offer appears only when some shop entry sells this item; otherwise a plain
			// not-enough message is shown.
			if (StaticConfigureExtension.Exists<ShopConfigure>(StaticConfigure.ins.Shops, (ShopConfigure x) => x.ItemId == itemID))
			{
				Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("LOBBY_ItemNotEnoughAndBuy"), itemName), string.Empty, delegate(bool flag)
				{
					if (flag)
					{
						Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, null);
					}
				});
			}
			else
			{
				Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("LOBBY_ItemNotEnough"), itemName), string.Empty, UIWidget.Pivot.Center);
			}
			return;
		}
		// Local mode sets AP and its use time to zero with no message and leaves the popup open.
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
		{
			localPlayer.profile.AP = 0;
			localPlayer.profile.useAPTime = 0;
			if (m_onChanged != null)
			{
				m_onChanged();
			}
		}
		else
		{
			SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
			// Type is fixed at 1, and the chosen item id is sent alongside it.
			jsonObject.Add("type", 1);
			jsonObject.Add("itemid", itemID);
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.restoreAPBP", jsonObject, E_SignalType.OnPlayerChange, new Action<SimpleJson.JsonObject>(this.OnAPBPChanged));
		}
	}

	private void OnLeft()
	{
		UseItem(116, SMALL_NAME, m_smallCount);
	}

	private void OnRight()
	{
		UseItem(115, BIG_NAME, m_bigCount);
	}

	private void OnAPBPChanged(SimpleJson.JsonObject data)
	{
		// On a reported error the popup stays open and the callback does not run. On success,
		// base.Unload is handed to the message box and the callback runs.
		if (data.StandardErrorHandler())
		{
			return;
		}
		Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("LOBBY_APRestored"), string.Empty, UIWidget.Pivot.Center, base.Unload);
		if (m_onChanged != null)
		{
			m_onChanged();
		}
	}
}
