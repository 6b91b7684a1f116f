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
                Assert.Equal("EP5. 商店", game.LabelText("m_lbSectionName"));
                game.Do("click MenuTutorial OnEnter");

                game.TapThroughDialogue();
                game.TapTutorialStep();
                Assert.True(Singleton<MenuGacha>.ins.IsShown, "the lobby's gacha button first");
                game.TapTutorialStep();
                Assert.True(Singleton<MenuStore>.ins.IsShown && !Singleton<MenuGacha>.ins.IsShown, "then the store");
                game.TapTutorialStep();
                game.TapTutorialStep();
                Assert.Equal("购买成功", game.MessageBoxText);
                game.TapTutorialStep();
                Assert.False(Singleton<MenuStore>.ins.IsShown);
                game.TapThroughDialogue();
                Assert.True(game.RunUntil(() => Singleton<MenuMissionResult>.ins.IsShown));
                game.Do("frames 30", "click MenuMissionResult OnHide");

                // the next tutorial shows; the server has the flag, the reward and the formation tutorial's maids
                Assert.True(game.RunUntil(() => alice.Info.profile.tutorialIndex == 2 && Singleton<MenuTutorial>.ins.IsShown));
                Assert.Equal("EP6. 编队", game.LabelText("m_lbSectionName"));
                Assert.Equal(6000, alice.Info.profile.money);
                Assert.Contains(alice.Info.maidList, m => m.configid == 1004);
                Assert.Contains(alice.Info.maidList, m => m.configid == 2028);
            }
        }
    }
}
