/*
 * Covers tutorials that the client records itself in the CLIENT_TUTORIAL player pref.
 * ClientTutorialDone checks that list once no tutorial is on. TapClientSteps waits for each step
 * id in the given order, so a step shown out of order fails its wait.
 */
using GameServer;
using Xunit;

namespace Game.Tests
{
    public class TutorialClientTests
    {
        [Fact]
        public void PvpResultsTutorialLeadsIntoTheTempleAsOneTutorial()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobby("battler");
                game.Do("click MenuLobby OnBattle");
                Assert.True(game.RunUntil(() => Singleton<MenuPVP>.ins.IsShown), "the PVP menu opens");
                game.TapClientSteps("ep19_1", "ep19_2", "ep19_3", "ep19_4");
                Assert.True(game.ClientTutorialDone(Tutorial.PVP));

                game.Do("click MenuPVP OnSearch");
                game.FightFromPrepare();
                // The PVP fight gets 12000 frames, six times RunUntil's default.
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVP>.ins.IsShown, 12000), "the PVP result shows");
                // the result's OK, then the temple button; the temple opened by the tutorial explains itself in it
                game.TapClientSteps("ep20_1", "ep20_2");
                // No step is tapped between ep20_2 and ep20_4; the temple must open from the
                // tutorial's own flow in between.
                Assert.True(game.RunUntil(() => Singleton<MenuPVPTemple>.ins.IsShown), "the temple opens");
                game.TapClientSteps("ep20_4", "ep20_5");
                Assert.True(game.ClientTutorialDone(Tutorial.Temple));
                // The PVP result is expected to be closed once the temple tutorial ends.
                Assert.False(Singleton<MenuBattleResultPVP>.ins.IsShown);
            }
        }

        [Fact]
        public void TowerShowsItsClimbTutorialFirstAndTheQuickBattleOneOnTheNextEntry()
        {
            using (TestGame game = new TestGame())
            {
                // cl_towa: VIP 3, tower 1 reached floor 3 before and started again from floor 1
                game.EnterLobby("cl_towa");
                game.Do("click MenuLobby OnTower");
                Assert.True(game.RunUntil(() => Singleton<MenuTower>.ins.IsShown), "the tower menu opens");
                game.Do("click MenuTower BtnEnterTower");
                game.ConfirmMessage();   // the first climb's prompt
                game.TapClientSteps("ep28_1", "ep28_2", "ep28_3");
                Assert.True(game.ClientTutorialDone(Tutorial.Tower));
                // ClientTutorialDone waits until no tutorial is on, then finds TowerQB absent from
                // the saved list.
                Assert.False(game.ClientTutorialDone(Tutorial.TowerQB));   // one tutorial at a time

                // Leaving and entering again is what brings up the quick battle step.
                game.Do("click MenuTower BtnBack", "frames 5", "click MenuTower BtnEnterTower");
                game.TapClientSteps("ep28_5");
                Assert.True(game.ClientTutorialDone(Tutorial.TowerQB));

                // once each
                game.Do("click MenuTower BtnBack", "frames 5", "click MenuTower BtnEnterTower", "frames 60");
                // A third entry, given 60 frames, shows no tutorial step.
                Assert.False(Singleton<MenuCommonTutorial>.ins.IsShown);
            }
        }

        [Fact]
        public void WorldMapsActivityTutorialOpensThePanelAndTheFirstSweepWaitsForItsTutorial()
        {
            using (TestGame game = new TestGame())
            {
                // cl_gobby: level 12, the goblins' nest (98201, an activity stage that can be swept) cleared once
                UIMenuWorldMap map = game.OpenWorldMap("cl_gobby");
                game.TapClientSteps("ep27_4", "ep27_5", "ep27_6");   // the activity button, then the first banner
                Assert.True(game.ClientTutorialDone(Tutorial.Activity));
                Assert.Equal("哥布林讨伐(普通)", map.m_lblStageName.text);
                Assert.False(map.m_btnQuickBattle.activeSelf);   // not cleared yet: no sweep

                game.Do("click 98201", "frames 5");
                // Clicking the cleared stage 98201 is what turns the sweep button on.
                Assert.True(map.m_btnQuickBattle.activeSelf);
                PlayerState p = game.Server.World.Find("cl_gobby");
                game.Do("click MenuWorldMap OnQuickBattle");
                // The text that ConfirmMessage returns must equal the localized TTR_Sweep entry.
                Assert.Equal(Localization.instance.Get("TTR_Sweep"), game.ConfirmMessage());
                Assert.True(game.ClientTutorialDone(Tutorial.Sweep));
                Assert.Equal(2, p.Info.profile.sweepPoint);   // the first press only explains

                game.Do("click MenuWorldMap OnQuickBattle");
                // The second press spends one sweep point, 2 to 1, and opens the sweep result.
                Assert.True(game.RunUntil(() => p.Info.profile.sweepPoint == 1 && Singleton<MenuQuickBattleResultPVE>.ins.IsShown), "the stage is swept");
                Assert.Equal(3100, p.Info.profile.money);
                Assert.Equal(p.Info.profile.AP, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP);   // the stage's AP spent, not full
            }
        }
    }
}
