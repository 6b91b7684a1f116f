/*
 * Shows the monthly subscription page: two prices from the first two monthly configuration
 * entries, two buy handlers and, for subscribers, the subscription end date. Each handler opens a
 * confirmation box. A confirmed buy starts a platform transaction with a fixed ID when
 * GameDefine's MOBAGE flag is set, and otherwise shows a notice whose callback refreshes the
 * store. The transaction callback refreshes the whole store and then reads the profile to decide
 * which result message to show.
 */
using Assets.Scripts.FSM;
using Assets.Scripts.Menu.Common;
using UnityEngine;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel.monthly
{
    /// <summary>
    /// 包月用户界面
    /// </summary>
    internal class MainBuyMonthlyUserUIPanel : UIBaseControl
    {
        public UILabel Buy10CopyCostLabel;
        public UILabel Buy1CopyCostLabel;
        public GameObject Core;
        public GameObject LeftTimer;
        public UILabel LeftTimerLabel;

        /// <summary>
        /// 创建的时候总会自动调用这个方法
        /// </summary>
        public override void OnCreate()
        {
            // The root object stays active, while Core, which holds the visible content, stays
            // hidden until Show or Init.
            gameObject.SetActive(true);
            Core.SetActive(false);
        }

        #region 按下按钮了后中调用的自定义方法

        public void OnClickBuy1MonthlyUser()
        {
            MenuMessageBox.ins.Show(
                Localization.instance.Get("STORE_SureBuy"),
                null,
                ConfirmBuy1);
        }

        public void OnClickBuy10MonthlyUser()
        {
            MenuMessageBox.ins.Show(
                Localization.instance.Get("STORE_SureBuy"),
                null,
                ConfirmBuy10);
        }

        /// <summary>
        /// 确认购买一个月包月卡
        /// </summary>
        /// <param name="confirmed"></param>
        private void ConfirmBuy1(bool confirmed)
        {
            if (confirmed)
            {
                if (GameDefine.ins.MOBAGE)
                {
                    // Uses transaction ID 1101; the one-copy price label is filled from
                    // configuration entry 0 in Init.
                    MobageClient.Instance.CreateTransaction(
                        1101,
                        CallbackOfBuy);
                }
                else
                {
                    // Outside that mode no transaction starts, and the message box's callback
                    // refreshes the store.
                    MenuMessageBox.ins.Show("Not In Mobage Mode!!",
                                            null,
                                            UIWidget.Pivot.Center,
                                            MenuStore.ins.Refresh);
                }
            }
        }

        /// <summary>
        /// 确认购买三个月包月卡
        /// </summary>
        /// <param name="confirmed"></param>
        private void ConfirmBuy10(bool confirmed)
        {
            if (confirmed)
            {
                if (GameDefine.ins.MOBAGE)
                {
                    // Same flow as ConfirmBuy1 but with transaction ID 1102; the ten-copy price
                    // label comes from entry 1.
                    MobageClient.Instance.CreateTransaction(
                        1102,
                        CallbackOfBuy);
                }
                else
                {
                    MenuMessageBox.ins.Show("Not In Mobage Mode!!",
                                            null,
                                            UIWidget.Pivot.Center,
                                            MenuStore.ins.Refresh);
                }
            }
        }

        /// <summary>
        /// 购买包月卡的回调
        /// </summary>
        private void CallbackOfBuy()
        {
            // The store refresh runs first. Success is then judged only by the profile's
            // IsMonthlyPlayer flag, not by any transaction result passed in.
            MenuStore.ins.Refresh();

            if (PlayerInfoManager.ins.LocalPlayer.profile.IsMonthlyPlayer)
            {
                MenuMessageBox.ins.Show(Localization.instance.Get("STORE_BuySuccess"),
                                        string.Empty);
            }
            else
            {
                MenuMessageBox.ins.Show(Localization.instance.Get("STORE_BuyFailed"), string.Empty);
            }
        }

        #endregion

        #region 基础方法

        /// <summary>
        ///显示出面板上UI的缺省状态 不需要设置值的那种 
        /// </summary>
        public override void Init()
        {
            // Init shows Core, fills both price labels from the first two monthlyConfigures
            // entries and then refreshes the end-date line; fewer than two entries throws on
            // indexing.
            Debug.Log(GetType() + ">>>Init");

            Show();

            //设置
            Buy1CopyCostLabel.text = string.Format(Localization.instance.Get("STORE_DesBuyPrice"),
                                                   StaticConfigure.ins.monthlyConfigures[0].CostGold);
            Buy10CopyCostLabel.text = string.Format(Localization.instance.Get("STORE_DesBuyPrice"),
                                                    StaticConfigure.ins.monthlyConfigures[1].CostGold);

            Refresh();
        }

        public override void Show()
        {
            Core.SetActive(true);
        }

        public override void Refresh()
        {
            // Non-subscribers have the end-date line hidden. Subscribers see the profile's monthly
            // value converted by ServerTime.CPPTime2DateTime and passed to the format as year,
            // month, day, hour, minute and second in slots 0 to 5.
            if (!PlayerInfoManager.ins.LocalPlayer.profile.IsMonthlyPlayer)
            {
                LeftTimer.SetActive(false);
            }
            else
            {
                LeftTimer.SetActive(true);

                var leftTime =
                    ServerTime.CPPTime2DateTime(PlayerInfoManager.ins.LocalPlayer.profile.monthly);

                LeftTimerLabel.text = string.Format(
                    Localization.instance.Get("STORE_SurplusDes"), leftTime.Year, leftTime.Month, leftTime.Day,
                    leftTime.Hour, leftTime.Minute, leftTime.Second);
            }
        }

        public override void Close()
        {
            Core.SetActive(false);
        }

        #endregion
    }
}
