using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        static string Label(GameObject entry, string child)
        {
            return entry.transform.FindChild(child).GetComponent<UILabel>().text;
        }

        [Fact]
        public void WorldMapShowsChaptersStagesCostsAndRewards()
        {
            using (TestGame game = new TestGame())
            {
                game.Server.World.Find("bob").Info.profile.tutorialIndex = 1;   // the market opens after the first guide step
                UIMenuWorldMap map = game.OpenWorldMap("bob");   // level 8: below the activity tutorial
                List<string> chapters = game.WorldMapList().ConvertAll(e => Label(e, "Label"));
                Assert.Contains("第一章 森林", chapters);
                Assert.Contains("第七章 魔王城", chapters);
                Assert.DoesNotContain("活动", chapters);   // the activity is entered from its own panel

                game.TapWorldMapEntry("第一章 森林");
                Assert.True(game.RunUntil(() => game.WorldMapList().Count == 3 && map.LevelInfo != null), "the chapter's stages are listed");
                List<GameObject> stages = game.WorldMapList();
                Assert.Equal("森林入口", Label(stages[0], "Label"));
                Assert.True(stages[0].transform.FindChild("New").gameObject.activeSelf);
                Assert.True(stages[2].transform.FindChild("Lock").gameObject.activeSelf);   // needs level 30

                game.TapWorldMapEntry("森林深处");
                Assert.Equal("森林深处", map.StagePannelRoot.transform.FindChild("StageName").GetComponent<UILabel>().text);
                Assert.Equal("10", map.StagePannelRoot.transform.FindChild("requireAP").GetComponent<UILabel>().text);
                Assert.Equal("200", map.BonusDesListObj.transform.FindChild("LevelRewardsCoin").GetComponent<UILabel>().text);
                Assert.Contains("找到出口", game.Screen);

                // back to the chapters; a chapter above the player's level stays shut
                map.SendMessage("OnBack");
                game.TapWorldMapEntry("第二章 湖畔");   // needs level 10
                Assert.Equal("尚未开放", game.MessageBoxText);
                Singleton<MenuMessageBox>.ins.Unload();

                // the market's points open the gacha and the store, the temple the PVP temple
                game.TapWorldMapEntry("集市");
                game.TapWorldMapEntry("召唤神殿");
                map.SendMessage("OnConfirm");
                Assert.True(game.RunUntil(() => Singleton<MenuGacha>.ins.IsShown), "the gacha opens");
                game.TapWorldMapEntry("商店");
                map.SendMessage("OnConfirm");
                Assert.True(game.RunUntil(() => Singleton<MenuStore>.ins.IsShown), "the store opens");
                map.SendMessage("OnBack");
                bool templeAsked = false;   // the temple's own data is the PVP part's: here only that the temple asks for it
                game.Server.On("area.pvpHandler.getMaidNPC", (s, msg) => { templeAsked = true; return null; });
                game.TapWorldMapEntry("神殿");
                Assert.True(game.RunUntil(() => templeAsked), "the PVP temple opens");
            }
        }
    }
}
