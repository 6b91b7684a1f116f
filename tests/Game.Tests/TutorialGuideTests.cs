/*
 * Drives the whole client against an in-process test server through the beginner guide, from login
 * to the first steps after each chapter, asserting labels, the guide's state and the saved prefs
 * along the way. The guide's progress is kept in the "beginnerguidestate" pref as a state name, an
 * "@" and a user name. The first test seeds that pref before login and follows the guide from the
 * new maids to the exploring. The second seeds it for a different user and checks that the guide
 * starts over for the player who logs in.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialGuideTests
    {
        /// <summary>A maid's name as the screens show it (title・name).</summary>
        static string Name(int id) { return System.Array.Find(StaticConfigure.ins.maids, x => x.id == id).FullName; }

        [Fact]
        public void GuideGivesTheNewMaidsThenFightsCatchesAndStrengthensUntilTheExplore()
        {
            using (TestGame game = new TestGame())
            {
                // the seeded player inside the guide, resumed before its new maids as the README does
                PlayerPrefs.SetString("beginnerguidestate", "BGS_GetNewMaids@nana");
                game.LogIn("nana", "secret");
                // RunUntil polls the game until the predicate holds and returns whether it did, so
                // each wait is wrapped in an assert with its reason.
                Assert.True(game.RunUntil(() => Singleton<MenuMissionStart>.ins.IsShown), "the guide resumes at the new maids");
                Assert.Equal("EP3. 新的女仆", game.LabelText("m_lbSectionName"));
                game.Do("frames 10", "click MenuMissionStart OnOK");
                game.TapThroughDialogue();

                // the two new maids, welcomed one by one, then listed
                game.TapThroughGetMaidAnim();
                Assert.True(game.RunUntil(() => Singleton<MenuGetMaid>.ins.IsShown));
                // Array equality is ordered, so the grid must list maid 2006 before maid 1019.
                Assert.Equal(new[] { Name(2006), Name(1019) }, game.LabelTexts("m_maidGrid", "m_lbName"));
                game.Do("frames 5", "click MenuGetMaid OnBack");
                game.TapThroughDialogue();
                Assert.True(game.RunUntil(() => Singleton<MenuMissionResult>.ins.IsShown));
                Assert.Equal(new[] { "银币 x 1000", "友情点 x 200" }, game.LabelTexts("_pGrid", "m_label"));
                game.Do("frames 30", "click MenuMissionResult OnHide");

                // the next chapter: the scripted battle of the new maids, paused twice for its steps, won
                Assert.True(game.RunUntil(() => BeginnerGuideManager.Instance().CurrentState == "BGS2_BattleAndStrengthen" && Singleton<MenuMissionStart>.ins.IsShown && !Singleton<MenuBlackScreen>.ins.IsShown));
                // The pref is rewritten with the new state, still under the logged-in user.
                Assert.Equal("BGS2_BattleAndStrengthen@nana", PlayerPrefs.GetString("beginnerguidestate"));
                Assert.Equal("EP4. 战斗与强化", game.LabelText("m_lbSectionName"));
                game.Do("frames 10", "click MenuMissionStart OnOK");
                game.TapThroughDialogue();
                // Four steps come before the battle opens and two more come during it; a different
                // count would leave the guide waiting on a step.
                game.TapTutorialSteps(4);
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the battle plays");
                game.TapTutorialSteps(2);
                // The battle plays out, so this wait is given a longer limit (6000) than the
                // default.
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "the battle ends");
                // The checked victory tab on the result menu is how the test knows the battle was
                // won.
                Assert.True(Singleton<MenuBattleResultPVE>.ins.m_menuCtrl.m_tabVictory.isChecked);
                game.Do("frames 30", "click MenuBattleResultPVE OnOK");
                game.TapThroughDialogue();

                // the defeated maid caught with a contract
                game.TapTutorialSteps(3);
                // The catch screen lists only maid 2013, the one just defeated.
                Assert.Equal(new[] { Name(2013) }, game.LabelTexts("m_maidGrid", "m_lbName"));
                Assert.Equal("0", game.LabelText("m_lbSmallCount"));
                game.TapThroughGetMaidAnim();
                game.TapTutorialStep();
                // One more step closes the catch menu before the dialogue goes on.
                Assert.False(Singleton<MenuMaidCatch>.ins.IsShown);
                game.TapThroughDialogue();

                // the lobby, then the strengthen screen: the caught maid strengthened with a material maid
                Assert.True(game.RunUntil(() => Singleton<MenuLobby>.ins.IsShown));
                game.TapTutorialSteps(4);
                Assert.True(Singleton<MenuMaidStrengthen>.ins.IsShown);
                game.TapThroughGetMaidAnim();
                game.TapTutorialSteps(6);
                Assert.Equal(Name(2013), game.LabelTexts("m_targetMaid", "m_lbName")[0]);
                Assert.Equal(Name(102), game.LabelTexts("m_maidGrid", "m_lbName")[0]);
                // The label keeps its colour markup, so the raw text with the tags is compared:
                // one material maid out of ten.
                Assert.Equal("[FFFFFF]1[-]/10", game.LabelText("m_lbMaidMatCount"));
                game.TapTutorialStep();
                Assert.True(Singleton<MenuStrengthenAnim>.ins.IsShown, "the strengthen result shows");
                // TapUntil keeps sending the message until the predicate holds; the first loop
                // taps through the strengthen result until the evolve animation appears.
                Assert.True(game.TapUntil("send MenuStrengthenAnim OnClicked", () => Singleton<MenuEvolveAnim>.ins.IsShown), "the level-up, then her new form");
                Assert.True(game.TapUntil("send MenuEvolveAnim OnClicked", () => !Singleton<MenuEvolveAnim>.ins.IsShown));

                // the evolution explained, the chapter's end, and the guide goes on to the exploring
                game.TapTutorialSteps(3);
                Assert.True(Singleton<MenuEvolveTutorial>.ins.IsShown);
                game.TapThroughDialogue();
                Assert.False(Singleton<MenuMaidStrengthen>.ins.IsShown);
                Assert.True(game.RunUntil(() => Singleton<MenuMissionResult>.ins.IsShown));
                game.Do("frames 30", "click MenuMissionResult OnHide");
                // The chapter counts as over only when the guide's state moves on to BGS2_Explore.
                Assert.True(game.RunUntil(() => BeginnerGuideManager.Instance().CurrentState == "BGS2_Explore"), "the guide goes on to the exploring");
            }
        }

        [Fact]
        public void GuideSavedForAnotherUserStartsFromTheFirstBattle()
        {
            using (TestGame game = new TestGame())
            {
                // The saved user ("someone") differs from the one who logs in ("nana").
                PlayerPrefs.SetString("beginnerguidestate", "BGS2_BattleAndStrengthen@someone");
                game.LogIn("nana", "secret");
                Assert.True(game.RunUntil(() => Singleton<MenuBattlePrepare>.ins.IsShown), "the guide starts with its first battle");
                // The saved state is ignored for another user, and the guide starts at its first
                // battle.
                Assert.Equal("BGS2_MaouBattle", BeginnerGuideManager.Instance().CurrentState);
                // The pref is replaced and now names the current user.
                Assert.Equal("BGS2_MaouBattle@nana", PlayerPrefs.GetString("beginnerguidestate"));
            }
        }
    }
}
