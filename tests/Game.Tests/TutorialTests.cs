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
                Assert.Equal("BGS2_MaouBattle@newbie", PlayerPrefs.GetString("beginnerguidestate"));

                // an empty or banned name: the code's message, and the confirmation does not come
                game.Do("type Input  ", "frames 3");
                Assert.Equal("名字不能为空", game.LabelText("errorMessage"));
                game.Do("type Input GM_Nana", "frames 3", "click MenuRoleCreate OnButtonClickSure", "frames 3");
                Assert.Equal("名字含有禁用词", game.LabelText("errorMessage"));
                Assert.Null(game.MessageBoxText);

                game.Do("type Input Nana", "frames 3", "click MenuRoleCreate OnButtonClickSure", "frames 3", "click MenuMessageBox OnOK");
                Assert.True(game.RunUntil(() => !Singleton<MenuRoleCreate>.ins.IsShown), "the role is made");
                Assert.Equal("Nana", game.Server.World.Find("newbie").Info.profile.name);

                // the scripted battle: tap, drag a maid onto another place, highlight, start; then the boss scene
                game.TapTutorialStep();
                Assert.Equal(E_TutorialType.DragAndDrop, game.CurrentStep.m_data.m_type);
                game.TapTutorialStep();
                game.TapTutorialStep();
                game.TapTutorialStep();
                Assert.True(game.RunUntil(() => Singleton<MenuBattle>.ins.IsShown), "the battle plays");
                game.TapTutorialStep();
                game.TapTutorialStep();
                Assert.True(game.RunUntil(() => BeginnerGuideManager.Instance().CurrentState == "BGS_CreateRole", 4000), "the guide goes on to the story");
                Assert.Equal("BGS_CreateRole@newbie", PlayerPrefs.GetString("beginnerguidestate"));

                // the story: the chapter card, then the guide characters talk
                Assert.True(game.RunUntil(() => Singleton<MenuMissionStart>.ins.IsShown && !Singleton<MenuBlackScreen>.ins.IsShown));
                game.Do("frames 10", "click MenuMissionStart OnOK");
                Assert.True(game.RunUntil(() => game.LabelText("Lab") == "PLOT_1_1"), "the guide character talks");
            }
        }
    }
}
