/*
 * Drives the tower menu end to end against the test server. Each test builds its own TestGame
 * inside a using block, so the engine is reset and the server stopped when it ends. OpenTower and
 * EnterTower are the shared first steps. The Tower property re-reads the menu's controller on each
 * use, so it is null until the menu exists. Checks read both the server's PlayerState and the
 * client's local player, so a reward or cost must reach both sides to pass.
 */
using System.Linq;
using SimpleJson;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TowerTests
    {
        static UIMenuTower Tower { get { return Singleton<MenuTower>.ins.m_menuCtrl; } }

        static void OpenTower(TestGame game)
        {
            game.Do("click MenuLobby OnTower");
            // Waits for the controller as well as IsShown, because every later step reads fields
            // through Tower.
            Assert.True(game.RunUntil(() => Singleton<MenuTower>.ins.IsShown && Tower != null), "the tower menu opens");
        }

        static void EnterTower(TestGame game)
        {
            game.Do("click MenuTower BtnEnterTower");
            game.ConfirmMessage(); // the first climb's prompt
            // An empty m_lblCurrAdvance means the floors are not drawn yet, and the label checks
            // that follow entering rely on this wait.
            Assert.True(game.RunUntil(() => !string.IsNullOrEmpty(Tower.m_lblCurrAdvance.text)), "the floors show");
        }

        [Fact]
        public void ClimbingTheTowerOpensTheFloorsChestAndGivesItsRewards()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState towa = game.Server.World.Find("tower");
                game.EnterLobby("tower");
                OpenTower(game);
                // the tower list with its reward preview (SelectTowerData over towerRewardConfigures)
                string list = game.Screen;
                Assert.Contains("lbl_name \"女仆之塔\"", list);
                Assert.Contains("Name \"塔之徽章\"", list);
                Assert.Contains("Name \"炼金药瓶\"", list);

                EnterTower(game);
                Assert.Equal(1, towa.Info.towerInfo[0].current_tower);
                Assert.Contains("lbl_currLevel \"第10层\"", game.Screen);
                Assert.Contains("m_lblCurrAdvance \"当前进度:1/10层\"", game.Screen);

                // the chest of floor 2, not reached yet: a preview of its rewards only (TowerData)
                game.Tap(Tower, "BtnOpenBox", "m_towerLevelPanel/2/CloseBox");
                Assert.True(Tower.m_boxResultMgr.activeSelf);
                Assert.Contains("lbl_tips \"宝箱奖励预览\"", game.Screen);
                Assert.Contains("lbl_countX \"x5\"", game.Screen);
                game.Do("click MenuTower BtnSureGet", "frames 2");
                Assert.DoesNotContain("lbl_countX", game.Screen);
                // Closing the preview must give nothing: item 10001 stays at 0, unlike the two it
                // holds after floor 1's chest is opened.
                Assert.Equal(0, towa.Info.GetItemCount(10001));

                // the tower team, then floor 1's two guards, node after node, up to its chest
                game.Do("click MenuTower BtnTeam", "frames 5", "send MenuMaidFormation OnAutoFormation", "click MenuMaidFormation OnOK");
                // The wait needs both the server's tower_captain and a closed formation menu
                // before the guards are tapped.
                Assert.True(game.RunUntil(() => towa.Info.profile.tower_captain != 0 && !Singleton<MenuMaidFormation>.ins.IsShown), "the tower team is kept");
                // Guards are fought in order, 1 then 2; the other test shows that tapping guard 2
                // first is refused.
                for (int guard = 1; guard <= 2; guard++)
                {
                    game.Tap(Tower, "BtnMonster" + guard, "m_towerLevelPanel/1/MonsterPos" + guard);
                    game.FightFromPrepare();
                    Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "the guard's result shows");
                    game.Do("frames 60", "click MenuBattleResultPVE OnOK");
                    Assert.True(game.RunUntil(() => !Singleton<MenuBattle>.ins.IsShown && Singleton<MenuTower>.ins.IsShown), "back in the tower");
                }
                // The stored state must read 6 once both guards are beaten, before the chest is
                // tapped.
                Assert.Equal(6, towa.Info.towerInfo[0].state);
                game.Tap(Tower, "BtnOpenBox", "m_towerLevelPanel/1/CloseBox");
                Assert.True(game.RunUntil(() => Tower.m_boxResultMgr.activeSelf && game.Screen.Contains("lbl_tips \"获得宝箱奖励\"")), "the chest opens");
                // The opened chest raises the server's level to 2 and adds items and money. The
                // same money and 10001 count are then checked on the local player, so the client
                // must have applied the reply.
                Assert.Equal(2, towa.Info.GetItemCount(10001));
                Assert.Equal(1, towa.Info.GetItemCount(10002));
                Assert.Equal(3500, towa.Info.profile.money);
                Assert.Equal(2, towa.Info.towerInfo[0].level);
                PlayerInfo local = Singleton<PlayerInfoManager>.ins.LocalPlayer;
                Assert.Equal(3500, local.profile.money);
                Assert.Equal(2, local.GetItemCount(10001));
                game.Do("click MenuTower BtnSureGet", "frames 3");
                // The progress text goes from 1/10 to 2/10 only after the reward panel is closed.
                Assert.Contains("m_lblCurrAdvance \"当前进度:2/10层\"", game.Screen);

                // the ranking button hands on to MenuRanking, which asks for the tower's ranking (the rankings' part)
                JsonObject asked = null;
                // The handler only captures the request; the test checks that it was sent and that
                // it carries the tower's ranking type.
                game.Server.On("rank.rankHandler.getTopRank", (s, msg) => { asked = msg; return null; });
                game.Do("click MenuTower BtnRank");
                Assert.True(game.RunUntil(() => asked != null), "the ranking is asked for");
                // Convert.ToInt32 accepts whichever numeric type the parsed JSON value holds.
                Assert.Equal((int)ERankingCategory.Tower, System.Convert.ToInt32(asked["nType"]));
            }
        }

        [Fact]
        public void TheFloorsNodesAreTakenInTurnAndABattleNeedsATowerTeam()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("alice");
                OpenTower(game);
                EnterTower(game);
                // the second guard before the first: the code's own refusal
                game.Tap(Tower, "BtnMonster2", "m_towerLevelPanel/1/MonsterPos2");
                Assert.Equal("请先击败前面的守卫", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK", "frames 2");
                // the current guard, with no tower team: no battle starts
                game.Tap(Tower, "BtnMonster1", "m_towerLevelPanel/1/MonsterPos1");
                // alice has no tower team set, so this refusal comes before any fight; the first
                // test's formation step is what avoids it there.
                Assert.Equal("爬塔队伍没有女仆,请先调整队伍", game.MessageBoxText);
            }
        }

        [Fact]
        public void ARestartCostsTheDaysPriceAndOnlyAVipMayRestart()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.Server.World.Find("alice");
                // alice starts at level 3 of tower 1 with no restarts, so a reset should bring
                // level back to 1 and restart_times up to 1.
                alice.Info.towerInfo = new[] { new TowerInfo { towerid = 1, level = 3, state = 1, level_record = 3, current_tower = 1 } };
                game.EnterLobby("alice");
                OpenTower(game);
                game.Tap(Tower, "BtnResetTower", "m_towerGrid/1/Open/1");
                game.Do("click MenuTower BtnSure");
                Assert.Equal("成为VIP后才能重置防卫塔,是否前往?", game.MessageBoxText);
                Assert.Equal(3, alice.Info.towerInfo[0].level);
                game.Do("click MenuMessageBox OnCancel", "frames 2");

                // VIP is set on both the local and the server records, so the client's check and
                // the server's agree.
                Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.vip = alice.Info.profile.vip = 1;
                game.Tap(Tower, "BtnResetTower", "m_towerGrid/1/Open/1");
                // The shown reset price is 50; afterwards gold reads 70 on both the server and the
                // client.
                Assert.Equal("50", Tower.m_resetMoney.text);
                game.Do("click MenuTower BtnSure");
                Assert.True(game.RunUntil(() => game.MessageBoxText == "防卫塔重置成功"), "the tower restarts");
                Assert.Equal(1, alice.Info.towerInfo[0].level);
                Assert.Equal(1, alice.Info.towerInfo[0].restart_times);
                Assert.Equal(70, alice.Info.profile.gold);
                Assert.Equal(70, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold);
            }
        }
    }
}
