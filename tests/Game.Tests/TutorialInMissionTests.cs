/*
 * Plays the tutorials that sit inside a mission and checks what they leave on the server.
 * EnterTutorialMission returns the server's PlayerState for the player it sets up, so the tests
 * can read the maids, formation, pots and mission progress afterwards. TapThroughTutorial taps
 * until its predicate holds and returns the ids of the steps that showed, in order, so the exact
 * sequence of steps can be asserted. The replay test shows that a finished mission played again
 * yields no steps and changes nothing. The last test checks the text shown when the player taps a
 * locked button.
 */
using Xunit;

namespace Game.Tests
{
    public class TutorialInMissionTests
    {
        [Fact]
        public void AlchemyTutorialMakesItsMaidsTheAlchemistsAndTheMissionGoesOn()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState p = game.EnterTutorialMission(1);
                Assert.Equal("EP1. 炼金与战斗道具", game.LabelText("m_lbSectionName"));
                // Stops on ep10_13 while its step is still shown, so the pot's result can be read
                // before the tutorial moves on; the remaining steps are appended below.
                var steps = game.TapThroughTutorial(() => Singleton<MenuCommonTutorial>.ins.IsShown && game.CurrentStep.m_data.m_id == "ep10_13");
                // the pot of the tutorial's own player: the first formula loaded, started, finished at once and its product taken
                Assert.Equal(22, SingletonProvider<DataCenter>.Instance.mTutorialPlayer.profile.Aexp);
                steps.AddRange(game.TapThroughTutorial(() => Singleton<TutorialManager>.ins.CurTutorialName == "BGB2_BattleItem"));
                // The full ordered list of steps that showed; ep10_8 and ep10_10 are not among
                // them.
                Assert.Equal(new[] { "ep10_0", "ep10_1", "ep10_2", "ep10_3", "ep10_4", "ep10_5", "ep10_6", "ep10_7", "ep10_9", "ep10_11", "ep10_12", "ep10_13" }, steps);

                // the maids it showed are the player's and the first pot's alchemists, on the server and in the client
                long m1001 = p.Info.maidList.Find(m => m.configid == 1001).id, m2011 = p.Info.maidList.Find(m => m.configid == 2011).id;
                // The client's copy of the formation changes only when it comes back from the
                // server, so the test waits for it before comparing the server side.
                Assert.True(game.RunUntil(() => Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.alchemyformation[1] == m2011), "the formation comes back");
                // Only the first four formation slots are compared; the two unused ones hold 0.
                Assert.Equal(new long[] { m1001, m2011, 0, 0 }, System.Linq.Enumerable.Take(p.Info.profile.alchemyformation, 4));
                // The first pot's members are the same two maids, in the same order as the
                // formation.
                Assert.Equal(new long[] { m1001, m2011 }, p.Info.pots[0].memberIds);
                // After the alchemy part, the mission moves on to the state the battle-item test
                // enters with.
                Assert.Equal(2, p.Info.profile.missionState);
            }
        }

        [Fact]
        public void BattleItemTutorialCarriesAnItemIntoItsBattleAndTheMissionGoesOn()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState p = game.EnterTutorialMission(2);
                // Stops where the item selection and the tutorial overlay are both open on step
                // ep7_11, so the offered item can be checked before that step is tapped.
                var steps = game.TapThroughTutorial(() => Singleton<MenuItemSelection>.ins.IsShown && Singleton<MenuCommonTutorial>.ins.IsShown && game.CurrentStep.m_data.m_id == "ep7_11");
                Assert.Equal(new[] { "ep7_40", "ep7_8", "ep7_9", "ep7_10" }, steps);
                // The item's localized name must appear somewhere in the screen text.
                Assert.Contains(Localization.instance.Get("ITEM_7301_NAME"), game.Screen);   // the player's battle item is offered

                // the item goes into the formation's first slot, then the battle with its item bar and two pauses
                game.TapTutorialStep();
                // The menu's item slots are in a non-public field, so they are read by reflection;
                // slot 0 must hold item 7301 after the step.
                Assert.Equal(7301, ((int[])typeof(UIMenuMaidFormation).GetField("m_itemFormation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .GetValue(Singleton<MenuMaidFormation>.ins.m_menuCtrl))[0]);
                // The rest of the tutorial, up to the point where the origin story begins, must be
                // these three steps.
                steps = game.TapThroughTutorial(() => Singleton<TutorialManager>.ins.CurTutorialName == "BGBM_Origin");
                Assert.Equal(new[] { "ep5_1", "ep7_51", "ep7_52" }, steps);
                Assert.Equal(6, p.Info.profile.missionState);
            }
        }

        [Fact]
        public void OriginStoryEndsTheMissionAndOpensTheNextOne()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState p = game.EnterTutorialMission(6);
                // Waits for the book and its first page's text, so the tutorial below starts from
                // the story itself.
                Assert.True(game.RunUntil(() => Singleton<MenuStoryBook>.ins.IsShown && game.LabelText("m_lbLeft") == "很久很久以前，魔王的城堡里空无一人。"), "the story book opens");
                // The story has dialogue but no steps, so the list of steps is empty.
                Assert.Empty(game.TapThroughTutorial(() => Singleton<MenuMissionResult>.ins.IsShown));
                // Finishing the story moves the mission id on and resets the mission state to 0.
                Assert.Equal(97901, p.Info.profile.missionId);
                Assert.Equal(0, p.Info.profile.missionState);
            }
        }

        [Fact]
        public void ReplayedTutorialMissionOnlyTellsItsStoriesAndChangesNothing()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState p = game.Server.World.Find("inmission");
                // Set on the server before login, so the client sees the tutorials' mission as
                // already done.
                p.Info.profile.missionId = 97901;   // the tutorials' mission done
                game.LogIn("inmission", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
                game.Do("frames 5", "click MenuLobby OnMission");
                // The hint text is empty until the mission menu has filled in, so that is waited
                // for as well.
                Assert.True(game.RunUntil(() => Singleton<MenuMission>.ins.IsShown && Singleton<MenuMission>.ins.m_menuCtrl.m_lbHintText.text != ""), "the missions open");
                UIMenuMission menu = Singleton<MenuMission>.ins.m_menuCtrl;
                // Unity's SendMessage calls the handlers by name: the recall view opens, then the
                // chapter at index 2 and its first section are picked.
                menu.SendMessage("OnRecall");
                menu.m_recall.SendMessage("OnMissionChapter", menu.m_recall.m_gridChapter.transform.GetChild(2).gameObject);
                Assert.Equal("EP1. 炼金与战斗道具", menu.m_recall.m_gridSection.transform.GetChild(0).GetComponent<UIMissionInfo>().m_lbSectionName.text);
                menu.m_recall.SendMessage("OnMissionSection", menu.m_recall.m_gridSection.transform.GetChild(0).gameObject);

                // the three tutorials' dialogues and the story book, no steps; the maids and the mission stay as they were
                int maids = p.Info.maidList.Count;
                // Both stretches return no steps: the replay only plays the dialogues and the
                // story book.
                Assert.Empty(game.TapThroughTutorial(() => Singleton<TutorialManager>.ins.CurTutorialName == "BGBM_Origin"));
                Assert.Empty(game.TapThroughTutorial(() => !Singleton<TutorialManager>.ins.IsInTutorial && !Singleton<MenuPlot>.ins.IsShown));
                game.Do("frames 30");
                Assert.Equal(maids, p.Info.maidList.Count);
                Assert.Equal(97901, p.Info.profile.missionId);
                // No mission entities are created on the server for the replay.
                Assert.Null(p.MissionEntities);
            }
        }

        [Fact]
        public void LockedAlchemyButtonNamesTheMissionThatOpensIt()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("inmission", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
                // The click path goes through the lock object's ButtonLock child to its
                // OnLockClicked handler.
                game.Do("frames 5", "click m_btnAlchemyLock/ButtonLock OnLockClicked");
                Assert.True(game.RunUntil(() => game.MessageBoxText != null));
                // The message names the mission and the level that unlock the button.
                Assert.Equal("完成炼金与战斗道具后解锁（等级1）", game.MessageBoxText);
            }
        }
    }
}
