/*
 * Holds the last billing-extra reply in one shared instance: MainGoldUIPanel inserts it, and
 * GoldPanelDragSlotData reads the extra IDs and flags from it. The constructor is private and the
 * instance lives in a nested static class, so Instance is the only way to reach it.
 */
using System;
using System.Linq;
using CodeTitans.JSon;
using SimpleJson;
using System.Collections.Generic;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel.gold
{
	[JSonSerializableAttribute]
	public class ResponseOfOnExtraBill
	{
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		/// <summary>
		/// 关联的额外优惠编号（根据 需求文档关联）。
		/// </summary>
		public int[] extraIDs;
		/// <summary>
		/// Holds one character per offer, which GoldPanelDragSlotData reads at index offer ID minus
		/// one; a '0' marks the offer as displayable.
		/// </summary>
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public string flags;
	}

	internal sealed class SharedDataForBuyGold
	{


		static class Nest
		{
			internal static readonly SharedDataForBuyGold _instance = new SharedDataForBuyGold();
		}

		private SharedDataForBuyGold()
		{
		}

		public static SharedDataForBuyGold Instance
		{
			get
			{
				return Nest._instance;
			}
		}

		//---------------------------------------------------------------------InnerData

		ResponseOfOnExtraBill _innerData;

		/// <summary>
		/// The reply is turned back into JSON text and parsed into ResponseOfOnExtraBill. Any parse
		/// failure clears the stored data, so the getters report nothing rather than stale values.
		/// </summary>
		public void InsertNewResult(JsonObject response)
		{
			try
			{
				_innerData = response.ToString().FromJSonString<ResponseOfOnExtraBill>();
			}
			catch (Exception)
			{
				_innerData = null;
			}
		}

		/// <summary>
		/// Returns an empty string when nothing is stored, but may still return null if the reply
		/// had no flags, since that member is optional.
		/// </summary>
		public string GetExtraBillFlags()
		{
			if (null == _innerData)
			{
				return string.Empty;
			}
			return _innerData.flags;
		}

		/// <summary>
		/// Returns a new list on each call, or null when nothing is stored or the reply had no
		/// extraIDs.
		/// </summary>
		public IList<int> GetExtraBillExtraIDs()
		{
			if (null == _innerData)
			{
				return null;
			}

			if (null == _innerData.extraIDs)
			{
				return null;
			}

			return _innerData.extraIDs.ToList();
		}
	}

}
