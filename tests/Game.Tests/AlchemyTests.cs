using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AlchemyTests
    {
        static MainPanelController Main { get { return MainPanelController.Instance(); } }

        static void OpenAlchemy(TestGame game)
        {
            game.ToLobby("tower");
            game.Do("click MenuLobby OnAlchemy");
            Assert.True(game.RunUntil(() => Singleton<MenuMetallurge>.ins.IsShown && Main != null && Main.mPanelTitle.text == "一号炉"), "the alchemy opens");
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
                PlayerState tower = game.Server.World.Find("tower");
                game.Server.World.AddItem(tower, 10002, 3);
                OpenAlchemy(game);
                Assert.Equal("配方", Main.mSureButtonName.text);

                // no alchemist in the pot: the code's own message (start with a formula loaded)
                SingletonProvider<DataCenter>.Instance.LoadFormula(0, 10002);
                Main.ExpressData();
                Assert.Equal("开始", Main.mSureButtonName.text);
                game.Do("click mButtonSure");
                Assert.Equal("炉中没有炼金术士", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK", "frames 2");
                SingletonProvider<DataCenter>.Instance.UnloadFormula(0);
                Main.ExpressData();

                // the auto-formation puts the three maids into the first pot
                game.Do("click mButtonFormation", "frames 2");
                Assert.Equal(3, Main.CurrentPotFormation.Length);

                // the formula list: the second formula is chosen and loaded into the pot
                game.Do("click mButtonSure", "frames 3");
                Assert.True(FormulaController.Instance().gameObject.activeSelf);
                SingleFormulaController second = System.Array.Find(Object.FindObjectsOfType(typeof(SingleFormulaController)), x => ((SingleFormulaController)x).mName.text.StartsWith("徽章重铸")) as SingleFormulaController;
                Assert.Equal("徽章重铸(1)", second.mName.text);
                second.gameObject.SendMessage("OnClick");
                Assert.Contains("mLabelCount \"[FFFFFF]3[-]/2\"", game.Screen);
                game.Do("click mButtonSure", "frames 3");
                Assert.Equal("开始", Main.mSureButtonName.text);

                // started: the materials and the money are spent on the server, the pot works
                game.Do("click mButtonSure");
                Assert.True(game.RunUntil(() => Main.mSureButtonName.text == "终止"), "the pot works");
                AlchemyPotInfo pot = tower.Info.pots[0];
                Assert.Equal(1, pot.potState);
                Assert.Equal(3, pot.memberIds.Length);
                Assert.Equal(1, tower.Info.GetItemCount(10002));
                Assert.Equal(2950, tower.Info.profile.money);
                Assert.True(pot.endTime > game.Server.World.Now + 1700);

                // finished at once with gold: the product and the alchemy experience
                // the finish-now button in the pot's finish-now group
                AlchemyPotViewController.Instance().mButtonFinishRightNow.gameObject.SendMessage("OnClick");
                Assert.True(game.RunUntil(() => Singleton<AlchemyFinishRightNowBox>.ins.IsShown), "the finish box opens");
                int gold = tower.Info.profile.gold;
                game.Do("click AlchemyFinishRightNowBox OnButtonGoldClick");
                Assert.True(game.RunUntil(() => AlchemyResultPanelController.Instance() != null && AlchemyResultPanelController.Instance().gameObject.activeSelf), "the result shows");
                Assert.Equal("成功", AlchemyResultPanelController.Instance().mLabelResult.text);
                Assert.Equal("塔之徽章", AlchemyResultPanelController.Instance().mLabelItemName.text);
                Assert.Equal(0, pot.potState);
                Assert.Equal(1, tower.Info.GetItemCount(10001));
                Assert.Equal(20, tower.Info.profile.Aexp);
                Assert.True(tower.Info.profile.gold < gold && tower.Info.profile.gold >= gold - 30);
                Assert.Equal(tower.Info.profile.gold, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold);
            }
        }
    }
}
