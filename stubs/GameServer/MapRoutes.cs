// Stand-in game server: the world map's stage records, as GameStageData asks for them.
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>The stage type of activity levels (ExploreType.ActivityType).</summary>
        const int ACTIVITY_TYPE = 4;

        static JsonObject LevelInfo(PlayerState p, int levelId)
        {
            JsonArray stages = new JsonArray();
            List<StageInfoData> records;
            if (p.Stages.TryGetValue(levelId, out records))
                foreach (StageInfoData st in records) stages.Add(World.ToJson(st));
            return new JsonObject { { "levelId", levelId }, { "stages", stages } };
        }

        static void RegisterMap(Server server)
        {
            World world = server.World;

            server.On("area.mapHandler.getLevelInfo", (s, msg) =>
            {
                s.Push("onLevelInfo", LevelInfo(s.Player, Int(msg, "levelId")));
                return null;
            });

            // the activity level: the first level of that type in the scene table
            server.On("area.mapHandler.getActivityLevels", (s, msg) =>
            {
                int levelId = 0;
                foreach (SceneConfigure sc in world.Configure.sceneConfig)
                    if (sc.StageType == ACTIVITY_TYPE) { levelId = sc.LevelID; break; }
                s.Push("onLevelInfo", LevelInfo(s.Player, levelId));
                return null;
            });

            server.On("area.mapHandler.getAllLevelInfo", (s, msg) =>
            {
                JsonArray levels = new JsonArray();
                object ids;
                if (msg.TryGetValue("levelId", out ids) && ids is JsonArray)
                    foreach (object id in (JsonArray)ids) levels.Add(LevelInfo(s.Player, System.Convert.ToInt32(id)));
                s.Push("onAllLevelInfo", new JsonObject { { "levels", levels } });
                return null;
            });
        }
    }
}
