/*
 * Seeded players drive the social features (friends, helpers, assist bosses, rankings, chip PVP
 * searches, the PVP ladder and the temple guard) through the lobby menus, and each action is
 * checked on both the server's PlayerState and the client. When a fact needs a different start,
 * server state is changed through ServerPlayer before EnterLobby. Names, RankNames and Ranked turn
 * list contents into strings or ids, so a whole order can be compared in one assertion. OpenLadder
 * and BuyGuard bundle the steps that several facts share.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameServer;
using Xunit;

namespace Game.Tests
{
    public class FriendTests
    {
        static string Names(UIFriendList list)
        {
            // Names are joined with commas in list order, for example "Fiona,Hana,Lea", so the
            // order is part of any comparison.
            return string.Join(",", list.m_friendInfoList.Select(f => f.sName));
        }

        [Fact]
        public void FriendListTabsAndDetailActionsChangeBothPlayers()
        {
            using (TestGame game = new TestGame())
            {
                // A message from Hana is stored on the server at its current time; it appears
                // later under social activities.
                game.ServerPlayer("alice").Messages.Add(new FriendMessage { FromId = game.ServerPlayer("fr_hana").Info.id, Words = "Hi Alice", Time = game.Server.World.Now });
                game.EnterLobby("alice");
                game.DoAndWait("click MenuLobby OnFriend");
                UIMenuFriendList menu = Singleton<MenuFriendList>.ins.m_menuCtrl;
                // Alice starts with three friends in this order, and Fiona's row is on screen.
                Assert.Equal("Fiona,Hana,Lea", Names(menu.m_tabFriendList.m_friendList));
                Assert.Contains("m_lbName \"Fiona\"", game.Screen);

                // Gus asked: accept him
                game.DoAndWait("click MenuFriendList OnRequest");
                Assert.Equal("Gus", Names(menu.m_tabRequestList.m_friendList));
                // Tapping the request row's prototype opens the detail view for Gus.
                game.Do("click m_tabRequestList/m_friendList/m_friendGrid/m_prototype OnMaidClicked");
                game.DoAndWait("click MenuFriendDetail OnAccept");
                Assert.Equal(Localization.instance.Get("FRND_AcceptOK"), game.MessageBoxText);
                // Accepting adds each player to the other's friend list on the server.
                Assert.Contains(game.ServerPlayer("fr_gus").Info.id, game.ServerPlayer("alice").Friends);
                Assert.Contains(game.ServerPlayer("alice").Info.id, game.ServerPlayer("fr_gus").Friends);
                game.CloseMessageBox();
                Assert.Contains("m_lbNoRequest \"暂无好友申请\"", game.Screen);
                // back on the friend tab: Gus is among the friends
                game.DoAndWait("click MenuFriendList OnFriend");
                // After accepting, Gus is appended after the existing friends.
                Assert.Equal("Fiona,Hana,Lea,Gus", Names(menu.m_tabFriendList.m_friendList));

                // find Ivy and ask her
                game.Do("click MenuFriendList OnSearch", "type m_tabSearchFriend/m_input Ivy");
                game.DoAndWait("click m_tabSearchFriend OnSearchFriend");
                Assert.Equal("Ivy", Names(menu.m_tabSearchFriend.m_friendList));
                game.Do("click m_tabSearchFriend/m_friendList/m_friendGrid/m_prototype OnMaidClicked");
                game.DoAndWait("click MenuFriendDetail OnApply");
                // Asking adds Alice to Ivy's requests only; the two are not friends yet.
                Assert.Contains(game.ServerPlayer("alice").Info.id, game.ServerPlayer("fr_ivy").FriendRequests);
                game.CloseMessageBox();
                game.Do("click MenuFriendDetail OnBack");

                // what others left for Alice
                game.DoAndWait("click MenuFriendList OnSocialActivities");
                Assert.Contains("m_lbMessage \"Hi Alice\"", game.Screen);

                // Fiona: a message, help with her alchemy; Hana: removed
                UIFriendList friends = menu.m_tabFriendList.m_friendList;
                // Fiona's pot end time is taken before the help, so the help can be seen to bring
                // it earlier.
                int fionaEnd = game.ServerPlayer("fr_fiona").Info.pots[0].endTime;
                // Row 0 is Fiona, given the order checked above.
                friends.m_uiFriendInfoList[0].SendMessage("OnMaidClicked", null);
                game.Do("click MenuFriendDetail OnGreet", "type MenuInputBox/m_input Hello", "click MenuInputBox OnSubmit");
                game.DoAndWait("frames 1");
                Assert.Equal("Hello", game.ServerPlayer("fr_fiona").Messages[0].Words);
                game.CloseMessageBox();
                game.DoAndWait("click MenuFriendDetail OnAlchemy");
                Assert.Equal(Localization.instance.Get("FRND_AssistOK"), game.MessageBoxText);
                // Helping with alchemy moves the end of Fiona's first pot earlier on the server.
                Assert.True(game.ServerPlayer("fr_fiona").Info.pots[0].endTime < fionaEnd);
                game.CloseMessageBox();
                game.DoAndWait("click MenuFriendDetail OnAlchemy");
                Assert.Equal(Localization.instance.Get("ERR_11010"), game.MessageBoxText);   // helped once already
                game.CloseMessageBox();
                game.Do("click MenuFriendDetail OnBack");
                // Row 1 is Hana. After she is removed, the same list object holds Fiona, Lea and
                // Gus.
                friends.m_uiFriendInfoList[1].SendMessage("OnMaidClicked", null);
                game.Do("click MenuFriendDetail OnDelete");
                game.DoAndWait("click MenuMessageBox OnOK");
                Assert.DoesNotContain(game.ServerPlayer("fr_hana").Info.id, game.ServerPlayer("alice").Friends);
                Assert.Equal("Fiona,Lea,Gus", Names(friends));
            }
        }

        [Fact]
        public void FriendsShowWhenTheyLastLoggedIn()
        {
            using (TestGame game = new TestGame())
            {
                // Fiona logs in first so that her last login is now; ReLogin then lets Alice
                // enter.
                game.EnterLobby("fr_fiona");
                GameMain.ReLogin();
                game.EnterLobby("alice");
                game.DoAndWait("click MenuLobby OnFriend");
                // A zero time span is formatted as an "ago" string and placed into FRND_LastLogin,
                // which is what row 0 (Fiona) must show.
                string justNow = string.Format(Localization.instance.Get("FRND_LastLogin"), System.TimeSpan.Zero.LocalizedShortStringAgo());
                Assert.Equal(justNow, Singleton<MenuFriendList>.ins.m_menuCtrl.m_tabFriendList.m_friendList.m_uiFriendInfoList[0].m_lbLastLogin.text);
            }
        }

        [Fact]
        public void FriendMistakesGiveTheCodesMessages()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("alice");
                game.DoAndWait("click MenuLobby OnFriend");
                UIMenuFriendList menu = Singleton<MenuFriendList>.ins.m_menuCtrl;

                // a name nobody has: nothing found
                game.Do("click MenuFriendList OnSearch", "type m_tabSearchFriend/m_input Nobody");
                game.DoAndWait("click m_tabSearchFriend OnSearchFriend");
                // No match leaves the result list empty and shows the no-result label.
                Assert.Empty(menu.m_tabSearchFriend.m_friendList.m_friendInfoList);
                Assert.Contains("m_lbNoResult \"没有找到该玩家\"", game.Screen);

                // oneself: the server refuses
                game.Do("type m_tabSearchFriend/m_input Alice");
                game.DoAndWait("click m_tabSearchFriend OnSearchFriend");
                // Searching for Alice's own name returns her own row; applying to it is refused
                // with ERR_11001, and no request to herself is stored.
                game.Do("click m_tabSearchFriend/m_friendList/m_friendGrid/m_prototype OnMaidClicked");
                game.DoAndWait("click MenuFriendDetail OnApply");
                Assert.Equal(Localization.instance.Get("ERR_11001"), game.MessageBoxText);
                Assert.DoesNotContain(game.ServerPlayer("alice").Info.id, game.ServerPlayer("alice").FriendRequests);
                game.CloseMessageBox();
                game.Do("click MenuFriendDetail OnBack");

                // an empty message is not sent
                menu.m_tabFriendList.m_friendList.m_uiFriendInfoList[0].SendMessage("OnMaidClicked", null);
                // The greeting typed is whitespace only, so it counts as empty, and Fiona receives
                // no message.
                game.Do("click MenuFriendDetail OnGreet", "type MenuInputBox/m_input  ", "click MenuInputBox OnSubmit", "frames 2");
                Assert.Equal(Localization.instance.Get("FRND_InputIsEmpty"), game.MessageBoxText);
                Assert.Empty(game.ServerPlayer("fr_fiona").Messages);
            }
        }

        [Fact]
        public void HelperIsPickedFromFriendsAndOthersSortedThroughTheWheel()
        {
            using (TestGame game = new TestGame())
            {
                // Raising Hana's first maid to level 10 makes hers the strongest attack, which
                // puts Hana first.
                game.ServerPlayer("fr_hana").Info.maidList[0].lv = 10;
                game.EnterLobby("alice");
                game.Do("click MenuLobby OnMap");
                // what the world map does for a stage that takes a helper
                Singleton<MenuAssist>.ins.Show();
                game.DoAndWait("frames 1");
                UIMenuAssist menu = Singleton<MenuAssist>.ins.m_menuCtrl;
                // friends first, by attack (Hana's maid is stronger); then the others nearest Alice's level
                List<FriendInfo> helpers = menu.m_friendList.m_friendInfoList;
                Assert.Equal("Hana", helpers[0].sName);
                // The first three rows are the friends in some order; the sort by name makes the
                // comparison independent of their attack order.
                Assert.Equal(new[] { "Fiona", "Hana", "Lea" }, helpers.Take(3).Select(f => f.sName).OrderBy(n => n));
                // (Gobby, level 12, then Kai, Bagger and Gifted, two levels off, the nearest), by attack after the friends
                List<FriendInfo> guests = helpers.Skip(3).ToList();
                // Assert.Subset checks that every guest named is one of these four players.
                Assert.Subset(new HashSet<string>(guests.Select(f => f.sName)), new HashSet<string> { "Gobby", "Kai", "Bagger", "Gifted" });
                // The guests must already be in descending order of their maid's attack.
                Assert.Equal(guests.Select(f => f.CachedMaid.CardAttack).OrderByDescending(a => a), guests.Select(f => f.CachedMaid.CardAttack));

                game.Do("click MenuAssist OnSort", "frames 2");
                // Option 2 of the wheel sorts by element, and the sort label changes to match.
                Singleton<MenuPopupWheel>.ins.Controller.SendMessage("OnSelectionOK", 2);
                // by element: Fiona's and Lea's maids (11001) before Hana's (11003)
                Assert.Equal(new[] { "Fiona", "Lea" }, helpers.Take(2).Select(f => f.sName).OrderBy(n => n));
                Assert.Equal(Localization.instance.Get("MAID_SortByElement"), menu.m_lbSort.text);

                game.Do("click MenuAssist OnOK", "frames 2");
                // OK with no helper picked leaves AssistHelper at 0 on the server.
                Assert.Equal(0, game.ServerPlayer("alice").AssistHelper);
                game.Do("click MenuAssist OnClickFirstFriend");
                game.Do("click MenuAssist OnOK");
                // then the world map enters the stage (area.mapHandler.enterStage: the map's part)
                Assert.True(game.RunUntil(() => !Singleton<MenuAssist>.ins.IsShown));
                // After the first friend is picked, the server records that friend's nDBID, and
                // the client keeps that friend as AssistInfo.
                Assert.Equal(helpers[0].nDBID, game.ServerPlayer("alice").AssistHelper);
                Assert.Equal(helpers[0].sName, Singleton<PlayerInfoManager>.ins.AssistInfo.sName);
            }
        }

        [Fact]
        public void AssistBossesOfFriendsAreAttackedAndTheKilledOnesRewarded()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.ServerPlayer("alice");
                game.EnterLobby("alice");
                game.DoAndWait("click MenuLobby OnAssistBoss");
                UIMenuAssistBoss menu = Singleton<MenuAssistBoss>.ins.m_menuCtrl;
                string screen = game.Screen;
                Assert.Contains("lbl_nameLv \"Fiona Lv15\"", screen);
                Assert.Contains("lbl_nameLv \"Lea Lv11\"", screen);
                // Fiona's boss came when the list first looked for it
                SocBoss fionas = game.ServerPlayer("fr_fiona").SocBosses[0];
                // Fiona's boss RebirthTime falls within the last 60 seconds of server time, set
                // when the list first looked.
                Assert.InRange(fionas.RebirthTime, game.Server.World.Now - 60, game.Server.World.Now);
                System.DateTime came = ServerTime.CPPTime2DateTime(fionas.RebirthTime);
                // The appear label is built from the rebirth time converted by CPPTime2DateTime:
                // month, day and HH:mm:ss.
                Assert.Contains("lbl_appearTime \"" + string.Format(Localization.instance.Get("ASSISTB_AppearTime"), came.Month, came.Day, came.ToString("HH:mm:ss")) + "\"", screen);

                // Lea's boss was killed by Lea, Alice helped: the killer, then Alice's share
                Transform list = menu.m_listDragePanel.transform;
                // The list's child named "3" is Lea's boss row.
                menu.SendMessage("OnClickItem", list.Find("3").gameObject);
                game.DoAndWait("frames 1");
                Assert.Contains("lbl_killName \"Lea\"", game.Screen);
                game.DoAndWait("click MenuAssistBoss BtnGetOneReward");
                Assert.Equal(Localization.instance.Get("ASSISTB_GetRewardSuccess"), game.MessageBoxText);
                // Alice's share is 100 money (5000 becomes 5100) on both sides, and Lea's boss
                // records Alice in Rewarded.
                Assert.Equal(5100, alice.Info.profile.money);
                Assert.Equal(5100, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money);
                Assert.Contains(alice.Info.id, game.ServerPlayer("fr_lea").SocBosses[0].Rewarded);
                game.CloseMessageBox();

                // Fiona's boss (the list holds Alice's own first): attack it, then the battle is the battle's
                game.Do("click MenuAssistBoss BtnDetailBack");
                menu.SendMessage("OnClickItem", list.Find("1").gameObject);
                Assert.Contains("lbl_name \"Fiona\"", game.Screen);
                int sp = alice.Info.profile.CurSP;
                game.DoAndWait("click MenuAssistBoss BtnAttack");
                // Attacking costs one SP, adds Alice to the boss's attackers, and leaves Fiona a
                // message of type 3.
                Assert.Equal(sp - 1, alice.Info.profile.CurSP);
                Assert.Contains(alice.Info.id, fionas.Attackers);
                Assert.Equal(3, game.ServerPlayer("fr_fiona").Messages[0].Type);
            }
        }

        [Fact]
        public void AssistBossGoneIsRefusedAndOnesOwnKilledBossIsRecalledOnceADay()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState lea = game.ServerPlayer("fr_lea"), alice = game.ServerPlayer("alice");
                game.EnterLobby("fr_lea");
                game.DoAndWait("click MenuLobby OnAssistBoss");
                UIMenuAssistBoss menu = Singleton<MenuAssistBoss>.ins.m_menuCtrl;

                // Alice's boss leaves while Lea looks at it
                menu.SendMessage("OnClickItem", menu.m_listDragePanel.transform.Find("1").gameObject);
                // The boss's end is moved into the past while its detail is open, so the attack is
                // refused and Attackers stays empty.
                alice.SocBosses[0].EndTime = game.Server.World.Now - 1;
                game.DoAndWait("click MenuAssistBoss BtnAttack");
                Assert.Equal("援助BOSS已经不在了", game.MessageBoxText);
                Assert.Empty(alice.SocBosses[0].Attackers);
                game.CloseMessageBox();

                // Lea's own boss, which she killed: its reward taken, it is called back for gold, once a day
                game.Do("click MenuAssistBoss BtnDetailBack");
                menu.SendMessage("OnClickItem", menu.m_listDragePanel.transform.Find("0").gameObject);
                game.DoAndWait("click MenuAssistBoss BtnGetOneReward");
                game.CloseMessageBox();
                // After the reward, the list is fetched again until the boss's rebirth time lies
                // in the future.
                Assert.True(game.RunUntil(() => ServerTime.CPPTime2DateTime(Singleton<PlayerInfoManager>.ins.AssistBossData.m_assistBossInfoList.bossInfo[0].nRebirthTime) > ServerTime.Now), "the list comes again: the boss's time to come back");
                game.DoAndWait("click MenuAssistBoss BtnRewardBack");
                Assert.True(game.RunUntil(() => game.Screen.Contains("lbl_recallTimes \"今日召回：0/1\"")), "the boss waits to come back");
                game.Do("click MenuAssistBoss BtnRecallTimes");
                // The recall costs 1 gold out of the 35 held. It raises the boss to level 2,
                // leaves 34 gold, and a second recall the same day is refused.
                Assert.Equal("召回需要1金币（持有35），确定吗？", game.MessageBoxText);
                game.DoAndWait("click MenuMessageBox OnOK");
                Assert.Equal(2, lea.SocBosses[0].Lv);
                Assert.Equal(34, lea.Info.profile.gold);
                Assert.Contains("lbl_bossNameLv \"沼泽巨兽 Lv2\"", game.Screen);
                game.Do("click MenuAssistBoss BtnRecallTimes");
                Assert.Equal("今天的召回次数已用完", game.MessageBoxText);
                Assert.Equal(1, lea.Info.profile.socBossFRTimes);
            }
        }

        static string[] RankNames(UIMenuRanking menu)
        {
            // Each row is turned into "rank:name", for example "1:Ivy".
            return menu.m_rankingList.m_nodes.Select(n => n.m_id + ":" + n.m_info.sName).ToArray();
        }

        static int Ranked(UIMenuRanking menu, string name)
        {
            // First throws when no row has that name, so a missing player fails the fact.
            return menu.m_rankingList.m_nodes.First(n => n.m_info.sName == name).m_id;
        }

        [Fact]
        public void RankingsByLevelAndByTheLadderFromThePlayersState()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.ServerPlayer("alice");
                // Scores of 300 for Ivy and 200 for Alice settle the top of the ladder ranking
                // checked below.
                game.ServerPlayer("fr_ivy").Info.pvp_score = 300;
                alice.Info.pvp_score = 200;
                // a page holds ten rows: the host's maid player (level 20, seeded by the maids' part) leaves it
                game.ServerPlayer("maidhost").Info.profile.lv = 1;
                game.EnterLobby("alice");
                game.DoAndWait("click MenuLobby OnRanking");
                UIMenuRanking menu = Singleton<MenuRanking>.ins.m_menuCtrl;
                // by level (other players of the server rank among them; Lea, Gus and Ivy, levels 11, 9 and 6, fall below the first page)
                Assert.Equal(new[] { "Hana", "Fiona", "Kai", "Alice" }, RankNames(menu).Select(n => n.Split(':')[1]).Where(n => new[] { "Hana", "Fiona", "Kai", "Alice", "Lea", "Gus" }.Contains(n)));
                // Fiona ranks two places below Hana.
                Assert.Equal(Ranked(menu, "Hana") + 2, Ranked(menu, "Fiona"));   // Ann, level 15 as Fiona, between them
                Assert.Equal("Alice", menu.m_uiFriendInfo.m_friendInfo.sName);
                Assert.Contains("m_lbScoreA \"等级 ", game.Screen);  // the rows in view show the players' levels

                // the ladder ranking through the wheel: by PVP score
                game.Do("click MenuRanking OnRankType", "frames 2");
                // the first option: a tap brings it to the centre, a second tap picks it and closes the wheel
                game.Do("click node#1");
                // The second tap is sent only after the wheel's SpringPanel stops, since the first
                // tap is still moving the option to the centre.
                Assert.True(game.RunUntil(() => !Singleton<MenuPopupWheel>.ins.Controller.GetComponent<SpringPanel>().enabled), "the option comes to the centre");
                game.Do("click node#1");
                Assert.True(game.RunUntil(() => !Singleton<MenuPopupWheel>.ins.IsShown), "the wheel closes");
                game.DoAndWait("frames 1");
                Assert.Equal(Localization.instance.Get("PINFO_RankType10"), menu.m_lbRankType.text);
                // By ladder score, Ivy (300) ranks 1 and Alice (200) ranks 2.
                Assert.Equal(new[] { "1:Ivy", "2:Alice" }, RankNames(menu).Take(2));
            }
        }

        [Fact]
        public void ChipPvpFindsPlayersHoldingTheChipAndChargesTheSearch()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.ServerPlayer("alice");
                // Alice is given 3 of chip 11002 on the server before login.
                alice.Info.chipList.Add(new ChipInfo { configid = 11002, amount = 3 });
                game.EnterLobby("alice");
                game.DoAndWait("click MenuLobby OnBattle");
                UIMenuPVP menu = Singleton<MenuPVP>.ins.m_meunCtrl;
                // configid / 1000 == 11 keeps the chips 11001 to 11003, whose amounts read 0, 3
                // and 0.
                Assert.Equal(new[] { 0, 3, 0 }, menu.m_chipList.m_chipInfoList.Where(c => c.configid / 1000 == 11).Select(c => c.amount));   // the chips 11001-11003
                Assert.Contains("m_lbUnlock \"30级解锁\"", game.Screen);

                // the first chip is picked: Lea and Kai hold it, Lea is nearer Alice's level
                int cost = PlayerInfo.GetPVPCostByLevel(12);
                game.Do("click MenuPVP OnSearch");
                Assert.True(game.RunUntil(() => Singleton<PlayerInfoManager>.ins.PVPInfo.m_pvpEntityList.Count > 0));
                // The two holders are listed with Lea before Kai.
                Assert.Equal(new[] { "Lea", "Kai" }, Singleton<PlayerInfoManager>.ins.PVPInfo.m_pvpEntityList.Select(e => e.sName));
                Assert.Equal(11001, Singleton<PlayerInfoManager>.ins.PVPInfo.m_chipID);
                // The search charges that cost from 5000 on the server and on the client.
                Assert.Equal(5000 - cost, alice.Info.profile.money);
                Assert.Equal(5000 - cost, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money);
                // then BattleProxy.StartPVPBattle fights one of them (the battle's part)
            }
        }

        [Fact]
        public void ChipPvpWithNobodyHoldingTheChipOrTooFewCoins()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.ServerPlayer("alice");
                // Lea's 11002 chips are removed before login.
                game.ServerPlayer("fr_lea").Info.chipList.RemoveAll(c => c.configid == 11002);
                game.EnterLobby("alice");
                game.DoAndWait("click MenuLobby OnBattle");
                UIMenuPVP menu = Singleton<MenuPVP>.ins.m_meunCtrl;

                menu.SendMessage("ClickChip", 1);
                game.DoAndWait("click MenuPVP OnSearch");
                // With no holder found, the search is refused and the money stays at 5000.
                Assert.Equal(Localization.instance.Get("PVPMAID_TryAgainLater"), game.MessageBoxText);
                Assert.Equal(5000, alice.Info.profile.money);
                game.CloseMessageBox();

                // Only the client's money is set to 0, and the message is read without waiting, so
                // this refusal comes from the client's own check.
                Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money = 0;
                game.Do("click MenuPVP OnSearch");
                Assert.Equal(Localization.instance.Get("PVP_MoneyNotEnough"), game.MessageBoxText);
            }
        }

        /// <summary>Alice with a maid, Ivy first of the ladder, Alice second, Gus third; into the ladder menu.</summary>
        static UIMenuPVPRank OpenLadder(TestGame game)
        {
            PlayerState alice = game.ServerPlayer("alice");
            // The scores 300, 200 and 100 make the ladder order Ivy, Alice, Gus.
            game.ServerPlayer("fr_ivy").Info.pvp_score = 300;
            alice.Info.pvp_score = 200;
            game.ServerPlayer("fr_gus").Info.pvp_score = 100;
            game.EnterLobby("alice");
            game.DoAndWait("click MenuLobby OnBattle");
            game.DoAndWait("click MenuPVP OnRanking");
            return Singleton<MenuPVPRank>.ins.m_menuCtrl;
        }

        [Fact]
        public void PvpLadderRanksAndSearchesNearTheScore()
        {
            using (TestGame game = new TestGame())
            {
                UIMenuPVPRank menu = OpenLadder(game);
                Assert.Equal(new[] { "Ivy", "Alice", "Gus" }, menu.m_friendList.m_friendInfoList.Take(3).Select(f => f.sName));
                Assert.Equal("Alice", menu.m_myself.sName);
                Assert.Equal(1, menu.m_state);
                Assert.Contains("m_labPVPScore \"天梯积分 200\"", game.Screen);

                game.Do("click MenuPVPRank OnButtonClickMatch");
                Assert.True(game.RunUntil(() => Singleton<PlayerInfoManager>.ins.PVPInfo.m_pvpEntityList.Count > 0));
                // The match search returns Gus and Ivy, the players either side of Alice's 200.
                // They are sorted before comparing because their order is not fixed.
                Assert.Equal(new[] { "Gus", "Ivy" }, Singleton<PlayerInfoManager>.ins.PVPInfo.m_pvpEntityList.Take(2).Select(e => e.sName).OrderBy(n => n));
                Assert.Equal(5000 - PlayerInfo.GetPVPCostByLevel(12), game.ServerPlayer("alice").Info.profile.money);
                // then BattleProxy.StartLadderBattle fights one of them (the battle's part)
            }
        }

        [Fact]
        public void LadderWorshipOncePerDay()
        {
            using (TestGame game = new TestGame())
            {
                OpenLadder(game);
                // the worship button shows on the first's row only
                Assert.Equal(2, game.Screen.Split("m_btnWorship").Length);
                game.DoAndWait("click m_btnWorship");
                // WorshipDay is the server's day number, Now / 86400.
                Assert.Equal(game.Server.World.Now / 86400, game.ServerPlayer("alice").WorshipDay);
                Assert.Equal("膜拜成功，获得 100 银币", game.MessageBoxText);
                // Worship adds 100 money: 5000 becomes 5100.
                Assert.Equal(5100, game.ServerPlayer("alice").Info.profile.money);
                game.CloseMessageBox();
                // After the worship, no active worship button remains on screen.
                Assert.Null(Host.Player.FindActive("m_btnWorship"));
                // the same day, the ladder opened again shows no worship button
                game.DoAndWait("click MenuPVPRank OnButtonClickBack");
                game.DoAndWait("click MenuPVP OnRanking");
                Assert.Equal("Ivy", Singleton<MenuPVPRank>.ins.m_menuCtrl.m_friendList.m_friendInfoList[0].sName);
                Assert.Null(Host.Player.FindActive("m_btnWorship"));
            }
        }

        /// <summary>A guard of the temple's list bought through its row's buttons, the price confirmed.</summary>
        static void BuyGuard(TestGame game, UIMenuPVPTemple menu, int row, string button)
        {
            // The row is selected first. The chosen button's message is then sent with the
            // m_btnBuyNTimes object as its argument, whichever button it is, and the price prompt
            // is confirmed.
            menu.SendMessage("OnNPCGuardClicked", menu.m_npcList.m_uiNPCInfoList[row].gameObject);
            menu.SendMessage(button, menu.m_guardListButtons.Find("m_btnBuyNTimes").gameObject);
            game.DoAndWait("click MenuMessageBox OnOK");
        }

        [Fact]
        public void TempleGuardIsBoughtForGoldUpToItsMaximum()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.ServerPlayer("alice");
                game.EnterLobby("alice");
                game.DoAndWait("click MenuLobby OnBattle");
                game.DoAndWait("click MenuPVP OnTemple");
                UIMenuPVPTemple menu = Singleton<MenuPVPTemple>.ins.m_menuCtrl;
                Assert.Equal(3, menu.m_npcList.m_uiNPCInfoList.Count);
                Assert.Contains("m_lbReason \"30级解锁\"", game.Screen);

                BuyGuard(game, menu, 0, "OnBuyNTimes");
                // Buying row 0 sets guard 11001 for 3 times, for 15 gold: 120 becomes 105.
                Assert.Equal(new[] { 11001, 3 }, new[] { alice.GuardId, alice.GuardTimes });
                Assert.Equal(120 - 15, alice.Info.profile.gold);
                Assert.Contains("m_lbGold \"105G\"", game.Screen);
                // Buying to the maximum brings the times to 9, for 30 more gold: 105 becomes 75.
                BuyGuard(game, menu, 0, "OnBuyMax");
                Assert.Equal(9, alice.GuardTimes);
                Assert.Equal(105 - 30, alice.Info.profile.gold);
                Assert.Equal(9, Singleton<PlayerInfoManager>.ins.GuardInfo.m_times);

                // at the maximum the code refuses before asking the server
                menu.SendMessage("OnBuyMax", menu.m_guardListButtons.Find("m_btnBuyNTimes").gameObject);
                Assert.Equal(Localization.instance.Get("PVPMaid_AlreadyGuardMax"), game.MessageBoxText);
            }
        }

        [Fact]
        public void AnotherTempleGuardOnlyAfterTheFirstIsDismissed()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState alice = game.ServerPlayer("alice");
                // Alice starts with guard 11001 already hired for 2 times.
                alice.GuardId = 11001;
                alice.GuardTimes = 2;
                game.EnterLobby("alice");
                game.DoAndWait("click MenuLobby OnBattle");
                game.DoAndWait("click MenuPVP OnTemple");
                UIMenuPVPTemple menu = Singleton<MenuPVPTemple>.ins.m_menuCtrl;

                menu.SendMessage("OnNPCGuardClicked", menu.m_npcList.m_uiNPCInfoList[1].gameObject);
                menu.SendMessage("OnBuyNTimes", menu.m_guardListButtons.Find("m_btnBuyNTimes").gameObject);
                // A different guard is refused while one exists.
                Assert.Equal(Localization.instance.Get("PVPMaid_ExistingGuard"), game.MessageBoxText);
                game.CloseMessageBox();

                game.Do("click MenuPVPTemple OnCancelGuard");
                game.DoAndWait("click MenuMessageBox OnOK");
                Assert.Equal(0, alice.GuardTimes);
                BuyGuard(game, menu, 1, "OnBuyNTimes");
                // After the first guard is dismissed, guard 11002 is hired for 5 times, paid with
                // 1000 money rather than gold.
                Assert.Equal(new[] { 11002, 5 }, new[] { alice.GuardId, alice.GuardTimes });
                Assert.Equal(5000 - 1000, alice.Info.profile.money);
            }
        }
    }
}
