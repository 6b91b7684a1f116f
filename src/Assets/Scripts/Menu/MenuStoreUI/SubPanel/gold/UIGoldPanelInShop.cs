/*
 * Shows the gold purchase slots. UIGoldPanelInShop is the drag-slot container, and each
 * UISlotInGoldPanel holds one GoldPanelDragSlotData. A slot fills in its name, icon, price line
 * and offer badge from that data. Ticking the slot bar asks for confirmation, and confirming in
 * MOBAGE mode starts a transaction whose completion refreshes the store.
 */
using UnityEngine;
using Assets.Scripts.Menu.Common;
using System.Collections.Generic;
using System;
using ServerDictionary;
using Aspects;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel.gold
{
	internal class UIGoldPanelInShop : Assets.Scripts.Menu.Common.DragSlotsControl<UISlotInGoldPanel, GoldPanelDragSlotData>
	{
		public override Vector3 DefaultSpringTargetPosition
		{
			get
			{
				return new Vector3(180f, -140f, 0f);
			}
		}
	}

	internal class UISlotInGoldPanel : Assets.Scripts.Menu.Common.DragSlotItemBaseControl<GoldPanelDragSlotData>
	{
		public DetailedData DetailedDataObject;
		public MainData MainDataObject;
		public OverlayCutPrice OverlayCutPriceDataObject;
		public OverlayData OverlayDataObject;

		/// <summary>
		/// One data entry per slot, which the copy loop in Init relies on.
		/// </summary>
		public override int DefaultItemNumberInASlot
		{
			get
			{
				return 1;
			}
		}

		[Serializable]
		public class MainData
		{
			public UITexture Icon;
			public UnityEngine.GameObject Main;
			public UILabel Title;

			public void Show(string title, string iconName)
			{
				Main.SetActive(true);
				Title.text = title;
				UIItemIcon96.SetTexture(Icon, iconName);
			}

			public void Close()
			{
				Main.SetActive(false);
			}
		}

		[Serializable]
		public class DetailedData
		{
			public UnityEngine.GameObject Main;
			public UILabel MobageMCost;

			public void Show(string mobageMCost)
			{
				MobageMCost.text = mobageMCost;
				Main.SetActive(true);
			}

			public void Close()
			{
				Main.SetActive(false);
			}
		}

		[Serializable]
		public class OverlayData
		{
			public UnityEngine.GameObject Main;

			public void Show()
			{
				Main.SetActive(true);
			}

			public void Close()
			{
				Main.SetActive(false);
			}
		}

		[Serializable]
		public class OverlayCutPrice
		{
			public UILabel ActivityTypeLabel;
			public UILabel ExtraRewardCountLabel;
			public UnityEngine.GameObject Main;
			/// <summary>
			/// The badge shows only when the server flag marks the offer valid and its static
			/// config exists. Otherwise the labels and Main are hidden, so a reused slot clears an
			/// earlier badge. ConstantFlag 0 selects the first-time text in orange with a yellow
			/// count; any other value selects the duration text with both labels red.
			/// </summary>
			public void Init(GoldPanelDragSlotData currentSlotData)
			{
				if (currentSlotData.CheckBillExtraIsValidFromServer())
				{
					BillExtraConfigure CurrentBillExtraConfigure = currentSlotData.RetriveExtraBillData();
					if (CurrentBillExtraConfigure != null)
					{
						if (0 == CurrentBillExtraConfigure.ConstantFlag)
						{
							ActivityTypeLabel.color = new Color(0.99215686f, 0.4745098f, 0f);
							ActivityTypeLabel.text = "STORE_FirstTimePreferentialGolden".ToLoc();
							ExtraRewardCountLabel.color = new Color(1f, 0.9764706f, 0.20784314f);
						}
						else
						{
							ActivityTypeLabel.color = new Color(1.0f, 0, 0);
							ActivityTypeLabel.text = "STORE_DurationPreferentialGolden".ToLoc();
							ExtraRewardCountLabel.color = new Color(1.0f, 0, 0);
						}
						ActivityTypeLabel.gameObject.SetActive(true);

						// The count label shows the offer's Increment; for example, 50 gives "
						// +50".
						ExtraRewardCountLabel.text = " +" + CurrentBillExtraConfigure.Increment;
						ExtraRewardCountLabel.gameObject.SetActive(true);

						Main.SetActive(true);
						return;
					}
				}
				ActivityTypeLabel.gameObject.SetActive(false);
				ExtraRewardCountLabel.gameObject.SetActive(false);
				Main.SetActive(false);
			}
		}

		/// <summary>
		/// A true flag means the slot was ticked: the pressed overlay shows and a system
		/// confirmation box opens with ConfirmBuy as its callback. Unticking only hides the
		/// overlay. Nothing happens before Init has set the slot data.
		/// </summary>
		public void OnClickSlotBar(bool flag)
		{
			if (_innerSlotData == null)
			{
				return;
			}
			if (flag)
			{
				OverlayDataObject.Show();
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("STORE_SureBuy"), null, ConfirmBuy, UIWidget.Pivot.Center, 0, E_ModalLayer.System);
			}
			else
			{
				OverlayDataObject.Close();
			}
		}

		/// <summary>
		/// Cancelling does nothing here. Outside MOBAGE mode a notice box is shown, with the
		/// store's Refresh passed as its callback.
		/// </summary>
		private void ConfirmBuy(bool confirmed)
		{
			if (confirmed)
			{
				if (Singleton<GameDefine>.ins.MOBAGE)
				{
					MobageClient.Instance.CreateTransaction(_innerSlotData.GetID(), Singleton<MenuStore>.ins.Refresh);
				}
				else
				{
					Singleton<MenuMessageBox>.ins.Show("Not In Mobage Mode!!", null, UIWidget.Pivot.Center, Singleton<MenuStore>.ins.Refresh, 0, E_ModalLayer.System);
				}
			}
		}

		private GoldPanelDragSlotData _innerSlotData;
		public override void Init(int slotIndex, List<GoldPanelDragSlotData> rewardDataList)
		{
			// With one item per slot the loop takes rewardDataList[0]; a larger count would leave
			// only the last entry it visits stored.
			base.Init(slotIndex, rewardDataList);
			for (int i = 0; i < DefaultItemNumberInASlot; i++)
			{
				_innerSlotData = rewardDataList[i];
			}
			InnerInit();
		}

		/// <summary>
		/// Hides the pressed overlay first so a reused slot starts without it, then fills the main,
		/// offer and price parts.
		/// </summary>
		private void InnerInit()
		{
			OverlayDataObject.Close();
			MainDataObject.Show(_innerSlotData.GetName().ToLoc(), _innerSlotData.GetIcon());

			OverlayCutPriceDataObject.Init(_innerSlotData);

			// The price line is the localized STORE_AndroidMB text, a space and the cost; for
			// example, a cost of 300 ends the line with " 300".
			DetailedDataObject.Show("STORE_AndroidMB".ToLoc() + " " + _innerSlotData.GetMobageCost());
		}
	}
}
