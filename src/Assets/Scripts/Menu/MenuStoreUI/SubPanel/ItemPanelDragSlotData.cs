/*
 * Wraps one shop entry for the item store's drag slots. The constructor looks up the matching item
 * config and maid expansion config by the entry's ItemId, then reads the local player's owned
 * item. When a lookup finds nothing, the getters return 0, "FF" or E_ItemType.None instead of a
 * config value. GetLeftDailyBuyAmount combines the VIP-level limit with counts from
 * SharedDataOfBuyItemHistory, so that history must be loaded before it is called.
 */
using System;
using UnityEngine;
using Assets.Scripts.FSM;
using Assets.Scripts.Menu.MenuStoreUI.SubPanel.item;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel
{
	internal class ItemPanelDragSlotData
	{
		public ItemPanelDragSlotData(ShopConfigure configure)
		{
			ShopConfigureInfo = configure;
			// Both lookups use the shop entry's ItemId, and either one can leave its property
			// null; the Has checks and the getters' fallbacks cover that case.
			ItemConfigureInfo = StaticConfigure.ins.items.Find(x => x.ItemId == ShopConfigureInfo.ItemId);
			MaidExpansionInfo = StaticConfigure.ins.maidExpansion.Find(x => x.id == ShopConfigureInfo.ItemId);

			Refresh();
		}

		private MaidExpansion MaidExpansionInfo { get; set; }

		private ShopConfigure ShopConfigureInfo { get; set; }
		private ItemConfigure ItemConfigureInfo { get; set; }
		private ItemInfo PlayItemInfo { get; set; }

		/// <summary>
		/// Only the player's item is read again here, while the static configs stay as the
		/// constructor found them, so call Refresh after a purchase to see new amounts.
		/// </summary>
		public void Refresh()
		{
			PlayItemInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer.items.Find(x => x.configid == ShopConfigureInfo.ItemId);
		}


		public bool HasMaidExpansionInfo()
		{
			return null != MaidExpansionInfo;
		}

		public bool HasShopConfigureInfo()
		{
			return null != ShopConfigureInfo;
		}

		public bool HasItemConfigureInfo()
		{
			return null != ItemConfigureInfo;
		}

		public bool HasPlayItemInfo()
		{
			return null != PlayItemInfo;
		}

		/// <summary>
		/// Returns how much of this entry's item the local player owns, or 0 when no owned item has
		/// that config id.
		/// </summary>
		public int GetUserGotGold()
		{
			if (null != PlayItemInfo)
			{
				return PlayItemInfo.amount;
			}
			return 0;
		}

		public int GetUserCachedConfCarryLimit()
		{
			if (null != PlayItemInfo)
			{
				return PlayItemInfo.CachedConf.CarryLimit;
			}
			return 0;
		}

		/// <summary>
		/// Reads a global player attribute, so the result is the same for every entry.
		/// </summary>
		public int GetStaticMaidExpaMax()
		{
			return StaticConfigure.ins.playerAttr.expaMaidMax;
		}

		public int GetStaticShopID()
		{
			if (null != ShopConfigureInfo)
			{
				return ShopConfigureInfo.id;
			}
			return 0;
		}

		/// <summary>
		/// Remaining purchases today are the limit for the player's VIP level minus the amount the
		/// history records for this shop id. For example, VIP 3 with vip3Limit 5 and 2 bought today
		/// gives 3. The result is not clamped, so it goes negative when purchases exceed the limit.
		/// </summary>
		public int GetLeftDailyBuyAmount()
		{
			int DailyPurchasedAmount = SharedDataOfBuyItemHistory.Instance.GetDailyPurchasedAmount(GetStaticShopID());

			switch (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vipLv)
			{
				case 0:
					return ShopConfigureInfo.vip0Limit - DailyPurchasedAmount;
				case 1:
					return ShopConfigureInfo.vip1Limit - DailyPurchasedAmount;
				case 2:
					return ShopConfigureInfo.vip2Limit - DailyPurchasedAmount;
				case 3:
					return ShopConfigureInfo.vip3Limit - DailyPurchasedAmount;
				case 4:
					return ShopConfigureInfo.vip4Limit - DailyPurchasedAmount;
				case 5:
					return ShopConfigureInfo.vip5Limit - DailyPurchasedAmount;
				case 6:
					return ShopConfigureInfo.vip6Limit - DailyPurchasedAmount;
				case 7:
					return ShopConfigureInfo.vip7Limit - DailyPurchasedAmount;
				case 8:
					return ShopConfigureInfo.vip8Limit - DailyPurchasedAmount;
				case 9:
					return ShopConfigureInfo.vip9Limit - DailyPurchasedAmount;
				case 10:
					return ShopConfigureInfo.vip10Limit - DailyPurchasedAmount;
				// VIP levels outside 0 to 10 fall back to a fixed limit of 10.
				default:
					return 10 - DailyPurchasedAmount;
			}
		}

		public int GetStaticBuyLimit()
		{
			if (null != ShopConfigureInfo)
			{
				return ShopConfigureInfo.buyLimit;
			}
			return 0;
		}

		public int GetStaticItemID()
		{
			if (null != ShopConfigureInfo)
			{
				return ShopConfigureInfo.ItemId;
			}
			return 0;
		}

		public int GetStaticItemCost()
		{
			if (null != ShopConfigureInfo)
			{
				return ShopConfigureInfo.Cost;
			}
			return 0;
		}


		/// <summary>
		/// The name and description are localized through ToLoc, but the icon name is returned as
		/// stored for the texture lookup.
		/// </summary>
		public string GetStaticItemName()
		{
			if (null != ItemConfigureInfo)
			{
				return ItemConfigureInfo.ItemName.ToLoc();
			}
			return "FF";
		}

		public string GetStaticItemDescription()
		{
			if (null != ItemConfigureInfo)
			{
				return ItemConfigureInfo.ItemDescription.ToLoc();
			}
			return "FF";
		}

		public string GetStaticItemIcon()
		{
			if (null != ItemConfigureInfo)
			{
				return ItemConfigureInfo.ItemIcon;
			}
			return "FF";
		}

		public int GetStaticMaidExpaItemSum()
		{
			if (null != MaidExpansionInfo)
			{
				return MaidExpansionInfo.itemSum;
			}
			return 0;
		}

		public E_ItemType GetStaticItemType()
		{
			if (null != ItemConfigureInfo)
			{
				return ItemConfigureInfo.Type;
			}
			return E_ItemType.None;
		}
	}
}
