/*
 * Keeps the last buy-history reply in one shared instance, which MainItemUIPanel fills and
 * ItemPanelDragSlotData reads by shop id. InsertNewHistory replaces the stored data on each call,
 * and the lookups fall back to null or 0 when nothing usable is stored.
 */
using System;
using CodeTitans.JSon;
using SimpleJson;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel.item
{
	[JSonSerializableAttribute]
	internal class ResponseOfBuyHistoryList
	{
		/// <summary>
		/// id and uid are required members: a reply missing either fails to parse, and
		/// InsertNewHistory turns that failure into no stored data.
		/// </summary>
		[JSonMemberAttribute]
		public long id;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public ResponseOfBuyHistory[] purchaseHistory;
		[JSonMemberAttribute]
		public long uid;
	}

	[JSonSerializableAttribute]
	internal class ResponseOfBuyHistory
	{
		/// <summary>
		/// This id is matched against the shop entry's id, not its item id.
		/// </summary>
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyPurchaseAmount;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int id;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int lastPurchaseTime;
	}

	internal sealed class SharedDataOfBuyItemHistory
	{


		static class Nest
		{
			internal static readonly SharedDataOfBuyItemHistory _instance = new SharedDataOfBuyItemHistory();
		}

		private SharedDataOfBuyItemHistory()
		{
		}

		public static SharedDataOfBuyItemHistory Instance
		{
			get
			{
				return Nest._instance;
			}
		}

		//---------------------------------------------------------------------InnerData

		ResponseOfBuyHistoryList _innerData;

		public void InsertNewHistory(JsonObject response)
		{
			try
			{
				// A parse failure sets the data to null rather than keeping the previous history.
				_innerData = response.ToString().FromJSonString<ResponseOfBuyHistoryList>();
			}
			catch (Exception)
			{
				_innerData = null;
			}
		}

		public ResponseOfBuyHistory GetHistory(int shopID)
		{
			if (_innerData == null || _innerData.purchaseHistory == null)
			{
				return null;
			}

			var searchresult = _innerData.purchaseHistory.Find(x => x.id == shopID);

			return searchresult;
		}

		/// <summary>
		/// Returns 0 when nothing is stored or no entry comes back for shopID, so a shop without a
		/// record counts as not bought today.
		/// </summary>
		public int GetDailyPurchasedAmount(int shopID)
		{
			var p = GetHistory(shopID);
			if (p != null)
			{
				return p.dailyPurchaseAmount;
			}
			return 0;
		}
	}
}
