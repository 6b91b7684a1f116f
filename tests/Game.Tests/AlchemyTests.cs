/*
 * Plays the alchemy screen through a TestGame, clicking controls by name, waiting with RunUntil
 * and then checking both the client's labels and the server's PlayerState for the "alchemist"
 * player. The two UI tests call OpenAlchemy first; it waits until the menu and the first pot's
 * title are up, and it rewires the pot view's spark animation before any pot button is pressed.
 * The first UI test brews with three maids and finishes at once with gold. The other UI test
 * covers auto-formation, unloading a maid, stopping a pot and letting a pot finish on the server
 * clock, and a test in between checks the MetallurgeFormula arithmetic directly.
 */
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AlchemyTests
    {
        /// <summary>
        /// Calls Instance() on every access, so each assertion reads the controller current at that
        /// moment; it can be null before the menu opens, which is why the wait in OpenAlchemy tests
        /// it.
        /// </summary>
        static MainPanelController Main { get { return MainPanelController.Instance(); } }

        static void OpenAlchemy(TestGame game)
        {
            game.EnterLobby("alchemist");
            game.Do("click MenuLobby OnAlchemy");
            // The wait needs all three conditions, because the title label is only readable once
            // the controller exists.
            Assert.True(game.RunUntil(() => Singleton<MenuMetallurge>.ins.IsShown && Main != null && Main.mPanelTitle.text == "一号炉"), "the alchemy opens");
            // Two more frames let the panel finish setting up before the pot view is touched.
            game.Do("frames 2");
            // the pot's spark animation is the effect object's own (the real prefab wires both fields to one object,
            // which a .prefab.txt cannot say)
            AlchemyPotViewController view = AlchemyPotViewController.Instance();
            view.mElectricityAnim = view.mElectricityEffect.GetComponent<DefaultFrameAnim>();
        }

        [Fact]
        public void APotWithTwoMaterialsBrewsAndIsFinishedAtOnceWithGold()
        {
            using (TestGame game = new TestGame())
            {
                // The server-side state of the same player, read directly later to prove what the
                // server spent and gave.
                PlayerState tower = game.Server.World.Find("alchemist");
                OpenAlchemy(game);
                // With an empty pot and no formula loaded, the main button offers the formula
                // list.
                Assert.Equal("配方", Main.mSureButtonName.text);

                // no alchemist in the pot: the code's own message (start with a formula loaded)
                SingletonProvider<DataCenter>.Instance.LoadFormula(0, 10002);
                // ExpressData redraws the panel from DataCenter, so a formula loaded behind the UI
                // turns the button into start.
                Main.ExpressData();
                Assert.Equal("开始", Main.mSureButtonName.text);
                game.Do("click mButtonSure");
                Assert.Equal("炉中没有炼金术士", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK", "frames 2");
                // Unloading and redrawing again makes the next click on the same button open the
                // formula list instead of trying to start.
                SingletonProvider<DataCenter>.Instance.UnloadFormula(0);
                Main.ExpressData();

                // the auto-formation puts the three maids into the first pot
                game.Do("click mButtonFormation", "frames 2");
                Assert.Equal(3, Main.CurrentPotFormation.Length);

                // the formula list: the second formula is chosen and loaded into the pot
                game.Do("click mButtonSure", "frames 3");
                Assert.True(FormulaController.Instance().gameObject.activeSelf);
                // Searches every SingleFormulaController in the scene for the entry whose name
                // begins with "徽章重铸"; if none matches, Array.Find yields null and the next
                // assertion throws.
                SingleFormulaController second = System.Array.Find(Object.FindObjectsOfType(typeof(SingleFormulaController)), x => ((SingleFormulaController)x).mName.text.StartsWith("徽章重铸")) as SingleFormulaController;
                Assert.Equal("徽章重铸(1)", second.mName.text);
                second.gameObject.SendMessage("OnClick");
                // The count label shows 3 owned against 2 needed; later the server keeps 3 - 2 = 1
                // of item 10002.
                Assert.Contains("mLabelCount \"[FFFFFF]3[-]/2\"", game.Screen);
                game.Do("click mButtonSure", "frames 3");
                Assert.Equal("开始", Main.mSureButtonName.text);

                // started: the materials and the money are spent on the server, the pot works
                game.Do("click mButtonSure");
                // The button turns to "终止" only after the server has answered, so the state checks
                // that follow read the started pot.
                Assert.True(game.RunUntil(() => Main.mSureButtonName.text == "终止"), "the pot works");
                // potState 1 is the working pot here; it returns to 0 once the product is taken.
                AlchemyPotInfo pot = tower.Info.pots[0];
                Assert.Equal(1, pot.potState);
                Assert.Equal(3, pot.memberIds.Length);
                Assert.Equal(1, tower.Info.GetItemCount(10002));
                Assert.Equal(2950, tower.Info.profile.money);
                // The end time must lie more than 1700 beyond the server's Now, so the pot cannot
                // finish by itself during this test.
                Assert.True(pot.endTime > game.Server.World.Now + 1700);
                Assert.Contains("mLabelAlchemyTime \"00:", game.Screen);
                Assert.Contains("mLabelProgress \"0%\"", game.Screen);

                // finished at once with gold: the product and the alchemy experience
                // the finish-now button in the pot's finish-now group
                AlchemyPotViewController.Instance().mButtonFinishRightNow.gameObject.SendMessage("OnClick");
                Assert.True(game.RunUntil(() => Singleton<AlchemyFinishRightNowBox>.ins.IsShown), "the finish box opens");
                // Taken before paying, so the cost can be bounded afterwards.
                int gold = tower.Info.profile.gold;
                game.Do("click AlchemyFinishRightNowBox OnButtonGoldClick");
                Assert.True(game.RunUntil(() => AlchemyResultPanelController.Instance() != null && AlchemyResultPanelController.Instance().gameObject.activeSelf), "the result shows");
                Assert.Equal("成功", AlchemyResultPanelController.Instance().mLabelResult.text);
                Assert.Equal("塔之徽章", AlchemyResultPanelController.Instance().mLabelItemName.text);
                Assert.Equal(0, pot.potState);
                Assert.Equal(1, tower.Info.GetItemCount(10001));
                Assert.Equal(20, tower.Info.profile.Aexp);
                // The gold cost is between 1 and 30 inclusive.
                Assert.True(tower.Info.profile.gold < gold && tower.Info.profile.gold >= gold - 30);
                // The client's local profile must show the same gold as the server once the result
                // has arrived.
                Assert.Equal(tower.Info.profile.gold, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold);
            }
        }

        [Fact]
        public void MetallurgeFormulaGivesTheTimeAndTheSuccessRate()
        {
            // 600000 alchemy points take the whole time; skills add to the success rate in ten-thousandths
            Assert.Equal(1000, MetallurgeFormula.MaidAlchemyValueToRuduceTimePercent(60000));
            // 1800 cut by 1000 ten-thousandths is 1800 × 0.9 = 1620.
            Assert.Equal(1620, MetallurgeFormula.GetAlchemyDuration(1800, 0, 1000));
            // A second argument of 600 against a base of 300 yields 0, not a negative duration.
            Assert.Equal(0, MetallurgeFormula.GetAlchemyDuration(300, 600, 0));
            // 2500 ten-thousandths add 25 points: 80 + 25 = 105, held at 100.
            Assert.Equal(100, MetallurgeFormula.GetSuccessRate(80, 2500));
        }

        [Fact]
        public void AutoFormationLeavesOutCarriageMaidsAndThePotsTimeIsTheServers()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState tower = game.Server.World.Find("alchemist");
                // A carriage holding maid 0 makes the auto-formation pass her over and take maids
                // 1 and 2.
                tower.Info.carriageList.Add(new CarriageInfo { id = 1, unlocked = 1, members = new[] { tower.Info.maidList[0].id } });
                OpenAlchemy(game);
                game.Do("click mButtonFormation", "frames 2");
                Assert.Equal(new[] { tower.Info.maidList[1].id, tower.Info.maidList[2].id }, Main.CurrentPotFormation);
                // the pot's skills: one line a maid of the pot
                game.Do("click mSkillDetailButton", "frames 2");
                Assert.Equal(2, SkillDetailPanelController.Instance().mSkillsInfoParent.childCount);
                Assert.Contains("mMaidName \"贝拉\"", game.Screen);
                SkillDetailPanelController.Instance().Hide();
                // a tap on an alchemist, then on her unload button, takes her out of the pot
                game.Do("click Alchemist(Clone)", "frames 2", "click mUnload", "frames 2");
                // Only maid 2 was tapped and unloaded, so maid 1 stays.
                Assert.Equal(new[] { tower.Info.maidList[1].id }, Main.CurrentPotFormation);

                DataCenter data = SingletonProvider<DataCenter>.Instance;
                data.LoadFormula(0, 10001);
                // Read straight from DataCenter with one maid in the pot; the UI is not redrawn
                // until a later ExpressData.
                Assert.Equal(80, data.GetAlchemyPotSuccess(0));
                data.LoadFormula(0, 10002);
                // Computed on the client before starting, then compared with the duration the
                // server stores, so both sides agree.
                int duration = data.GetAlchemyPotDuration(0);
                Assert.True(duration > 0 && duration <= 1800);
                Main.ExpressData();
                game.Do("click mButtonSure");
                Assert.True(game.RunUntil(() => tower.Info.pots[0].potState == 1 && Main.mSureButtonName.text == "终止"), "the pot starts");
                Assert.Equal(duration, tower.Info.pots[0].duration);

                // stopped: the pot is free again, the materials are spent
                game.Do("frames 3", "click mButtonSure");
                Assert.Equal("终止炼金不会返还材料,确定吗?", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK");
                Assert.True(game.RunUntil(() => tower.Info.pots[0].potState == 0 && Main.mSureButtonName.text == "开始"), "the pot stops");
                // Stopping keeps the spent materials: 3 owned - 2 used = 1.
                Assert.Equal(1, tower.Info.GetItemCount(10002));

                // a quick formula: too few friendship points to finish it at once, then it finishes by itself
                data.LoadFormula(0, 10003);
                Main.ExpressData();
                game.Do("click mButtonSure");
                Assert.True(game.RunUntil(() => tower.Info.pots[0].potState == 1 && Main.mSureButtonName.text == "终止"), "the quick pot starts");
                AlchemyPotViewController.Instance().mButtonFinishRightNow.gameObject.SendMessage("OnClick");
                Assert.True(game.RunUntil(() => Singleton<AlchemyFinishRightNowBox>.ins.IsShown));
                game.Do("click AlchemyFinishRightNowBox OnButtonPointClick");
                // With too few friendship points the box refuses and the pot keeps running.
                Assert.Equal("友情点不足", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK");
                // The longer limit of 3000 lets the server clock pass the end time; the button
                // then offers to take the product out.
                Assert.True(game.RunUntil(() => Main.mSureButtonName.text == "取出" && game.Server.World.Now >= tower.Info.pots[0].endTime, 3000), "the pot is done");
                game.Do("click mButtonSure");
                Assert.True(game.RunUntil(() => AlchemyResultPanelController.Instance() != null && AlchemyResultPanelController.Instance().gameObject.activeSelf), "the product is taken out");
                Assert.Equal(1, tower.Info.GetItemCount(10001));
                // This formula gives 5 alchemy experience, against 20 for the brew finished with
                // gold.
                Assert.Equal(5, tower.Info.profile.Aexp);
            }
        }
    }
}
