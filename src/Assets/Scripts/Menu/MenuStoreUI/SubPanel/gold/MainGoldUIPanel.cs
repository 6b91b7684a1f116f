/*
 * Runs the gold store tab. Init shows the panel, starts the banner, dealer picture and VIP widget,
 * then asks the server for billing-extra data. On success the reply is stored in
 * SharedDataForBuyGold before any slot data is built, because each GoldPanelDragSlotData reads it
 * in its constructor. On a null or error reply, a system message box offers retry, which sends the
 * request again, or cancel, which unloads the store.
 */
using UnityEngine;
using CodeTitans.JSon;
using Assets.Scripts.Menu;
using System.Collections.Generic;
using Assets.Scripts.Menu.Common;
using Assets.Scripts.FSM;
using SimpleJson;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel.gold
{
	#region MainGoldUIPanel
	internal class MainGoldUIPanel : Assets.Scripts.Menu.Common.UIBaseControl
	{
		public GoldADBanner Banner;
		public UnityEngine.GameObject Core;
		public RolePicture Role;
		public UIGoldPanelInShop SlotControl;
		public VIPMinimizedUI VipMiniUI;

		public override void OnCreate()
		{
			this.gameObject.SetActive(true);
			this.Core.SetActive(false);
		}

		public override void Init()
		{
			UnityEngine.Debug.Log(this.GetType() + ">>>Init");
			Show();

			Banner.Init();
			Role.Init("npc_dealer_1");

			VipMiniUI.Init();
			Request();
		}

		private void Request()
		{
			Singleton<MenuConnecting>.ins.Show();
			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.requestBillingExtra",
							   new JsonObject { },
							   E_SignalType.OnGetBillExtra,
							   CallbackOfGetBillExtra);
		}

		private void CallbackOfGetBillExtra(JsonObject data)
		{
			if (null == data)
			{
				// A null reply shows the ERR_-2000 text, while server errors show ERR_ followed by
				// their code.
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
				SharedDataForBuyGold.Instance.InsertNewResult(data);

				InnerShow();
			}
		}

		/// <summary>
		/// Builds slot data for every purchase entry except the last two, then puts entries whose
		/// offer flag is valid first, keeping config order within each group. For example, with
		/// entries A to F only A to D are used, and if B and D are valid the order becomes B, D, A,
		/// C. With two or fewer entries the list is empty.
		/// </summary>
		void InnerShow()
		{
			List<GoldPanelDragSlotData> listOfValid = new List<GoldPanelDragSlotData>();
			List<GoldPanelDragSlotData> listOfInValid = new List<GoldPanelDragSlotData>();
			for (int i = 0; i < StaticConfigure.ins.itemsInPurcase.Length - 2; i++)
			{
				GoldPanelDragSlotData vd = new GoldPanelDragSlotData(StaticConfigure.ins.itemsInPurcase[i]);

				if (vd.CheckBillExtraIsValidFromServer())
				{
					listOfValid.Add(vd);
				}
				else
				{
					listOfInValid.Add(vd);
				}
			}
			listOfValid.AddRange(listOfInValid);
			listOfInValid.Clear();
			SlotControl.Init(listOfValid, 0);
		}

		public override void Show()
		{
			Core.SetActive(true);
		}

		/// <summary>
		/// Rebuilds the same ordering from the reply already stored, without sending a new request,
		/// and passes it to SlotControl.Refresh instead of Init.
		/// </summary>
		public override void Refresh()
		{
			SlotControl.Close();
			List<GoldPanelDragSlotData> listOfValid = new List<GoldPanelDragSlotData>();
			List<GoldPanelDragSlotData> listOfInValid = new List<GoldPanelDragSlotData>();
			for (int i = 0; i < StaticConfigure.ins.itemsInPurcase.Length - 2; i++)
			{
				GoldPanelDragSlotData vd = new GoldPanelDragSlotData(StaticConfigure.ins.itemsInPurcase[i]);

				if (vd.CheckBillExtraIsValidFromServer())
				{
					listOfValid.Add(vd);
				}
				else
				{
					listOfInValid.Add(vd);
				}
			}
			listOfValid.AddRange(listOfInValid);
			listOfInValid.Clear();
			SlotControl.Refresh(listOfValid, 0);

		}

		/// <summary>
		/// Closes every child part that Init started, then hides Core.
		/// </summary>
		public override void Close()
		{
			Role.Close();
			Banner.Close();
			VipMiniUI.Close();
			SlotControl.Close();
			Core.SetActive(false);
		}
	}
	#endregion
}
