// Stand-in game server: what the lobby asks for when it opens (hints, the news ticker).
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        static void RegisterLobby(Server server)
        {
            World world = server.World;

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
