/*
 * Wraps one gold purchase entry for the gold store's slots and links it to at most one extra-bonus
 * offer. The constructor resolves the offer's ID from the extra IDs last stored in
 * SharedDataForBuyGold, so the server reply must be inserted first; -1 means no offer.
 * RetriveExtraBillData returns the offer's static config, and CheckBillExtraIsValidFromServer
 * tests the offer's server flag.
 */
namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel.gold
{
	internal class GoldPanelDragSlotData
	{
		public GoldPanelDragSlotData(ItemInPurcaseConfigure configure)
		{
			ItemInPurcaseConfigureInfo = configure;
			// A readonly field can be passed by out only inside the constructor, which is why the
			// lookup runs here.
			GetRewardExtraID(out _rewardExtraID);
		}

		private ItemInPurcaseConfigure ItemInPurcaseConfigureInfo { get; set; }

		public int GetMobageCost()
		{
			if (null != ItemInPurcaseConfigureInfo)
			{
				return ItemInPurcaseConfigureInfo.mCost;
			}
			return 0;
		}

		public string GetName()
		{
			if (null != ItemInPurcaseConfigureInfo)
			{
				return ItemInPurcaseConfigureInfo.name;
			}
			return "FF";
		}

		public int GetID()
		{
			if (null != ItemInPurcaseConfigureInfo)
			{
				return ItemInPurcaseConfigureInfo.id;
			}
			return 0;
		}

		public string GetIcon()
		{
			if (null != ItemInPurcaseConfigureInfo)
			{
				return ItemInPurcaseConfigureInfo.goldIcon;
			}
			return "FF";
		}

		readonly int _rewardExtraID = -1;

		/// <summary>
		/// Server order decides the result: the first server extra ID whose BillExtraConfigure has
		/// a BillID equal to this entry's id wins. The result is -1 when the server sent no IDs or
		/// none of them match.
		/// </summary>
		private void GetRewardExtraID(out int extraID)
		{
			var extraIDs = SharedDataForBuyGold.Instance.GetExtraBillExtraIDs();

			if (null == extraIDs)
			{
				extraID = -1;
				return;
			}
			else
			{
				foreach (var eid in extraIDs)
				{
					foreach (var bec in StaticConfigure.ins.billExtraConfigures)
					{
						if (bec.ID != eid)
							continue;

						if ((int)bec.BillID == this.ItemInPurcaseConfigureInfo.id)
						{
							extraID = bec.ID;
							return;
						}
					}
				}
				extraID = -1;
				return;
			}
		}

		public BillExtraConfigure RetriveExtraBillData()
		{
			if (-1 == _rewardExtraID)
			{
				return null;
			}
			else
			{
				foreach (var x in StaticConfigure.ins.billExtraConfigures)
				{
					if (x.ID == _rewardExtraID)
					{
						return x;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// 检查当前实例的活动，是否是可以显示出来的。
		/// </summary>
		public bool CheckBillExtraIsValidFromServer()
		{
			if (-1 == _rewardExtraID)
			{
				return false;
			}
			// The loop works as a bounds check. The flag index is the offer ID minus one, and a
			// '0' at that index means valid. For example, ID 3 with flags "110" reads index 2,
			// which is '0', so the result is true; flags shorter than 3 characters give false.
			for (int i = 0; i < SharedDataForBuyGold.Instance.GetExtraBillFlags().Length; i++)
			{
				if (i == (_rewardExtraID - 1))
				{
					return SharedDataForBuyGold.Instance.GetExtraBillFlags()[i] == '0';
				}
			}
			return false;
		}
	}
}
