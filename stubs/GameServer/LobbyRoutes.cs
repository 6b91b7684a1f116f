// Stand-in game server: what the lobby asks for when it opens (hints, the news ticker).
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        static void RegisterLobby(Server server)
        {
            World world = server.World;

            // the lobby's hint flags: none pending on this server
            server.On("area.mailHandler.getNotifyFlag", (s, msg) =>
            {
                s.Push("onNotifyFlag", new JsonObject { { "flag", 0 } });
                return null;
            });

            // the assist bosses: the player's own and the friends' (AssistBossRoutes.cs)
            server.On("area.socbossHandler.getSocBossList", (s, msg) =>
            {
                s.Push("onGetSocBossList", SocBossList(world, s.Player));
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

            // the news ticker: the broadcasts the server holds now
            server.On("connector.entryHandler.getBroadcast", (s, msg) =>
            {
                JsonArray content = new JsonArray();
                foreach (JsonObject b in world.Broadcasts) content.Add(b);
                return new JsonObject { { "content", content } };
            });
        }
    }
}
