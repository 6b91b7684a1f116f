// Stand-in game server: the seed players of the feature tutorials. A line of Players.jsonl may give "vip" (the VIP
// level), "towerRecord" (the highest floor of tower 1 reached before; the tower is climbed again from floor 1) and
// "cleared" (the stages cleared once, [levelId, stageId] each).
using System;
using System.IO;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        static void RegisterClient(Server server)
        {
            World world = server.World;
            string players = Path.Combine(AppContext.BaseDirectory, "Players.jsonl");
            if (!File.Exists(players)) return;
            foreach (string line in File.ReadAllLines(players))
            {
                if (line.Trim().Length == 0) continue;
                JsonObject seed = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(line);
                PlayerState p = world.Find(Str(seed, "user"));
                if (p == null) continue;
                p.Info.profile.vip = Int(seed, "vip", p.Info.profile.vip);
                int record = Int(seed, "towerRecord");
                if (record > 0) p.Info.towerInfo = new[] { new TowerInfo { towerid = 1, level = 1, state = 1, level_record = record } };
                object cleared;
                if (seed.TryGetValue("cleared", out cleared))
                    foreach (object stage in (JsonArray)cleared)
                        StageRecord(p, Convert.ToInt32(((JsonArray)stage)[0]), Convert.ToInt32(((JsonArray)stage)[1])).firstCompeleted = 1;
            }
        }
    }
}
