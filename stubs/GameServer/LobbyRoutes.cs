// Stand-in game server: what the lobby asks for when it opens (hints, the news ticker) and its menus' routes
// (AP/BP restore, profile, gift codes, bulletins).
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        static void RegisterLobby(Server server)
        {
            World world = server.World;
            // the broadcasts the server starts with
            string seeds = Path.Combine(AppContext.BaseDirectory, "Broadcasts.jsonl");
            if (File.Exists(seeds))
                foreach (string line in File.ReadAllLines(seeds))
                    if (line.Trim().Length > 0) world.Broadcasts.Add((JsonObject)SimpleJson.SimpleJson.DeserializeObject(line));

            // the lobby's hint flags the player has pending
            server.On("area.mailHandler.getNotifyFlag", (s, msg) =>
            {
                s.Push("onNotifyFlag", new JsonObject { { "flag", s.Player.NotifyFlag } });
                return null;
            });

            // a hint seen: its bits cleared, the flags left pushed back
            server.On("area.mailHandler.clearNotifyFlag", (s, msg) =>
            {
                s.Player.NotifyFlag &= ~(uint)Long(msg, "mask");
                s.Push("onNotifyFlag", new JsonObject { { "flag", s.Player.NotifyFlag } });
                return null;
            });

            // the assist bosses the player's friends called: none yet
            server.On("area.socbossHandler.getSocBossList", (s, msg) =>
            {
                s.Push("onGetSocBossList", new JsonObject { { "bossInfo", new JsonArray() } });
                return null;
            });

            // the bulletins whose rewards the player has taken
            server.On("area.billboardHandler.getBillboardInfo", (s, msg) =>
            {
                JsonArray ids = new JsonArray();
                foreach (int id in s.Player.BulletinRewardsTaken) ids.Add(id);
                s.Push("onBillboardInfo", new JsonObject { { "get_ids", ids } });
                return null;
            });

            // the news ticker: the broadcasts whose time (starttime, for duration seconds) covers now, the
            // highest priority first
            server.On("connector.entryHandler.getBroadcast", (s, msg) =>
            {
                List<JsonObject> now = world.Broadcasts.FindAll(b => Int(b, "starttime") <= world.Now && world.Now < Int(b, "starttime") + Int(b, "duration"));
                now.Sort((a, b) => Int(b, "priority").CompareTo(Int(a, "priority")));
                JsonArray content = new JsonArray();
                foreach (JsonObject b in now) content.Add(b);
                return new JsonObject { { "content", content } };
            });
        }
    }
}
