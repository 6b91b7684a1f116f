/*
 * Plays the store, bag, daily reward, activity, order and gift screens through a TestGame and its
 * game server, checking both the client's screen text and the server's PlayerState. Steps are
 * issued as click, send and frames commands through Do, screen labels are awaited with WaitFor,
 * and each ConfirmMessage call accepts one message box and returns its text, so consecutive calls
 * read a prompt and then its result. Some tests change the server's player state before or during
 * a flow to reach limits quickly. Tests that turn on paid billing reset it in finally, whatever
 * the assertions do.
 */
using GameServer;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Returns null when the player holds no item with that configid, which the
        /// refused-purchase test asserts directly.
        /// </summary>
        static ItemInfo Item(PlayerState p, int configid) { return p.Info.itemList.Find(x => x.configid == configid); }

        [Fact]
        public void BuyingAnItemWithGoldTakesTheGoldAndAddsTheItem()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby();
                game.OpenStoreTab("BuyItemButton");
                game.WaitFor("Title \"体力药水\"");
                game.Do("click ItemPanelScript/SlotControl/slot_00", "click ItemPanelScript/SlotControl/slot_00 OnClickBuy1Copy");
                // The first message box is the purchase prompt and the second is the result, so
                // the order of these two calls matters.
                Assert.Equal("确定购买吗？", game.ConfirmMessage());
                Assert.Equal("购买成功", game.ConfirmMessage());
                PlayerState alice = game.Server.World.Find("alice");
                // The test account holds 120 gold, as the refused purchase below shows, so 90
                // means one potion cost 30.
                Assert.Equal(90, alice.Info.profile.gold);
                Assert.Equal(1, Item(alice, 6101).amount);
                game.WaitFor("CurrentHave \"拥有:1\"");
                // The client labels must reflect the server's new count and gold after the
                // purchase.
                game.WaitFor("GoldenValue \"90G\"");
            }
        }

        [Fact]
        public void TooLittleGoldForTenGetsTheCodesMessageAndTheServerRefusesToo()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby();
                game.OpenStoreTab("BuyItemButton");
                game.WaitFor("Title \"女仆之石\"");
                game.Do("click ItemPanelScript/SlotControl/slot_00", "click ItemPanelScript/SlotControl/slot_00 OnClickBuy10Copy");
                game.ConfirmMessage();
                // The client reports too little gold for ten copies, and the server gold left at
                // 120 shows nothing was deducted.
                Assert.Equal("金币不足", game.ConfirmMessage());
                Assert.Equal(120, game.Server.World.Find("alice").Info.profile.gold);

                // the daily-limited goods: two a day at VIP 0; the third is refused by the server
                PlayerState alice = game.Server.World.Find("alice");
                alice.Info.profile.gold = 500;
                // Gold and today's purchase count are set directly on the server, so the next buy
                // of slot_01 is the third of the day; the server answers with ERR_2103 and no 6102
                // item is added.
                alice.DailyPurchases[6002] = 2;
                game.Do("click ItemPanelScript/SlotControl/slot_01", "click ItemPanelScript/SlotControl/slot_01 OnClickBuy1Copy");
                game.ConfirmMessage();
                Assert.Equal(Localization.instance.Get("ERR_2103"), game.ConfirmMessage());
                Assert.Null(Item(alice, 6102));
            }
        }
    
        [Fact]
        public void BuyingGoldWithMobageCoinEndsUnpaidInTheCodesFailure()
        {
            using (TestGame game = new TestGame(mobage: true))
            {
                game.ToLobbyWithMobage();
                game.Do("click MenuLobby OnOpenStore");
                game.WaitFor("MobageMCost \"梦宝币 30\"");
                game.Do("click GoldPanelScript/SlotControl/slot_00");
                Assert.Equal("确定用梦宝币购买吗？", game.ConfirmMessage());
                // Without paid billing, creating the transaction fails with the localized
                // unknown-error message. The transaction is not completed and the account keeps
                // its 20 gold.
                Assert.Equal(Localization.instance.Get("Assets.Scripts.Mobage.States.StateCreateTransaction_UnknownErrorCode"), game.ConfirmMessage());
                Assert.False(MobageClient.Instance.IsTransactionCompleted);
                Assert.Equal(20, game.Server.World.Find("928988707").Info.profile.gold);
            }
        }

        [Fact]
        public void APaidTransactionIsConfirmedByTheServerOnceWithTheFirstTimeBonus()
        {
            using (TestGame game = new TestGame(mobage: true))
            {
                try
                {
                    // The paid flag is set before entering the lobby so the purchase below is
                    // treated as paid; finally clears it again.
                    MobageBilling.SetPaidForTest(true);
                    game.ToLobbyWithMobage();
                    game.Do("click MenuLobby OnOpenStore");
                    game.WaitFor("MobageMCost \"梦宝币 30\"");
                    game.Do("click GoldPanelScript/SlotControl/slot_00");
                    game.ConfirmMessage();
                    PlayerState player = game.Server.World.Find("928988707");
                    Assert.True(game.RunUntil(() => MobageClient.Instance.IsTransactionCompleted), "the transaction ends");
                    // 20 starting gold plus 300 bought plus a 30 first-time bonus gives 350, the
                    // same figure the label shows. One entry each in BillExtrasUsed and
                    // ConfirmedTransactions shows the bonus and the confirmation were applied
                    // once.
                    Assert.Equal(20 + 300 + 30, player.Info.profile.gold);
                    Assert.Equal(1, player.Info.profile.vip);
                    game.WaitFor("GoldenValue \"350G\"");
                    Assert.Equal(1, player.BillExtrasUsed.Count);
                    Assert.Equal(1, player.ConfirmedTransactions.Count);
                }
                finally { MobageBilling.ResetForTest(); }
            }
        }
    
        [Fact]
        public void MonthlyPassUnpaidFailsAndPaidIsGivenAfterTheMonthlyCheck()
        {
            using (TestGame game = new TestGame(mobage: true))
            {
                try
                {
                    game.ToLobbyWithMobage();
                    game.OpenStoreTab("BuyMonthlyUserButton");
                    game.WaitFor("Buy1CopyCostLabel \"30梦宝币\"");
                    game.Do("click BuyMonthlyUserScript OnClickBuy1MonthlyUser");
                    game.ConfirmMessage();
                    Assert.Equal(Localization.instance.Get("Assets.Scripts.Mobage.States.StateCreateTransaction_UnknownErrorCode"), game.ConfirmMessage());
                    PlayerState player = game.Server.World.Find("928988707");
                    // The unpaid attempt leaves the server's monthly value at 0.
                    Assert.Equal(0, player.Info.profile.monthly);

                    MobageBilling.SetPaidForTest(true);
                    game.Do("click BuyMonthlyUserScript OnClickBuy10MonthlyUser");
                    game.ConfirmMessage();
                    Assert.Equal("购买成功", game.ConfirmMessage());
                    // The paid Buy10 stores an expiry about 90 days ahead: 90 × 86400 = 7776000
                    // seconds after Now, with 60 seconds allowed for the time the flow takes.
                    Assert.InRange(player.Info.profile.monthly - game.Server.World.Now, 90 * 86400 - 60, 90 * 86400);
                    Assert.True(PlayerInfoManager.ins.LocalPlayer.profile.IsMonthlyPlayer);
                    game.WaitFor("LeftTimerLabel \"包月到期");
                }
                finally { MobageBilling.ResetForTest(); }
            }
        }
    
        [Fact]
        public void VipTabShowsTheLevelsAndThePlayersProgress()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.Server.World.Find("alice");
                // VIP and real gold-in are set before the lobby loads them. The client shows 300
                // of 500, and 500 − 300 = 200 is the amount named in the VIP2 description.
                alice.Info.profile.vip = 1;
                alice.Info.profile.goldrealin = 300;
                game.EnterLobby();
                game.OpenStoreTab("BuyVIPButton");
                game.WaitFor("Title \"VIP3\"");
                string screen = game.Screen;
                Assert.Contains("CurrentVipLevel \"VIP1\"", screen);
                Assert.Contains("CurrentVipExp \"300/500\"", screen);
                Assert.Contains("ExtendedDescription \"再充值200金币即可成为VIP2\"", screen);
                // The first VIP page has no active left button; after two right clicks the left
                // button is active and the right one is not.
                Assert.Null(Host.Player.FindActive("BuyVIPScript/LeftButton"));
                game.Do("click BuyVIPScript OnClickRight", "click BuyVIPScript OnClickRight", "frames 2");
                Assert.NotNull(Host.Player.FindActive("BuyVIPScript/LeftButton"));
                Assert.Null(Host.Player.FindActive("BuyVIPScript/RightButton"));
            }
        }
    
        [Fact]
        public void MobageCoinBalanceIsTheStandInsZero()
        {
            using (TestGame game = new TestGame(mobage: true))
            {
                game.ToLobbyWithMobage();
                game.Do("click MenuLobby OnOpenStore");
                // The coin balance reads 0 when the store opens and again after the coin icon is
                // clicked.
                game.WaitFor("Value \"0\"");
                Assert.Contains("Title \"梦宝币\"", game.Screen);
                game.Do("click MobageCoin OnClickIcon", "frames 2");
                Assert.Contains("Value \"0\"", game.Screen);
            }
        }
    
        [Fact]
        public void BagOpensAGiftBoxThroughUseItem()
        {
            using (TestGame game = new TestGame())
            {
                // The "storebag" account starts with two gift boxes, shown as x2 on the detail
                // panel.
                game.EnterLobby("storebag");
                game.Do("click MenuLobby OnOpenBag", "frames 3");
                Assert.True(Singleton<MenuBag>.ins.IsShown);
                game.WaitFor("m_lbDetailName \"药水礼盒\"");
                Assert.Contains("m_lbDetailCount \"x2\"", game.Screen);
                game.Do("click MenuBag OnUse");
                game.WaitFor("lbl_countX \"x3\"");
                Assert.Contains("lbl_name \"体力药水\"", game.Screen);
                PlayerState p = game.Server.World.Find("storebag");
                // Using one box leaves one 6103 box on the server and brings the 6101 potions to
                // 3, and the detail count drops to x1.
                Assert.Equal(1, Item(p, 6103).amount);
                Assert.Equal(3, Item(p, 6101).amount);
                Assert.Contains("m_lbDetailCount \"x1\"", game.Screen);

                // a material cannot be used: the page of materials shows it without the use button
                game.Do("click MenuBag BtnSureGet");
                // BtnSureGet closes the results panel, so lbl_countX no longer appears on screen.
                Assert.DoesNotContain("lbl_countX", game.Screen);
                game.Do("click MenuBag OnMaterial", "frames 2");
                Assert.Contains("m_lbDetailName \"女仆之石\"", game.Screen);
                Assert.Null(Host.Player.FindActive("m_btnUseTrans"));
            }
        }
    
        static Assets.Scripts.Menu.MenuDailyReward.UIDailyRewardItem Day(string path)
        {
            // FindActive gives null for a path that is not active, as other tests assert, so
            // callers must name an active slot or GetComponent throws.
            return Host.Player.FindActive(path).GetComponent<Assets.Scripts.Menu.MenuDailyReward.UIDailyRewardItem>();
        }

        [Fact]
        public void DailyRewardTodaysClaimThenAPaidRetroactiveOneThenNoMore()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby();
                game.Do("click MenuLobby OnSign");
                game.WaitFor("Name \"银币\"");
                // Today's slot starts Available and the previous day Retroactive, the missed day
                // that can be bought back.
                Assert.Equal(InnerSlotItemData.Available, Day("slot_00/Item0").CurrentInnerSlotItemData);
                Assert.Equal(InnerSlotItemData.Retroactive, Day("slot_00/Item1").CurrentInnerSlotItemData);
                game.Do("click slot_00/Item0 OnClickClaimItemAtAvailableState");
                Assert.Equal("领取成功", game.ConfirmMessage());
                PlayerState alice = game.Server.World.Find("alice");
                Assert.Equal(1, Item(alice, 6101).amount);
                Assert.Equal(InnerSlotItemData.Claimed, Day("slot_00/Item0").CurrentInnerSlotItemData);

                // a missed day: it costs the day's gold
                game.Do("click slot_00/Item1 OnClickClaimItemAtRetroactiveState");
                Assert.Equal("补签需要15金币，确定补签吗？", game.ConfirmMessage());
                Assert.Equal("领取成功", game.ConfirmMessage());
                // The prompt names a 15-gold cost, so 120 − 15 = 105 remains. The subtitle then
                // counts two signed days this month.
                Assert.Equal(105, alice.Info.profile.gold);
                Assert.Equal(5200, alice.Info.profile.money);
                Assert.Contains("SubTitle \"本月已签到2天", game.Screen);

                // today's reward again: already claimed
                game.Do("click slot_00/Item0 OnClickClaimItemAtAvailableState");
                Assert.Equal(Localization.instance.Get("ERR_2109"), game.ConfirmMessage());
                // The refused repeat leaves the claimed count at 2.
                Assert.Equal(2, alice.DailyRewardsClaimed);
            }
        }
    
        [Fact]
        public void DailyActivityRewardIsTakenOnceAndGoOpensTheMonthlyStore()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.Server.World.Find("alice");
                game.EnterLobby();
                // a draw of the free delegation: today's gacha activity is reached
                game.Do("click MenuLobby OnGacha", "frames 10", "send MenuGacha SelectPage1", "frames 5", "send MenuGacha PickButton");
                // The free draw adds a maid, bringing the server's list to 3; that draw is what
                // advances today's gacha activity.
                Assert.True(game.RunUntil(() => alice.Info.maidList.Count == 3), "the free delegation brings a maid");
                game.Do("frames 30", "send MenuGacha OnExit", "frames 5", "click MenuLobby OnLoginReward");
                game.WaitFor("LabelTitle \"完成3次关卡\"");
                game.WaitFor("Label \"0 / 3\"");
                game.Do("click slot_01/TiggerElement/PureButton/ButtonTigger");
                Assert.Equal("领取成功", game.ConfirmMessage());
                // Claiming the reached row raises money to 5500.
                Assert.Equal(5500, alice.Info.profile.money);
                // the claim again, as the row's button sends it: refused
                game.WaitFor("LabelTitle \"" + Localization.instance.Get("Achievement_TYPE_TITLE_-109") + "\"");
                game.Do("click slot_02 OnClaimAchievement");
                Assert.Equal(Localization.instance.Get("ERR_2109"), game.ConfirmMessage());
                Assert.Equal(5500, alice.Info.profile.money);
                Assert.Single(alice.AchievementsClaimed);

                // the monthly pass's "Go": the store's monthly tab
                game.Do("click slot_00/TiggerElement/PureButton/ButtonTigger", "frames 3");
                Assert.True(Singleton<MenuStore>.ins.IsShown);
                // The monthly tab is recognized by its cost label.
                game.WaitFor("Buy1CopyCostLabel \"30梦宝币\"");
            }
        }
    
        [Fact]
        public void OrdersHandInItemsForRewardsUpToTheirLimit()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("storebag");
                game.Do("click MenuLobby OnOrder");
                game.WaitFor("lbl_frontTimes \"0/2次\"");
                // The first order has been done 0 of 2 times, and the account holds 2 of the 4
                // items it needs.
                Assert.Contains("lbl_needNum \"2/4\"", game.Screen);
                game.Do("click MenuOrder BtnSubmit");
                game.WaitFor("lbl_frontTimes \"1/2次\"");
                game.WaitFor("lbl_countX \"x3\"");
                PlayerState p = game.Server.World.Find("storebag");
                // After the hand-in, the server holds two 6102 items and three 6101 potions, with
                // money and gold at 900 and 15.
                Assert.Equal(2, Item(p, 6102).amount);
                Assert.Equal(3, Item(p, 6101).amount);
                Assert.Equal(900, p.Info.profile.money);
                Assert.Equal(15, p.Info.profile.gold);

                // 确定 closes the results; the second order: a gift box for a gacha ticket
                game.Do("click MenuOrder BtnSureGet");
                Assert.DoesNotContain("lbl_countX", game.Screen);
                // The second order is selected by its index in m_orderList; handing in the gift
                // box gives one gacha ticket and leaves one box.
                game.Do("click m_orderList/1", "frames 2");
                Assert.Contains("lbl_name \"药水礼盒\"", game.Screen);
                game.Do("click MenuOrder BtnSubmit");
                Assert.True(game.RunUntil(() => p.Info.profile.gachaticket == 1));
                Assert.Equal(1, Item(p, 6103).amount);

                // the first order twice more: the second time reaches its limit, the third is refused by the code
                game.Do("click MenuOrder BtnSureGet", "click m_orderList/0", "frames 2", "click MenuOrder BtnSubmit");
                // The first order's second completion reaches its limit of 2.
                game.WaitFor("lbl_frontTimes \"2/2次\"");
                game.Do("click MenuOrder BtnSureGet", "click MenuOrder BtnSubmit");
                // The third submit is stopped by the client's limit message, and the server's
                // OrdersDone count for 6511 stays at 2.
                Assert.Equal("已达兑换次数上限", game.ConfirmMessage());
                Assert.Equal(2, p.OrdersDone[6511]);
            }
        }
    
        [Fact]
        public void GiftPageGivesAGiftsItemsAndDropsTheGift()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("storegift");
                game.Do("click MenuLobby OnOpenBag", "frames 2", "click MenuBag OnGift");
                // The "storegift" account starts with two entries in the bag, shown as 2/50.
                game.WaitFor("m_lbBagCount \"2/50\"");
                Assert.Contains("m_lbDetailName \"开服礼物\"", game.Screen);
                game.Do("click MenuBag OnUse");
                game.WaitFor("lbl_countX \"x5\"");
                PlayerState p = game.Server.World.Find("storegift");
                // Opening the gift gives five 6102 items, the server holds one mail, and the bag
                // count drops to 1/50 as the gift is removed.
                Assert.Equal(5, Item(p, 6102).amount);
                Assert.Single(p.Mails);
                Assert.Contains("m_lbBagCount \"1/50\"", game.Screen);
            }
        }
    }
}
