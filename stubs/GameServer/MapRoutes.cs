// Stand-in game server: the world map's stage records, as GameStageData asks for them.
using System.Collections.Generic;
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

        static void RegisterMap(Server server)
        {
            World world = server.World;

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
