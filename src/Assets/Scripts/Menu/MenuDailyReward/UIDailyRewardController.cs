/*
 * Holds the panel's claim state and claimed-day count and turns them into one entry per reward day
 * for the slot list and the title. Init clamps the server values against the number of days that
 * can be claimed this month. Show builds the per-day list. Inscrease advances the state after a
 * confirmed claim and refreshes the title. The close and description buttons route to the menu
 * singleton and a message box.
 */
using System;
using System.Collections.Generic;
using Soul;
using UnityEngine;

namespace Assets.Scripts.Menu.MenuDailyReward
{
    public class UIDailyRewardController : MenuRootController
    {
        public UIDailyRewardSlotsControl SlotsControl;

        public UIDailyRewardTitleControl TitleControl;

        public uint DaysHasBeenTaken { get; private set; }

        /// <summary>
        /// Days in the current server month, capped at the length of the reward config table; e.g.
        /// a 31-day month with 30 config rows gives 30.
        /// </summary>
        public uint DaysShouldBeenTaken
        {
            get
            {
                uint totalDayCountInCurrentMonth = (uint) DateTime.DaysInMonth(ServerTime.Now.Year, ServerTime.Now.Month);
                if (totalDayCountInCurrentMonth > StaticConfigure.ins.dailyLoginRewardConfigure.LongLength)
                {
                    return (uint) StaticConfigure.ins.dailyLoginRewardConfigure.LongLength;
                }
                return totalDayCountInCurrentMonth;
            }
        }

        /// <summary>
        /// HaveTwoClaims means both today's claim and a retroactive claim remain. The next two
        /// values each leave one claim, and ClaimEnd leaves none.
        /// </summary>
        public enum EveryDayLoginState
        {
            OnlyHaveAClaim,
            HaveTwoClaims,
            OnlyHaveARetroactiveClaim,
            ClaimEnd
        }

        public EveryDayLoginState CurrentDayLoginState { get; private set; }

        public void Init(EveryDayLoginState state, uint daysHasBeenTaken)
        {
            // Clamping keeps the count within the month, so it cannot exceed the number of entries
            // Show builds.
            if (daysHasBeenTaken > DaysShouldBeenTaken)
            {
                daysHasBeenTaken = DaysShouldBeenTaken;
            }
            // 如果当前领取状态是领取两次，但是领取数量已经超过前一天正常登陆的次数，那么状态改成领取结束
            if (state == EveryDayLoginState.HaveTwoClaims && daysHasBeenTaken > DaysShouldBeenTaken - 2)
            {
                // Example: in a 30-day month with 29 claimed, 29 > 28, so the state becomes
                // ClaimEnd.
                state = EveryDayLoginState.ClaimEnd;
            }
            // 如果当前领取状态是领取一次，但是领取数量已经和正常领取数量相等，那么状态改成领取结束
            // 如果当前领取状态是领取一次补登，但是领取数量已经超过前一天正常登陆的次数，那么状态改成领取结束
            if (state == EveryDayLoginState.OnlyHaveAClaim ||
                state == EveryDayLoginState.OnlyHaveARetroactiveClaim)
            {
                // Example: in a 30-day month with 30 claimed, 30 > 29, so nothing is left to
                // claim.
                if (daysHasBeenTaken > DaysShouldBeenTaken - 1)
                {
                    state = EveryDayLoginState.ClaimEnd;
                }
            }
            CurrentDayLoginState = state;
            DaysHasBeenTaken = daysHasBeenTaken;
        }

        /// <summary>
        /// Called after the server confirms a claim. Each claim uses up one option: two claims drop
        /// to the retroactive one, and a single claim of either kind ends claiming. ClaimEnd stays
        /// as it is, but the count still grows.
        /// </summary>
        public void Inscrease()
        {
            DaysHasBeenTaken++;
            if (CurrentDayLoginState == EveryDayLoginState.HaveTwoClaims)
            {
                CurrentDayLoginState = EveryDayLoginState.OnlyHaveARetroactiveClaim;
            }
            else if (CurrentDayLoginState == EveryDayLoginState.OnlyHaveAClaim)
            {
                CurrentDayLoginState = EveryDayLoginState.ClaimEnd;
            }
            else if (CurrentDayLoginState == EveryDayLoginState.OnlyHaveARetroactiveClaim)
            {
                CurrentDayLoginState = EveryDayLoginState.ClaimEnd;
            }
            // Only the title is refreshed here. The slot entries are not rebuilt.
            TitleControl.Init(DaysHasBeenTaken);
        }

        /// <summary>
        /// Builds entries for days 1 to DaysShouldBeenTaken. Claimed days come first, the next day
        /// shows today's or the retroactive claim, and with HaveTwoClaims the day after that shows
        /// the retroactive claim. For example, 3 claimed with HaveTwoClaims gives days 1-3 Claimed,
        /// day 4 Available, day 5 Retroactive and the rest NotActivated.
        /// </summary>
        public void Show()
        {
            var itemList = new List<InnerSlotItemData>();
            for (var i = 1; i <= DaysShouldBeenTaken; i++)
            {
                if (i <= DaysHasBeenTaken)
                {
                    itemList.Add(InnerSlotItemData.Claimed);
                }
                else if (i == DaysHasBeenTaken + 1)
                {
                    if (CurrentDayLoginState == EveryDayLoginState.HaveTwoClaims ||
                        CurrentDayLoginState == EveryDayLoginState.OnlyHaveAClaim)
                    {
                        itemList.Add(InnerSlotItemData.Available);
                    }
                    else if (CurrentDayLoginState == EveryDayLoginState.OnlyHaveARetroactiveClaim)
                    {
                        itemList.Add(InnerSlotItemData.Retroactive);
                    }
                    else if (CurrentDayLoginState == EveryDayLoginState.ClaimEnd)
                    {
                        itemList.Add(InnerSlotItemData.NotActivated);
                    }
                }
                else if (i == DaysHasBeenTaken + 2)
                {
                    itemList.Add((CurrentDayLoginState == EveryDayLoginState.HaveTwoClaims ? InnerSlotItemData.Retroactive : InnerSlotItemData.NotActivated));
                }
                else
                {
                    itemList.Add(InnerSlotItemData.NotActivated);
                }
            }
            TitleControl.Init(DaysHasBeenTaken);
            SlotsControl.Init(itemList, DaysHasBeenTaken);
        }

        public void SpringPanelAtItemIndex(uint itemIndex)
        {
            SlotsControl.SpringToSlot(itemIndex);
        }

        /// <summary>
        /// Closes the slots before the menu runs its close callback and unloads.
        /// </summary>
        public void OnClickClose()
        {
            SlotsControl.Close();
            Singleton<MenuDailyReward>.ins.Close();
        }

        public void OnClickDescription()
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("MainDailyRewardPanel_Description"),
               string.Empty, UIWidget.Pivot.Center, null);
        }
    }
}
