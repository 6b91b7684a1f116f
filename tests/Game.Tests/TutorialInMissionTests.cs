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
                var steps = game.TapThroughTutorial(() => Singleton<TutorialManager>.ins.CurTutorialName == "BGB2_BattleItem");
                Assert.Equal(new[] { "ep10_0", "ep10_1", "ep10_2", "ep10_3", "ep10_4", "ep10_5", "ep10_6", "ep10_7", "ep10_9", "ep10_11", "ep10_12", "ep10_13" }, steps);

                // the maids it showed are the player's and the first pot's alchemists, on the server and in the client
                long m1001 = p.Info.maidList.Find(m => m.configid == 1001).id, m2011 = p.Info.maidList.Find(m => m.configid == 2011).id;
                Assert.True(game.RunUntil(() => Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.alchemyformation[1] == m2011), "the formation comes back");
                Assert.Equal(new long[] { m1001, m2011, 0, 0 }, System.Linq.Enumerable.Take(p.Info.profile.alchemyformation, 4));
                Assert.Equal(new long[] { m1001, m2011 }, p.Info.pots[0].memberIds);
                Assert.Equal(2, p.Info.profile.missionState);
            }
        }
    }
}
