/*
 * Drives the world map, stage exploration, the map file and tile grid, stage goals, mission
 * entities, story dialogue and side quests, each test in a fresh TestGame. Server-side player
 * records in game.Server.World are set before login and checked after, alongside the client's
 * PlayerInfoManager, so a change to how either side records AP, money, items or clears shows up
 * here. The UI is driven by SendMessage on menu controllers and by game.Do command strings, with
 * RunUntil waits that are mostly asserted.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Reads the UILabel text under a named child of a list entry; a missing child gives a null
        /// reference rather than an assertion failure.
        /// </summary>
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
                // The world map's list entries, turned into their chapter titles.
                List<string> chapters = game.WorldMapList().ConvertAll(e => Label(e, "Label"));
                Assert.Contains("第一章 森林", chapters);
                Assert.Contains("第七章 魔王城", chapters);
                Assert.DoesNotContain("活动", chapters);   // the activity is entered from its own panel

                game.TapWorldMapEntry("第一章 森林");
                // Both conditions are needed: the list has to switch to the chapter's three
                // stages, and LevelInfo has to be set before a stage tap can fill the panel.
                Assert.True(game.RunUntil(() => game.WorldMapList().Count == 3 && map.LevelInfo != null), "the chapter's stages are listed");
                List<GameObject> stages = game.WorldMapList();
                Assert.Equal("森林入口", Label(stages[0], "Label"));
                Assert.True(stages[0].transform.FindChild("New").gameObject.activeSelf);
                Assert.True(stages[2].transform.FindChild("Lock").gameObject.activeSelf);   // needs level 30

                game.TapWorldMapEntry("森林深处");
                // Tapping a stage fills the stage panel with its name, AP cost and coin reward,
                // all read back as label text.
                Assert.Equal("森林深处", map.StagePannelRoot.transform.FindChild("StageName").GetComponent<UILabel>().text);
                Assert.Equal("10", map.StagePannelRoot.transform.FindChild("requireAP").GetComponent<UILabel>().text);
                Assert.Equal("200", map.BonusDesListObj.transform.FindChild("LevelRewardsCoin").GetComponent<UILabel>().text);
                Assert.Contains("找到出口", game.Screen);

                // back to the chapters; a chapter above the player's level stays shut
                map.SendMessage("OnBack");
                game.TapWorldMapEntry("第二章 湖畔");   // needs level 10
                // A locked chapter answers with a message box, not with its stage list.
                Assert.Equal("尚未开放", game.MessageBoxText);
                // The box is unloaded so it is gone before the next taps.
                Singleton<MenuMessageBox>.ins.Unload();

                // the market's points open the gacha and the store, the temple the PVP temple
                game.TapWorldMapEntry("集市");
                // The market tap lists its points; each point is then confirmed with OnConfirm.
                game.TapWorldMapEntry("召唤神殿");
                map.SendMessage("OnConfirm");
                Assert.True(game.RunUntil(() => Singleton<MenuGacha>.ins.IsShown), "the gacha opens");
                game.TapWorldMapEntry("商店");
                map.SendMessage("OnConfirm");
                Assert.True(game.RunUntil(() => Singleton<MenuStore>.ins.IsShown), "the store opens");
                map.SendMessage("OnBack");
                bool templeAsked = false;   // the temple's own data is the PVP part's: here only that the temple asks for it
                // The handler only records that the request came and returns null, so the temple's
                // own screen is not checked.
                game.Server.On("area.pvpHandler.getMaidNPC", (s, msg) => { templeAsked = true; return null; });
                game.TapWorldMapEntry("神殿");
                Assert.True(game.RunUntil(() => templeAsked), "the PVP temple opens");
            }
        }
    

        [Fact]
        public void ExploringAStageOpensTheChestAndLeavesByTheDoorWithTheRewards()
        {
            using (TestGame game = new TestGame())
            {
                game.OpenWorldMap("bob");
                GameServer.PlayerState bob = game.Server.World.Find("bob");
                // Money is read before the stage, so the reward check further down is relative to
                // it.
                int money = bob.Info.profile.money;
                game.EnterStage("第一章 森林", "森林入口");
                Assert.True(game.RunUntilExploring(), "the stage's map is explored");
                // Entering takes the 5 AP on the server side.
                Assert.Equal(95, bob.Info.profile.AP);   // the stage's 5 AP

                LoadMap map = MonoSingleton<LoadMap>.ins;

                // the stage's info button: its goal and how far it is met
                game.Do("click LvObject");
                Assert.True(game.RunUntil(() => game.MessageBoxText != null), "the goal is shown");
                // The goal line shows 0 / 1 because nothing is collected yet; the message box also
                // switches the map into INFOMode.
                Assert.Equal("找到森林里的草药\n收集  森林草药  0 / 1", game.MessageBoxText);
                Assert.Equal(SelectMode.INFOMode, map.CurrentMode);
                Singleton<MenuMessageBox>.ins.Controller.SendMessage("OnOK");
                Assert.True(game.RunUntil(() => map.CurrentMode == SelectMode.MapMode), "the info closes");

                // The panel counts as shown once its y is below 400, since it enters from above
                // and sits higher while still sliding.
                System.Func<bool> notComplete = () =>
                {
                    GameObject root = GameObject.Find("NoCompleteRoot");   // its panel slides in from above
                    return root != null && root.GetComponent<NoComplete>().Panel.transform.localPosition.y < 400;
                };

                // the door before the herb is found: the goal is not met, the stage goes on
                Assert.True(game.WalkTo(8, 8, notComplete), "the door says the goal is not met");
                // The stage-over panel stays hidden because the goal is not met.
                Assert.False(map.PopSceneOverUI.activeSelf);

                // the chest (box 9001) gives the herb, which meets the goal; then the door ends the stage
                Assert.True(game.WalkTo(1, 4, () => map.FindObjectFromHash(MapObjectType.ItemObject, 9001) == 1), "the chest gives the herb");
                Assert.Contains("收集 森林草药  1 / 1", game.Screen);
                // Client-side AP goes from 95 back to 100 after the chest.
                Assert.Equal(100, Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.CurAP);   // and its 5 AP
                Assert.True(game.WalkTo(8, 8, () => map.PopSceneOverUI.activeSelf), "the door ends the stage");
                map.PopSceneOverUIObj.SendMessage("OnPanelPress");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuWorldMap>.ins.IsShown), "back on the world map");

                // the server gave the stage's coins and gold, the herb and the first clear's reward items
                Assert.Equal(money + 100, bob.Info.profile.money);
                Assert.Equal(1, bob.Info.itemList.Find(x => x.configid == 9001).amount);
                Assert.Equal(2, bob.Info.itemList.Find(x => x.configid == 9002).amount);
                // The server records the first clear with firstCompeleted set to 1.
                Assert.Equal(1, bob.Stages[9004][0].firstCompeleted);
                Assert.Equal(2, Singleton<PlayerInfoManager>.ins.LocalPlayer.GetItemCount(9002));
                // The stage entry's Clean marker shows once the list is back to the chapter's
                // three stages.
                Assert.True(game.RunUntil(() => game.WorldMapList().Count == 3 && game.WorldMapList()[0].transform.FindChild("Clean").gameObject.activeSelf), "the stage shows cleared");
            }
        }
    

        [Fact]
        public void TooLittleApOpensTheApMenuAndQuittingAStageGivesNothing()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState bob = game.Server.World.Find("bob");
                // With 3 AP against a cost of 5, entering is refused.
                bob.Info.profile.AP = 3;   // the forest's entrance costs 5
                bob.Info.profile.useAPTime = game.Server.World.Now;
                game.OpenWorldMap("bob");
                game.EnterStage("第一章 森林", "森林入口");
                Assert.True(game.RunUntil(() => Singleton<MenuAPItems>.ins.IsShown), "the AP menu opens (the AP items, in the CN region)");
                Assert.IsType<GS_Lobby>(game.State);
                // enterCount stays 0, so the server never counted an entry.
                Assert.Equal(0, bob.Stages[9004][0].enterCount);

                // with the AP back: in, and out again by the quit button's warning
                Singleton<MenuAPItems>.ins.Unload();
                // Server and client are both set to 20 so the two sides agree when the stage is
                // entered again.
                bob.Info.profile.AP = 20;
                Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.AP = 20;
                // OnConfirm enters the stage that is still selected, without tapping it again.
                Singleton<MenuWorldMap>.ins.m_menuWorldMap.SendMessage("OnConfirm");
                Assert.True(game.RunUntilExploring(), "the stage's map is explored");
                // Entering takes 5: 20 - 5 = 15.
                Assert.Equal(15, bob.Info.profile.AP);
                game.Do("click QuitButtonEx");
                Assert.True(game.RunUntil(() => GameObject.Find("WarningUI") != null));
                game.Do("click WarningUI OnQuit");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuWorldMap>.ins.IsShown), "back on the world map");
                // Quitting clears InStage, records no first clear and gives back no AP, so AP is
                // still 15.
                Assert.Equal(0, bob.InStage);
                Assert.Equal(0, bob.Stages[9004][0].firstCompeleted);
                Assert.Equal(15, bob.Info.profile.AP);
            }
        }
    

        [Fact]
        public void LearnStageAsksForTheJoysticksHandAndActivityStageIsChosenByDifficulty()
        {
            using (TestGame game = new TestGame())
            {
                UIMenuWorldMap map = game.OpenWorldMap("alice", activityGuideSeen: true);   // level 12
                LoadMap loadMap = MonoSingleton<LoadMap>.ins;

                // the learn stage (as the beginner guide enters it): the joystick's hand first, then the map
                game.EnterStageAs(learn: true, chapter: "第一章 森林", stage: "森林深处");
                Assert.True(game.RunUntil(() => Singleton<MenuVrJoyBox>.ins.IsShown), "the joystick's hand is asked");
                Singleton<MenuVrJoyBox>.ins.Controller.SendMessage("OnRight");
                Assert.True(game.RunUntilExploring(), "the learn stage's map is explored");
                Assert.Equal(SceneType.LenrnType, loadMap.StypeMode);
                // The right-hand choice is saved as "false" under LeftHand; the default of "true"
                // makes a missing key fail here.
                Assert.Equal("false", PlayerPrefs.GetString("LeftHand", "true"));
                Assert.Null(GameObject.Find("QuitButtonEx"));   // no way out of the lesson but the door
                Assert.True(game.WalkTo(8, 8, () => loadMap.PopSceneOverUI.activeSelf, stickX: 830), "the door ends the lesson");
                loadMap.PopSceneOverUIObj.SendMessage("OnPanelPress");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "back in the lobby (the guide goes on from there)");
                game.Do("click MenuLobby OnMap");
                Assert.True(game.RunUntil(() => Singleton<MenuWorldMap>.ins.IsShown));

                // an activity stage: its banner, its difficulties (the elite one needs level 15), its own end screen
                map = Singleton<MenuWorldMap>.ins.m_menuWorldMap;
                map.SendMessage("BtnActivity");
                Transform banner = null;
                // The assignment inside the condition keeps the found banner for the checks after
                // the wait.
                Assert.True(game.RunUntil(() => (banner = map.m_activitySelectPanel.transform.Find("9021")) != null && banner.gameObject.activeSelf), "the activity's banner is listed");
                Assert.Equal("8", banner.Find("costAP/lbl_costAP").GetComponent<UILabel>().text);
                banner.gameObject.SendMessage("OnClick");
                Assert.Equal("8", map.m_lblCostAPDetails.text);
                // The elite button's parent is active, so this activity offers the elite
                // difficulty.
                Assert.True(map.m_btnEliteBg.transform.parent.gameObject.activeSelf);
                map.SendMessage("BtnElite");
                map.SendMessage("BtnEnter");
                // Alice is level 12, so the elite difficulty's level 15 refuses the entry with
                // this message.
                Assert.Equal("需要等级: 15", game.MessageBoxText);
                Singleton<MenuMessageBox>.ins.Unload();

                map.SendMessage("BtnGeneral");
                map.SendMessage("BtnEnter");
                Assert.True(game.RunUntilExploring(), "the activity's map is explored");
                Assert.Equal(SceneType.ActivityType, loadMap.StypeMode);
                Assert.True(game.WalkTo(8, 8, () => loadMap.PopActSceneOverUI.activeSelf, stickX: 830), "the door ends the activity");
                loadMap.PopActSceneOverUIObj.SendMessage("OnPanelPress");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuWorldMap>.ins.IsShown), "back on the world map");
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                // Both stages' records show a first clear on the server.
                Assert.Equal(1, alice.Stages[9003][0].firstCompeleted);
                Assert.Equal(1, alice.Stages[9004][1].firstCompeleted);
                // AP is what is left after the 10 for the lesson and the 8 for the activity.
                Assert.Equal(82, alice.Info.profile.AP);   // 10 for the lesson, 8 for the activity
            }
        }
    

        [Fact]
        public void MapFileTileGridAndPathSearch()
        {
            using (TestGame game = new TestGame())
            {
                // the shipped map file: CLZF2 over the protobuf StaticFileData, as LoadMap reads it
                string bdf = System.IO.Path.Combine(game.Server.World.BundleFolder, "MapData", "Map9001.Bdf");
                // The bytes are first decompressed with CLZF2 and then deserialised as protobuf,
                // the same order LoadMap uses.
                StaticFileData data = SerializerExtension.FromProtoBuff<StaticFileData>(CLZF2.Decompress(System.IO.File.ReadAllBytes(bdf)));
                Assert.Equal("Forest", data.SceneName);
                // The map's objects come in this order: player, item, enemy, door.
                Assert.Equal(new[] { ObjType.MainPlayer, ObjType.ItemObject, ObjType.EnemyObject, ObjType.DoorObject },
                    System.Array.ConvertAll(data.MapObject, o => (ObjType)o.Type));
                Assert.Equal(8, data.MapBlockBytes.Length);

                // the tile grid: 50 * zoom tiles a side, 2 units a tile, centred on 0
                MapStruct map = new MapStruct(true);
                // With MapBlockSize 10 and 2 units a tile the argument is 20, so the grid spans
                // -10 to 10 on x and z.
                map.CreateSceneBlock(50f * data.MapModelSizeSlider * 2f);
                foreach (MapBlockByte b in data.MapBlockBytes) map.SetSceneBlock(b.XId, b.YId, (TileAttrib)b.TileAb);
                Assert.Equal(10, map.MapBlockSize);
                // x 1 gives (1 + 10) / 2 = 5.5, so column 5; z -9 gives 0.5, so row 0.
                Assert.Equal(TileAttrib.Block, map.GetBlockAttrib(new Vector3(1f, 0, -9f)));   // tile (5, 0)
                Assert.Equal(TileAttrib.Stand, map.GetBlockAttrib(new Vector3(1f, 0, 7f)));    // tile (5, 8): the way round
                // x 12 is past the edge at 10, and a point off the map reads as Block.
                Assert.Equal(TileAttrib.Block, map.GetBlockAttrib(new Vector3(12f, 0, 0)));    // off the map
                Assert.Equal(-1, map.GetBlockID(new Vector3(-12f, 0, 0)));
                // (-7.5, 6.5) falls in column 1 and row 8; their centres are -10 + 1 * 2 + 1 = -7
                // and -10 + 8 * 2 + 1 = 7.
                Assert.Equal(new Vector2(-7f, 7f), map.GetBlockPos(map.GetBlockID(new Vector3(-7.5f, 0, 6.5f))));

                // the path search goes round the wall's end, never through it nor across its corner
                map.Pather = new PathFinder(map.MapBlockSize, map.MapBlockSize, map.MapBlockObject);
                // A tile's id is row * 10 + column: 11 is tile (1, 1), 88 is tile (8, 8), and 85
                // is tile (5, 8), the gap in the wall.
                List<int> path = map.Pather.FindPath(1 * 10 + 1, 8 * 10 + 8);
                Assert.Contains(8 * 10 + 5, path);
                Assert.DoesNotContain(path, id => map.MapBlockObject[id].Attrib == TileAttrib.Block);
                for (int i = 1; i < path.Count; i++)
                {
                    int a = path[i - 1], b = path[i];
                    // Each step changes row and column by at most one, so moves are to one of the
                    // eight neighbours.
                    Assert.True(System.Math.Abs(a % 10 - b % 10) <= 1 && System.Math.Abs(a / 10 - b / 10) <= 1, "steps to a neighbour");
                    // For a step from a to b, the other two tiles of their 2x2 square are (row of
                    // a, column of b) and (row of b, column of a); both must be passable. For a
                    // straight step these are a and b themselves.
                    Assert.False(map.MapBlockObject[(a / 10) * 10 + b % 10].Attrib == TileAttrib.Block || map.MapBlockObject[(b / 10) * 10 + a % 10].Attrib == TileAttrib.Block, "no corner cut");
                }
                // The search marks the tiles it uses with IsPath, the goal tile included.
                Assert.True(map.MapBlockObject[path[path.Count - 1]].IsPath);
                // Blocking tiles (5, 8) and (5, 9) closes the way round the wall's end.
                map.SetSceneBlock(5, 8, TileAttrib.Block);
                map.SetSceneBlock(5, 9, TileAttrib.Block);
                // A search with no way through returns an empty list and marks no goal.
                Assert.Empty(map.Pather.FindPath(11, 88));   // walled off
                Assert.False(map.MapBlockObject[88].IsPath);
                map.CreateSceneBlock(10f);   // a new map lets go of the old tiles, then cleans the finder
                Assert.Null(map.Pather);
            }
        }

        [Fact]
        public void StageGoalsMissionEntitiesAndBranchConditions()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby));

                // stage goals: two of enemy 9001 (goal type 2); the herb (type 3) also marks the stage's collection
                LoadMap map = MonoSingleton<LoadMap>.ins;
                // A fresh StageInfoData, so the collection marks start at zero.
                map.CurrentInfoData = new StageInfoData();
                map.CurrentSceneConfig = new SceneConfigure { GoalType = 2, GoalID1 = 9001, GoalAmount1 = 2, GoalID2 = -1, GoalID3 = -1, LevelItem1ID = 9001 };
                map.AddObjectIntoHash(MapObjectType.EnemyObject, 9001, 1);
                map.AddObjectIntoHash(MapObjectType.EnemyObject, 9002, 5);
                // Enemy 9001 has one kill against a goal of two; the five kills of 9002 do not
                // count toward it.
                Assert.False(map.CheckGoalEnd());
                map.AddObjectIntoHash(MapObjectType.EnemyObject, 9001, 1);
                // The second kill of 9001 brings it to 2 of 2.
                Assert.True(map.CheckGoalEnd());
                map.CurrentSceneConfig = new SceneConfigure { GoalType = 3, GoalID1 = 9001, GoalAmount1 = 1, LevelItem1ID = 9001, LevelItem2ID = -1, LevelItem3ID = -1, LevelItem4ID = -1, LevelItem5ID = -1 };
                // The item goal reads item counts, and no item 9001 has been added yet.
                Assert.False(map.CheckGoalEnd());
                map.AddObjectIntoHash(MapObjectType.ItemObject, 9001, 1);
                Assert.True(map.CheckGoalEnd());
                // Item 9001 is LevelItem1ID, so only the first collection slot is set.
                Assert.Equal(new[] { 1, 0, 0, 0, 0 }, map.CurrentInfoData.achievementCompeleted);
                map.CurrentSceneConfig = new SceneConfigure { GoalType = -1 };
                // Goal type -1 ends at once.
                Assert.True(map.CheckGoalEnd());
                // every stage of the tables has a goal its door knows (-1: the exit; 1, 2, 3 as above): another never ends
                Assert.All(StaticConfigure.ins.sceneConfig, c => Assert.Contains(c.GoalType, new[] { -1, 1, 2, 3 }));

                // a battle mission's entities from a state on: its dialogues and, from state 2, its battles
                CMissionEngine missions = Singleton<PlayerInfoManager>.ins.MissionEngine;
                MissionConfigure mission = new MissionConfigure { type = (int)E_EntityType.Type_Battle, dialog_start = 11, dialog1 = 12, target1 = 900, target3 = 901, dialog_finish = 13 };
                EntityData[] all = missions.CreateMissionEntityList(mission, 1);
                // Each entry is shown as state:type:boss for battles and state:type:value for
                // dialogues. The start dialogue is at state 1, dialog1 and target1 at state 2,
                // target3 at state 4 and the finish dialogue at state 6; no target2 is set and
                // none is listed.
                Assert.Equal(new[] { "1:1:11", "2:1:12", "2:2:900", "4:2:901", "6:1:13" },
                    System.Array.ConvertAll(all, e => e.state + ":" + e.type + ":" + (e.type == (int)E_EntityType.Type_Battle ? e.boss : e.value)));
                // From state 4 only the entries at state 4 and later remain: target3's battle and
                // the finish dialogue.
                Assert.Equal(2, missions.CreateMissionEntityList(mission, 4).Length);
                mission.type = (int)E_EntityType.Type_Explore;   // explorations list their dialogues only
                // An exploration keeps the three dialogues, 11, 12 and 13.
                Assert.Equal(3, missions.CreateMissionEntityList(mission, 1).Length);

                // a side quest that needs the herb
                CBranchEngine branches = Singleton<PlayerInfoManager>.ins.BranchEngine;
                // Side quest 9001 cannot run while the client holds no herb.
                Assert.False(branches.CanOneBranchRun(9001));
                // The item is added on the client side only, through the same change record the
                // client applies.
                Singleton<PlayerInfoManager>.ins.LocalPlayer.Update(new RespPlayerChange { items_mod = new[] { new RespItemChange { configid = 9001, amount = 1 } } });
                Assert.True(branches.CanOneBranchRun(9001));
                Assert.False(branches.CanOneBranchRun(9999));   // no such side quest
            }
        }
    

        [Fact]
        public void StoryDialogueStepsThroughItsSectionAndTheStoryBookPagesThrough()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown));

                // section 9001 of the main story, as a mission's dialogue entity opens it: two speakers, then its end
                bool ended = false;
                SingletonProvider<PlotDialogue>.Instance.Show(9001, () => ended = true, true, false, false);
                Assert.True(game.RunUntil(() => game.Screen.Contains("Lab \"森林里出现了哥布林。\"")), "the first line is said");
                Assert.Contains("mLabelName \"菲拉\"", game.Screen);
                List<string> said = new List<string>();
                // At most eight taps are made, so a dialogue that never ends fails at the assert
                // below rather than looping.
                for (int i = 0; i < 8 && !ended; i++)   // a tap shows a line whole, the next goes on
                {
                    PlotInput.Instance().SendMessage("OnClick");
                    game.RunUntil(() => ended, 60);
                    // Labels are read only while the plot menu shows, and each distinct "Lab" text
                    // is kept in first-seen order.
                    foreach (UILabel l in Singleton<MenuPlot>.ins.IsShown ? PlotController.Instance().GetComponentsInChildren<UILabel>() : new UILabel[0])
                        if (l.name == "Lab" && !said.Contains(l.text)) said.Add(l.text);
                }
                Assert.True(game.RunUntil(() => ended), "the dialogue ends");
                // Repeated reads of a line are dropped, so this is the spoken order with no
                // duplicates.
                Assert.Equal(new[] { "森林里出现了哥布林。", "我们去看看吧！", "小心一点。" }, said.ToArray());
                Assert.True(game.RunUntil(() => !Singleton<MenuPlot>.ins.IsShown));

                // the story book: its pages two at a time
                Singleton<MenuStoryBook>.ins.Show(9001, 9003);
                UIMenuStoryBook book = Singleton<MenuStoryBook>.ins.m_menuCtrl;
                Assert.True(game.RunUntil(() => book.m_lbLeft.text == "很久以前，森林里住着女仆们。"), "the first pages");
                Assert.Equal("她们守护着这片森林。", book.m_lbRight.text);
                // A condition that is never true makes RunUntil spend its whole count, letting the
                // book settle before the page turn.
                game.RunUntil(() => false, 100);
                book.SendMessage("OnOK", book.gameObject);
                // Only one page is left, so the right side is empty.
                Assert.True(game.RunUntil(() => book.m_lbLeft.text == "直到哥布林出现。" && book.m_lbRight.text == ""), "the next page");
            }
        }
    

        [Fact]
        public void StoryMissionPlaysItsDialogueExplorationAndBattleAndOpensTheNextMission()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState p = game.Server.World.Find("story");   // the seeded player at story mission 9001
                game.EnterLobby("story");
                game.Do("click MenuLobby OnMission");
                Assert.True(game.RunUntil(() => Singleton<MenuMission>.ins.IsShown && Singleton<MenuMission>.ins.m_menuCtrl.m_lbHintText.text != ""), "the missions open");
                UIMenuMission menu = Singleton<MenuMission>.ins.m_menuCtrl;
                Assert.Equal("第一章", menu.m_lbChapterCount.text);
                Assert.Equal("EP1. 哥布林的传闻", menu.m_lbSectionName.text);
                Assert.Equal("新的任务来了！", menu.m_lbHintText.text);

                // the dialogue, then the stage the mission explores, walked to its door
                game.Do("click MenuMission OnEnter");
                game.TapThroughDialogue();
                Assert.True(game.RunUntilExploring(), "the mission's stage is explored");
                Assert.Equal("森林深处", MonoSingleton<LoadMap>.ins.SceneName);
                // Exploration ends at the door when LoadMap.SceneShow goes false.
                Assert.True(game.WalkTo(8, 8, () => !LoadMap.SceneShow), "the door ends the exploration");

                // then its battle, won; its end ends the mission
                Assert.True(game.RunUntil(() => Singleton<MenuBattlePrepare>.ins.IsShown && !Singleton<MenuBlackScreen>.ins.IsShown), "the battle's prepare screen opens");
                game.FightFromPrepare();
                // The battle gets a much longer wait limit than the other steps.
                Assert.True(game.RunUntil(() => Singleton<MenuBattleResultPVE>.ins.IsShown, 6000), "the battle ends");
                // The enemy team's fighters are read from the prepare screen's battle log.
                Assert.Equal(new[] { 8101, 8102 }, System.Array.ConvertAll(Singleton<MenuBattlePrepare>.ins.m_battleLog.m_init.m_team2Init.m_fighters, f => f.m_maidID));
                Assert.True(Singleton<MenuBattleResultPVE>.ins.m_menuCtrl.m_tabVictory.isChecked);
                game.Do("frames 60", "click MenuBattleResultPVE OnOK");
                // The condition also taps through an evolve animation if one appears, and is met
                // once the mission result shows.
                Assert.True(game.TapThroughLevelUps(() =>
                {
                    if (Singleton<MenuEvolveAnim>.ins.IsShown) game.Do("click MenuEvolveAnim OnClicked");
                    return Singleton<MenuMissionResult>.ins.IsShown;
                }), "the mission's result shows");
                // the guide's 2006 and 1019 had their first experience and keep their first form (they evolve at level 10)
                Assert.All(p.Info.maidList.GetRange(0, 2), m => Assert.True(m.exp > 0 && m.form == (int)E_MaidForm.Normal));
                Assert.Equal(9002, p.Info.profile.missionId);
                Assert.Equal(3000 + 200 + 120, p.Info.profile.money);   // the stage's coins and the battle's

                // on to the next mission, which needs level 30
                Assert.True(game.RunUntil(() => !Singleton<MenuBlackScreen>.ins.IsShown), "the screen fades back");
                Singleton<MenuMissionResult>.ins.Controller.SendMessage("OnHide");
                Assert.True(game.RunUntil(() => Singleton<MenuMission>.ins.IsShown && Singleton<MenuMission>.ins.m_menuCtrl.m_lbLock.text == "需要等级30"), "the next mission is locked");
                Assert.Equal("EP2. 森林之王", Singleton<MenuMission>.ins.m_menuCtrl.m_lbSectionName.text);
            }
        }
    

        [Fact]
        public void FinishedMissionIsReplayedFromItsChapter()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                // The guide index is set to the count of TutorialsBeforeMission, past every step
                // in it, so the mission menu is reached without the guide.
                alice.Info.profile.tutorialIndex = Singleton<TutorialManager>.ins.TutorialsBeforeMission.Length;
                alice.Info.profile.missionId = 9002;   // the first mission done
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown));
                game.Do("frames 3", "click MenuLobby OnMission");
                Assert.True(game.RunUntil(() => Singleton<MenuMission>.ins.IsShown && Singleton<MenuMission>.ins.m_menuCtrl.m_lbLock.text != ""), "the missions open");
                UIMenuMission menu = Singleton<MenuMission>.ins.m_menuCtrl;
                Assert.Equal("需要等级30", menu.m_lbLock.text);

                // the replay: the guide's chapter and chapter 1 (the finished mission's), then its sections
                menu.SendMessage("OnRecall");
                Transform chapters = menu.m_recall.m_gridChapter.transform;
                // Two chapters: the guide's first, then chapter 1.
                Assert.Equal(2, chapters.childCount);
                Assert.Equal("第一章 森林的异变", chapters.GetChild(1).GetComponent<UIMissionInfo>().m_lbChapterName.text);
                menu.m_recall.SendMessage("OnMissionChapter", chapters.GetChild(1).gameObject);
                Transform sections = menu.m_recall.m_gridSection.transform;
                Assert.Equal(1, sections.childCount);
                Assert.Equal("EP1. 哥布林的传闻", sections.GetChild(0).GetComponent<UIMissionInfo>().m_lbSectionName.text);
                menu.m_recall.SendMessage("OnMissionSection", sections.GetChild(0).gameObject);
                Assert.True(game.RunUntil(() => Singleton<MenuPlot>.ins.IsShown && TalkContentViewController.Instance() != null), "the mission's dialogue plays again");
                // As in the dialogue test, at most eight taps, stopping as soon as the plot menu
                // closes.
                for (int i = 0; i < 8 && Singleton<MenuPlot>.ins.IsShown; i++)
                {
                    PlotInput.Instance().SendMessage("OnClick");
                    game.RunUntil(() => !Singleton<MenuPlot>.ins.IsShown, 60);
                }
                Assert.True(game.RunUntil(() => !Singleton<MenuPlot>.ins.IsShown), "the replay ends");
                Assert.Equal(9002, alice.Info.profile.missionId);   // a replay moves nothing on

                // the guide's chapter: each section it lists has its replay; the first plays its dialogue again
                menu.m_recall.SendMessage("OnMissionChapter", chapters.GetChild(0).gameObject);
                Assert.Equal("EP1. 魔王与女仆", sections.GetChild(0).GetComponent<UIMissionInfo>().m_lbSectionName.text);
                foreach (Transform section in sections)
                    Assert.Contains(Singleton<TutorialManager>.ins.TutorialsToRecall, t => t.m_id == section.GetComponent<UIMissionInfo>().m_tutorialConf.id);
                menu.m_recall.SendMessage("OnMissionSection", sections.GetChild(0).gameObject);
                game.TapThroughDialogue();
            }
        }
    

        [Fact]
        public void SideQuestOpensWithItsItemAndGivesItsReward()
        {
            using (TestGame game = new TestGame())
            {
                GameServer.PlayerState alice = game.Server.World.Find("alice");
                alice.Info.profile.tutorialIndex = Singleton<TutorialManager>.ins.TutorialsBeforeMission.Length;
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown));
                game.Do("frames 3", "click MenuLobby OnMission");
                Assert.True(game.RunUntil(() => Singleton<MenuMission>.ins.IsShown && Singleton<MenuMission>.ins.m_menuCtrl.m_lbHintText.text != ""), "the missions open");
                UIMenuMission menu = Singleton<MenuMission>.ins.m_menuCtrl;

                // the side quests: 9001 needs the forest herb, which alice has not
                menu.SendMessage("OnBranch");
                // Returns the first quest entry, or null while the list is still empty.
                System.Func<UIMissionSelNode> node = () => menu.m_missionList.m_transItemRoot.childCount > 0 ? menu.m_missionList.m_transItemRoot.GetChild(0).GetComponent<UIMissionSelNode>() : null;
                Assert.True(game.RunUntil(() => menu.m_tabBranch.isChecked && node() != null), "the side quests are listed");
                Assert.Equal("草药的秘密", node().m_lbName.text);
                Assert.True(node().m_transLock.gameObject.activeSelf);
                // A locked quest answers with a message box.
                menu.SendMessage("OnMission", node().gameObject);
                Assert.Equal("支线任务尚未开放", game.MessageBoxText);
                Singleton<MenuMessageBox>.ins.Unload();

                // with the herb the quest is open: its dialogue, then its reward (a potion)
                game.Server.World.AddItem(alice, 9001, 1);
                menu.SendMessage("OnBack");
                menu.SendMessage("OnBranch");
                // The quest entry's state becomes 1 once it is open.
                Assert.True(game.RunUntil(() => node() != null && node().m_node.m_info.state == 1), "the side quest opens");
                menu.SendMessage("OnMission", node().gameObject);
                Assert.True(game.RunUntil(() => Singleton<MenuPlot>.ins.IsShown && TalkContentViewController.Instance() != null), "the side quest's dialogue opens");
                for (int i = 0; i < 8 && Singleton<MenuPlot>.ins.IsShown; i++)
                {
                    PlotInput.Instance().SendMessage("OnClick");
                    game.RunUntil(() => Singleton<MenuMissionResult>.ins.IsShown, 60);
                }
                Assert.True(game.RunUntil(() => Singleton<MenuMissionResult>.ins.IsShown), "the side quest's result shows");
                Assert.Contains("回复药 x 1", game.Screen);
                // The server stores state 7 for the finished quest and adds the potion, item 9002,
                // once.
                Assert.Equal(7, System.Array.Find(alice.Info.branchInfo, b => b.branchid == 9001).state);
                Assert.Equal(1, alice.Info.itemList.Find(x => x.configid == 9002).amount);
            }
        }
    }
}
