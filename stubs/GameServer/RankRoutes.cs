// Stand-in game server: the rankings (rank.rankHandler.*), made from the players the server keeps: type 12 by
// level and experience, type 10 (the PVP ladder) by PVP score and wins, 13/14 (the tower) by its best level and score.
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>The ranking types the ranking menu offers, and how many rows a page holds.</summary>
        static readonly int[] RANK_TYPES = { 10, 12 };
        const int RANK_PAGE = 10;
        internal const int RANK_LADDER = 10, RANK_LEVEL = 12;

        /// <summary>A player's two scores in a ranking (nValueX, nValueY).</summary>
        static void RankScores(PlayerState p, int type, out int x, out int y)
        {
            ProfileInfo pr = p.Info.profile;
            switch (type)
            {
                case RANK_LADDER: x = p.Info.pvp_score; y = pr.pkWin; break;
                case RANK_LEVEL: x = pr.lv; y = pr.exp; break;
                default:
                    x = y = 0;
                    if (p.Info.towerInfo != null)
                        foreach (TowerInfo t in p.Info.towerInfo)
                        {
                            x = Math.Max(x, t.level);
                            y = Math.Max(y, t.once_score);
                        }
                    break;
            }
        }

        /// <summary>The ranked players (those who show a captain), best first.</summary>
        internal static List<PlayerState> Ranked(World world, int type)
        {
            List<PlayerState> list = new List<PlayerState>();
            foreach (PlayerState p in world.Players)
                if (p.GuideCompleted && ShownMaid(p.Info) != null) list.Add(p);
            list.Sort((a, b) =>
            {
                int ax, ay, bx, by;
                RankScores(a, type, out ax, out ay);
                RankScores(b, type, out bx, out by);
                return bx != ax ? bx.CompareTo(ax) : by != ay ? by.CompareTo(ay) : a.Info.id.CompareTo(b.Info.id);
            });
            return list;
        }

        static JsonObject RankJson(World world, PlayerState p, PlayerState viewer, int type)
        {
            JsonObject info = FriendJson(p, viewer, world);
            int x, y;
            RankScores(p, type, out x, out y);
            info["nValueX"] = x;
            info["nValueY"] = y;
            return info;
        }

        /// <summary>A page of a ranking from that rank (1 the best).</summary>
        static JsonObject RankPage(World world, PlayerState viewer, int type, int from)
        {
            List<PlayerState> ranked = Ranked(world, type);
            JsonArray friends = new JsonArray();
            from = Math.Max(1, from);
            for (int i = from - 1; i < ranked.Count && i < from - 1 + RANK_PAGE; i++) friends.Add(RankJson(world, ranked[i], viewer, type));
            return new JsonObject { { "friends", friends }, { "rank", from }, { "count", RANK_PAGE }, { "ranks", new JsonArray { RANK_TYPES[0], RANK_TYPES[1] } } };
        }

        static void RegisterRank(Server server)
        {
            World world = server.World;

            // the top of a ranking; the player first when ranked ("rank" is then the player's own, else 0)
            server.On("rank.rankHandler.getTopRank", (s, msg) =>
            {
                int type = Int(msg, "nType");
                PlayerState me = world.FindById(Long(msg, "nID")) ?? s.Player;
                List<PlayerState> ranked = Ranked(world, type);
                JsonArray friends = new JsonArray();
                int mine = ranked.IndexOf(me) + 1;
                if (mine > 0) friends.Add(RankJson(world, me, s.Player, type));
                for (int i = 0; i < ranked.Count && i < RANK_PAGE; i++) friends.Add(RankJson(world, ranked[i], s.Player, type));
                s.Push("onGetTopRank", new JsonObject
                {
                    { "friends", friends }, { "rank", mine }, { "count", RANK_PAGE }, { "ranks", new JsonArray { RANK_TYPES[0], RANK_TYPES[1] } },
                });
                return null;
            });

            server.On("rank.rankHandler.getRank", (s, msg) =>
            {
                s.Push("onGetRank", RankPage(world, s.Player, Int(msg, "nType", RANK_LEVEL), Int(msg, "nRank", 1)));
                return null;
            });

            // one player's place in the PVP ladder
            server.On("rank.rankHandler.getPlayerPKRank", (s, msg) =>
            {
                PlayerState p = world.FindById(Long(msg, "nID"));
                JsonObject body;
                if (p == null) body = Fail(ERR_NO_PLAYER);
                else
                {
                    List<PlayerState> ranked = Ranked(world, RANK_LADDER);
                    body = new JsonObject
                    {
                        { "friends", new JsonArray { RankJson(world, p, s.Player, RANK_LADDER) } },
                        { "rank", ranked.IndexOf(p) + 1 }, { "count", 1 },
                    };
                }
                s.Push("onGetPlayerRank", body);
                return null;
            });

            // a player and their friends, by level
            server.On("rank.rankHandler.getFriendRankList", (s, msg) =>
            {
                PlayerState p = world.FindById(Long(msg, "nID"));
                JsonObject body;
                if (p == null) body = Fail(ERR_NO_PLAYER);
                else
                {
                    List<PlayerState> list = new List<PlayerState> { p };
                    foreach (long id in p.Friends)
                    {
                        PlayerState f = world.FindById(id);
                        if (f != null) list.Add(f);
                    }
                    list.Sort((a, b) => b.Info.profile.lv != a.Info.profile.lv ? b.Info.profile.lv.CompareTo(a.Info.profile.lv) : b.Info.profile.exp.CompareTo(a.Info.profile.exp));
                    JsonArray friends = new JsonArray();
                    foreach (PlayerState f in list) friends.Add(RankJson(world, f, s.Player, RANK_LEVEL));
                    body = new JsonObject { { "friends", friends } };
                }
                s.Push("onFriendRankList", body);
                return null;
            });
        }
    }
}
