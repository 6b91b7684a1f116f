/*
 * Plays the three tutorials offered from the lobby's mission button. Each one runs in a fresh
 * TestGame, with alice's tutorialIndex set beforehand, and the test checks both the screens along
 * the way and what the server stored. Each tutorial that completes moves tutorialIndex up by one
 * (1 to 2, 2 to 3, 3 to 4). After the first two, the next tutorial's menu opens; the last one
 * leads to the missions instead. The number of taps between menu checks is fixed, so adding or
 * removing a step in a tutorial shifts where those checks land.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialBeforeMissionTests
    {
        [Fact]
        public void ShopTutorialShowsTheStoreGivesItsRewardAndTheNextTutorialsMaids()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.OpenTutorialBeforeMission(1);
                Assert.Equal("EP6. 商店", game.LabelText("m_lbSectionName"));
                game.Do("click MenuTutorial OnEnter");

                game.TapThroughDialogue();
                game.TapTutorialStep();
                // Each TapTutorialStep is followed at once by a menu check, so the first tap must
                // open the gacha and the second must switch to the store.
                Assert.True(Singleton<MenuGacha>.ins.IsShown, "the lobby's gacha button first");
                game.TapTutorialStep();
                Assert.True(Singleton<MenuStore>.ins.IsShown && !Singleton<MenuGacha>.ins.IsShown, "then the store");
                game.TapTutorialStep();
                game.TapTutorialStep();
                // After the third and fourth taps the purchase's message box is expected.
                Assert.Equal("购买成功", game.MessageBoxText);
                game.TapTutorialStep();
                Assert.False(Singleton<MenuStore>.ins.IsShown);
                game.TapThroughDialogue();
                Assert.True(game.RunUntil(() => Singleton<MenuMissionResult>.ins.IsShown));
                game.Do("frames 30", "click MenuMissionResult OnHide");

                // the next tutorial shows; the server has the flag, the reward and the formation tutorial's maids
                Assert.True(game.RunUntil(() => alice.Info.profile.tutorialIndex == 2 && Singleton<MenuTutorial>.ins.IsShown));
                Assert.Equal("EP7. 编队", game.LabelText("m_lbSectionName"));
                Assert.Equal(6000, alice.Info.profile.money);
                // Index 1 adds only the guide's maids at setup, so maids 1004 and 2028 found here
                // must have come from the server.
                Assert.Contains(alice.Info.maidList, m => m.configid == 1004);
                Assert.Contains(alice.Info.maidList, m => m.configid == 2028);
            }
        }

        [Fact]
        public void FormationTutorialSetsUpTheTeamsFightsAndKeepsTheComboTeam()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.OpenTutorialBeforeMission(2);
                Assert.Equal("EP7. 编队", game.LabelText("m_lbSectionName"));
                game.Do("click MenuTutorial OnEnter");
                game.TapThroughDialogue();
                game.TakeNewMaids(2);

                // the front team: the formation, then the maid selection; the combo team: its selection
                game.TapTutorialStep();
                Assert.True(Singleton<MenuMaidFormation>.ins.IsShown);
                game.TapTutorialStep();
                Assert.True(game.RunUntil(() => Singleton<MenuMaidSelection>.ins.IsShown));
                // Eight taps walk the front team's maid selection; the next check needs the combo
                // selection open right after the eighth.
                for (int i = 0; i < 8; i++) game.TapTutorialStep();
                Assert.True(Singleton<MenuComboSelection>.ins.IsShown, "the combo of the new maids is offered");
                // Three more taps leave the formation menu entirely.
                for (int i = 0; i < 3; i++) game.TapTutorialStep();
                Assert.False(Singleton<MenuMaidFormation>.ins.IsShown);

                // the player's info and spells, then a battle with the front team
                game.TapTutorialStep();
                game.TapTutorialStep();
                Assert.True(Singleton<MenuSpell>.ins.IsShown);
                game.TapTutorialStep();
                game.TapTutorialStep();
                // The battle is given up to 12000 frames, above RunUntil's default of 2000.
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 12000), "the battle reaches its result");
                Assert.DoesNotContain("战斗失败", game.Screen);   // the new team wins the scripted battle
                game.Do("frames 30", "click MenuBattleResultPVE OnOK");
                game.TapThroughLevelUps(() => Singleton<MenuPlot>.ins.IsShown);
                game.TapThroughDialogue();
                game.TakeNewMaids(1);
                game.TapThroughDialogue();
                Assert.True(game.RunUntil(() => Singleton<MenuMissionResult>.ins.IsShown));
                game.Do("frames 30", "click MenuMissionResult OnHide");

                // the flag, the story's maid, and the new maids kept as the combo team on the server
                Assert.True(game.RunUntil(() => alice.Info.profile.tutorialIndex == 3 && Singleton<MenuTutorial>.ins.IsShown));
                Assert.Contains(alice.Info.maidList, m => m.configid == TutorialManager.MAID5);
                // The stored ids are looked up by configid because the formation holds maid ids;
                // slots 4 and 5 must hold this pair.
                long c1 = alice.Info.maidList.Find(m => m.configid == 1004).id, c2 = alice.Info.maidList.Find(m => m.configid == 2028).id;
                Assert.True(game.RunUntil(() => alice.Info.profile.formation[4] == c1 && alice.Info.profile.formation[5] == c2), "the combo team is kept");
            }
        }

        [Fact]
        public void CarriageTutorialGivesItsMaidAndEndsTheTutorialsBeforeAMission()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.OpenTutorialBeforeMission(3);
                Assert.Equal("EP8. 马车", game.LabelText("m_lbSectionName"));
                game.Do("click MenuTutorial OnEnter");
                game.TapThroughDialogue();
                game.TakeNewMaids(1);
                game.TapThroughDialogue();
                Assert.True(game.RunUntil(() => Singleton<MenuMissionResult>.ins.IsShown));
                game.Do("frames 30", "click MenuMissionResult OnHide");

                // the last one: no tutorial follows, the missions open; the server has the flag, reward and maid
                Assert.True(game.RunUntil(() => alice.Info.profile.tutorialIndex == 4 && !Singleton<MenuTutorial>.ins.IsShown));
                Assert.Equal(6000, alice.Info.profile.money);
                Assert.Contains(alice.Info.maidList, m => m.configid == TutorialManager.MAID6);
                // Either the mission list or the world map counts as the missions opening.
                Assert.True(game.RunUntil(() => Singleton<MenuMission>.ins.IsShown || Singleton<MenuWorldMap>.ins.IsShown), "the missions open");
            }
        }

        [Fact]
        public void CarriageTutorialBelowItsLevelShowsTheLockAndItsButtonIsOff()
        {
            using (TestGame game = new TestGame())
            {
                // Level 4 is one below the level 5 that the lock label asks for.
                GameServer.PlayerState alice = game.OpenTutorialBeforeMission(3, lv: 4);
                game.Do("frames 5");
                Assert.Equal("需要等级5", game.LabelText("m_lbLock"));
                // The OK button's collider is off, so clicks cannot reach it; the index stays 3
                // because the tutorial was never entered.
                Assert.False(Singleton<MenuTutorial>.ins.m_menuCtrl.m_btnOKTrans.GetComponent<Collider>().enabled);
                Assert.Equal(3, alice.Info.profile.tutorialIndex);
            }
        }
    }
}
