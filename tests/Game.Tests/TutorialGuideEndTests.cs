using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The guide's last stage, from the first explore to the lobby, then the next login.
    /// </summary>
    public class TutorialGuideEndTests
    {
        [Fact]
        public void GuideEndsWithTheFirstExploreAndTheNextLoginGoesToTheLobby()
        {
            using (TestGame game = new TestGame())
            {
                // the seeded player inside the guide, resumed at its last stage as the README does
                GameServer.PlayerState p = game.Server.World.Find("nana");
                // The saved state is "stage@account". It resumes only for the account that logs
                // in.
                PlayerPrefs.SetString("beginnerguidestate", "BGS2_Explore@nana");
                game.LogIn("nana", "secret");
                Assert.True(game.RunUntil(() => Singleton<MenuCommonTutorial>.ins.IsShown), "the guide resumes at its last stage");
                Assert.Equal("BGS2_Explore", BeginnerGuideManager.Instance().CurrentState);

                // the world map: the first chapter, its stage, the costs, the start; then a helper from the assist list
                game.TapTutorialStep();
                game.TapTutorialStep();
                UIMenuWorldMap map = Singleton<MenuWorldMap>.ins.m_menuWorldMap;
                // The map moves after the taps. The steps go on once it stops and the stages are
                // listed.
                Assert.True(game.RunUntil(() => !map.Move && map.LevelInfo != null), "the first chapter's stages are listed");
                Assert.Equal("序章 见习之路", map.WorldName.text);
                for (int i = 0; i < 4; i++) game.TapTutorialStep();
                Assert.True(game.RunUntil(() => Singleton<MenuAssist>.ins.IsShown && Singleton<MenuCommonTutorial>.ins.IsShown), "the assist list opens");
                game.TapTutorialStep();
                game.TapTutorialStep();
                game.PlayGuideLearnStage();
                Assert.Equal(95, p.Info.profile.AP);   // the learn stage's 5 AP

                // the helper is offered as a friend: yes sends the request
                Assert.True(game.RunUntil(() => game.MessageBoxText != null), "the helper is offered as a friend");
                // The helper is found by the assist's database id, to read its name and its friend
                // requests.
                GameServer.PlayerState helper = game.Server.World.FindById(Singleton<PlayerInfoManager>.ins.AssistInfo.nDBID);
                Assert.Equal(helper.Info.profile.name + "和你一起探索了，要向她发出好友申请吗？", game.MessageBoxText);
                game.Do("click MenuMessageBox OnOK");
                Assert.True(game.RunUntil(() => game.MessageBoxText == "好友申请已发出"));
                Assert.Contains(p.Info.id, helper.FriendRequests);
                game.Do("click MenuMessageBox OnOK");

                // back in the lobby, the last word; the server keeps the guide as completed
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuCommonTutorial>.ins.IsShown), "the guide's last step in the lobby");
                Assert.Equal("第一次探索辛苦了！之后就自由冒险吧。", game.LabelText("m_lbText"));
                // The guide is not yet completed while its last step shows. The final tap
                // completes it.
                Assert.False(p.GuideCompleted);
                game.TapTutorialStep();
                Assert.True(game.RunUntil(() => p.GuideCompleted), "the guide is completed on the server");

                // what the guide showed given is the player's: its maids, the first captain, and four chapters' rewards
                PlayerInfo me = Singleton<PlayerInfoManager>.ins.LocalPlayer;
                // The client's list catches up with the server's: two maids given and one caught.
                Assert.True(game.RunUntil(() => me.maidList.Count == 3));
                Assert.Equal(new[] { 2006, 1019, 2013 }, p.Info.maidList.ConvertAll(m => m.configid));
                Assert.Equal(p.Info.maidList[0].id, me.profile.captain);
                // 1000 + 100 + 4 * 1000 = 5100.
                Assert.Equal(1000 + 100 + 4 * 1000, me.profile.money);   // the start, the learn stage, the four results
                // 5 + 4 * 200 = 805, with 200 from each chapter's result.
                Assert.Equal(5 + 4 * 200, p.Info.profile.FP);

                // no tutorial before a mission yet (tutorialIndex 0): the client leads to the first one
                Assert.True(game.RunUntil(() => Singleton<TutorialManager>.ins.IsInTutorial && Singleton<MenuCommonTutorial>.ins.IsShown));
                game.TapTutorialStep();
                Assert.True(game.RunUntil(() => Singleton<MenuTutorial>.ins.IsShown), "the lead to the gacha tutorial opens the tutorial menu");

                // the next login: the lobby, no guide
                GameMain.ReLogin();
                game.LogIn("nana", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
                // The connection's stage is the lobby as well, not a guide stage.
                Assert.Equal(E_PlayerStage.Lobby, MonoSingleton<WWWConnect>.ins.Stage);
                game.Do("frames 60");
                Assert.False(Singleton<MenuCommonTutorial>.ins.IsShown);
            }
        }
    }
}
