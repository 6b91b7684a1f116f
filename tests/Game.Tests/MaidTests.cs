/*
 * Exercises the maid screens end to end: collection, strengthening, soul giving, combining,
 * selling and dedication, training, formation, capture, gacha and the result animations, plus the
 * growth, experience and training-item formulas. Most tests build a TestGame, seed the server-side
 * player with money, items or maids, and enter the lobby with extra maids. They then drive the
 * menus through scripted steps and taps, and check three things: the rendered screen text, the
 * server's player record (game.Alice.Info) and the client's copy (game.LocalPlayer). The formula
 * tests instead load the configure tables by constructing a GameServer.World and call the formulas
 * directly.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class MaidTests
    {
        /// <summary>
        /// The counter reads collected/total: the total is every maid row with a positive
        /// collectId, and the two maids entered with are the collected ones.
        /// </summary>
        [Fact]
        public void CollectionShowsCollectedMaidsFiltersByNatureAndOpensACard()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobbyWithMaids(7001, 7002);
                game.Do("click MenuLobby OnMaidCollection", "frames 3");
                // The expected total is derived from the loaded table rather than hard-coded, so
                // the assertion holds when maid rows are added to the configuration.
                int inBook = StaticConfigure.ins.maids.Count(x => x.collectId > 0);
                Assert.Contains("m_lbCollection \"2/" + inBook + "\"", game.Screen);

                // Wheel option 2 is expected to be the Liquid filter; after filtering, only one of
                // the two collected maids counts, out of the table's liquid maids.
                game.Do("send MenuMaidCollection OnFilter", "frames 20", "send MenuPopupWheel OnSelectionOK 2", "frames 20");
                int liquid = StaticConfigure.ins.maids.Count(x => x.collectId > 0 && x.Nature == E_MaidNature.Liquid);
                Assert.Contains("m_lbFilter \"" + Localization.instance.Get("MAID_FilterLiquid") + "\"", game.Screen);
                Assert.Contains("m_lbCollection \"1/" + liquid + "\"", game.Screen);

                // Finds the node by config id rather than list position, so the filter's ordering
                // does not matter.
                UnityEngine.GameObject bella = game.Node<UIMaidColNode>(x => x.m_node.m_maidInfo.configid == 7002);
                // The first tap only shows the maid's name in the collection; the second tap on
                // the same node opens the card menu.
                game.Tap("MenuMaidCollection", "OnNodeClicked", bella);
                Assert.Contains("m_lbName \"贝拉\"", game.Screen);
                game.Tap("MenuMaidCollection", "OnNodeClicked", bella);
                Assert.True(game.RunUntil(() => Singleton<MenuMaidCard>.ins.IsShown), "the card opens");
                Assert.Equal("贝拉", ((UIMenuMaidCard)Singleton<MenuMaidCard>.ins.Controller).m_lbName.text);
            }
        }

        /// <summary>
        /// Strengthening with two materials of the same kind should take the target to level 10,
        /// switch her to the Evolved form and cost 100 money.
        /// </summary>
        [Fact]
        public void StrengthenWithTwoMaterialsLevelsTheTargetUpAndShowsHerEvolve()
        {
            using (TestGame game = new TestGame())
            {
                var maids = game.EnterLobbyWithMaids(7003, 7005, 7005);
                // The target must be chosen before materials; both pickers are opened by sending
                // handlers and answered with game.Select.
                game.Do("click MenuLobby OnSoulUpgrade", "frames 5", "send MenuMaidStrengthen OnTargetClicked m_targetMaid");
                game.Select(maids[0].id);
                game.Do("send MenuMaidStrengthen OnMaterialClicked MenuMaidStrengthen/m_maidList/m_maidGrid/m_prototype#1");
                // Both materials are selected in one call, and the preview's cost is checked
                // before confirming.
                game.Select(maids[1].id, maids[2].id);
                Assert.Contains("m_lbMoneyCost \"100cc\"", game.Screen);
                game.Do("click MenuMaidStrengthen OnOK");
                Assert.True(game.RunUntil(() => Singleton<MenuStrengthenAnim>.ins.IsShown), "the strengthen animation plays");

                // Reads the server's record, then compares the client's copy, to show the result
                // reached both sides.
                MaidInfo clara = game.Alice.Info.maidList.Single(x => x.configid == 7003);
                Assert.Equal(10, clara.lv);
                Assert.Equal((int)E_MaidForm.Evolved, clara.form);
                // The two material maids are consumed, leaving the target and the two guide maids.
                Assert.Equal(3, game.Alice.Info.maidList.Count); // hers and the two of the beginner guide
                Assert.Equal(5000 - 100, game.LocalPlayer.profile.money);
                Assert.Equal(10, game.LocalPlayer.maids.Single(x => x.id == clara.id).lv);

                // Tapping through the strengthen animation should lead on to the evolve animation,
                // because the level-up also changed her form.
                Assert.True(game.TapUntil("send MenuStrengthenAnim OnClicked", () => Singleton<MenuEvolveAnim>.ins.IsShown), "her new form is shown");
            }
        }

        /// <summary>
        /// An advanced strengthen spends gold instead of money and adds half again to the
        /// experience gained.
        /// </summary>
        [Fact]
        public void AdvancedStrengthenSpendsGoldForTheVipBonus()
        {
            using (TestGame game = new TestGame())
            {
                game.Alice.Info.profile.vip = 4; // a VIP of the level that strengthens further
                var maids = game.EnterLobbyWithMaids(7003, 7001);
                game.Do("click MenuLobby OnSoulUpgrade", "frames 5", "send MenuMaidStrengthen OnTargetClicked m_targetMaid");
                game.Select(maids[0].id);
                game.Do("send MenuMaidStrengthen OnMaterialClicked MenuMaidStrengthen/m_maidList/m_maidGrid/m_prototype#1");
                game.Select(maids[1].id);
                game.Do("send MenuMaidStrengthen OnMaidAdvancedStrengthen");
                // The prompt is filled with the expected share of levels and the gold cost; 1
                // matches the rarity 1 material's gold cost asserted below.
                Assert.Equal(string.Format(Localization.instance.Get("MAID_PromptAdvancedStrengthen"), "183%", 1), game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK");
                Assert.True(game.RunUntil(() => Singleton<MenuStrengthenAnim>.ins.IsShown), "the strengthen animation plays");
                Assert.Equal(120 - 1, game.Alice.Info.profile.gold);         // the gold cost of a rarity 1 material
                Assert.Equal(150, maids[0].exp);                               // Anna's 100 and the VIP's half again
                // Money must be untouched, since this path pays only in gold.
                Assert.Equal(5000, game.Alice.Info.profile.money);
            }
        }

        /// <summary>
        /// The checks come in order: no target, then no material, then too little money (10); the
        /// advanced path refuses a player without the VIP level.
        /// </summary>
        [Fact]
        public void StrengthenRefusesWithoutTargetOrMaterialAndWithTooLittleMoney()
        {
            using (TestGame game = new TestGame())
            {
                game.Alice.Info.profile.money = 10;
                var maids = game.EnterLobbyWithMaids(7001, 7002);
                game.Do("click MenuLobby OnSoulUpgrade", "frames 5", "click MenuMaidStrengthen OnOK");
                // TakeMessage reads the toast text, while MessageBoxText reads the dialog; the
                // refusals differ in which one they use.
                Assert.Equal(Localization.instance.Get("MAID_StrengthenSelectTarget"), game.TakeMessage());
                game.Do("send MenuMaidStrengthen OnTargetClicked m_targetMaid");
                game.Select(maids[0].id);
                game.Do("click MenuMaidStrengthen OnOK");
                Assert.Equal(Localization.instance.Get("MAID_StrengthenSelectMaterial"), game.TakeMessage());
                game.Do("send MenuMaidStrengthen OnMaterialClicked MenuMaidStrengthen/m_maidList/m_maidGrid/m_prototype#1");
                game.Select(maids[1].id);
                game.Do("click MenuMaidStrengthen OnOK");
                Assert.Equal(Localization.instance.Get("MAID_StrengthenMoneyNotEnough"), game.TakeMessage());
                game.Do("send MenuMaidStrengthen OnMaidAdvancedStrengthen");
                Assert.Equal(Localization.instance.Get("MAID_StrengthenVIP"), game.MessageBoxText);
                // Nothing was consumed by any refusal: the two guide maids plus the two entered
                // are still there.
                Assert.Equal(4, game.Alice.Info.maidList.Count);
            }
        }
    

        /// <summary>
        /// The target is added on the server at level 10 before entering the lobby, so she appears
        /// alongside the two materials the lobby call adds.
        /// </summary>
        [Fact]
        public void SoulGiveWithTwoMaidsRaisesTheLevelCapForTheTablesMoney()
        {
            using (TestGame game = new TestGame())
            {
                // 20000 covers the 9000 cost, so the money check passes.
                game.Alice.Info.profile.money = 20000;
                MaidInfo clara = game.Server.World.AddMaid(game.Alice, 7003);
                clara.lv = 10;
                var maids = game.EnterLobbyWithMaids(7003, 7006);
                game.Do("click MenuLobby OnSoulGive", "frames 5", "click MenuMaidGive OnOK");
                Assert.Equal(Localization.instance.Get("MAID_GiveSelectTarget"), game.TakeMessage());
                game.Do("send MenuMaidGive OnTargetClicked m_targetMaid");
                game.Select(clara.id);
                game.Do("click MenuMaidGive OnOK");
                Assert.Equal(Localization.instance.Get("MAID_GiveSelectMaterial"), game.TakeMessage());
                game.Do("send MenuMaidGive OnMaterialClicked MenuMaidGive/m_maidList/m_maidGrid/m_prototype#1");
                game.Select(maids[0].id, maids[1].id);
                // Two materials are selected at once; the shown cost of 9000 is what is later
                // deducted, leaving 20000 - 9000 = 11000.
                Assert.Contains("m_lbMoneyCost \"9000cc\"", game.Screen);
                game.Do("click MenuMaidGive OnOK");
                Assert.True(game.RunUntil(() => Singleton<MenuSoulGiveAnim>.ins.IsShown), "the soul give animation plays");
                // Two materials give two soul gives, and the client's copy reports the raised
                // level cap of 20.
                Assert.Equal(2, clara.SGCount);
                Assert.Equal(20, game.LocalPlayer.maids.Single(x => x.id == clara.id).CurMaxLevel);
                Assert.Equal(20000 - 9000, game.Alice.Info.profile.money);
            }
        }
    
        /// <summary>
        /// Combining needs a full-level maid (level 20 with two soul gives), her rising item and
        /// cool-down items.
        /// </summary>
        [Fact]
        public void CombineAFullLevelMaidSpendsHerRisingItemAndTheCoolDownItems()
        {
            using (TestGame game = new TestGame())
            {
                MaidInfo clara = game.Server.World.AddMaid(game.Alice, 7003);
                clara.lv = 20;
                clara.SGCount = 2;
                // Sets the last combine two days back from the world's clock; the confirm then
                // asks for 5 cool-down items.
                game.Alice.Info.profile.lastSCTime = game.Server.World.Now - 2 * 86400;
                // Seven cool-down items are given so that, after the 5 spent, 2 remain.
                game.Server.World.AddItem(game.Alice, UIMenuMaidCombine.SMALL_ITEM_ID, 7);
                game.Server.World.AddItem(game.Alice, clara.CachedConf.riseitemID, 1);
                game.EnterLobbyWithMaids();
                game.Do("click MenuLobby OnSoulCombine", "frames 5", "click MenuMaidCombine OnOK");
                Assert.Equal(Localization.instance.Get("MAID_CombineSelectTarget"), game.TakeMessage());
                game.Do("send MenuMaidCombine OnMaidClicked");
                game.Select(clara.id);
                game.Do("frames 3", "click MenuMaidCombine OnOK");
                // The confirmation is formatted with the count 5 and the item's localized name,
                // and the dialog must be accepted before the combine runs.
                Assert.Equal(string.Format(Localization.instance.Get("MAID_CombineItemConfirm"), 5, Localization.instance.Get("ITEM_42_NAME")), game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK");
                Assert.True(game.RunUntil(() => Singleton<MenuCombineAnim>.ins.IsShown), "the combine animation plays");
                // After the combine the maid becomes config 7004 at level 1, and the client's copy
                // agrees.
                Assert.Equal(7004, clara.configid);
                Assert.Equal(1, clara.lv);
                Assert.Equal(2, game.LocalPlayer.GetItemCount(UIMenuMaidCombine.SMALL_ITEM_ID));
                // Item 7101 is expected to be used up along with the rising item given above.
                Assert.Equal(0, game.LocalPlayer.GetItemCount(7101));
                Assert.Equal(7004, game.LocalPlayer.maids.Single(x => x.id == clara.id).configid);
            }
        }

        /// <summary>
        /// Selling the first two maids should yield 5200 money. Dedicating the third then costs 2
        /// money and gives soul crystals (item 401).
        /// </summary>
        [Fact]
        public void SellTwoMaidsForMoneyAndDedicateOneForSoulCrystals()
        {
            using (TestGame game = new TestGame())
            {
                var maids = game.EnterLobbyWithMaids(7001, 7007, 7002);
                game.Do("click MenuLobby OnSoulSell", "frames 5", "click MenuMaidSell OnOK");
                Assert.Equal(Localization.instance.Get("MAID_DismissSelectTarget"), game.TakeMessage());
                game.Do("send MenuMaidSell OnMaidClicked MenuMaidSell/m_maidList/m_transItemRoot/m_prototype#1");
                // The shown total 5200 is the sum of both sale prices, and the same amount is
                // added to both the server and client money.
                game.Select(maids[0].id, maids[1].id);
                Assert.Contains("m_lbMoneyTotal \"5200cc\"", game.Screen);
                game.Do("click MenuMaidSell OnOK");
                Assert.Contains("银币 x 5200", game.TakeMessage());
                Assert.Equal(5000 + 5200, game.Alice.Info.profile.money);
                Assert.Equal(5000 + 5200, game.LocalPlayer.profile.money);
                // Skip(2) passes over the two guide maids, so only the unsold third maid may
                // follow them.
                Assert.Equal(new[] { maids[2].id }, game.Alice.Info.maidList.Select(x => x.id).Skip(2));

                game.Do("click MenuMaidSell OnEnterMaidDedicationPanel", "frames 5",
                        "send MenuMaidDedication OnMaidClicked MenuMaidDedication/m_maidList/m_transItemRoot/m_prototype#1");
                game.Select(maids[2].id);
                Assert.Contains("m_lbMoneyCurrent \"2cc\"", game.Screen);
                game.Do("click MenuMaidDedication OnOK");
                // The reward message must begin with the localized "you got" text followed by the
                // crystal line.
                Assert.StartsWith(Localization.instance.Get("BTL_YouGot") + "\n获得灵魂水晶", game.TakeMessage());
                // The crystal count is random, so only its range of 10 to 20 is checked.
                Assert.InRange(game.LocalPlayer.GetItemCount(401), 10, 20);
                Assert.Equal(5000 + 5200 - 2, game.Alice.Info.profile.money); // the rarity 2 row's cost
                Assert.Equal(2, game.Alice.Info.maidList.Count);
            }
        }

        /// <summary>
        /// A single training item is given, enough for one training step; after it is spent, the
        /// next step must be refused.
        /// </summary>
        [Fact]
        public void TrainingSpendsTheFormulasItemsOnOneAttributeUntilTheyRunOut()
        {
            using (TestGame game = new TestGame())
            {
                game.Server.World.AddItem(game.Alice, 7111, 1);
                var maids = game.EnterLobbyWithMaids(7001);   // the table's formula: rarity x the target level
                game.Do("click MenuLobby OnTraining", "frames 5", "send MenuMaidEnhance OnMaidClicked");
                game.Select(maids[0].id);
                // The label shows the item count needed and, in brackets, the count held; the
                // colour code changes once the held count falls short.
                Assert.Contains("lbItem \"x1 [f8cf3c](1)[-]\"", game.Screen);
                game.Do("send MenuMaidEnhance OnAttrClicked MenuMaidEnhance/m_maidDetails/m_grid/attr#1");
                // Waits until both the attack gain and the item spend have arrived, since the
                // server's reply lands over later frames.
                Assert.True(game.RunUntil(() => maids[0].ATKEnhanced > 0 && game.LocalPlayer.GetItemCount(7111) == 0), "the attack is trained");
                Assert.InRange(game.LocalPlayer.maids.Single(x => x.id == maids[0].id).ATKEnhanced, 1, 2);
                // The next level may need 2 or 3 items, depending on the random gain above, and 0
                // are held, so the label is red.
                Assert.True(game.RunUntil(() => game.Screen.Contains("lbItem \"x2 [ff0000](0)[-]\"") || game.Screen.Contains("lbItem \"x3 [ff0000](0)[-]\"")), "the next level's items show");
                game.Do("send MenuMaidEnhance OnAttrClicked MenuMaidEnhance/m_maidDetails/m_grid/attr#1");
                Assert.Equal(Localization.instance.Get("MAID_EnhanceItemNotEnough"), game.TakeMessage());
            }
        }

        /// <summary>
        /// Checks the CP limit and the same-maid limit when picking maids, then the sort order and
        /// an outfit change.
        /// </summary>
        [Fact]
        public void PickingMaidsKeepsTheCpAndSameMaidLimitsSortsAndChangesAnOutfit()
        {
            using (TestGame game = new TestGame())
            {
                game.Alice.Info.profile.lv = 3; // CP 26
                // Added on the server with a completed collection entry so that the outfit menu
                // has forms to offer; the one from the lobby call is a second copy of the same
                // maid.
                MaidInfo dora = game.Server.World.AddMaid(game.Alice, 7008); // CP 2
                dora.lv = 10;
                dora.form = (int)E_MaidForm.Completed;
                game.Alice.Info.profile.SetCollection(dora.CachedConf, dora.form);
                var maids = game.EnterLobbyWithMaids(7010, 7008, 7009, 7005); // CP 20, 2, 4; an experience doll
                game.Do("click MenuLobby OnFormation", "frames 5", "send MenuMaidFormation OnMaidClicked");
                Assert.True(game.RunUntil(() => Singleton<MenuMaidSelection>.ins.IsShown), "the maid selection opens");
                // Looks selection nodes up by maid id, so the checks do not depend on sort order.
                Func<long, MaidSelNode> node = id => Singleton<MenuMaidSelection>.ins.m_menuCtrl.m_list.m_nodes.Single(x => x.m_info.id == id);
                // An experience doll cannot be picked, for a CP reason.
                Assert.Equal("MAID_ReasonCP", node(maids[3].id).m_reason);
                Assert.False(node(maids[3].id).CanSelect);
                // the beginner guide's two (2006, 1019) stand in the front, a CP each; 1019 out, 7010 and Dora in
                long[] guide = { game.Alice.Info.maidList[0].id, game.Alice.Info.maidList[1].id };
                Assert.True(node(guide[0]).m_isSelected && node(guide[1]).m_isSelected);
                Assert.Contains("m_lbCP \"CP: 2/26\"", game.Screen);
                // Toggles the second guide maid out, then the CP 20 maid and the added maid in: 1
                // + 20 + 2 = 23 of 26.
                foreach (long id in new[] { guide[1], maids[0].id, dora.id })
                    game.Tap("MenuMaidSelection", "OnMaidClicked", game.Node<UIMaidSelNode>(x => x.m_node.m_info.id == id));
                Assert.Contains("m_lbCP \"CP: 23/26\"", game.Screen);
                // The guide maid can come back because 23 + 1 = 24 stays within 26.
                Assert.True(node(guide[1]).CanSelect);
                // The second copy is refused as a duplicate, and the CP 4 maid is refused because
                // 23 + 4 = 27 exceeds 26.
                Assert.Equal("MAID_ReasonSameMaids", node(maids[1].id).m_reason);
                Assert.Equal("MAID_ReasonCP", node(maids[2].id).m_reason);

                // Wheel option 4 is expected to be rarity ascending; the choice is stored in
                // PlayerPrefs, and the added maid sorts first.
                game.Do("send MenuMaidSelection OnSort", "frames 20", "send MenuPopupWheel OnSelectionOK 4", "frames 20");
                Assert.Equal("MAID_SortByRarityAsc", UnityEngine.PlayerPrefs.GetString("MAID_SORT"));
                Assert.Equal(dora.id, Singleton<MenuMaidSelection>.ins.m_menuCtrl.m_list.m_nodes[0].m_info.id);

                game.Do("send MenuMaidSelection OnChangeForm");
                Assert.True(game.RunUntil(() => Singleton<MenuMaidForm>.ins.IsShown), "the outfits open");
                // Choosing the first outfit and confirming the selection should set her form to
                // Normal on the server and form 0 on the client.
                game.Do("send MenuMaidForm OnForm1", "send MenuMaidForm OnOK", "frames 10", "click MenuMaidSelection OnOK");
                Assert.True(game.RunUntil(() => dora.form == (int)E_MaidForm.Normal), "the server dresses her in the first outfit");
                Assert.True(game.RunUntil(() => game.LocalPlayer.maids.Single(x => x.id == dora.id).form == 0));
            }
        }

        /// <summary>
        /// Auto formation fills the front, then a combo, a battle item and saving are tested.
        /// Saving should write the same formation to the server and the client, and a Tower
        /// formation is saved separately.
        /// </summary>
        [Fact]
        public void FormationAutoFillsTheFrontPicksAComboAndAnItemAndTheServerKeepsIt()
        {
            using (TestGame game = new TestGame())
            {
                game.Server.World.AddItem(game.Alice, 7301, 2);
                var maids = game.EnterLobbyWithMaids(7003, 7008, 7009, 7008, 7009); // CP 1, 2, 4 (the guide's two: 1); Dora and Elsa combine
                game.Do("click MenuLobby OnFormation", "frames 5", "send MenuMaidFormation OnAutoFormation", "click MenuMaidFormation OnCombo", "send MenuMaidFormation OnMaidClicked");
                Assert.True(game.RunUntil(() => Singleton<MenuComboSelection>.ins.IsShown), "the combos open");
                // Combo 7201 is chosen; the entered maids include the pair it needs.
                game.Tap("MenuComboSelection", "OnComboClicked", game.Node<UIComboSelNode>(x => x.m_node.m_conf.id == 7201));
                game.Do("click MenuComboSelection OnOK", "frames 20");
                // After the auto fill and combo, the team uses 13 of 44 CP.
                Assert.Contains("m_lbCP \"CP: 13/44\"", game.Screen);
                game.Do("click MenuMaidFormation OnItem",
                        "send MenuMaidFormation OnItemClicked MenuMaidFormation/m_itemList/m_itemGrid/m_prototype#1");
                Assert.True(game.RunUntil(() => Singleton<MenuItemSelection>.ins.IsShown), "the battle items open");
                game.Do("send MenuItemSelection OnItemClicked MenuItemSelection/m_itemList/m_itemGrid/m_prototype#1",
                        "click MenuItemSelection OnOK", "frames 20", "click MenuMaidFormation OnOK");
                Assert.True(game.RunUntil(() => !Singleton<MenuMaidFormation>.ins.IsShown), "the formation is saved");

                ProfileInfo saved = game.Alice.Info.profile;
                long[] guide = game.Alice.Info.maidList.Take(2).Select(x => x.id).ToArray(); // the beginner guide's, the strongest
                // The formation has twelve slots, filled front first and padded with 0. The two
                // guide maids lead because they are the strongest.
                Assert.Equal(new long[] { guide[0], guide[1], maids[0].id, maids[2].id, maids[1].id, maids[4].id, 0, 0, 0, 0, 0, 0 }, saved.formation);
                Assert.Equal(guide[0], saved.captain);
                // Four battle-item slots; the one item chosen goes in the first.
                Assert.Equal(new[] { 7301, 0, 0, 0 }, saved.itemformation);
                Assert.Equal(saved.formation, game.LocalPlayer.profile.formation);

                // Opens the same menu for the Tower category; the saved tower team is checked on
                // its own field, which also starts with the first guide maid.
                Singleton<MenuMaidFormation>.ins.Show(E_FormationCategory.Tower);
                game.Do("send MenuMaidFormation OnAutoFormation", "click MenuMaidFormation OnOK");
                Assert.True(game.RunUntil(() => saved.tower_formation != null && saved.tower_formation[0] == guide[0]), "the tower team is saved");
            }
        }

        /// <summary>
        /// Captures defeated maids: a big contract on the first and a small one on the second. The
        /// player holds one of each.
        /// </summary>
        [Fact]
        public void CaptureDefeatedMaidsWithContractsAndWelcomeTheCaptured()
        {
            using (TestGame game = new TestGame())
            {
                game.Server.World.AddItem(game.Alice, MenuMaidCatch.BIG_CONTACT_ID, 1);
                game.Server.World.AddItem(game.Alice, MenuMaidCatch.SMALL_CONTACT_ID, 1);
                // The server must list these config ids as catchable, or the capture would have
                // nothing to accept.
                game.Alice.CatchableMaids.AddRange(new[] { 7001, 7002 });
                game.EnterLobbyWithMaids();
                // as the PVE battle result opens it, with the contracts the player holds
                Singleton<MenuMaidCatch>.ins.Show(new[] { 7001, 7002 }, game.LocalPlayer.GetItemCount(MenuMaidCatch.BIG_CONTACT_ID),
                                                  game.LocalPlayer.GetItemCount(MenuMaidCatch.SMALL_CONTACT_ID));
                // Confirming before any maid is picked is refused with a prompt.
                game.Do("frames 3", "send MenuMaidCatch OnOK");
                Assert.Equal(Localization.instance.Get("MAID_CatchSelectMaid"), game.TakeMessage());
                var nodes = Singleton<MenuMaidCatch>.ins.m_menuCtrl.m_maidList.m_maidInfoList;
                // Each contract applies to the maid tapped just before it, so the tap must come
                // first.
                game.Tap("MenuMaidCatch", "OnMaidClicked", nodes[0].gameObject);
                game.Do("send MenuMaidCatch OnBigContract");
                game.Tap("MenuMaidCatch", "OnMaidClicked", nodes[1].gameObject);
                game.Do("send MenuMaidCatch OnSmallContract");
                // The big contract's counter drops to 0 as soon as it is assigned, before
                // confirming.
                Assert.Contains("m_lbBigCount \"0\"", game.Screen);
                game.Do("send MenuMaidCatch OnOK");
                Assert.True(game.RunUntil(() => Singleton<MenuGetMaidAnim>.ins.IsShown), "the captured maid is welcomed");
                // Only maid 7001, the one given the big contract, is asserted captured. The
                // server's catchable list must be empty afterwards.
                Assert.Contains(game.Alice.Info.maidList, x => x.configid == 7001);
                Assert.Contains(game.LocalPlayer.maids, x => x.configid == 7001);
                Assert.Equal(0, game.LocalPlayer.GetItemCount(MenuMaidCatch.SMALL_CONTACT_ID));
                Assert.Empty(game.Alice.CatchableMaids);
            }
        }

        /// <summary>
        /// Draws by ticket, once free, and for friend points, and shows the pay prompt when tickets
        /// and gold run out.
        /// </summary>
        [Fact]
        public void GachaDrawsForATicketFreeOnceAndForFriendPointsAndAsksToPayWithoutGold()
        {
            using (TestGame game = new TestGame())
            {
                game.Alice.Info.profile.gachaticket = 11;
                game.Alice.Info.profile.FP = 2000;
                game.EnterLobbyWithMaids();
                game.Do("click MenuLobby OnGacha", "frames 10", "send MenuGacha PickButtonLeft");
                // The single draw spends one of 11 tickets and adds one maid to the two guide
                // maids.
                Assert.True(game.RunUntil(() => Singleton<MenuGachaAnim>.ins.IsShown && Singleton<MenuGetMaid>.ins.IsShown), "the drawn maid is shown");
                Assert.Equal(10, game.Alice.Info.profile.gachaticket);
                Assert.Equal(3, game.Alice.Info.maidList.Count);
                // the ten draws: eleven maids, as the button says, for ten tickets; then neither tickets nor gold are left
                Assert.Contains("Label \"召唤11次\"", game.Screen);
                game.Do("frames 5", "send MenuGacha PickButtonRight");
                // The ten-draw button spends all 10 remaining tickets for eleven maids: 3 + 11 =
                // 14.
                Assert.True(game.RunUntil(() => game.LocalPlayer.maids.Length == 14), "eleven maids for ten tickets");
                Assert.Equal(0, game.Alice.Info.profile.gachaticket);
                // With no tickets left, the same button asks to buy gold, and cancelling leaves
                // the 120 gold untouched.
                game.Do("frames 5", "send MenuGacha PickButtonRight");
                Assert.Equal("金币不足，要去购买金币吗？", game.MessageBoxText);
                game.Do("click MenuMessageBox OnCancel");
                Assert.Equal(120, game.LocalPlayer.profile.gold);

                // Page 1's draw works once; a second try is refused with a message, and the count
                // stays 15.
                game.Do("send MenuGacha SelectPage1", "frames 5", "send MenuGacha PickButton");
                Assert.True(game.RunUntil(() => game.LocalPlayer.maids.Length == 15), "the free delegation brings a maid");
                Assert.InRange(game.Alice.Info.maidList[14].CachedConf.rarity, 1, 2); // the free hunter's rates: stars 1 and 2
                game.Do("frames 5", "send MenuGacha PickButton");
                Assert.Equal("现在不能委托", game.TakeMessage());
                Assert.Equal(15, game.Alice.Info.maidList.Count);

                // ten draws for friend points: the friend hunter's rates give stars 1 and 2 only
                game.Do("frames 5", "send MenuGacha PickButtonRight");
                Assert.True(game.RunUntil(() => game.LocalPlayer.maids.Length == 25), "ten maids for friend points");
                Assert.Equal(0, game.Alice.Info.profile.FP);
                // Skip(15) checks only the ten new maids.
                Assert.All(game.Alice.Info.maidList.Skip(15), m => Assert.InRange(m.CachedConf.rarity, 1, 2));
            }
        }

        /// <summary>
        /// The result screens of a won battle are shown directly and tapped through, with callbacks
        /// checking that each one ends.
        /// </summary>
        [Fact]
        public void NewMaidsAndLevelUpsAreShownAndTappedThrough()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobbyWithMaids(7001, 7002);
                // as a won battle's result shows them: the level-ups, then a maid won
                MaidInfo before = game.LocalPlayer.maids.First(x => x.configid == 7001);
                // A JSON round trip gives a separate copy, so adding experience to it leaves the
                // before copy as it was.
                MaidInfo after = before.ToJSonString().FromJSonString<MaidInfo>();
                // Adds the experience for level 5 of a rarity 1 maid, so the animation shows 5 of
                // the level cap 10.
                after.AddExp(MaidInfo.GetExpByLevel(1, 5));
                bool levelUpsEnded = false, summonEnded = false;
                Singleton<MenuMaidLevelUpAnim>.ins.Show(new List<MaidInfo> { before }, new List<MaidInfo> { after }, () => levelUpsEnded = true);
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbLV \"5/10\"")), "the level-up shows the new level");
                Assert.True(game.TapUntil("send MenuMaidLevelUpAnim OnClicked", () => levelUpsEnded), "the level-ups end");

                // The list screen gets two maids while the welcome animation gets one; after the
                // welcome the list still shows both.
                Singleton<MenuGetMaid>.ins.Show(new[] { 7002, 7001 });
                Singleton<MenuGetMaidAnim>.ins.Show(new[] { 7002 });
                Assert.Contains("m_lbName \"贝拉\"", game.Screen);
                Assert.True(game.TapUntil("send MenuGetMaidAnim OnClicked", () => !Singleton<MenuGetMaidAnim>.ins.IsShown), "the welcome ends");
                Assert.Equal(2, Singleton<MenuGetMaid>.ins.m_menuCtrl.m_maidList.m_maidNodeList.Count);

                Singleton<MenuSummonAnim>.ins.Show(new[] { 7003 }, string.Empty, () => summonEnded = true);
                Assert.True(game.TapUntil("send MenuSummonAnim OnClicked", () => summonEnded), "the summon ends");
            }
        }

        /// <summary>
        /// The growth curves all start at the start value at level 1 and reach the max at maxLV.
        /// Between the ends the Average curve is linear: at level 5, 100 + 900 × 4/9 = 500.
        /// </summary>
        [Fact]
        public void GrowthCurvesMeetAtTheEndsEarlyAboveAverageAboveLate()
        {
            new GameServer.World(GameServer.BundleData.FindFolder(AppContext.BaseDirectory)); // the configure tables
            Func<int, MaidConfigure> conf = growType => new MaidConfigure { startHP = 100, maxHP = 1000, startATK = 100, maxATK = 1000, startDEF = 100, maxDEF = 1000, maxLV = 10, growType = growType };
            int average = 0, early = 4, late = 11; // HP grows Average, Early, Late
            Assert.Equal(new[] { 100, 100, 100 }, new[] { conf(average).GetCardHealth(1, 0), conf(early).GetCardHealth(1, 0), conf(late).GetCardHealth(1, 0) });
            Assert.Equal(new[] { 1000, 1000, 1000 }, new[] { conf(average).GetCardHealth(10, 0), conf(early).GetCardHealth(10, 0), conf(late).GetCardHealth(10, 0) });
            Assert.Equal(new[] { 500, 656, 300 }, new[] { conf(average).GetCardHealth(5, 0), conf(early).GetCardHealth(5, 0), conf(late).GetCardHealth(5, 0) });
            // One critical combine adds 2%: 500 × 1.02 = 510.
            Assert.Equal(510, conf(average).GetCardHealth(5, 1)); // each critical combine +2%
            // growType 12 mixes curves per stat, so each of HP, attack and defence is checked
            // against the matching plain curve value.
            Assert.Equal(new[] { 300, 500, 300 }, new[] { conf(12).GetCardHealth(5, 0), conf(12).GetCardAttack(5, 0), conf(12).GetCardDefence(5, 0) }); // Late, Average, Late
        }

        /// <summary>
        /// Experience raises a maid's level, but only up to CurMaxLevel; soul gives raise that cap.
        /// </summary>
        [Fact]
        public void ExperienceRaisesTheLevelUpToTheCapSoulGivingLifts()
        {
            new GameServer.World(GameServer.BundleData.FindFolder(AppContext.BaseDirectory));
            MaidInfo bella = new MaidInfo { id = 1, configid = 7002, lv = 1 };  // rarity 2, max level 15, one soul give
            Assert.Equal(10, bella.CurMaxLevel);
            // Exactly the experience for level 2 reaches level 2, and adding 0 changes nothing.
            bella.AddExp(MaidInfo.GetExpByLevel(2, 2));
            Assert.Equal(2, bella.lv);
            bella.AddExp(0);
            Assert.Equal(2, bella.lv);
            bella.AddExp(1000000);
            // A large gain stops at the cap of 10: the experience is clamped to level 10's amount
            // and the form becomes Evolved, so she can no longer be strengthened.
            Assert.Equal(new[] { 10, MaidInfo.GetExpByLevel(2, 10), (int)E_MaidForm.Evolved }, new[] { bella.lv, bella.exp, bella.form });
            Assert.False(bella.CanStrengthen);
            bella.SGCount = 1;
            Assert.Equal(15, bella.CurMaxLevel);
            bella.AddExp(1000000);
            Assert.Equal(15, bella.lv);
            // One point short of level 3's experience still gives level 2.
            Assert.Equal(2, MaidInfo.GetLevelByExp(2, MaidInfo.GetExpByLevel(2, 3) - 1));
            MaidInfo victoria = new MaidInfo { id = 2, configid = TutorialManager.MAID5, lv = 1 };  // rarity 5, max level 80
            victoria.AddExp(1000000);
            Assert.Equal(80, victoria.lv);
        }

        /// <summary>
        /// The item count is (rareSqrtFactor·r² + rareLinrFactor·r + rareConst) × (lvSqrtFactor·lv²
        /// + lvLinrFactor·lv + lvConst), where r is the rarity and lv the level.
        /// </summary>
        [Fact]
        public void TrainingItemCountFollowsTheRarityAndLevelPolynomials()
        {
            MaidEnhanceItemFormulaConfigure f = new MaidEnhanceItemFormulaConfigure
            {
                rareSqrtFactor = 0.5f, rareLinrFactor = 1f, rareConst = 0f, lvSqrtFactor = 1f, lvLinrFactor = 0f, lvConst = 1f,
            };
            Assert.Equal(20, f.GetItemCount(2, 2));    // (0.5*4 + 2) * (4 + 1)
            Assert.Equal(75, f.GetItemCount(3, 3));    // (0.5*9 + 3) * (9 + 1)
            // All factors default to zero, so the count is 0.
            Assert.Equal(0, new MaidEnhanceItemFormulaConfigure().GetItemCount(5, 10));
        }

        /// <summary>
        /// The preview's level share and cost should match what the server then gives.
        /// </summary>
        [Fact]
        public void StrengthenPreviewShowsTheCostAndTheShareOfLevelsTheServerThenGives()
        {
            using (TestGame game = new TestGame())
            {
                var maids = game.EnterLobbyWithMaids(7003, 7001);
                game.Do("click MenuLobby OnSoulUpgrade", "frames 5", "send MenuMaidStrengthen OnTargetClicked m_targetMaid");
                game.Select(maids[0].id);
                game.Do("send MenuMaidStrengthen OnMaterialClicked MenuMaidStrengthen/m_maidList/m_maidGrid/m_prototype#1");
                game.Select(maids[1].id);
                // Anna gives her start experience 100: Clara's level 2 takes 60, then 40 of the 120 to level 3
                Assert.Contains("m_lbExpectedEXP \"133%\"", game.Screen);
                Assert.Contains("m_lbMoneyCost \"100cc\"", game.Screen);
                game.Do("click MenuMaidStrengthen OnOK");
                // The server's result matches the preview: 100 experience at level 2.
                Assert.True(game.RunUntil(() => maids[0].exp == 100), "the server gives what the preview showed");
                Assert.Equal(2, maids[0].lv);
            }
        }
}
}
