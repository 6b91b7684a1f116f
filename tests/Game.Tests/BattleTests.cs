/*
 * Drives full battle flows through TestGame, clicking menus and stepping frames as a player would,
 * then checks the server's PlayerState against the client's PlayerInfoManager copy. Each fact
 * opens its own TestGame in a using block, so no state carries from one fact into the next. Most
 * flows run the same way: reach a menu, call FightFromPrepare, wait with a frame budget for a
 * result menu, then compare the BattleLog kept on the prepare menu with what the server recorded.
 * Stage, helper, PVP, boss, ladder, sweep and refusal paths are covered, along with the two
 * standalone battle tool scenes.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        [Fact]
        public void MapEnemyIsFoughtRewardedItsMaidCaughtAndTheStageGoesOn()
        {
            using (TestGame game = new TestGame())
            {
                // The 'battler' player is brought to the named chapter and stage from the world
                // map. Every later step waits for the stage's map to be explored before walking on
                // it.
                game.OpenWorldMap("battler");
                game.EnterStage("第一章 森林", "森林入口");
                Assert.True(game.RunUntilExploring(), "the stage's map is explored");
                // the map's goblin (battle 9001) meets the player who walks up to it
                Assert.True(game.WalkTo(1, 8, () => Singleton<MenuBattlePrepare>.ins.IsShown), "the enemy's battle opens");
                // The first maid is placed on slot 4 before the fight starts; the assertion on
                // card 8001's position in the log's initial team depends on this order.
                game.DragMaid(1, 4);
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the replay starts");
                Assert.Equal(4, Singleton<MenuBattlePrepare>.ins.m_battleLog.m_init.Team1Units.Find(x => x.m_cardID == 8001).m_position);
                // The replay plays out before the result menu opens, so the wait gets a larger
                // budget (6000) than the default.
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "the result shows");
                // game.Screen is a text dump of the visible labels, each as a name followed by its
                // quoted text, so shown values are matched as substrings.
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbCount \"x120\"")), "the money won is shown");
                Assert.Contains("m_lbName \"魔石\"", game.Screen);
                PlayerState p = game.Server.World.Find("battler");
                // 3120 is the starting 3000 (the PVP fact charges 1 of it) plus the 120 shown. The
                // server and the client copy must agree.
                Assert.Equal(3120, p.Info.profile.money);
                Assert.Equal(3120, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money);
                // The first maid reaches level 2 from the fight, which is why the level-up screens
                // are tapped through after OK.
                Assert.Equal(2, Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList[0].lv);
                // Commands run in order; "frames N" advances N frames between clicks.
                game.Do("frames 60", "click MenuBattleResultPVE OnOK");
                Assert.True(game.TapThroughLevelUps(() => Singleton<MenuMaidCatch>.ins.IsShown), "the maid met can be caught");
                // The player holds one small contract, the item spent to catch the maid met.
                Assert.Contains("m_lbSmallCount \"1\"", game.Screen);
                UIMaidInfo met = Singleton<MenuMaidCatch>.ins.m_menuCtrl.m_maidList.m_maidInfoList[0];
                // The met maid's row is selected first, then the small contract, then OK, so the
                // catch knows whom it binds.
                game.Do("click " + met.name, "click MenuMaidCatch OnSmallContract", "click MenuMaidCatch OnOK");
                // The maid list grows from three to four; the new fourth entry must be card 8002,
                // and the contract count falls to 0.
                Assert.True(game.RunUntil(() => p.Info.maidList.Count == 4), "the maid joins");
                Assert.Equal(8002, p.Info.maidList[3].configid);
                Assert.Equal(0, p.Info.GetItemCount(MenuMaidCatch.SMALL_CONTACT_ID));
                Assert.True(game.RunUntil(() => Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count == 4), "the client has her too");
                // back on the map, the enemy beaten: the door ends the stage
                game.Do("click MenuGetMaidAnim OnClicked", "frames 5", "click MenuMaidCatch OnOK");
                LoadMap map = MonoSingleton<LoadMap>.ins;
                Assert.True(game.RunUntil(() => map.CurrentMode == SelectMode.MapMode && LoadMap.SceneShow), "back on the map");
                // After the fight the map still reports one object for enemy 9001.
                Assert.Equal(1, map.FindObjectFromHash(MapObjectType.EnemyObject, 9001));
                Assert.True(game.WalkTo(8, 8, () => map.PopSceneOverUI.activeSelf), "the door ends the stage");
            }
        }

        [Fact]
        public void AHelpersMaidAndABattleItemFightWithTheTeam()
        {
            using (TestGame game = new TestGame())
            {
                // The server's player is fetched before login, so later assertions read its live
                // state.
                PlayerState p = game.Server.World.Find("battler");
                game.EnterLobby("battler");
                // "send" delivers the named message with the object at that path as its argument,
                // which selects that row of the formation's item list.
                game.Do("click MenuLobby OnFormation", "frames 5", "click MenuMaidFormation OnItem",
                        "send MenuMaidFormation OnItemClicked MenuMaidFormation/m_itemList/m_itemGrid/m_prototype#1");
                Assert.True(game.RunUntil(() => Singleton<MenuItemSelection>.ins.IsShown), "the battle items open");
                game.Do("send MenuItemSelection OnItemClicked MenuItemSelection/m_itemList/m_itemGrid/m_prototype#1",
                        "click MenuItemSelection OnOK", "frames 20", "click MenuMaidFormation OnOK");
                // Leaving the formation saves it on the server: slot 0 of itemformation holds
                // battle item 7301.
                Assert.True(game.RunUntil(() => p.Info.profile.itemformation[0] == 7301), "the item formation is kept");
                game.Do("frames 5", "click MenuLobby OnMap");
                Assert.True(game.RunUntil(() => Singleton<MenuWorldMap>.ins.IsShown), "the world map opens");
                // a stage with helpers: the friend Rival lends her captain
                game.EnterStage("序章 见习之路", "见习森林");
                Assert.True(game.RunUntil(() => Singleton<MenuAssist>.ins.IsShown), "the helpers are offered");
                // The first friend offered is picked as helper, then confirmed.
                game.Do("frames 5", "click MenuAssist OnClickFirstFriend", "click MenuAssist OnOK");
                Assert.True(game.RunUntilExploring(), "the stage's map is explored");
                Assert.True(game.WalkTo(1, 8, () => Singleton<MenuBattlePrepare>.ins.IsShown), "the enemy's battle opens");
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "the result shows");
                BattleLog log = Singleton<MenuBattlePrepare>.ins.m_battleLog;
                // The helper is the team-1 unit with the Assist attribute. It must be card 8002 on
                // position 5, and item 7301 must be in team 1's first battle-item slot.
                BattleUnit helper = log.m_init.Team1Units.Find(x => x.HasAttribute(E_BattleUnitType.Assist));
                Assert.Equal(8002, helper.m_cardID);
                Assert.Equal(5, helper.m_position);
                Assert.Equal(7301, log.m_init.m_team1Init.m_battleItem[0]);
                // All rounds' actions are flattened, and BattleItem actions whose first actor ID
                // is 0 are counted. The bag started with 2, so one use leaves 1 on the server and
                // then on the client.
                int used = log.m_roundList.SelectMany(r => r.m_actionList).Count(a => a.Action == E_BattleAction.BattleItem && a.m_actorIDs[0] == 0);
                Assert.True(used > 0, "the item is used in the fight");
                Assert.Equal(2 - used, p.Info.GetItemCount(7301));
                Assert.True(game.RunUntil(() => Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(7301) == 2 - used), "the client's bag too");
            }
        }
    
        [Fact]
        public void ReplayPlaysEveryKindOfAttackToTheEnd()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("battler");
                // gunner (bullet, fire-ball skill), sorcerer (team particle), vampire (absorb), swordswoman (attacks in a
                // row), a bomb to throw once they are hurt
                BattleLog log = TestGame.LocalBattle(7, new[] { 8104, 8105, 8106, 8107 }, new[] { 8101, 8102, 8103 }, 8603);
                // Each round's action list is flattened, and only the distinct action kinds are
                // kept.
                List<E_BattleAction> kinds = log.m_roundList.ConvertAll(r => r.m_actionList).SelectMany(x => x).Select(a => a.Action).Distinct().ToList();
                Assert.Contains(E_BattleAction.Skill, kinds);
                Assert.Contains(E_BattleAction.Effect, kinds);
                Assert.Contains(E_BattleAction.BattleItem, kinds);
                BattleView.Play(log);
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the replay starts");
                // A longer budget of 12000 is given for this wait, because the replay must run
                // every round before the result shows.
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 12000), "the replay reaches the result");
                BattleRound last = log.m_roundList[log.m_roundList.Count - 1];
                List<BattleUnit> foes = log.m_init.Team2Units;
                // Each foe's replay health is clamped at 0 by Math.Max, then compared with the
                // last round's team-2 HP at the same index. Any gap means the replay drifted from
                // the log.
                for (int i = 0; i < foes.Count; i++) Assert.Equal(last.m_curTeam2HPs[i], System.Math.Max(0, foes[i].GetState<BUS_Replay>().CurHealth));
                // The round label shows the log's round count over 10; for example, a 7-round log
                // shows "7/10".
                Assert.Contains("m_lbRound \"" + log.m_roundList.Count + "/10\"", game.Screen);
            }
        }
    
        [Fact]
        public void PvpFightFromTheLobbyAgainstAnotherPlayersMaids()
        {
            using (TestGame game = new TestGame())
            {
                // the search finds only players who hold the chip fought for: Rival holds it
                game.EnterLobby("battler");
                game.Do("click MenuLobby OnBattle");
                Assert.True(game.RunUntil(() => Singleton<MenuPVP>.ins.IsShown), "the PVP menu opens");
                // ClickChip is sent with chip index 3, the chip Rival holds, so the search can
                // find Rival.
                Singleton<MenuPVP>.ins.m_meunCtrl.SendMessage("ClickChip", 3);
                game.Do("frames 5", "click MenuPVP OnSearch");
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVP>.ins.IsShown, 12000), "the PVP result shows");
                BattleLog log = Singleton<MenuBattlePrepare>.ins.m_battleLog;
                // Team 2 is Rival's maids, cards 8002 and 8003, in that order.
                Assert.Equal(new[] { 8002, 8003 }, log.m_init.Team2Units.ConvertAll(u => u.m_cardID).ToArray());
                PlayerState p = game.Server.World.Find("battler");
                // The search costs 1, taken from the starting 3000.
                Assert.Equal(3000 - 1, p.Info.profile.money);
                // The outcome is not fixed, so both branches are checked. Only a victory grants a
                // chip 8701 fragment, bringing its amount to 1.
                if (log.IsVictory())
                {
                    Assert.Equal(1, p.Info.chipList.Find(c => c.configid == 8701).amount);
                    Assert.Contains("战胜了Rival", game.Screen);
                }
                else Assert.Contains("败给了Rival", game.Screen);
                game.Do("frames 60", "click MenuBattleResultPVP OnOK");
                // OK closes the battle view and returns to the PVP menu, not to the lobby.
                Assert.True(game.RunUntil(() => !Singleton<MenuBattle>.ins.IsShown && Singleton<MenuPVP>.ins.IsShown), "back on the PVP menu");
            }
        }
    
        [Fact]
        public void AFriendsAssistBossIsBeatenAndItsGiftBoxOpened()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("battler");
                game.DoAndWait("click MenuLobby OnAssistBoss");
                UIMenuAssistBoss menu = Singleton<MenuAssistBoss>.ins.m_menuCtrl;
                // The list's child named "1" is Rival's boss row.
                menu.SendMessage("OnClickItem", menu.m_listDragePanel.transform.Find("1").gameObject);
                Assert.Contains("lbl_name \"Rival\"", game.Screen);
                game.DoAndWait("click MenuAssistBoss BtnAttack");
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVBoss>.ins.IsShown, 12000), "the boss result shows");
                Assert.True(Singleton<MenuBattlePrepare>.ins.m_battleLog.IsVictory());
                PlayerState p = game.Server.World.Find("battler");
                SocBoss boss = game.Server.World.Find("rival").SocBosses[0];
                // Beating the boss sets its State to 2 and records this player's id as KillerId.
                Assert.Equal(2, boss.State);
                Assert.Equal(p.Info.id, boss.KillerId);
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_giftTxt1 \"魔像的礼盒\"")), "the gift box is offered");
                // Clicking the box item 8602 opens it: the player's item 8601 becomes 2 and the
                // box count drops to 0.
                game.Do("click 8602");
                Assert.True(game.RunUntil(() => game.Screen.Contains("lbl_countX \"x2\"")), "the box's contents are shown");
                Assert.Equal(2, p.Info.itemList.Find(x => x.configid == 8601).amount);
                Assert.Equal(0, p.Info.itemList.Find(x => x.configid == 8602).amount);
            }
        }
    
        [Fact]
        public void LadderFightsScoreIsKeptCountedAndRecorded()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("battler");
                game.DoAndWait("click MenuLobby OnBattle");
                game.DoAndWait("click MenuPVP OnRanking");
                // Before the fight ten ladder matches are left; after it, nine.
                Assert.Contains("m_labSessionLeft \"剩余 10 场\"", game.Screen);
                game.Do("click MenuPVPRank OnButtonClickMatch");
                Assert.True(game.RunUntil(() => Singleton<MenuBattlePrepareLadder>.ins.IsShown), "the ladder prepare screen opens");
                game.Do("frames 5", "click MenuBattlePrepareLadder OnBattle");
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultLadder>.ins.IsShown, 12000), "the ladder result shows");
                bool won = Singleton<MenuBattlePrepareLadder>.ins.m_battleLog.IsVictory();
                // A win adds 20 and a loss adds 0 to a score that starts at 0, so the expected
                // score is either 20 or 0.
                int score = won ? 20 : 0;
                Assert.Equal(score, game.Server.World.Find("battler").Info.pvp_score);
                Assert.Contains(won ? "天梯积分+20" : "天梯积分-0", game.Screen);
                game.Do("frames 60", "click MenuBattleResultLadder OnOK");
                Assert.True(game.RunUntil(() => !Singleton<MenuBattle>.ins.IsShown && Singleton<MenuPVPRank>.ins.IsShown), "back on the ladder");
                // opened again: the score, the matches left and the fight's record are the server's
                Singleton<MenuPVPRank>.ins.Unload();
                game.DoAndWait("click MenuPVP OnRanking");
                Assert.Contains("m_labPVPScore \"天梯积分 " + score + "\"", game.Screen);
                Assert.Contains("m_labSessionLeft \"剩余 9 场\"", game.Screen);
                game.DoAndWait("click MenuPVPRank OnBattleRecord");
                // The record names the opponent last fought, kept in BattleProxy.s_lastPVPEnemy.
                Assert.Contains("m_lbMessage \"" + (won ? "战胜了" : "败给了") + BattleProxy.s_lastPVPEnemy.sName, game.Screen);
            }
        }
    
        [Fact]
        public void SweepingAClearedStageRewardsWithoutABattle()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState p = game.Server.World.Find("battler");
                game.OpenWorldMap("battler");
                // cleared by its door (the stage's goal: the exit), then swept from the world map
                game.EnterStage("魔王城外", "城外草原");
                Assert.True(game.RunUntilExploring(), "the stage's map is explored");
                LoadMap stage = MonoSingleton<LoadMap>.ins;
                Assert.True(game.WalkTo(8, 8, () => stage.PopSceneOverUI.activeSelf), "the door ends the stage");
                // OnPanelPress dismisses the stage-over panel, which returns to the world map.
                stage.PopSceneOverUIObj.SendMessage("OnPanelPress");
                // firstCompeleted on stage 8301's first entry turns 1 once the door clears it; a
                // sweep needs this flag.
                Assert.True(game.RunUntil(() => Singleton<MenuWorldMap>.ins.IsShown && p.Stages[8301][0].firstCompeleted == 1), "the stage is cleared");
                int ap = p.Info.profile.AP;
                UIMenuWorldMap map = Singleton<MenuWorldMap>.ins.m_menuWorldMap;
                game.TapWorldMapEntry("城外草原");
                Assert.True(game.RunUntil(() => map.SweepPointName.text == "10/10"), "the sweep points show");
                map.SendMessage("OnQuickBattle");
                // The first OnQuickBattle only shows the tutorial message, so the second call is
                // the one that sweeps.
                Assert.Contains("通关过的关卡可以扫荡", game.TakeMessage());   // the client's sweep tutorial, once
                map.SendMessage("OnQuickBattle");
                Assert.True(game.RunUntil(() => Singleton<MenuQuickBattleResultPVE>.ins.IsShown), "the sweep result shows");
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbCount \"x50\"")), "the coins are shown");
                Assert.Contains("m_lbName \"魔石\"", game.Screen);
                // A sweep costs 5 AP and one sweep point (10 to 9), and adds 50 money: 3000 + 50 =
                // 3050.
                Assert.Equal(ap - 5, p.Info.profile.AP);
                Assert.Equal(9, p.Info.profile.sweepPoint);
                Assert.Equal(3050, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money);
                game.Do("click MenuQuickBattleResultPVE OnOK");
                Assert.True(game.TapThroughLevelUps(() => !Singleton<MenuQuickBattleResultPVE>.ins.IsShown), "the sweep result closes");
                // The item the sweep collected sets flag 0 of achievementCompeleted on the stage.
                Assert.True(game.RunUntil(() => p.Stages[8301][0].achievementCompeleted[0] == 1), "the collected item is recorded on the stage");
            }
        }
    
        [Fact]
        public void BattleTestScenesFightATestTeamAndReplayALogFile()
        {
            using (TestGame game = new TestGame())
            {
                // the game has started once on this device (it sets the texts' language, which the tools start with)
                Assert.True(game.RunUntil(() => Singleton<MenuLogin>.ins.IsShown), "the login screen opens");
                // the scene of the BattleTest2 tool, as the host starts it (a new run of the program: the built-in
                // tables): a test team against a stage's NPCs, the team the scene's object holds
                UnityEngine.Engine.Reset();
                // StaticConfigure's private static _instance is set to null by reflection,
                // together with Engine.Reset, so the tool starts without the instance the game's
                // start built.
                typeof(StaticConfigure).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
                Host.Player tool = new Host.Player("BattleTest2");
                tool.Start();
                tool.Execute("click BattleTest2 StartBattle");
                // The tool's first StartBattle runs with no team loaded, and it must refuse with
                // the maid-count error.
                Assert.True(game.RunUntil(() => game.MessageBoxText != null), "an empty team is refused");
                Assert.Contains("[ERR_MY_TEAM]Maid count is zero.", game.MessageBoxText);
                // Loading the BattleTest2 prefab supplies the team held by the scene's object;
                // StartBattle then runs the fight.
                game.Do("click MenuMessageBox OnOK", "load Prefabs/BattleTest2", "click BattleTest2 StartBattle");
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "the test team's battle is replayed");
                game.Do("frames 60", "click MenuBattleResultPVE OnOK");
                Assert.True(game.RunUntil(() => !Singleton<MenuBattleResultPVE>.ins.IsShown && !Singleton<MenuBattle>.ins.IsShown), "the battle is over");

                // the BattleTest scene replays the log file it finds (as a chip PVP's: a fragment of chip 8701 won)
                BattleLog log = TestGame.LocalBattle(3, new[] { 8104, 8105 }, new[] { 8101, 8102 });
                // m_soulFragment is set to chip 8701 so the result screen lists that chip's
                // fragment, as a chip PVP's result would.
                log.m_battleResult.m_soulFragment = new[] { 8701 };
                // BattleLog.xml is the file the BattleTest scene replays on start.
                log.Save("BattleLog.xml");
                UnityEngine.Engine.Reset();
                new Host.Player("BattleTest").Start();
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the log file is replayed");
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "to its result");
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbName \"艾琳的碎片\"")), "the chip's name in the game's language");
            }
        }
    
        [Fact]
        public void AnEmptyFormationIsRefused()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState p = game.PrepareTower("battler");
                // Both formations become 12 zeros, so no slot holds a maid.
                p.Info.profile.formation = new long[12];
                p.Info.profile.tower_formation = new long[12];
                game.EnterLobby("battler");
                // the tower checks its formation before the battle
                BattleProxy.StartTowerBattle(8801, 0, Singleton<PlayerInfoManager>.ins.LocalPlayer.towerInfo[0], null);
                Assert.True(game.RunUntil(() => game.MessageBoxText != null));
                Assert.Equal(Localization.instance.Get("ERR_NoAliveMaids"), game.MessageBoxText);
                Assert.False(Singleton<MenuBattlePrepare>.ins.IsShown);
                game.Do("click MenuMessageBox OnOK", "frames 10");
                // a stage battle goes to the server, which refuses it; the prepare screen stays
                BattleProxy.StartPVEBattle(8201, null, E_BattleAssistType.NPC, 0);
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => game.MessageBoxText != null && game.MessageBoxText.Contains("阵容中没有女仆")), "the server's refusal is shown");
                Assert.True(Singleton<MenuBattlePrepare>.ins.IsShown);
                Assert.Null(Singleton<MenuBattlePrepare>.ins.m_battleLog);
            }
        }

        [Fact]
        public void SweepAndPvpAreRefusedWithoutWhatTheyNeed()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState p = game.Server.World.Find("battler");
                // Sweep points and money are set before login, so the client starts with 3 points
                // and no money.
                p.Info.profile.sweepPoint = 3;
                p.Info.profile.money = 0;
                game.EnterLobby("battler");
                // a stage never cleared cannot be swept
                Singleton<MenuQuickBattleResultPVE>.ins.Show(null, 8301, 1);
                Assert.True(game.RunUntil(() => game.MessageBoxText != null), "the sweep is refused");
                Assert.Contains("这一关还没有通关", game.MessageBoxText);
                Assert.Equal(3, p.Info.profile.sweepPoint);
                Assert.False(Singleton<MenuQuickBattleResultPVE>.ins.IsShown);
                game.Do("click MenuMessageBox OnOK", "frames 10");
                // PVP costs the match money of the player's level
                game.Do("click MenuLobby OnBattle");
                Assert.True(game.RunUntil(() => Singleton<MenuPVP>.ins.IsShown), "the PVP menu opens");
                // With 0 money the PVP search is refused, and the prepare menu is not shown.
                game.Do("frames 5", "click MenuPVP OnSearch");
                Assert.True(game.RunUntil(() => game.MessageBoxText != null), "the search is refused");
                Assert.Contains(Localization.instance.Get("PVP_MoneyNotEnough"), game.MessageBoxText);
                Assert.False(Singleton<MenuBattlePrepare>.ins.IsShown);
            }
        }
    }
}
