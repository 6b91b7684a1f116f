/*
 * Drives the lobby's carriage menu (members, region, speed-up, repair, seats and unlocks), then
 * checks the server's CarriageInfo, money, gold and items. Carriage reads the controller from the
 * MenuCarriage singleton on every use, so OpenCarriage must run before it holds a value.
 * SelectMaids calls the menu's private OnMaidSelected callback by reflection, feeding it maid ids
 * the way the maid selection would. The third fact also checks CarriageInfo's state, seats and
 * prices on a locally built object before buying a seat and unlocks through the menu.
 */
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CarriageTests
    {
        /// <summary>
        /// Read anew on each access, so it is null until the menu has built its controller.
        /// </summary>
        static UIMenuCarriage Carriage { get { return Singleton<MenuCarriage>.ins.m_menuCtrl; } }

        static void OpenCarriage(TestGame game, string user = "tower")
        {
            game.EnterLobby(user);
            game.Do("click MenuLobby OnCarriage");
            // Both conditions are awaited, because the menu can report itself shown before its
            // controller exists.
            Assert.True(game.RunUntil(() => Singleton<MenuCarriage>.ins.IsShown && Carriage != null), "the carriage menu opens");
            game.Do("frames 2");
        }

        /// <summary>The maid selection's answer (the callback UIMenuCarriage hands to MenuMaidSelection).</summary>
        static void SelectMaids(params long[] ids)
        {
            // The ids array is wrapped in an object array, so Invoke passes it as the single
            // long[] argument instead of spreading it across several parameters.
            typeof(UIMenuCarriage).GetMethod("OnMaidSelected", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Carriage, new object[] { ids });
        }

        [Fact]
        public void AnExpeditionWithTwoMaidsGoesToTheRegionAndComesBackWithItsRewards()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState tower = game.Server.World.Find("tower");
                OpenCarriage(game);
                // The damage gauge starts at 0 of 100.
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
                // Two members give a fare of 300, which is charged when the carriage sets out:
                // 3000 becomes 2700.
                Assert.Contains("lbFare \"300cc\"", game.Screen);

                // the region pick, then the expedition
                game.Do("click MenuCarriage OnOK");
                Assert.True(game.RunUntil(() => Singleton<MenuCarriageRegion>.ins.IsShown), "the region pick opens");
                game.Do("frames 2");
                Assert.Contains("近郊森林", game.Screen);
                Assert.Contains("m_lbName \"塔之徽章\"", game.Screen);   // the region's rewards
                game.Do("click MenuCarriageRegion OnOK");
                // The OK button's label changes once the carriage is out, and that change marks
                // the departure.
                Assert.True(game.RunUntil(() => Carriage.transform.Find("btnOKLabel").GetComponent<UILabel>().text == "加速"), "the carriage sets out");
                CarriageInfo c = tower.Info.carriageList[0];
                // State 1 means out on region 10001, and the trip adds 10 to the damage intensity.
                Assert.Equal(1, c.state);
                Assert.Equal(10001, c.region);
                Assert.Equal(2700, tower.Info.profile.money);
                Assert.Equal(10, c.damageIntensity);

                // the day's first speed-up: 10 gold, and the rewards of both members at once
                game.Do("click MenuCarriage OnOK");
                game.ConfirmMessage();
                Assert.True(game.RunUntil(() => Singleton<MenuReward>.ins.IsShown), "the rewards show");
                Assert.Equal(0, c.state);
                // The speed-up costs 10 gold (200 becomes 190). The rewards add 500 money (2700
                // becomes 3200), 1 of item 10001 and 2 of item 10002, and the client's bag shows
                // the same count.
                Assert.Equal(190, tower.Info.profile.gold);
                Assert.Equal(3200, tower.Info.profile.money);
                Assert.Equal(1, tower.Info.GetItemCount(10001));
                Assert.Equal(2, tower.Info.GetItemCount(10002));
                Assert.Equal(2, Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(10002));

                // the repair: the small hammer takes 10 off the day's damage
                Singleton<MenuReward>.ins.Unload();
                game.Do("click MenuCarriage OnRepair");
                Assert.True(game.RunUntil(() => Singleton<MenuCarriageRepair>.ins.IsShown), "the repair opens");
                Assert.Equal("暴击强度:10/100", Singleton<MenuCarriageRepair>.ins.m_menuCtrl.m_lbDamage.text);
                game.Do("click MenuCarriageRepair OnSmallHammer");
                // The small hammer brings damage from 10 to 0 on the server, and the label
                // follows.
                Assert.True(game.RunUntil(() => c.damageIntensity == 0 && Singleton<MenuCarriageRepair>.ins.m_menuCtrl.m_lbDamage.text == "暴击强度:0/100"), "the carriage is repaired");

                // leaving keeps the teams on the server (setMembers)
                game.Do("click MenuCarriageRepair OnBack", "frames 2", "click MenuCarriage OnBack");
                Assert.True(game.RunUntil(() => !Singleton<MenuCarriage>.ins.IsShown), "the carriage menu closes");
                // Members are kept in the order they were selected.
                Assert.Equal(new[] { first, second }, tower.Info.carriageList[0].members);
            }
        }

        [Fact]
        public void AFriendsBornHumanMaidEscortsAndHerRarityFourRewardsComeBack()
        {
            using (TestGame game = new TestGame())
            {
                // fr_kai is logged in instead of the default 'tower' player, so her two Minas and
                // her captain are the maids offered.
                PlayerState kai = game.Server.World.Find("fr_kai");   // two Minas (11003, rarity 4), the first her captain
                OpenCarriage(game, "fr_kai");
                game.Tap(Carriage, "OnMaidClicked", "MaidGrid/Maid");
                Assert.True(game.RunUntil(() => Singleton<MenuMaidSelection>.ins.IsShown), "the maid selection opens");
                MaidSelNode[] nodes = Singleton<MenuMaidSelection>.ins.m_menuCtrl.m_list.m_nodes;
                // The captain's node carries the reason MAID_ReasonInFront, so the second Mina is
                // picked instead.
                Assert.Equal("MAID_ReasonInFront", System.Array.Find(nodes, x => x.m_info.id == kai.Info.profile.captain).m_reason);
                long mina = kai.Info.maidList[1].id;
                game.Select(mina);
                // One rarity-4 member gives a fare of 400.
                Assert.Contains("lbFare \"400cc\"", game.Screen);

                game.Do("click MenuCarriage OnOK");
                Assert.True(game.RunUntil(() => Singleton<MenuCarriageRegion>.ins.IsShown), "the region pick opens");
                game.Do("frames 2", "click MenuCarriageRegion OnOK");
                Assert.True(game.RunUntil(() => kai.Info.carriageList.Count > 0 && kai.Info.carriageList[0].state == 1), "the carriage sets out");
                Assert.Equal(new[] { mina }, kai.Info.carriageList[0].members);
                game.Do("frames 5", "click MenuCarriage OnOK");
                game.ConfirmMessage();
                Assert.True(game.RunUntil(() => Singleton<MenuReward>.ins.IsShown), "the rewards show");
                // Her rewards bring item 10002 to 3.
                Assert.Equal(3, kai.Info.GetItemCount(10002));
                Assert.Equal(3500 - 400 + 400, kai.Info.profile.money);   // the fare, then the rarity-4 row's coins
            }
        }

        [Fact]
        public void ExpeditionStateSeatsCoolDownAndUnlocksFollowTheTables()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState tower = game.Server.World.Find("tower");
                OpenCarriage(game);
                PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
                // the state from the server's clock
                CarriageInfo c = new CarriageInfo { id = 1, unlocked = 1 };
                Assert.Equal(CarriageInfo.E_State.Idle, c.State);
                c.state = 1;
                c.harvestTime = ServerTime.DateTime2CPPTime(ServerTime.Now.AddMinutes(5));
                Assert.Equal(CarriageInfo.E_State.Collecting, c.State);
                c.harvestTime = ServerTime.DateTime2CPPTime(ServerTime.Now.AddMinutes(-1));
                Assert.Equal(CarriageInfo.E_State.ToHarvest, c.State);
                // seats: 2 at first, 4 at most; the day's speed-ups past the table cost its last price
                Assert.Equal(2, c.CurSeatCount);
                Assert.Equal(4, CarriageInfo.MaxSeatCount);
                // Even with 5 extensions the seats stay capped at 4, and no further add-seat
                // config remains.
                c.seatExtendCount = 5;
                Assert.Equal(4, c.CurSeatCount);
                Assert.Null(c.CurAddSeatConf);
                // With a reset an hour ago, the 7th speed-up of the day costs 20, the table's last
                // price. A reset two days back gives 10, the same price as the day's first
                // speed-up above.
                c.resetTime = ServerTime.DateTime2CPPTime(ServerTime.Now.AddHours(-1));
                c.clearCDCount = 7;
                Assert.Equal(20, c.CurCDResetConf.cost);
                c.resetTime = ServerTime.DateTime2CPPTime(ServerTime.Now.AddDays(-2));
                Assert.Equal(10, c.CurCDResetConf.cost);
                Assert.Equal(3, CarriageInfo.MaxCarriageCount);
                Assert.Equal(1, c.GetCurUnlockConf(player).id);

                // a third seat for 20 gold (extendCarriage)
                Transform third = Carriage.transform.Find("MaidGrid").GetChild(2);
                Carriage.gameObject.SendMessage("OnMaidClicked", third.gameObject);
                Assert.Equal("增加位置需要20金币(当前200),确定吗?", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK");
                Assert.True(game.RunUntil(() => tower.Info.carriageList.Count > 0 && tower.Info.carriageList[0].seatExtendCount == 1), "the seat is added");
                // The extra seat costs 20 gold: 200 becomes 180.
                Assert.Equal(180, tower.Info.profile.gold);
                Assert.True(game.RunUntil(() => CarriageInfo.GetCarriageInfo(Singleton<PlayerInfoManager>.ins.LocalPlayer, 0).CurSeatCount == 3));

                // the second carriage for 30 gold, the third needs VIP 1
                game.Do("frames 2", "click MenuCarriage OnCarriage2");
                Assert.Equal("解锁需要30金币(当前180),确定吗?", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK");
                Assert.True(game.RunUntil(() => game.MessageBoxText == "押运车已解锁"), "the carriage unlocks");
                // The second carriage costs 30 gold: 180 becomes 150. The third asks for VIP 1
                // instead of gold.
                Assert.Equal(150, tower.Info.profile.gold);
                game.Do("click MenuMessageBox OnOK", "frames 2", "click MenuCarriage OnCarriage3");
                Assert.Equal("VIP1可以解锁", game.MessageBoxText);
            }
        }
    }
}
