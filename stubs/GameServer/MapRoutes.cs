// Stand-in game server: the world map's stage records, as GameStageData asks for them; entering, exploring and
// leaving a stage (AP, treasure boxes, the stage's rewards); the map files of the bundle server.
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>The stage type of activity levels (ExploreType.ActivityType).</summary>
        const int ACTIVITY_TYPE = 4;

        /// <summary>The player's record of a stage (a fresh one for a stage not yet entered).</summary>
        internal static StageInfoData StageRecord(PlayerState p, int levelId, int stageId)
        {
            List<StageInfoData> records;
            if (!p.Stages.TryGetValue(levelId, out records)) p.Stages[levelId] = records = new List<StageInfoData>();
            StageInfoData st = records.Find(x => x.configid == stageId);
            if (st == null) records.Add(st = new StageInfoData { configid = stageId });
            return st;
        }

        /// <summary>A level's stage records, one for each stage of the scene table, in the table's order.</summary>
        static JsonObject LevelInfo(World world, PlayerState p, int levelId)
        {
            JsonArray stages = new JsonArray();
            foreach (SceneConfigure sc in world.Configure.sceneConfig)
                if (sc.LevelID == levelId) stages.Add(World.ToJson(StageRecord(p, levelId, sc.StageId)));
            return new JsonObject { { "levelId", levelId }, { "stages", stages } };
        }

        /// <summary>Errors of the map routes (texts ERR_9001.. in the client).</summary>
        const int ERR_STAGE_LOCKED = 9001, ERR_NO_AP = 9002, ERR_NOT_IN_STAGE = 9003;

        static SceneConfigure FindStage(World world, int levelId, int stageId)
        {
            return Array.Find(world.Configure.sceneConfig, x => x.LevelID == levelId && x.StageId == stageId);
        }

        /// <summary>The AP the player has now: what was left at the last use, and one more for each recovery time since.</summary>
        static int CurAP(World world, PlayerState p)
        {
            ProfileInfo pr = p.Info.profile;
            int max = world.Configure.playerAttr.maxAP;
            if (pr.AP >= max) return pr.AP;
            long since = Math.Max(0, world.Now - pr.useAPTime);
            return (int)Math.Min(max, pr.AP + since / Math.Max(1, world.Configure.playerAttr.APRecovery));
        }

        /// <summary>The sweep points the player has now: full again a day after they were last used (the CN rule of
        /// ProfileInfo.CurSweepPoint).</summary>
        static int CurSweepPoint(World world, ProfileInfo pr)
        {
            return world.Now < pr.lastSweepTime + 86400 ? pr.sweepPoint : pr.MaxSweepPoint;
        }

        static void SetAP(World world, PlayerState p, int ap)
        {
            p.Info.profile.AP = ap;
            p.Info.profile.useAPTime = world.Now;
        }

        /// <summary>The onPlayerChange push: the profile's values that change in a stage, and the items given.</summary>
        static void PushStageChange(Session s, List<ItemInfo> items)
        {
            ProfileInfo pr = s.Player.Info.profile;
            JsonObject profile = new JsonObject
            {
                { "AP", pr.AP }, { "useAPTime", pr.useAPTime }, { "BP", pr.BP }, { "FP", pr.FP },
                { "exp", pr.exp }, { "lv", pr.lv }, { "money", pr.money }, { "gold", pr.gold },
            };
            JsonArray mod = new JsonArray();
            if (items != null)
                foreach (ItemInfo it in items) mod.Add(new JsonObject { { "configid", it.configid }, { "amount", it.amount } });
            s.Push("onPlayerChange", new JsonObject { { "uid", s.Player.Info.uid }, { "id", s.Player.Info.id }, { "profile", profile }, { "items_mod", mod } });
        }

        /// <summary>The bundle server's map files: MapData/NAME.Bdf (StaticFileData, protobuf, CLZF2) made from the readable
        /// MapData/NAME.json beside it.</summary>
        static void MakeMapFiles(string bundleFolder)
        {
            string folder = Path.Combine(bundleFolder, "MapData");
            if (!Directory.Exists(folder)) return;
            System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
            foreach (string json in Directory.GetFiles(folder, "*.json"))
            {
                StaticFileData data = System.Text.Json.JsonSerializer.Deserialize<StaticFileData>(File.ReadAllText(json), options);
                byte[] bytes = CLZF2.Compress(data.ToProtoBuff());
                string bdf = Path.ChangeExtension(json, ".Bdf");
                if (!File.Exists(bdf) || !System.Linq.Enumerable.SequenceEqual(File.ReadAllBytes(bdf), bytes)) File.WriteAllBytes(bdf, bytes);
            }
        }

        static void RegisterMap(Server server)
        {
            World world = server.World;
            MakeMapFiles(world.BundleFolder);

            // entering a stage costs its AP (the stage's level and the AP checked as the client does)
            server.On("area.mapHandler.enterStage", (s, msg) =>
            {
                PlayerState p = s.Player;
                int levelId = Int(msg, "levelId"), stageId = Int(msg, "stageId");
                SceneConfigure sc = FindStage(world, levelId, stageId);
                if (sc == null || p.Info.profile.lv < sc.requireLv) return Error(ERR_STAGE_LOCKED);
                int ap = CurAP(world, p);
                if (ap < sc.requireAP) return Error(ERR_NO_AP);
                SetAP(world, p, ap - sc.requireAP);
                StageInfoData st = StageRecord(p, levelId, stageId);
                st.enterCount++;
                st.enterTime = world.Now;
                p.InLevel = levelId;
                p.InStage = stageId;
                p.OpenedBoxes.Clear();
                p.StageItems.Clear();
                PushStageChange(s, null);
                return null;
            });

            // a treasure box of the stage: its AP and BP, and one of its items (by the items' weights)
            server.On("area.mapHandler.openTreasureBox", (s, msg) =>
            {
                PlayerState p = s.Player;
                int boxId = Int(msg, "boxId");
                BoxConfigure box = Array.Find(world.Configure.boxConfig, x => x.BoxId == boxId);
                if (p.InStage == 0 || box == null || p.OpenedBoxes.Contains(boxId)) return Error(ERR_NOT_IN_STAGE);
                p.OpenedBoxes.Add(boxId);
                int[,] items = { { box.item1, box.item1Quantity, box.item1Price }, { box.item2, box.item2Quantity, box.item2Price },
                                 { box.item3, box.item3Quantity, box.item3Price }, { box.item4, box.item4Quantity, box.item4Price },
                                 { box.item5, box.item5Quantity, box.item5Price }, { box.item6, box.item6Quantity, box.item6Price } };
                int total = 0;
                for (int i = 0; i < 6; i++) if (items[i, 1] > 0) total += Math.Max(1, items[i, 2]);
                JsonArray added = new JsonArray();
                if (total > 0)
                {
                    int pick = new Random().Next(total);
                    for (int i = 0; i < 6; i++)
                    {
                        if (items[i, 1] <= 0) continue;
                        pick -= Math.Max(1, items[i, 2]);
                        if (pick >= 0) continue;
                        world.AddItem(p, items[i, 0], items[i, 1]);
                        p.StageItems.Add(items[i, 0]);
                        added.Add(new JsonObject { { "configid", items[i, 0] }, { "amount", items[i, 1] } });
                        break;
                    }
                }
                if (box.AP > 0) SetAP(world, p, CurAP(world, p) + box.AP);
                p.Info.profile.BP += box.BP;
                PushStageChange(s, null);
                s.Push("onOpenBox", new JsonObject
                {
                    { "uid", p.Info.uid }, { "id", boxId }, { "items_add", added },
                    { "APget", box.AP }, { "BPget", box.BP }, { "stageGold", 0 }, { "stageMoney", 0 },
                });
                return null;
            });

            // the stage done: its coins, friend points, gold and exp; the first time also its reward items; the
            // collections found are kept
            server.On("area.mapHandler.finishStage", (s, msg) =>
            {
                PlayerState p = s.Player;
                int levelId = Int(msg, "levelId"), stageId = Int(msg, "stageId");
                SceneConfigure sc = FindStage(world, levelId, stageId);
                if (sc == null || p.InLevel != levelId || p.InStage != stageId) return Error(ERR_NOT_IN_STAGE);
                p.InLevel = p.InStage = 0;
                Count(world, p, ACHIEVEMENT_STAGES, 1);
                ProfileInfo pr = p.Info.profile;
                pr.money += sc.LevelRewardsCoin;
                pr.FP += sc.LevelRewardsFP;
                pr.gold += sc.LevelRewardsGold;
                pr.exp += sc.LevelRewardsExp;
                List<ItemInfo> items = new List<ItemInfo>();
                foreach (int configid in p.StageItems) if (!items.Exists(x => x.configid == configid)) items.Add(p.Info.itemList.Find(x => x.configid == configid));
                StageInfoData st = StageRecord(p, levelId, stageId);
                if (st.firstCompeleted == 0)
                {
                    st.firstCompeleted = 1;
                    int[,] rewards = { { sc.LevelRewardType1, sc.LevelRewardsItem1, sc.LevelRewardAmount1 }, { sc.LevelRewardType2, sc.LevelRewardsItem2, sc.LevelRewardAmount2 },
                                       { sc.LevelRewardType3, sc.LevelRewardsItem3, sc.LevelRewardAmount3 }, { sc.LevelRewardType4, sc.LevelRewardsItem4, sc.LevelRewardAmount4 } };
                    for (int i = 0; i < 4; i++)
                        if (rewards[i, 0] == 1 && rewards[i, 1] > 0) items.Add(world.AddItem(p, rewards[i, 1], rewards[i, 2]));
                }
                object got;
                if (msg.TryGetValue("achievement", out got) && got is JsonArray)
                {
                    JsonArray done = (JsonArray)got;
                    for (int i = 0; i < done.Count && i < st.achievementCompeleted.Length; i++)
                        if (Convert.ToInt32(done[i]) == 1) st.achievementCompeleted[i] = 1;
                }
                PushStageChange(s, items);
                return null;
            });

            // leaving a stage before its end: nothing given back
            server.On("area.mapHandler.leaveStage", (s, msg) =>
            {
                s.Player.InLevel = s.Player.InStage = 0;
                PushStageChange(s, null);
                return null;
            });

            server.On("area.mapHandler.getLevelInfo", (s, msg) =>
            {
                s.Push("onLevelInfo", LevelInfo(world, s.Player, Int(msg, "levelId")));
                return null;
            });

            // the activity level: the first level of that type in the scene table
            server.On("area.mapHandler.getActivityLevels", (s, msg) =>
            {
                int levelId = 0;
                foreach (SceneConfigure sc in world.Configure.sceneConfig)
                    if (sc.StageType == ACTIVITY_TYPE) { levelId = sc.LevelID; break; }
                s.Push("onLevelInfo", LevelInfo(world, s.Player, levelId));
                return null;
            });

            server.On("area.mapHandler.getAllLevelInfo", (s, msg) =>
            {
                JsonArray levels = new JsonArray();
                object ids;
                if (msg.TryGetValue("levelId", out ids) && ids is JsonArray)
                    foreach (object id in (JsonArray)ids) levels.Add(LevelInfo(world, s.Player, System.Convert.ToInt32(id)));
                s.Push("onAllLevelInfo", new JsonObject { { "levels", levels } });
                return null;
            });
        }
    }
}
