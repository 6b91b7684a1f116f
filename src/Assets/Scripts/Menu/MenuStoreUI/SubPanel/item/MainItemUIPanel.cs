/*
 * Runs the item store tab. Init shows the panel, starts the dealer picture and VIP widget, then
 * requests the player's buy history. On success the history goes into SharedDataOfBuyItemHistory
 * before one ItemPanelDragSlotData is built per shop config, because their daily limits read that
 * history. A null or error reply opens a system message box whose confirm sends the request again
 * and whose cancel unloads the store.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Menu.Common;
using System.Linq;
using SimpleJson;
using CodeTitans.JSon;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel.item
{
	/// <summary>
	/// 请求一次，用于所有背包商品购买数量的判断。
	/// </summary>
	internal class MainItemUIPanel : Assets.Scripts.Menu.Common.UIBaseControl
	{
		public UnityEngine.GameObject Core;
		public RolePicture Role;
		public UIItemPanelInShop SlotControl;
		public VIPMinimizedUI VipMiniUI;
		public ItemExternalDescriptionUI ItemExternalDescription;
		public override void OnCreate()
		{
			this.gameObject.SetActive(true);
			this.Core.SetActive(false);
		}

		public override void Init()
		{
			UnityEngine.Debug.Log(this.GetType() + ">>>Init");
			Show();

			Role.Init("npc_dealer_1");

			VipMiniUI.Init();
			Request();
		}



		private void Request()
		{
			Singleton<MenuConnecting>.ins.Show();

			MonoSingleton<WWWConnect>.ins.Request(
				"area.playerHandler.getBuyHistory",
				new JsonObject { { "type", 0 } },
				E_SignalType.OnPlayerChange,
				CallOfGetBuyHistory);
		}

		private void CallOfGetBuyHistory(JsonObject data)
		{
			if (null == data)
			{
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_-2000"),
													string.Empty,
													confirmed =>
													{
														if (confirmed)
														{
															Request();
														}
														else
														{
															Singleton<MenuStore>.ins.Unload();
														}
													},
													UIWidget.Pivot.Center,
													0,
													E_ModalLayer.System);
			}
			else if (data.IsError())
			{
				int errorCode = data.GetErrorCode();
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_" + errorCode),
													string.Empty,
													confirmed =>
													{
														if (confirmed)
														{
															Request();
														}
														else
														{
															Singleton<MenuStore>.ins.Unload();
														}
													},
													UIWidget.Pivot.Center,
													0,
													E_ModalLayer.System);
			}
			else
			{
				// The history is stored before InnerShow runs, so GetLeftDailyBuyAmount sees
				// today's counts.
				SharedDataOfBuyItemHistory.Instance.InsertNewHistory(data);

				InnerShow();
			}
		}

		void InnerShow()
		{
			// Slots follow the order of StaticConfigure.ins.Shops, and every shop entry gets a
			// slot even when its item config is missing.
			List<ItemPanelDragSlotData> list = StaticConfigure.ins.Shops.Select(shopConfigure => new ItemPanelDragSlotData(shopConfigure)).ToList();
			SlotControl.Init(list, 0);
		}

		public override void Show()
		{
			Core.SetActive(true);
		}

		/// <summary>
		/// Unlike the gold tab, no slot data is rebuilt or requested again here; SlotControl is
		/// closed and then its own Refresh is called.
		/// </summary>
		public override void Refresh()
		{
			SlotControl.Close();
			SlotControl.Refresh();
		}

		public override void Close()
		{
			// Also closes the item description popup along with the other parts.
			ItemExternalDescription.Close();

			Role.Close();
			
			VipMiniUI.Close();
			SlotControl.Close();
			Core.SetActive(false);
		}
	}
}
