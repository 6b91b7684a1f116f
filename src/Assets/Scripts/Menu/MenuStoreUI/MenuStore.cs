/*
 * Root of the store screen, which shows one of four pages, each pairing a checkbox with a panel.
 * Show opens a page only by ticking its checkbox. The OnClick handlers take a checked state: on
 * true they re-read the coin balance, set the title and initialise their panel, and on false they
 * close that panel. Refresh works from whichever checkbox is ticked, and the close handler tears
 * down the shared widgets before closing the store itself.
 */
using Assets.Scripts.FSM;
using Assets.Scripts.Menu.Common;
using Assets.Scripts.Menu.MenuStoreUI.SubPanel;
using Assets.Scripts.Menu.MenuStoreUI.SubPanel.gold;
using Assets.Scripts.Menu.MenuStoreUI.SubPanel.item;
using Assets.Scripts.Menu.MenuStoreUI.SubPanel.monthly;
using Assets.Scripts.Menu.MenuStoreUI.SubPanel.vip;

namespace Assets.Scripts.Menu.MenuStoreUI
{
    /// <summary>
    /// 购买界面
    /// 总共4种购买模式
    /// 1 购买Item 购买国内大多数游戏内物品
    /// 2 购买金币
    /// 3 购买包月
    /// 4 购买VIP
    /// </summary>
    internal class UIMenuStore : MenuRootController
    {
        /// <summary>
        /// Each checkbox pairs with one panel field below, and the ticked checkbox decides which
        /// panel Refresh updates.
        /// </summary>
        public UICheckbox BuyItemButton;
        public UICheckbox BuyMonthlyUserButton;
        public UICheckbox BuyVIPButton;
        public UICheckbox ExchangeGoldButton;
        public MainItemUIPanel ItemPanelScript;
        public MainGoldUIPanel GoldPanelScript;
        public MainBuyMonthlyUserUIPanel BuyMonthlyUserScript;
        public MainBuyVIPUserUIPanel BuyVIPScript;

        public StoreTitleUI MainTitle;

        /// <summary>
        /// Balance display, re-initialised on every Show and on every page switch so the coins
        /// shown stay current.
        /// </summary>
        public MobageCoinUI MobageCoin;

        #region 公开方法

        public void Show(MenuStore.StorePage storePage)
        {
            //打开就得检测当前玩家余额
            MobageCoin.Init();

            // There is no default case, so an unlisted page ticks nothing, though the balance was
            // already re-read above.
            switch (storePage)
            {
                case MenuStore.StorePage.BuyItem:
                    BuyItemButton.isChecked = true;
                    break;
                case MenuStore.StorePage.ExchangeGold:
                    ExchangeGoldButton.isChecked = true;
                    break;
                case MenuStore.StorePage.BuyMonthlyUser:
                    BuyMonthlyUserButton.isChecked = true;
                    break;
                case MenuStore.StorePage.BuyVIP:
                    BuyVIPButton.isChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Only the first ticked checkbox, in the order item, gold, monthly, VIP, gets its panel
        /// refreshed. The balance is refreshed in every case, even when none is ticked.
        /// </summary>
        public void Refresh()
        {
            //遍历所有按钮  具有选中状态的按钮才执行他的刷新方法

            if (BuyItemButton.isChecked)
            {
                ItemPanelScript.Refresh();
            }
            else if (ExchangeGoldButton.isChecked)
            {
                GoldPanelScript.Refresh();
            }
            else if (BuyMonthlyUserButton.isChecked)
            {
                BuyMonthlyUserScript.Refresh();
            }
            else if (BuyVIPButton.isChecked)
            {
                BuyVIPScript.Refresh();
            }

            MobageCoin.Refresh();
        }

        #endregion

        #region 内部方法

        public void OnItemPressTutorial(int aa)
        {
            ItemPanelScript.SlotControl.OnItemPressTutorial();
        }

        private void OnClickBuyItemButton(bool isChecked)
        {
            if (isChecked)
            {
                MobageCoin.Init();

                MainTitle.Init("LOBBY_ItemPurchase".ToLoc(), "icon_buyItem");
                ItemPanelScript.Init();
            }
            else
            {
                ItemPanelScript.Close();
            }
        }

        private void OnClickExchangeGoldButton(bool isChecked)
        {
            if (isChecked)
            {
                MobageCoin.Init();

                MainTitle.Init("LOBBY_GoldPurchase".ToLoc(), "icon_buyGold");

                // The gold panel opens only while the localized text of this key still contains
                // the key name in lower case. Otherwise that text is shown in a message box and
                // the panel stays closed, with the title and balance already set.
                if (!"STORE_DisableBuyGoldDescription".ToLoc().ToLower().Contains("store_disablebuygolddescription"))
                {
                    MenuMessageBox.ins.Show("STORE_DisableBuyGoldDescription".ToLoc(), string.Empty);

                    return;
                }

                GoldPanelScript.Init();
            }
            else
            {
                GoldPanelScript.Close();
            }
        }

        private void OnClickBuyMonthlyUserButton(bool isChecked)
        {
            if (isChecked)
            {
                MobageCoin.Init();

                MainTitle.Init("LOBBY_PayMonth".ToLoc(), "icon_payMonth");

                // This is the same gate as the gold page: when the localized text no longer
                // contains its key name, that text is shown instead of the monthly panel.
                if (!"STORE_DisableBuyMonthlyDescription".ToLoc().ToLower().Contains("store_disablebuymonthlydescription"))
                {
                    MenuMessageBox.ins.Show("STORE_DisableBuyMonthlyDescription".ToLoc(), string.Empty);
                    return;
                }
                BuyMonthlyUserScript.Init();
            }
            else
            {
                BuyMonthlyUserScript.Close();
            }
        }

        private void OnClickBuyVIPButton(bool isChecked)
        {
            if (isChecked)
            {
                MobageCoin.Init();

                MainTitle.Init("LOBBY_VIP".ToLoc(), "icon_vip");
                BuyVIPScript.Init();
            }
            else
            {
                BuyVIPScript.Close();
            }
        }

        private void OnClickClose()
        {
            MobageCoin.Close();

            MainTitle.Close();

            ItemPanelScript.Close();

            MenuStore.ins.Close();
        }

        #endregion
    }
}
