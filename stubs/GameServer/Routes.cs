// Stand-in game server: the routes of the gate, the connector, the Mobage auth server and the login part of
// the area server. Each answers from the request and the player's state; the client routes a push by its
// "_r" field to the handler of that name.
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>Next stages the connector's entry answers (the client's E_PlayerStage).</summary>
        const int STAGE_LOBBY = 7004, STAGE_CREATE_PLAYER = 7002, STAGE_GUIDE_NOT_COMPLETED = 7009;

        public static JsonObject Error(int code) { return new JsonObject { { "_c", code } }; }

        internal static int Int(JsonObject msg, string key, int fallback = 0)
        {
            object v;
            return msg.TryGetValue(key, out v) && v != null ? Convert.ToInt32(v) : fallback;
        }

        internal static long Long(JsonObject msg, string key, long fallback = 0)
        {
            object v;
            return msg.TryGetValue(key, out v) && v != null ? Convert.ToInt64(v) : fallback;
        }

        internal static string Str(JsonObject msg, string key)
        {
            object v;
            return msg.TryGetValue(key, out v) && v != null ? v.ToString() : null;
        }

        /// <summary>The player's whole data again (onPlayerAll), as the client reloads it.</summary>
        internal static void PushPlayer(Session s)
        {
            s.Push("onPlayerAll", World.ToJson(s.Player.Info));
        }

        public static void Register(Server server)
        {
            World world = server.World;
            // each part's routes: every static RegisterX(Server) of this class
            foreach (System.Reflection.MethodInfo m in typeof(Routes).GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
                if (m.Name.StartsWith("Register") && m.GetParameters().Length == 1) m.Invoke(null, new object[] { server });

            server.On("gate.gateHandler.queryconnector", (s, msg) => new JsonObject
            {
                { "version", server.Version },
                { "host", "127.0.0.1" },
                { "port", server.Port },
                { "timeoffset", 0 },
                { "dmpenv", "local" },
            });

            server.On("connector.entryHandler.entry", (s, msg) =>
            {
                string name = Str(msg, "name");
                string pwd = Str(msg, "pwd");
                if (string.IsNullOrEmpty(name)) return Error(1001);
                PlayerState player = world.Find(name);
                int stage;
                if (player == null)
                {
                    player = world.Create(name, pwd);
                    stage = STAGE_CREATE_PLAYER;
                }
                else if (player.Password != pwd) return Error(1002);
                else stage = player.GuideCompleted ? STAGE_LOBBY : STAGE_GUIDE_NOT_COMPLETED;
                s.Player = player;
                player.LastLogin = world.Now;
                Server.Log("entry " + name + " -> " + stage);
                return new JsonObject { { "_s", stage } };
            });

            server.On("area.playerHandler.getPlayerInfo", (s, msg) =>
            {
                if (s.Player == null) return Error(500);
                s.Player.FromMobage = Int(msg, "frommobage") == 1;
                Towers(server.World, s.Player);
                PushPlayer(s);
                return null;
            });

            server.On("area.friendHandler.getFPEX", (s, msg) =>
            {
                s.Push("onGetFPEX", new JsonObject { { "fpEX", 0 } });
                return null;
            });

            server.On("area.playerHandler.getLoginInfo", (s, msg) =>
            {
                s.Push("onGetLoginInfo", new JsonObject());
                return null;
            });

            // The Mobage auth server: a temporary token, then (with the verifier the SDK gives for it) the
            // token credential and the list of game servers, which is this one.
            server.On("auth.mobageHandler.requestTempToken", (s, msg) => new JsonObject
            {
                { "oauth_token", "tmp-" + Guid.NewGuid().ToString("N") },
            });

            server.On("auth.mobageHandler.requestTokenCredential", (s, msg) =>
            {
                string token = Str(msg, "oauth_token");
                string verifier = Str(msg, "oauth_verifier");
                // This stub issues a credential for any token and any verifier with a '-' past its
                // first character. It keeps no record of the temporary tokens it hands out,
                // whereas an OAuth provider checks the verifier against the token it issued.
                if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(verifier) || verifier.IndexOf('-') <= 0) return Error(403);
                JsonArray servers = new JsonArray
                {
                    new JsonObject
                    {
                        { "id", "1" }, { "name", "Local" }, { "status", 1 },
                        { "ip", "127.0.0.1" }, { "port", server.Port.ToString() }, { "content_url", string.Empty },
                    },
                };
                return new JsonObject
                {
                    { "oauth_token", "tok-" + verifier },
                    { "oauth_token_secret", Guid.NewGuid().ToString("N") },
                    { "oauth2_token", Guid.NewGuid().ToString("N") },
                    { "ip", "127.0.0.1" },
                    { "port", server.Port.ToString() },
                    { "serverlist", servers.ToString() },
                    { "contentURL", string.Empty },
                };
            });
        }
    }
}
