using System.Linq;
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
            Assert.True(game.RunUntil(() => Singleton<MenuTower>.ins.IsShown && Tower != null), "the tower menu opens");
        }

        static void EnterTower(TestGame game)
        {
            game.Do("click MenuTower BtnEnterTower");
            game.ConfirmMessage(); // the first climb's prompt
            Assert.True(game.RunUntil(() => !string.IsNullOrEmpty(Tower.m_lblCurrAdvance.text)), "the floors show");
        }

        [Fact]
        public void ClimbingTheTowerOpensTheFloorsChestAndGivesItsRewards()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.Server.World.Find("alice");
                // floor 1's guards beaten: the chest is the floor's node
                alice.Info.towerInfo = new[] { new TowerInfo { towerid = 1, level = 1, state = 6, level_record = 1 } };
                game.ToLobby("alice");
                OpenTower(game);
                // the tower list with its reward preview (SelectTowerData over towerRewardConfigures)
                string list = game.Screen;
                Assert.Contains("lbl_name \"女仆之塔\"", list);
                Assert.Contains("Name \"塔之徽章\"", list);
                Assert.Contains("Name \"炼金药瓶\"", list);

                EnterTower(game);
                Assert.Equal(1, alice.Info.towerInfo[0].current_tower);
                Assert.Contains("lbl_currLevel \"第10层\"", game.Screen);
                Assert.Contains("m_lblCurrAdvance \"当前进度:1/10层\"", game.Screen);

                // the chest of floor 2, not reached yet: a preview of its rewards only (TowerData)
                game.Tap(Tower, "BtnOpenBox", "m_towerLevelPanel/2/CloseBox");
                Assert.True(Tower.m_boxResultMgr.activeSelf);
                Assert.Contains("lbl_tips \"宝箱奖励预览\"", game.Screen);
                Assert.Contains("lbl_countX \"x5\"", game.Screen);
                game.Do("click MenuTower BtnSureGet", "frames 2");
                Assert.Equal(0, alice.Info.GetItemCount(10001));

                // floor 1's guards are beaten (the battle issue's part): its chest opens
                game.Tap(Tower, "BtnOpenBox", "m_towerLevelPanel/1/CloseBox");
                Assert.True(game.RunUntil(() => Tower.m_boxResultMgr.activeSelf && game.Screen.Contains("lbl_tips \"获得宝箱奖励\"")), "the chest opens");
                Assert.Equal(2, alice.Info.GetItemCount(10001));
                Assert.Equal(1, alice.Info.GetItemCount(10002));
                Assert.Equal(5500, alice.Info.profile.money);
                Assert.Equal(2, alice.Info.towerInfo[0].level);
                PlayerInfo local = Singleton<PlayerInfoManager>.ins.LocalPlayer;
                Assert.Equal(5500, local.profile.money);
                Assert.Equal(2, local.GetItemCount(10001));
                game.Do("click MenuTower BtnSureGet", "frames 3");
                Assert.Contains("m_lblCurrAdvance \"当前进度:2/10层\"", game.Screen);
            }
        }
    }
}
