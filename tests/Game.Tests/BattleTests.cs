using System.Collections.Generic;
using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        [Fact]
        public void StageBattleIsFoughtOnTheServerReplayedAndRewarded()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("battler");
                BattleLog finished = null;
                BattleProxy.StartPVEBattle(8201, log => finished = log, E_BattleAssistType.NPC, 8110);
                Assert.True(game.RunUntil(() => Singleton<MenuBattlePrepare>.ins.IsShown), "the prepare screen opens");
                game.DragMaid(1, 4);
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the replay starts");
                List<BattleUnit> mine = Singleton<MenuBattlePrepare>.ins.m_battleLog.m_init.Team1Units;
                Assert.Equal(4, mine.Find(x => x.m_cardID == 8001).m_position);
                Assert.Equal(5, mine.Find(x => x.m_cardID == 8110 && x.HasAttribute(E_BattleUnitType.Assist)).m_position);
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "the result shows");
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbCount \"x120\"")), "the money won is shown");
                Assert.Contains("m_lbName \"魔石\"", game.Screen);
                PlayerState p = game.Server.World.Find("battler");
                Assert.Equal(3120, p.Info.profile.money);
                Assert.Equal(3120, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money);
                Assert.Equal(2, Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList[0].lv);
                game.Do("click MenuBattleResultPVE OnOK");
                Assert.True(game.TapThroughLevelUps(() => finished != null), "the battle ends back where it began");
                Assert.True(finished.IsVictory());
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
                List<E_BattleAction> kinds = log.m_roundList.ConvertAll(r => r.m_actionList).SelectMany(x => x).Select(a => a.Action).Distinct().ToList();
                Assert.Contains(E_BattleAction.Skill, kinds);
                Assert.Contains(E_BattleAction.Effect, kinds);
                Assert.Contains(E_BattleAction.BattleItem, kinds);
                BattleView.Play(log);
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the replay starts");
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 12000), "the replay reaches the result");
                BattleRound last = log.m_roundList[log.m_roundList.Count - 1];
                List<BattleUnit> foes = log.m_init.Team2Units;
                for (int i = 0; i < foes.Count; i++) Assert.Equal(last.m_curTeam2HPs[i], System.Math.Max(0, foes[i].GetState<BUS_Replay>().CurHealth));
                Assert.Contains("m_lbRound \"" + log.m_roundList.Count + "/10\"", game.Screen);
            }
        }
    
        [Fact]
        public void PvpFightFromTheLobbyAgainstAnotherPlayersMaids()
        {
            using (TestGame game = new TestGame())
            {
                // the search finds only players who hold the chip fought for
                game.Server.World.Find("rival").Info.chipList.Add(new ChipInfo { configid = 8701, amount = 1 });
                game.EnterLobby("battler");
                game.Do("click MenuLobby OnBattle");
                Assert.True(game.RunUntil(() => Singleton<MenuPVP>.ins.IsShown), "the PVP menu opens");
                Singleton<MenuPVP>.ins.m_meunCtrl.SendMessage("ClickChip", 3);
                game.Do("frames 5", "click MenuPVP OnSearch");
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVP>.ins.IsShown, 12000), "the PVP result shows");
                BattleLog log = Singleton<MenuBattlePrepare>.ins.m_battleLog;
                Assert.Equal(new[] { 8002, 8003 }, log.m_init.Team2Units.ConvertAll(u => u.m_cardID).ToArray());
                PlayerState p = game.Server.World.Find("battler");
                Assert.Equal(3000 - 1, p.Info.profile.money);
                if (log.IsVictory())
                {
                    Assert.Equal(1, p.Info.chipList.Find(c => c.configid == 8701).amount);
                    Assert.Contains("战胜了Rival", game.Screen);
                }
                else Assert.Contains("败给了Rival", game.Screen);
                game.Do("frames 60", "click MenuBattleResultPVP OnOK");
                Assert.True(game.RunUntil(() => !Singleton<MenuBattle>.ins.IsShown && Singleton<MenuPVP>.ins.IsShown), "back on the PVP menu");
            }
        }
    
        [Fact]
        public void TowerQuickBattleGoesStraightToTheResultAndMovesTheTowerOn()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState p = game.PrepareTower("battler");
                game.EnterLobby("battler");
                BattleLog finished = null;
                TowerInfo tower = Singleton<PlayerInfoManager>.ins.LocalPlayer.towerInfo[0];
                BattleProxy.StartTowerBattle(8801, 1, tower, log => finished = log);
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 3000), "the result shows");
                Assert.False(Singleton<MenuBattle>.ins.IsShown);
                Assert.Equal(2, p.Info.towerInfo[0].state);
                Assert.Equal(80, p.Info.towerInfo[0].once_score);
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbCount \"x80\"")), "the tower score is shown");
                Assert.Equal(2, Singleton<PlayerInfoManager>.ins.TowerEngine.GetTowerInfo(1).state);
            }
        }
    
        [Fact]
        public void SocialBossIsBeatenAndItsGiftBoxOpened()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState rival = game.Server.World.Find("rival");
                rival.SocialBoss = new AssistBossInfo { nPlayerID = (int)rival.Info.id, nLv = 3, nBossID = 8901, nCloneID0 = 8902, sPlayerName = "Rival" };
                game.EnterLobby("battler");
                BattleLog finished = null;
                BattleProxy.StartBossBattle((int)rival.Info.id, 3, rival.SocialBoss, log => finished = log);
                Assert.True(game.RunUntil(() => Singleton<MenuBattlePrepare>.ins.IsShown), "the prepare screen opens");
                Assert.Equal(2, Singleton<MenuBattlePrepare>.ins.m_menuCtrl.m_units.FindAll(u => u.m_playerID == 1).Count);
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVBoss>.ins.IsShown, 12000), "the boss result shows");
                Assert.True(Singleton<MenuBattlePrepare>.ins.m_battleLog.IsVictory());
                Assert.Equal(1, rival.SocialBoss.nState);
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_giftTxt1 \"魔像的礼盒\"")), "the gift box is offered");
                game.Do("click 8602");
                Assert.True(game.RunUntil(() => game.Screen.Contains("lbl_countX \"x2\"")), "the box's contents are shown");
                PlayerState p = game.Server.World.Find("battler");
                Assert.Equal(2, p.Info.itemList.Find(x => x.configid == 8601).amount);
                Assert.Equal(0, p.Info.itemList.Find(x => x.configid == 8602).amount);
            }
        }
    
        [Fact]
        public void LadderFightChangesTheLadderScore()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("battler");
                BattleLog finished = null;
                UIMenuPVPRank.SendPVPLadderSearchRequest(0, () => BattleProxy.StartLadderBattle(l => finished = l, true));
                Assert.True(game.RunUntil(() => Singleton<MenuBattlePrepareLadder>.ins.IsShown), "the ladder prepare screen opens");
                game.Do("frames 5", "click MenuBattlePrepareLadder OnBattle");
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultLadder>.ins.IsShown, 12000), "the ladder result shows");
                BattleLog log = Singleton<MenuBattlePrepareLadder>.ins.m_battleLog;
                PlayerState p = game.Server.World.Find("battler");
                Assert.Equal(log.IsVictory() ? 20 : 0, p.LadderScore);
                Assert.Contains(log.IsVictory() ? "天梯积分+20" : "天梯积分-0", game.Screen);
                game.Do("frames 60", "click MenuBattleResultLadder OnOK");
                Assert.True(game.RunUntil(() => finished != null), "the ladder battle ends");
            }
        }
    
        [Fact]
        public void SweepingAClearedStageRewardsWithoutABattle()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState p = game.Server.World.Find("battler");
                StageInfoData record = new StageInfoData { configid = 1, firstCompeleted = 1 };
                p.Stages[8301] = new List<StageInfoData> { record };
                p.Info.profile.sweepPoint = 3;
                int ap = p.Info.profile.AP;
                game.EnterLobby("battler");
                bool closed = false;
                Singleton<MenuQuickBattleResultPVE>.ins.Show(() => closed = true, 8301, 1);
                Assert.True(game.RunUntil(() => Singleton<MenuQuickBattleResultPVE>.ins.IsShown), "the sweep result shows");
                Assert.True(game.RunUntil(() => game.Screen.Contains("m_lbCount \"x50\"")), "the coins are shown");
                Assert.Contains("m_lbName \"魔石\"", game.Screen);
                Assert.Equal(ap - 5, p.Info.profile.AP);
                Assert.Equal(2, p.Info.profile.sweepPoint);
                Assert.Equal(3050, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money);
                game.Do("click MenuQuickBattleResultPVE OnOK");
                Assert.True(game.TapThroughLevelUps(() => closed), "the sweep result closes");
                Assert.True(game.RunUntil(() => record.achievementCompeleted[0] == 1), "the collected item is recorded on the stage");
            }
        }
    
        [Fact]
        public void BattleTestScenesFightATestTeamAndReplayALogFile()
        {
            using (TestGame game = new TestGame())
            {
                // the scene of the BattleTest2 tool, as the host starts it (a new run of the program: the built-in
                // tables): a test team against a stage's NPCs, the team the scene's object holds
                UnityEngine.Engine.Reset();
                typeof(StaticConfigure).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
                Host.Player tool = new Host.Player("BattleTest2");
                tool.Start();
                tool.Execute("click BattleTest2 StartBattle");
                Assert.True(game.RunUntil(() => game.MessageBoxText != null), "an empty team is refused");
                Assert.Contains("[ERR_MY_TEAM]Maid count is zero.", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK", "load Prefabs/BattleTest2", "click BattleTest2 StartBattle");
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "the test team's battle is replayed");
                game.Do("frames 60", "click MenuBattleResultPVE OnOK");
                Assert.True(game.RunUntil(() => !Singleton<MenuBattleResultPVE>.ins.IsShown && !Singleton<MenuBattle>.ins.IsShown), "the battle is over");

                // the BattleTest scene replays the log file it finds
                TestGame.LocalBattle(3, new[] { 8104, 8105 }, new[] { 8101, 8102 }).Save("BattleLog.xml");
                UnityEngine.Engine.Reset();
                new Host.Player("BattleTest").Start();
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the log file is replayed");
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "to its result");
            }
        }
    
        [Fact]
        public void AnEmptyFormationIsRefused()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState p = game.PrepareTower("battler");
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
                game.Do("frames 5", "click MenuPVP OnSearch");
                Assert.True(game.RunUntil(() => game.MessageBoxText != null), "the search is refused");
                Assert.Contains(Localization.instance.Get("PVP_MoneyNotEnough"), game.MessageBoxText);
                Assert.False(Singleton<MenuBattlePrepare>.ins.IsShown);
            }
        }
    
        [Fact]
        public void AMaidMetInAStageBattleIsCaughtWithAContract()
        {
            using (TestGame game = new TestGame())
            {
                PlayerState p = game.Server.World.Find("battler");
                game.Server.World.AddItem(p, MenuMaidCatch.SMALL_CONTACT_ID, 2);
                game.EnterLobby("battler");
                BattleLog finished = null;
                BattleProxy.StartPVEBattle(8203, log => finished = log, E_BattleAssistType.NPC, 0);
                game.FightFromPrepare();
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "the result shows");
                Assert.Equal(new[] { 8002 }, Singleton<MenuBattlePrepare>.ins.m_battleLog.m_battleResult.m_getMaids);
                game.Do("frames 60", "click MenuBattleResultPVE OnOK");
                Assert.True(game.TapThroughLevelUps(() => Singleton<MenuMaidCatch>.ins.IsShown), "the maid can be caught");
                Assert.Contains("m_lbSmallCount \"2\"", game.Screen);
                UIMaidInfo met = Singleton<MenuMaidCatch>.ins.m_menuCtrl.m_maidList.m_maidInfoList[0];
                game.Do("click " + met.name, "click MenuMaidCatch OnSmallContract", "frames 5");
                Assert.Contains("m_lbSmallCount \"1\"", game.Screen);
                game.Do("click MenuMaidCatch OnOK");
                Assert.True(game.RunUntil(() => p.Info.maidList.Count == 4), "the maid joins");
                Assert.Equal(8002, p.Info.maidList[3].configid);
                Assert.Equal(1, p.Info.itemList.Find(x => x.configid == MenuMaidCatch.SMALL_CONTACT_ID).amount);
                Assert.True(game.RunUntil(() => Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Count == 4), "the client has her too");
            }
        }
    }
}
