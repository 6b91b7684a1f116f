using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CarriageTests
    {
        static UIMenuCarriage Carriage { get { return Singleton<MenuCarriage>.ins.m_menuCtrl; } }

        static void OpenCarriage(TestGame game)
        {
            game.ToLobby("tower");
            game.Do("click MenuLobby OnCarriage");
            Assert.True(game.RunUntil(() => Singleton<MenuCarriage>.ins.IsShown && Carriage != null), "the carriage menu opens");
            game.Do("frames 2");
        }

        /// <summary>The maid selection's answer (the callback UIMenuCarriage hands to MenuMaidSelection).</summary>
        static void SelectMaids(params long[] ids)
        {
            typeof(UIMenuCarriage).GetMethod("OnMaidSelected", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Carriage, new object[] { ids });
        }

        [Fact]
        public void AnExpeditionWithTwoMaidsGoesToTheRegionAndComesBackWithItsRewards()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState tower = game.Server.World.Find("tower");
                OpenCarriage(game);
                Assert.Contains("lbDamage \"暴击强度:0/100\"", game.Screen);

                // no member yet: the code's own message
                game.Do("click MenuCarriage OnOK");
                Assert.Equal("请先选择押运员", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK", "frames 2");

                // a tap on an empty seat opens the maid selection; two maids chosen
                game.Tap(Carriage, "OnMaidClicked", "MaidGrid/Maid");
                Assert.True(game.RunUntil(() => Singleton<MenuMaidSelection>.ins.IsShown), "the maid selection opens");
                Singleton<MenuMaidSelection>.ins.Unload();
                long first = tower.Info.maidList[0].id, second = tower.Info.maidList[1].id;
                SelectMaids(first, second);
                Assert.Contains("lbFare \"300cc\"", game.Screen);

                // the region pick, then the expedition
                game.Do("click MenuCarriage OnOK");
                Assert.True(game.RunUntil(() => Singleton<MenuCarriageRegion>.ins.IsShown), "the region pick opens");
                game.Do("frames 2");
                Assert.Contains("近郊森林", game.Screen);
                game.Do("click MenuCarriageRegion OnOK");
                Assert.True(game.RunUntil(() => Carriage.transform.Find("btnOKLabel").GetComponent<UILabel>().text == "加速"), "the carriage sets out");
                CarriageInfo c = tower.Info.carriageList[0];
                Assert.Equal(1, c.state);
                Assert.Equal(10001, c.region);
                Assert.Equal(2700, tower.Info.profile.money);
                Assert.Equal(10, c.damageIntensity);

                // the day's first speed-up: 10 gold, and the rewards of both members at once
                game.Do("click MenuCarriage OnOK");
                game.ConfirmMessage();
                Assert.True(game.RunUntil(() => Singleton<MenuReward>.ins.IsShown), "the rewards show");
                Assert.Equal(0, c.state);
                Assert.Equal(190, tower.Info.profile.gold);
                Assert.Equal(3200, tower.Info.profile.money);
                Assert.Equal(1, tower.Info.GetItemCount(10001));
                Assert.Equal(2, tower.Info.GetItemCount(10002));
                Assert.Equal(2, Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(10002));
            }
        }
    }
}
