/*
 * Drives the achievement menu's four tabs. The daily activity and achievement tabs fetch the same
 * server list and render slots, while the business gift and backpack tabs hand off to the bag menu
 * with a callback that reopens this menu. Each tab click closes the slots, updates the title
 * through HighlightObject and sends its request. The matching callback validates and parses the
 * reply, and Callback turns the server's per-ID flag string plus static configuration into an
 * ordered slot list for SlotsControl. HighlightObject.CurrentHighlight both blocks repeat clicks
 * on the active tab and tells ReloadCurrentAchievement which list to refetch.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

using SimpleJson;
using Assets.Scripts.Menu.MenuAchievement.SubPanel;


namespace Assets.Scripts.Menu.MenuAchievement
{
	class UIAchievementController : MenuRootController
	{
		[Serializable]
		public class ButtonHighlightObject
		{
			public enum HighlightID
			{
				/// <summary>
				/// None hides the title and marks no tab as active, so the next click on any tab
				/// gets past the same-tab guard.
				/// </summary>
				None,


				DailyActivity,
				Achievement,
				BusinessGift,
				Backpack,
			}
			public HighlightID CurrentHighlight
			{
				get;
				private set;
			}

			public UILabel MainTitle;
			public UILabel SubTitle;
			public GameObject TitleObject;

			/// <summary>
			/// Records the tab before touching any label, so None also updates CurrentHighlight.
			/// </summary>
			public void Highlight(HighlightID highlightId)
			{
				CurrentHighlight = highlightId;

				if (highlightId == HighlightID.None)
				{
					TitleObject.SetActive(false);
					return;
				}

				if (highlightId == HighlightID.DailyActivity)
				{
					MainTitle.text = Localization.instance.Get("Achievement_MAIN_DAILYACTIVITY_TITLE");
					SubTitle.text = Localization.instance.Get("Achievement_SUB_DAILYACTIVITY_TITLE");
				}

				else if (highlightId == HighlightID.Achievement)
				{
					MainTitle.text = Localization.instance.Get("Achievement_MAIN_ACHIEVEMENT_TITLE");
					SubTitle.text = Localization.instance.Get("Achievement_SUB_ACHIEVEMENT_TITLE");
				}
				else if (highlightId == HighlightID.BusinessGift)
				{
					MainTitle.text = Localization.instance.Get("Achievement_MAIN_BUSSINESSGIFT_TITLE");
					SubTitle.text = Localization.instance.Get("Achievement_SUB_BUSSINESSGIFT_TITLE");
				}
				else if (highlightId == HighlightID.Backpack)
				{
					MainTitle.text = Localization.instance.Get("Achievement_MAIN_BACKPACK_TITLE");
					SubTitle.text = Localization.instance.Get("Achievement_SUB_BACKPACK_TITLE");
				}
				
				// Reached by every ID other than None, after its localized main and sub titles are
				// set.
				TitleObject.SetActive(true);
			}
		}

		/// <summary>
		/// Receives the sorted slot list through Init and is closed before every tab switch or
		/// reload.
		/// </summary>
		public UIAchievementSlotsController SlotsControl;

		public ButtonHighlightObject HighlightObject;
		
		public UICheckbox Achievement;
		public UICheckbox Backpack;
		public UICheckbox BusinessGift;
		public UICheckbox DailyActivity;



		void OnResumed()
		{
			// 每次显示的时候重新加载数据
			MenuAchievement.ins.Reload();
		}

		/// <summary>
		/// Refetches only when the daily activity or achievement tab is active; on any other tab it
		/// does nothing. Resetting the highlight to None hides the title while loading, and the
		/// callback restores it through InitData once the list arrives; on an error it stays None.
		/// </summary>
		public void ReloadCurrentAchievement()
		{
			if (HighlightObject.CurrentHighlight == ButtonHighlightObject.HighlightID.Achievement)
			{
				HighlightObject.Highlight(ButtonHighlightObject.HighlightID.None);
				SlotsControl.Close();

				MenuConnecting.ins.Show();
				WWWConnect.ins.Request(
					"area.achieveHandler.getAchievementList",
					new JsonObject(),
					E_SignalType.OnRefreshAchievement,
					CallBackOfRefreshAchievement
					);
			}
			else if (HighlightObject.CurrentHighlight == ButtonHighlightObject.HighlightID.DailyActivity)
			{
				HighlightObject.Highlight(ButtonHighlightObject.HighlightID.None);
				SlotsControl.Close();

				MenuConnecting.ins.Show();
				WWWConnect.ins.Request(
					"area.achieveHandler.getAchievementList",
					new JsonObject(),
					E_SignalType.OnRefreshAchievement,
					CallBackOfRefreshDailyActivity
					);
			}
		}

		/// <summary>
		/// Opens on the daily activity tab by setting its checkbox rather than by sending a request
		/// here.
		/// </summary>
		public void Show()
		{
			DailyActivity.isChecked = true;
		}
		
		/// <summary>
		/// Handles the reply for the daily activity tab. A null reply or a parse failure shows the
		/// ERR_-2000 text, and a server error shows ERR_ followed by its code, so code 5 gives the
		/// key ERR_5. Each message box gets Unload as its close callback, and only a parsed reply
		/// reaches Callback.
		/// </summary>
		void CallBackOfRefreshDailyActivity(JsonObject response)
		{
			UnityEngine.Debug.Log("CallBackOfRefreshDailyActivity");
			if (response == null)
			{
				MenuMessageBox
					.ins
					.Show(
					   Localization.instance.Get("ERR_-2000"),
					   string.Empty,
					   UIWidget.Pivot.Center,
					   Unload
					   );
				return;
			}
			if (response.IsError())
			{
				Int32 errorCode = response.GetErrorCode();
				MenuMessageBox
					.ins
					.Show(
					   Localization.instance.Get("ERR_" + errorCode),
					   string.Empty,
					   UIWidget.Pivot.Center,
					   Unload
					   );
				return;
			}
			
			JsonResponseOfAchievement result;
			try
			{
				result = response.ToString().FromJSonString<JsonResponseOfAchievement>();
			}
			catch (Exception)
			{
				MenuMessageBox
					.ins
					.Show(
					   Localization.instance.Get("ERR_-2000"),
					   string.Empty,
					   UIWidget.Pivot.Center,
					   Unload
					   );
				return;
			}
			
			Callback(AchievementSubType.DailyActivity, result);
		}
		
		/// <summary>
		/// Same checks as CallBackOfRefreshDailyActivity, but the parsed reply is built as the
		/// achievement list.
		/// </summary>
		void CallBackOfRefreshAchievement(JsonObject response)
		{
			UnityEngine.Debug.Log("CallBackOfRefreshAchievement");
			if (response == null)
			{
				MenuMessageBox
					.ins
					.Show(
					   Localization.instance.Get("ERR_-2000"),
					   string.Empty,
					   UIWidget.Pivot.Center,
					   Unload
					   );
				return;
			}
			if (response.IsError())
			{
				Int32 errorCode = response.GetErrorCode();
				MenuMessageBox
					.ins
					.Show(
					   Localization.instance.Get("ERR_" + errorCode),
					   string.Empty,
					   UIWidget.Pivot.Center,
					   Unload
					   );
				return;
			}
			
			JsonResponseOfAchievement result;
			try
			{
				result = response.ToString().FromJSonString<JsonResponseOfAchievement>();
			}
			catch (Exception)
			{
				MenuMessageBox
					.ins
					.Show(
					   Localization.instance.Get("ERR_-2000"),
					   string.Empty,
					   UIWidget.Pivot.Center,
					   Unload
					   );
				return;
			}
			
			Callback(AchievementSubType.Achievement, result);
		}
		
		/// <summary>
		/// Builds the slot list in three passes. The flags become one state per character, where
		/// position i stands for config ID i+1; the first shown config of this sub type with that
		/// ID and an unused category claims the category key. Every other shown category of the sub
		/// type then gets a completed placeholder under the negated key. Finally categories 101,
		/// 103 and 1 are pinned to the front, and the rest are grouped as available, not available
		/// with progress filled in, and completed.
		/// </summary>
		void Callback(AchievementSubType subType, JsonResponseOfAchievement serverResponse)
		{
			// The trimmed flags must be all digits; any other character makes Convert.ToInt16
			// throw, and the method returns without calling InitData, leaving the slots closed.
			var resultValue = new List<Int32>();
			try
			{
				var byteReceived = serverResponse.flags.Trim();
				int bytelen = byteReceived.Length;
				for (int bytecount = 0; bytecount < bytelen; bytecount++) 
				{
					resultValue.Add((Int16)Convert.ToInt16(byteReceived[bytecount].ToString(CultureInfo.InvariantCulture)));
				}
			}
			catch
			{
				return;
			}

			var temp = new Dictionary<Int32, AchievementDragSlotData>();
			// Example: flags "20" give config ID 1 the state value 2 and config ID 2 the state
			// value 0. A config is used only if it is shown, matches the sub type and its category
			// has no entry yet.
			for (var index = 0; index < resultValue.Count; index++)
			{
				foreach (AchievementConfigure configAchievement in StaticConfigure.ins.achievementConfigure)
				{
					if (configAchievement.IsShow != 0 &&
					    configAchievement.SubType == (Int32)subType &&
					    configAchievement.ID == (index + 1) &&
						!temp.Keys.Contains(configAchievement.CategoryType))
					{
						// The continue moves on to the next config rather than the next flag, so a
						// received entry leaves its category free for the second pass.
						if (resultValue[index] == (Int32)AchievementDragSlotData.State.Completed)
						{
							// 已领取的成就隐藏起来
							continue;
						}
						else if (configAchievement.CategoryType == 101)
						{
							var now = ServerTime.Now;
							if (now.Hour >= configAchievement.Parameter2)
							{
								// 小+活动，要看时间点
								continue;
							}
						}

						temp[configAchievement.CategoryType]
							= new AchievementDragSlotData(
							configAchievement.ID,
							configAchievement.CategoryType,
							(AchievementDragSlotData.State)resultValue[index],
							configAchievement.GotoAction
							);

						// The break ends the config scan for this flag, so one flag fills at most
						// one category.
						break;
					}
				}
			}

			// Negated keys keep placeholders apart from real entries. Category 104 without a live
			// entry becomes key -104 with Category -104, state Completed and a goto action of 0.
			// Several configs that share a missing category write the same key, so the last one in
			// configuration order stays.
			foreach (AchievementConfigure configAchievement in StaticConfigure.ins.achievementConfigure)
			{
				if (configAchievement.IsShow != 0 &&
				    configAchievement.SubType == (Int32)subType &&
					!temp.Keys.Contains(configAchievement.CategoryType))
				{
					temp[configAchievement.CategoryType * -1]
						= new AchievementDragSlotData(
						configAchievement.ID,
						(configAchievement.CategoryType * -1),
						AchievementDragSlotData.State.Completed,
						0 //已经完成
						);
				}
			}

			// 分队列安排展示顺序：已完成>可领取>未完成
			var completedList = new List<AchievementDragSlotData>();
			var availableList = new List<AchievementDragSlotData>();
			var unavailableList = new List<AchievementDragSlotData>();
			var receivedList = new List<AchievementDragSlotData>();

			// The pinned order is 101, then 103, then 1. For each, a live entry under the positive
			// key wins over its negated placeholder, and the chosen entry is removed so it is not
			// listed again below.
			Int32 testId = 101;
			if (temp.Keys.Contains(testId))
			{
				completedList.Add(temp[testId]);
				temp.Remove(testId);
			}
			else if (temp.Keys.Contains(testId * -1))	// 初始化用的ID是负值
			{
				completedList.Add(temp[testId * -1]);
				temp.Remove(testId * -1);
			}

			testId = 103;
			if (temp.Keys.Contains(testId))
			{
				completedList.Add(temp[testId]);
				temp.Remove(testId);
			}
			else if (temp.Keys.Contains(testId * -1))	// 初始化用的ID是负值
			{
				completedList.Add(temp[testId * -1]);
				temp.Remove(testId * -1);
			}

			testId = 1;
			if (temp.Keys.Contains(testId))
			{
				completedList.Add(temp[testId]);
				temp.Remove(testId);
			}
			else if (temp.Keys.Contains(testId * -1))	// 初始化用的ID是负值
			{
				completedList.Add(temp[testId * -1]);
				temp.Remove(testId * -1);
			}

			foreach (var singleItem in temp)
			{
				// Each entry goes to the group matching its state, and an entry in any other state
				// is not shown. The negative Category of a placeholder never matches the progress
				// switch, and placeholders are Completed anyway.
				if (singleItem.Value.DataState == AchievementDragSlotData.State.Available)
				{
					availableList.Add(singleItem.Value);
				}
				else if (singleItem.Value.DataState == AchievementDragSlotData.State.NotAvailable)
				{
					// Progress comes from the reply's daily counter for that category; categories
					// without a case keep the CurrentProcess they were built with.
					switch (singleItem.Value.Category)
					{
						case 111:
							singleItem.Value.CurrentProcess = serverResponse.dailyCarriageTimes;
							break;
						case 104:
							singleItem.Value.CurrentProcess = serverResponse.dailyFinishStage;
							break;
						case 109:
							singleItem.Value.CurrentProcess = serverResponse.dailyGachaTimes;
							break;
						case 107:
							singleItem.Value.CurrentProcess = serverResponse.dailyPVPChipTimes;
							break;
						case 108:
							singleItem.Value.CurrentProcess = serverResponse.dailyPVPLadderTimes;
							break;
						case 110:
							singleItem.Value.CurrentProcess = serverResponse.dailySocBossTimes;
							break;
						case 112:
							singleItem.Value.CurrentProcess = serverResponse.dailyTowerLevel;
							break;
						case 113:
							singleItem.Value.CurrentProcess = serverResponse.dailyAlchemyTimes;
							break;
						case 114:
							singleItem.Value.CurrentProcess = serverResponse.dailyFinishActivityStage;
							break;
						case 115:
							singleItem.Value.CurrentProcess = serverResponse.dailySoulUpgradeTimes;
							break;
						case 116:
							singleItem.Value.CurrentProcess = serverResponse.dailyAnyGachaTimes;
							break;
					}
					unavailableList.Add(singleItem.Value);
				}
				else if (singleItem.Value.DataState == AchievementDragSlotData.State.Completed)
				{
					receivedList.Add(singleItem.Value);
				}
			}

			temp.Clear();
			// The final order is pinned, then available, then not available, then completed.
			var temList = new List<AchievementDragSlotData>();
			temList.AddRange(completedList);
			temList.AddRange(availableList);
			temList.AddRange(unavailableList);
			temList.AddRange(receivedList);


			// Only the two list-based sub types have a tab; any other value logs an error and
			// shows nothing.
			if (subType == AchievementSubType.DailyActivity)
			{
				InitData(ButtonHighlightObject.HighlightID.DailyActivity, temList);
			}
			else if (subType == AchievementSubType.Achievement)
			{
				InitData(ButtonHighlightObject.HighlightID.Achievement, temList);
			}
			else
			{
				UnityEngine.Debug.LogError(">>>>>>>>>>Missed AchievementSubType");
			}
		}


		/// <summary>
		/// Sets the title before filling the slots.
		/// </summary>
		void InitData(ButtonHighlightObject.HighlightID highlightId, List<AchievementDragSlotData> slotDatas)
		{
			HighlightObject.Highlight(highlightId);
			SlotsControl.Init(slotDatas);
		}


		void OnClickClose()
		{
			MenuAchievement
				.ins
				.Close();
		}
		
		/// <summary>
		/// Acts only when the checkbox turns on, and ignores a click on the tab that is already
		/// active so the list is not refetched.
		/// </summary>
		void OnClickDailyActivity(Boolean flag)
		{
			if (flag)
			{
				if (HighlightObject.CurrentHighlight == ButtonHighlightObject.HighlightID.DailyActivity)
				{
					return;
				}
				SlotsControl.Close();

				HighlightObject.Highlight(ButtonHighlightObject.HighlightID.DailyActivity);

				MenuConnecting.ins.Show();
				WWWConnect.ins.Request(
					"area.achieveHandler.getAchievementList",
					new JsonObject(),
					E_SignalType.OnRefreshAchievement,
					CallBackOfRefreshDailyActivity
					);
			}
		}
		
		void OnClickAchievement(Boolean flag)
		{
			
			if (flag)
			{
				if (HighlightObject.CurrentHighlight == ButtonHighlightObject.HighlightID.Achievement)
				{
					return;
				}
				SlotsControl.Close();
				
				HighlightObject.Highlight(ButtonHighlightObject.HighlightID.Achievement);
				
				MenuConnecting.ins.Show();
				WWWConnect.ins.Request(
					"area.achieveHandler.getAchievementList",
					new JsonObject(),
					E_SignalType.OnRefreshAchievement,
					CallBackOfRefreshAchievement
					);
			}
		}
		
		/// <summary>
		/// Marks the tab active and then opens the bag menu's gift view; the delegate passed along
		/// reopens this menu with a null argument.
		/// </summary>
		void OnClickBusinessGift(Boolean flag)
		{
			if (flag)
			{
				if (HighlightObject.CurrentHighlight == ButtonHighlightObject.HighlightID.BusinessGift)
				{
					return;
				}
				SlotsControl.Close();
				
				HighlightObject.Highlight(ButtonHighlightObject.HighlightID.BusinessGift);
				
				MenuBag.ins.ShowGift(
					delegate()
					{
						MenuAchievement.ins.Show(null);
					}
					);
			}
		}

		/// <summary>
		/// Same as the business gift tab, but opens the bag's main view.
		/// </summary>
		void OnClickBackpack(Boolean flag)
		{
			if (flag)
			{
				if (HighlightObject.CurrentHighlight == ButtonHighlightObject.HighlightID.Backpack)
				{
					return;
				}
				SlotsControl.Close();
				
				HighlightObject.Highlight(ButtonHighlightObject.HighlightID.Backpack);
				
				MenuBag.ins.Show(
					delegate()
					{
						MenuAchievement.ins.Show(null);
					}
					);
			}
		}
	}
}
