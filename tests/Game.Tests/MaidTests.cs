using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class MaidTests
    {
        [Fact]
        public void CollectionShowsCollectedMaidsFiltersByNatureAndOpensACard()
        {
            using (TestGame game = new TestGame())
            {
                game.EnterLobbyWithMaids(7001, 7002);
                game.Do("click MenuLobby OnMaidCollection", "frames 3");
                int inBook = StaticConfigure.ins.maids.Count(x => x.collectId > 0);
                Assert.Contains("m_lbCollection \"2/" + inBook + "\"", game.Screen);

                game.Do("send MenuMaidCollection OnFilter", "frames 20", "send MenuPopupWheel OnSelectionOK 2", "frames 20");
                int liquid = StaticConfigure.ins.maids.Count(x => x.collectId > 0 && x.Nature == E_MaidNature.Liquid);
                Assert.Contains("m_lbFilter \"MAID_FilterLiquid\"", game.Screen);
                Assert.Contains("m_lbCollection \"1/" + liquid + "\"", game.Screen);

                UnityEngine.GameObject bella = game.Node<UIMaidColNode>(x => x.m_node.m_maidInfo.configid == 7002);
                game.Tap("MenuMaidCollection", "OnNodeClicked", bella);
                Assert.Contains("m_lbName \"贝拉\"", game.Screen);
                game.Tap("MenuMaidCollection", "OnNodeClicked", bella);
                Assert.True(game.RunUntil(() => Singleton<MenuMaidCard>.ins.IsShown), "the card opens");
                Assert.Equal("贝拉", ((UIMenuMaidCard)Singleton<MenuMaidCard>.ins.Controller).m_lbName.text);
            }
        }
    }
}
