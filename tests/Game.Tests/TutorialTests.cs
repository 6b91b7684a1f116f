/*
 * Follows players through the client's tutorials: naming the role and fighting the scripted first
 * battle, a gacha tutorial before a mission, a feature tutorial that runs once, the input each
 * kind of step accepts, a locked button's message, and resuming the guide with its talking
 * characters. The accounts "newbie", "alice" and "inmission" come from the test server's world,
 * while "tutee" is created inside its test. Each test logs in, waits with RunUntil for the menu it
 * needs, then taps steps or sends clicks through Do. Results are checked on the client's menus and
 * labels, in PlayerPrefs and in the server's PlayerState.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void NewPlayerNamesTheRoleAndFightsTheScriptedFirstBattle()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("newbie", "pw");
                Assert.True(game.RunUntil(() => Singleton<MenuRoleCreate>.ins.IsShown), "the role is created first");
                // The guide's first state is already saved under this user while the role is still
                // unnamed.
                Assert.Equal("BGS2_MaouBattle@newbie", PlayerPrefs.GetString("beginnerguidestate"));

                // an empty or banned name: the code's message, and the confirmation does not come
                game.Do("type Input  ", "frames 3");
                Assert.Equal("名字不能为空", game.LabelText("errorMessage"));
                game.Do("type Input GM_Nana", "frames 3", "click MenuRoleCreate OnButtonClickSure", "frames 3");
                Assert.Equal("名字含有禁用词", game.LabelText("errorMessage"));
                // The banned name stopped the confirm, so no message box is open.
                Assert.Null(game.MessageBoxText);

                // A valid name, the confirm button, then OK on the confirmation box.
                game.Do("type Input Nana", "frames 3", "click MenuRoleCreate OnButtonClickSure", "frames 3", "click MenuMessageBox OnOK");
                Assert.True(game.RunUntil(() => !Singleton<MenuRoleCreate>.ins.IsShown), "the role is made");
                // The new name is checked on the server's copy of the player.
                Assert.Equal("Nana", game.Server.World.Find("newbie").Info.profile.name);

                // the scripted battle: tap, drag a maid onto another place, highlight, start; then the boss scene
                game.TapTutorialStep();
                // The second step must be a drag and drop, the one tested closely in
                // TutorialStepsGoOnOnlyWithTheTouchTheyAskFor.
                Assert.Equal(E_TutorialType.DragAndDrop, game.CurrentStep.m_data.m_type);
                game.TapTutorialStep();
                game.TapTutorialStep();
                game.TapTutorialStep();
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the battle plays");
                game.TapTutorialStep();
                game.TapTutorialStep();
                // Two steps during the battle, then a longer wait for the guide to move from the
                // battle to the story.
                Assert.True(game.RunUntil(() => BeginnerGuideManager.Instance().CurrentState == "BGS_CreateRole", 4000), "the guide goes on to the story");
                Assert.Equal("BGS_CreateRole@newbie", PlayerPrefs.GetString("beginnerguidestate"));

                // the story: the chapter card, then the guide characters talk
                Assert.True(game.RunUntil(() => Singleton<MenuMissionStart>.ins.IsShown && !Singleton<MenuBlackScreen>.ins.IsShown));
                game.Do("frames 10", "click MenuMissionStart OnOK");
                // The story label shows the localized text for PLOT_1_1 once the guide character
                // talks.
                Assert.True(game.RunUntil(() => game.LabelText("Lab") == Localization.instance.Get("PLOT_1_1")), "the guide character talks");
            }
        }
    
        [Fact]
        public void GachaTutorialBeforeAMissionGivesItsMaidAndMovesTheFlagOn()
        {
            using (TestGame game = new TestGame())
            {
                // Kept so the server side can be checked after the tutorial.
                GameServer.PlayerState alice = game.Server.World.Find("alice");   // the guide's two maids in her formation
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");

                game.Do("frames 5", "click MenuLobby OnMission");
                Assert.True(game.RunUntil(() => Singleton<MenuTutorial>.ins.IsShown));
                // The lobby's mission button opens this tutorial first, at the section shown.
                Assert.Equal("EP5. 召唤", game.LabelText("m_lbSectionName"));
                game.Do("click MenuTutorial OnEnter");

                game.TapThroughDialogue();
                game.TapTutorialStep();
                // The first step opens the gacha, and the second draws the maid shown next.
                Assert.True(Singleton<MenuGacha>.ins.IsShown, "the step opens the gacha");
                game.TapTutorialStep();
                Assert.True(game.RunUntil(() => Singleton<MenuGetMaid>.ins.IsShown));
                game.Do("frames 5", "click MenuGetMaid OnBack");
                game.TapThroughDialogue();
                Assert.True(game.RunUntil(() => Singleton<MenuMissionResult>.ins.IsShown));
                game.Do("frames 30", "click MenuMissionResult OnHide");

                // the next tutorial before a mission; the server has the flag, the reward and the maid
                Assert.True(game.RunUntil(() => alice.Info.profile.tutorialIndex == 1 && Singleton<MenuTutorial>.ins.IsShown));
                // The server holds the money the test expects after the reward.
                Assert.Equal(6000, alice.Info.profile.money);
                Assert.Contains(alice.Info.maidList, m => m.configid == 3005);
                // The drawn maid with config id 3005 is placed in formation slot 2; the client
                // sends this later, so it is waited for.
                Assert.True(game.RunUntil(() => alice.Info.profile.formation[2] == alice.Info.maidList.Find(m => m.configid == 3005).id), "the new maid joins the formation");
            }
        }
    
        [Fact]
        public void FeatureTutorialRunsOnceAndIsKeptInThePlayerPrefs()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");

                // the soul-give menu, and its tutorial step by step
                game.Do("frames 5", "click MenuLobby OnSoulGive");
                Assert.True(game.RunUntil(() => Singleton<MenuMaidGive>.ins.IsShown));
                // The soul-give tutorial has two steps.
                for (int i = 0; i < 2; i++) game.TapTutorialStep();
                Assert.True(game.RunUntil(() => !Singleton<TutorialManager>.ins.IsInTutorial), "the tutorial ends");
                // The finished tutorial is recorded in the CLIENT_TUTORIAL pref; Contains passes
                // even if other entries share the string.
                Assert.Contains("17", PlayerPrefs.GetString("CLIENT_TUTORIAL"));

                // once only
                game.Do("click MenuMaidGive OnBack", "frames 30", "click MenuLobby OnSoulGive", "frames 60");
                Assert.True(game.RunUntil(() => Singleton<MenuMaidGive>.ins.IsShown));
                // Without the overlay, the tutorial did not run a second time.
                Assert.False(Singleton<MenuCommonTutorial>.ins.IsShown);
            }
        }
    
        [Fact]
        public void TutorialStepsGoOnOnlyWithTheTouchTheyAskFor()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("newbie", "pw");
                Assert.True(game.RunUntil(() => Singleton<MenuRoleCreate>.ins.IsShown));
                game.Do("type Input Nana", "frames 3", "click MenuRoleCreate OnButtonClickSure", "frames 3", "click MenuMessageBox OnOK");
                // The first step is tapped so that the drag-and-drop step ep0_2 comes next.
                game.TapTutorialStep();

                // drag and drop: a drop beside the target does not count, a drop on it does
                Assert.True(game.RunUntil(() => Singleton<MenuCommonTutorial>.ins.IsShown && game.CurrentStep.m_data.m_id == "ep0_2"));
                // Dropping the drag collider on itself misses the target, so the step stays at
                // ep0_2.
                game.Do("frames 5", "drag m_transDragCollider m_transDragCollider", "frames 5");
                Assert.Equal("ep0_2", game.CurrentStep.m_data.m_id);
                // Dropping it on the drop collider completes the step.
                game.Do("drag m_transDragCollider m_transDropCollider");

                // a highlight goes on with a tap anywhere; a tap-the-area step only with a tap on its area
                Assert.True(game.RunUntil(() => Singleton<MenuCommonTutorial>.ins.IsShown && game.CurrentStep.m_data.m_id == "ep0_3"));
                Assert.Equal(E_TutorialType.Highlight, game.CurrentStep.m_data.m_type);
                // A screen click is enough for a highlight step.
                game.Do("frames 5", "click MenuCommonTutorial OnScreenClicked");
                Assert.True(game.RunUntil(() => Singleton<MenuCommonTutorial>.ins.IsShown && game.CurrentStep.m_data.m_id == "ep0_4"));
                // A screen click on the tap-the-area step ep0_4 does nothing; the 30 frames give
                // the battle time to open if the click had counted.
                game.Do("frames 5", "click MenuCommonTutorial OnScreenClicked", "frames 30");
                Assert.False(Singleton<MenuBattle>.ins.IsShown);
                // Only a click on the step's area starts the battle.
                game.Do("click MenuCommonTutorial OnAreaClicked");
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the tapped area starts the battle");
            }
        }

        [Fact]
        public void LockedLobbyButtonNamesTheTutorialThatOpensIt()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
                // The shop's lock button, reached by its child path like the alchemy lock in
                // TutorialInMissionTests.
                game.Do("frames 5", "click m_btnShopLock/ButtonLock OnLockClicked");
                Assert.True(game.RunUntil(() => game.MessageBoxText != null));
                // The message names what unlocks the shop and at what level.
                Assert.Equal("完成商店后解锁（等级1）", game.MessageBoxText);
            }
        }

        [Fact]
        public void GuideResumesWhereItWasAndItsCharactersTakeTurnsToTalk()
        {
            using (TestGame game = new TestGame())
            {
                // a player who left the guide after the story's first part
                GameServer.PlayerState p = game.Server.World.Create("tutee", "pw");
                p.Info.profile.name = "Tutee";
                // The saved state puts the guide at BGS_GameTarget for this user, so it resumes
                // there after login.
                PlayerPrefs.SetString("beginnerguidestate", "BGS_GameTarget@tutee");
                game.LogIn("tutee", "pw");
                Assert.True(game.RunUntil(() => Singleton<MenuMissionStart>.ins.IsShown), "the guide resumes at the game's target");
                Assert.Equal("BGS_GameTarget", BeginnerGuideManager.Instance().CurrentState);
                Assert.Equal("EP2. 游戏目标", game.LabelText("m_lbSectionName"));

                game.Do("frames 10", "click MenuMissionStart OnOK");
                Assert.True(game.RunUntil(() => game.LabelText("Lab") == Localization.instance.Get("PLOT_3_1")), "the first character talks");
                // The first of the talking NPCs, cast so that its state machine can be read.
                GuideNPCController first = NPCFactory.Instance().TalkingNPCs[0] as GuideNPCController;
                // States are shared instances, so Assert.Same checks that the talk state is the
                // current one.
                Assert.Same(GuideNPCStateTalk.Instance(), first.StateMachine().CurrentState);

                // the second one talks, the first one waits
                game.Do("frames 40", "click PlotInput", "frames 40", "click PlotInput", "frames 40");
                // The first entry in TalkingNPCs changing is what shows that another character is
                // talking.
                Assert.True(game.RunUntil(() => NPCFactory.Instance().TalkingNPCs[0] != first), "the second character talks");
                // The new speaker has NId 2, and the first one is back to idle.
                Assert.Equal(2, NPCFactory.Instance().TalkingNPCs[0].NId);
                Assert.Same(GuideNPCStateIdle.Instance(), first.StateMachine().CurrentState);
                // both are characters of their own, not the player
                Assert.DoesNotContain(NPCFactory.Instance().AllDisplayNPC, npc => npc.GetNPC.Name == "Tutee");
                // The rest of the dialogue is tapped through so that the test ends with the talk
                // finished.
                game.TapThroughDialogue();
            }
        }
    }
}
