/*
 * Sets the panel title from the current server month. The subtitle gets the claimed-day count and
 * the current day of the month minus that count.
 */
using UnityEngine;


namespace Assets.Scripts.Menu.MenuDailyReward
{
    public class UIDailyRewardTitleControl : MonoBehaviour
    {
        public UILabel MainTitle;
        public UILabel SubTitle;

        public void Init(uint daysHasBeenTaken)
        {
            var serverTime = ServerTime.Now;
            var mainTitle = string.Format(Localization.instance.Get("MainDailyRewardPanel_Title"), serverTime.Month);
            MainTitle.text = mainTitle;
            RefreshSubTitle(daysHasBeenTaken);
        }

        /// <summary>
        /// For example, on the 10th with 7 days claimed, the subtitle receives 7 and 3.
        /// </summary>
        private void RefreshSubTitle(uint daysHasBeenTaken)
        {
            var serverTime = ServerTime.Now;
            string text = string.Format(Localization.instance.Get("MainDailyRewardPanel_SubTitle"), daysHasBeenTaken, serverTime.Day - daysHasBeenTaken);
            SubTitle.text = text;
        }
    }
}
