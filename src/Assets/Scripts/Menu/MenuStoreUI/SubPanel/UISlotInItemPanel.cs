/*
 * Drives one store slot that shows a single shop item and lets the player buy one or ten copies of
 * it. Init takes the item data that every other method reads through _innerSlotData, so Init must
 * run first, and only OnClickSlotBar checks it for null. Three nested view groups split the slot:
 * the main group holds title and icon, the detail group holds price and held amount, and the
 * overlay holds the buy buttons or the max-buy notice. A buy goes through a confirmation box,
 * local gold and carry checks, then a server buy request whose callback records history, shows the
 * result and refreshes the slot.
 */
using SimpleJson;
using System.Collections.Generic;
using Assets.Scripts.FSM;
using Assets.Scripts.Menu.Common;
using Assets.Scripts.Menu.MenuStoreUI.SubPanel.item;
using UnityEngine;

namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel
{
    /// <summary>
    /// 物品面板上的物品UI
    /// </summary>
    internal class UISlotInItemPanel : DragSlotItemBaseControl<ItemPanelDragSlotData>
    {
        /// <summary>
        /// Price and held-amount view; the overlay replaces it while the slot is selected.
        /// </summary>
        [System.Serializable]
        public class DetailedData
        {
            public UILabel CurrentHave;
            public UILabel GoldenCost;
            public GameObject Main;

            public void Show(string goldenCost, string haveNumber)
            {
                // The price gets a G suffix, so a cost of 120 shows as 120G.
                GoldenCost.text = goldenCost
                    + "G";
                CurrentHave.text = haveNumber;

                Main.SetActive(true);
            }

            /// <summary>
            /// Only re-activates the view; the label texts keep what the last Show wrote.
            /// </summary>
            public void Refresh()
            {
                Main.SetActive(true);
            }

            public void Close()
            {
                Main.SetActive(false);
            }
        }

        [System.Serializable]
        public class MainData
        {
            public UITexture Icon;
            public GameObject Main;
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

        /// <summary>
        /// Buy-button overlay made of a one-copy button, a multi-copy button and a max-buy label
        /// that replaces the buttons.
        /// </summary>
        [System.Serializable]
        public class OverlayData
        {
            public GameObject Main;
            public GameObject MainButtons;
            public GameObject MaxBuyLabel;
            public UILabel OneBuyLabel;
            public GameObject OneBuyMain;
            public UILabel TenBuyLabel;
            public GameObject TenBuyMain;


            /// <summary>
            /// Each button is shown only when its label text is non-empty, so Show(text, empty)
            /// leaves just the one-copy button. Every call also hides the max-buy label and brings
            /// the button row back.
            /// </summary>
            public void Show(string firstTitle, string secondTitle)
            {
                if (!string.IsNullOrEmpty(firstTitle))
                {
                    OneBuyMain.SetActive(true);
                    OneBuyLabel.text = firstTitle;
                }
                else
                {
                    OneBuyMain.SetActive(false);
                }

                if (!string.IsNullOrEmpty(secondTitle))
                {
                    TenBuyMain.SetActive(true);
                    TenBuyLabel.text = secondTitle;
                }
                else
                {
                    TenBuyMain.SetActive(false);
                }

                Main.SetActive(true);
                MainButtons.SetActive(true);
                MaxBuyLabel.SetActive(false);
            }

            /// <summary>
            /// Swaps the buttons for the max-buy label and asks the player whether to go to gold
            /// exchange; confirming reopens the store on that page.
            /// </summary>
            public void ReachMaxBuy()
            {
                Main.SetActive(true);
                MaxBuyLabel.SetActive(true);

                MainButtons.SetActive(false);

                MenuMessageBox.ins.Show("STORE_BuyMaxTimes".ToLoc(), string.Empty,
                                        (confirmed) =>
                                        {
                                            if (confirmed)
                                            {
                                                MenuStore.ins.Show(MenuStore.StorePage.ExchangeGold);
                                            }
                                        });
            }

            public void Close()
            {
                Main.SetActive(false);
            }
        }

        public DetailedData DetailedDataObject;
        public ItemExternalDescriptionUI External;
        public MainData MainDataObject;
        public OverlayData OverlayDataObject;

        /// <summary>
        /// 物品面板上的物品Slot 不区分传过来的数据在不在List里 无脑取最后一个
        /// </summary>
        private ItemPanelDragSlotData _innerSlotData;

        /// <summary>
        /// With a value of 1, the loop in Init reads only the first list entry.
        /// </summary>
        public override int DefaultItemNumberInASlot
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// 点击Slot
        /// </summary>
        /// <param name="flag">是否选择 选择之前遮罩是关着的 此时需要显示 遮罩 选择之后遮罩是开着的 此时需要取消遮罩</param>
        public void OnClickSlotBar(bool flag)
        {
            if (_innerSlotData == null)
            {
                return;
            }

            // Selecting hides the detail view and builds the overlay from the current buy limits.
            // When the item is at its daily cap, RefreshOverlayUI has already shown the max-buy
            // notice and message box, and the check below closes the overlay again, leaving only
            // the detail view and that message. Deselecting just brings the detail view back over
            // the overlay.
            if (flag)
            {
                DetailedDataObject.Close();

                RefreshOverlayUI();

                // The shared description area is refilled with this item's name, text and icon on
                // every selection.
                External.Init(_innerSlotData.GetStaticItemName(),
                              _innerSlotData.GetStaticItemDescription(),
                              _innerSlotData.GetStaticItemIcon());

                //检测是否达到最大购买数量
                if (IsReachMaxBuy())
                {
                    DetailedDataObject.Refresh();

                    OverlayDataObject.Close();
                }
            }
            else
            {
                DetailedDataObject.Refresh();

                OverlayDataObject.Close();
            }
        }

        #region 购买物品的一份拷贝

        /// <summary>
        /// 购买物品的一份拷贝
        /// </summary>
        public void OnClickBuy1Copy()
        {
            Debug.Log("OnClickBuy1Copy");

            InnerOnClickBuy1Copy();
        }

        /// <summary>
        /// 购买物品的一份拷贝
        /// </summary>
        private void InnerOnClickBuy1Copy()
        {
            // Maid expansion items are checked against the cap before confirming. With a cap of 50
            // and a current count of 50 the limit message shows; with 48 and an item that adds 5,
            // the remaining room of 2 is less than 5, so the larger-limit message shows.
            if (_innerSlotData.GetStaticItemType() == E_ItemType.ExpaMaid)
            {
                if (PlayerInfoManager.ins.LocalPlayer.profile.MaxMaidCount >=
                    _innerSlotData.GetStaticMaidExpaMax())
                {
                    MenuMessageBox.ins.Show("STORE_ExpaMaidLimit".ToLoc(), string.Empty);
                    return;
                }

                if ((_innerSlotData.GetStaticMaidExpaMax() -
                     PlayerInfoManager.ins.LocalPlayer.profile.MaxMaidCount) <
                    _innerSlotData.GetStaticMaidExpaItemSum())
                {
                    MenuMessageBox.ins.Show("STORE_BigExpaMaidLimit".ToLoc(), string.Empty);

                    return;
                }
            }

            // Other item types, and expansions that fit, go straight to the confirmation box,
            // whose answer arrives in ConfirmBuy1Copy.
            MenuMessageBox.ins.Show("STORE_SureBuyItem".ToLoc(), null,
                                    ConfirmBuy1Copy);
        }

        private void ConfirmBuy1Copy(bool confirmed)
        {
            if (!confirmed)
            {
                return;
            }

            // Purchases are only sent when the connection state is not Local; in Local state the
            // confirmation only logs an error.
            if (WWWConnect.ins.State != E_ConnectionState.Local)
            {
                //未接连离线服务器
                //做一次检测是否能够购买

                if (_innerSlotData.GetStaticItemCost() > PlayerInfoManager.ins.LocalPlayer.profile.gold)
                {
                    // The gold check compares one copy's cost with the profile's gold, so an equal
                    // amount passes.
                    MenuMessageBox.ins.Show(Localization.instance.Get("STORE_NoGold"), string.Empty);
                    return;
                }

                // The held amount is checked only when the slot has player item info. A purchase
                // is sent while the amount is below the carry limit, or whenever the limit is zero
                // or less, which acts as no limit. With a limit of 99, a held 98 buys and a held
                // 99 gets the bag-full message.
                if (_innerSlotData.HasPlayItemInfo())
                {
                    if (_innerSlotData.GetUserGotGold() < _innerSlotData.GetUserCachedConfCarryLimit()
                        || _innerSlotData.GetUserCachedConfCarryLimit() <= 0)
                    {
                        const int ONE_ITEM_COPY = 1;

                        // The request names the shop ID and the amount; the reply goes to
                        // CallBackOfBuyItem, with the OnPlayerChange signal passed along.
                        WWWConnect.ins.Request("area.playerHandler.buy",
                                                     new JsonObject
                                                     {
                                                       {"goodsid", _innerSlotData.GetStaticShopID()},
                                                       {"amount", ONE_ITEM_COPY}//输入物品ID和拷贝数量
                                                     },
                                                     E_SignalType.OnPlayerChange, CallBackOfBuyItem);
                    }
                    else
                    {
                        MenuMessageBox.ins.Show("STORE_BagIsFull".ToLoc(), string.Empty);
                    }
                }
                else
                {
                    //没有记录玩家目前情况 就只能提交给CE处理了 

                    const int ONE_ITEM_COPY = 1;

                    // Without held-amount info the request goes out with no carry check.
                    WWWConnect.ins.Request("area.playerHandler.buy",
                                                 new JsonObject
                                                     {
                                                         {
                                                             "goodsid",
                                                             _innerSlotData.GetStaticShopID()
                                                         },
                                                         {
                                                             "amount",
                                                             ONE_ITEM_COPY
                                                         } //输入物品ID和拷贝数量
                                                     },
                                                 E_SignalType.OnPlayerChange, CallBackOfBuyItem);
                }
            }
            else
            {
                Debug.LogError(GetType() + ">>ConfirmBuy1Copy>>Failed");
            }
        }

        #endregion
        #region 购买物品的10份拷贝

        /// <summary>
        /// 购买物品的10份拷贝
        /// </summary>
        public void OnClickBuy10Copy()
        {
            Debug.Log("OnClickBuy10Copy");

            InnerClickBuy10Copy();
        }

        /// <summary>
        /// 购买物品的10份拷贝
        /// </summary>
        private void InnerClickBuy10Copy()
        {
            // No item-type check runs before this confirmation; ConfirmBuy10Copy gets the answer.
            MenuMessageBox.ins.Show(Localization.instance.Get("STORE_SureBuyItem"), null,
                                    ConfirmBuy10Copy);
        }

        private void ConfirmBuy10Copy(bool confirmed)
        {
            if (!confirmed)
            {
                return;
            }

            // The gold needed depends on the buy limit. For a limit of 1 it is cost times the
            // remaining daily amount, so a cost of 30 with 4 left needs 120; otherwise it is cost
            // times 10. In Local connection state only an error is logged.
            if (WWWConnect.ins.State != E_ConnectionState.Local)
            {
                //首先检测是否达到最大购买次数
                if (_innerSlotData.GetStaticBuyLimit() == 1)
                {
                    //如果是一次性购买物品则计算剩余购买次数

                    //未接连离线服务器
                    //做一次检测是否能够购买
                    if (_innerSlotData.GetStaticItemCost() *
                        _innerSlotData.GetLeftDailyBuyAmount() >
                        PlayerInfoManager.ins.LocalPlayer.profile.gold)
                    {
                        MenuMessageBox.ins.Show(
                            Localization.instance.Get(
                                "STORE_NoGold"),
                            string.Empty);
                        return;
                    }
                }
                else
                {
                    //一般物品就计算购买10次需要的花费

                    //未接连离线服务器
                    //做一次检测是否能够购买
                    //如果是可以购买的10份拷贝
                    if (_innerSlotData.GetStaticItemCost() * 10 >
                        PlayerInfoManager.ins.LocalPlayer.profile.gold)
                    {
                        MenuMessageBox.ins.Show(
                            Localization.instance.Get(
                                "STORE_NoGold"),
                            string.Empty);
                        return;
                    }
                }

                //嘴遗憾的情况是 可以购买 但是背包空量不足

                //做一次检测当购买多份物品以后会不会超过携带上限
                if (_innerSlotData.HasPlayItemInfo())
                {
                    //检测玩家是否能够携带多份物品

                    //当玩家记录已拥有的这种物品数量低于允许携带的数量
                    //则检测
                    if (_innerSlotData.GetUserGotGold() <
                        _innerSlotData.GetUserCachedConfCarryLimit() - 9 ||
                        _innerSlotData.GetUserCachedConfCarryLimit() <= 0)
                    {
                        // Reached only when ten more copies fit within the carry limit, that is
                        // when held is below limit minus 9 (with a limit of 99, 89 passes and 90
                        // does not), or when the limit is zero or less. The amount sent is the
                        // remaining daily amount for limit-1 items and 10 otherwise, matching the
                        // gold check above.
                        var requestJson = new JsonObject
                                          {
                                              {"goodsid", _innerSlotData.GetStaticShopID()},
                                              {
                                                  "amount",
                                                  _innerSlotData.GetStaticBuyLimit() == 1
                                                      ? _innerSlotData.GetLeftDailyBuyAmount()
                                                      : 10
                                              } //输入物品ID和拷贝数量
                                          };

                        WWWConnect.ins.Request("area.playerHandler.buy",
                                               requestJson,
                                               E_SignalType.OnPlayerChange, CallBackOfBuyItem);
                    }
                    else
                    {
                        // Bag-full message shown when ten more copies would pass the carry limit.
                        MenuMessageBox.ins.Show(
                            Localization.instance.Get(
                                "STORE_BagIsFull"),
                            string.Empty);
                    }
                }
                else
                {
                    //没有记录玩家目前情况 就只能提交给CE处理了 
                    var requestJson = new JsonObject
                                      {
                                          {"goodsid", _innerSlotData.GetStaticShopID()},
                                          {
                                              "amount",
                                              _innerSlotData.GetStaticBuyLimit() == 1
                                                  ? _innerSlotData.GetLeftDailyBuyAmount() //如果是可以购买的10份拷贝
                                                  : 10
                                          } //输入物品ID和拷贝数量
                                      };

                    // With no held-amount info, the request is sent using the same amount rule and
                    // no carry check.
                    WWWConnect.ins.Request("area.playerHandler.buy",
                                           requestJson,
                                           E_SignalType.OnPlayerChange, CallBackOfBuyItem);
                }
            }
            else
            {
                Debug.LogError(GetType() + ">>ConfirmBuy1Copy>>Failed");
            }
        }

        #endregion

        /// <summary>
        /// When StandardErrorHandler returns true, the reply is dropped without recording history
        /// or refreshing.
        /// </summary>
        private void CallBackOfBuyItem(JsonObject response)
        {
            if (response.StandardErrorHandler())
            {
                return;
            }

            // Each successful purchase is added to the shared buy history from the raw response.
            SharedDataOfBuyItemHistory.Instance.InsertNewHistory(response);

            // For maid expansions, the success text is formatted with the profile's MaxMaidCount
            // as {0} and the item's expansion max as {1}.
            if (_innerSlotData.GetStaticItemType() == E_ItemType.ExpaMaid)
            {
                //如果购买的是女仆卷

                var resultString = string.Format(Localization.instance.Get("STORE_BuySuccessExpaMaid"),
                                                 PlayerInfoManager.ins.LocalPlayer.profile.MaxMaidCount,
                                                 _innerSlotData.GetStaticMaidExpaMax());

                MenuMessageBox.ins.Show(resultString, string.Empty);
            }
            else
            {
                MenuMessageBox.ins.Show(Localization.instance.Get("STORE_BuySuccessItem"), string.Empty);
            }

            // Refreshing afterwards updates the held amount and remaining buys, and may swap in
            // the max-buy notice when the last daily buy was used.
            Refresh();
        }

        #region 基本方法

        /// <summary>
        /// base.Init runs before the slot data is taken; an empty list fails on the index in the
        /// loop below.
        /// </summary>
        public override void Init(int slotIndex, List<ItemPanelDragSlotData> rewardDataList)
        {
            base.Init(slotIndex, rewardDataList);

            //取刷新的物品数据
            for (int j = 0; j < DefaultItemNumberInASlot; ++j)
            {
                _innerSlotData = rewardDataList[j];
            }

            InnerInit();
        }

        private void InnerInit()
        {
            // The slot starts unselected: the overlay is closed and the title, icon, price and
            // held amount are shown.
            OverlayDataObject.Close();

            MainDataObject.Show(_innerSlotData.GetStaticItemName(),
                     _innerSlotData.GetStaticItemIcon());

            DetailedDataObject.Show(_innerSlotData.GetStaticItemCost().ToString(),
                         "STORE_HaveTotal".ToLoc() + ":" + _innerSlotData.GetUserGotGold());
        }

        /// <summary>
        /// Leaves the slot looking selected: the overlay is rebuilt and shown, while the detail
        /// labels get fresh values but stay hidden until deselection brings them back.
        /// </summary>
        public override void Refresh()
        {
            //更新了本地的数据 我想这个时候应该也要刷新了

            _innerSlotData.Refresh();

            RefreshOverlayUI();

            DetailedDataObject.Show(_innerSlotData.GetStaticItemCost().ToString(),
                                    "STORE_HaveTotal".ToLoc() + ":" + _innerSlotData.GetUserGotGold());

            DetailedDataObject.Close();
        }

        /// <summary>
        /// 当进入此界面的操作会产生更新
        /// 程序会需要刷新物品上显示的Overlay的UI情况
        /// </summary>
        private void RefreshOverlayUI()
        {
            //判断出显示哪种UI遮罩

            //分成两种  不是按钮就是文字而已
            if (_innerSlotData.GetStaticItemType() == E_ItemType.ExpaMaid)
            {
                // Maid expansions always get only the one-copy button, whatever their buy limit.
                OverlayDataObject.Show("STORE_BuyOne".ToLoc(), string.Empty);

                return;
            }

            // For a buy limit of 1, the buttons follow the remaining daily amount: 1 left shows
            // one button, 3 left adds a multi-copy button whose text includes 3, and 0 or less
            // shows the max-buy notice. Any other limit gets one-copy and ten-copy buttons.
            if (_innerSlotData.GetStaticBuyLimit() == 1)
            {
                //如果是一次性购买物品则计算剩余购买次数

                var leftBuyNumber = _innerSlotData.GetLeftDailyBuyAmount();

                if (leftBuyNumber == 1)
                {
                    OverlayDataObject.Show("STORE_BuyOne".ToLoc(), string.Empty);
                }
                else if (leftBuyNumber > 1)
                {
                    //还可以购买很多次
                    OverlayDataObject.Show("STORE_BuyOne".ToLoc(),
                                           string.Format("STORE_BuyMore".ToLoc(), leftBuyNumber));
                }
                else if (leftBuyNumber <= 0)
                {
                    //已经不可以再购买了 因为前面逻辑已经在使用之前检测了
                    //所以如果走到这个逻辑  一定是购买以后出现的 那么维持有
                    OverlayDataObject.ReachMaxBuy();
                }
            }
            else
            {
                OverlayDataObject.Show("STORE_BuyOne".ToLoc(), "STORE_BuyTen".ToLoc());
            }
        }

        /// <summary>
        /// 检测是否达到最大购买数量
        /// </summary>
        /// <returns>如果是true 表示已经达到购买上限了</returns>
        private bool IsReachMaxBuy()
        {
            // Mirrors RefreshOverlayUI: returns true only for a non-expansion item with a buy
            // limit of 1 and no daily buys left.
            if (_innerSlotData.GetStaticItemType() == E_ItemType.ExpaMaid)
            {
                return false;
            }

            if (_innerSlotData.GetStaticBuyLimit() == 1)
            {
                var leftBuyNumber = _innerSlotData.GetLeftDailyBuyAmount();

                if (leftBuyNumber < 1)
                {
                    // 已经不可以再购买了 
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
