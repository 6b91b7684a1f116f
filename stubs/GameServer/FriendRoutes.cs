// Stand-in game server: friends (the list, requests and answers, search, removal, messages, alchemy assists),
// answered from the players the server keeps. Mistakes the player can make come back in the push as "_c".
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>Error codes of the friend routes (texts ERR_code in Simplified.txt).</summary>
        internal const int ERR_FRIEND_SELF = 11001, ERR_NO_PLAYER = 11002, ERR_ALREADY_FRIEND = 11003,
            ERR_FRIEND_FULL = 11004, ERR_NO_REQUEST = 11005, ERR_NOT_FRIEND = 11006, ERR_EMPTY_MESSAGE = 11007,
            ERR_NO_ALCHEMY = 11008, ERR_TARGET_FRIEND_FULL = 11009, ERR_ALCHEMY_ASSISTED = 11010;

        /// <summary>The maid a player shows to others: the captain, else the first maid.</summary>
        internal static MaidInfo ShownMaid(PlayerInfo p)
        {
            MaidInfo captain = p.maidList.Find(x => x.id == p.profile.captain);
            return captain ?? (p.maidList.Count > 0 ? p.maidList[0] : null);
        }

        /// <summary>A player as another sees them (FriendInfo), from the viewer's side.</summary>
        internal static JsonObject FriendJson(PlayerState p, PlayerState viewer, World world)
        {
            FriendInfo info = FriendInfo.CreateByPlayer(p.Info);
            MaidInfo maid = ShownMaid(p.Info);
            if (maid != null)
            {
                info.nConfigID = maid.configid;
                info.nCaptainLv = maid.lv;
                info.nForm = maid.form;
                info.nSCCount = maid.SCCount;
            }
            info.bFriend = viewer != null && viewer.Friends.Contains(p.Info.id);
            info.nFriendCount = p.Friends.Count;
            info.nLastLogin = p.LastLogin;
            info.alchemyState = info.bFriend && AlchemyRunning(p, world) != null && !p.AlchemyHelpers.Contains(viewer.Info.id) ? 1 : 0;
            return World.ToJson(info);
        }

        /// <summary>The player's pot that is making something now, else null.</summary>
        static AlchemyPotInfo AlchemyRunning(PlayerState p, World world)
        {
            foreach (AlchemyPotInfo pot in p.Info.pots)
                if (pot != null && pot.PotState == AlchemyPotState.Metallurge && pot.endTime > world.Now) return pot;
            return null;
        }

        static int MaxFriends(World world, PlayerState p)
        {
            foreach (PlayerLevelConfigure c in world.Configure.playerLevels)
                if (c.level == p.Info.profile.lv) return c.maxFriend;
            return int.MaxValue;
        }

        static JsonObject FriendList(IEnumerable<long> ids, PlayerState viewer, World world)
        {
            JsonArray friends = new JsonArray();
            foreach (long id in ids)
            {
                PlayerState p = world.FindById(id);
                if (p != null) friends.Add(FriendJson(p, viewer, world));
            }
            return new JsonObject { { "friends", friends } };
        }

        /// <summary>The push with only the error code the client shows.</summary>
        static JsonObject Fail(int code) { return new JsonObject { { "_c", code } }; }

        /// <summary>Leaves a message for a player (what requestLeaveMessage lists later).</summary>
        internal static void LeaveMessage(World world, PlayerState to, PlayerState from, int type, string words)
        {
            to.Messages.Insert(0, new FriendMessage { FromId = from.Info.id, Type = type, Words = words, Time = world.Now });
        }

        static void RegisterFriends(Server server)
        {
            World world = server.World;
            SeedFriends(world);

            server.On("area.friendHandler.requestFriendList", (s, msg) =>
            {
                s.Push("onFriendList", FriendList(s.Player.Friends, s.Player, world));
                return null;
            });

            server.On("area.friendHandler.requestFriendRequestList", (s, msg) =>
            {
                s.Push("onFriendRequestList", FriendList(s.Player.FriendRequests, s.Player, world));
                return null;
            });

            // the players whose name holds the text
            server.On("area.friendHandler.searchFriend", (s, msg) =>
            {
                string name = Str(msg, "sName") ?? string.Empty;
                List<long> found = new List<long>();
                foreach (PlayerState p in world.Players)
                    if (name.Length > 0 && !string.IsNullOrEmpty(p.Info.profile.name)
                        && p.Info.profile.name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0) found.Add(p.Info.id);
                s.Push("onSearchFriend", FriendList(found, s.Player, world));
                return null;
            });

            server.On("area.friendHandler.friendRequest", (s, msg) =>
            {
                PlayerState me = s.Player, target = world.FindById(Long(msg, "nTargetID"));
                JsonObject body;
                if (target == null) body = Fail(ERR_NO_PLAYER);
                else if (target == me) body = Fail(ERR_FRIEND_SELF);
                else if (me.Friends.Contains(target.Info.id)) body = Fail(ERR_ALREADY_FRIEND);
                else if (me.Friends.Count >= MaxFriends(world, me)) body = Fail(ERR_FRIEND_FULL);
                else
                {
                    if (!target.FriendRequests.Contains(me.Info.id)) target.FriendRequests.Add(me.Info.id);
                    body = new JsonObject { { "nTargetID", target.Info.id } };
                }
                s.Push("onFriendRequest", body);
                return null;
            });

            server.On("area.friendHandler.friendAddAnswer", (s, msg) =>
            {
                PlayerState me = s.Player, asker = world.FindById(Long(msg, "nTargetID"));
                JsonObject body;
                if (asker == null || !me.FriendRequests.Contains(asker.Info.id)) body = Fail(ERR_NO_REQUEST);
                else if (Int(msg, "nResult") == (int)E_FriendResult.Accept && me.Friends.Count >= MaxFriends(world, me)) body = Fail(ERR_FRIEND_FULL);
                else if (Int(msg, "nResult") == (int)E_FriendResult.Accept && asker.Friends.Count >= MaxFriends(world, asker)) body = Fail(ERR_TARGET_FRIEND_FULL);
                else
                {
                    me.FriendRequests.Remove(asker.Info.id);
                    if (Int(msg, "nResult") == (int)E_FriendResult.Accept)
                    {
                        me.Friends.Add(asker.Info.id);
                        asker.Friends.Add(me.Info.id);
                        asker.FriendRequests.Remove(me.Info.id);
                    }
                    body = new JsonObject { { "nTargetID", asker.Info.id }, { "nResult", Int(msg, "nResult") } };
                }
                s.Push("onFriendAddAnswer", body);
                return null;
            });

            server.On("area.friendHandler.friendRemove", (s, msg) =>
            {
                PlayerState me = s.Player, friend = world.FindById(Long(msg, "nRemoveID"));
                JsonObject body;
                if (friend == null || !me.Friends.Contains(friend.Info.id)) body = Fail(ERR_NOT_FRIEND);
                else
                {
                    me.Friends.Remove(friend.Info.id);
                    friend.Friends.Remove(me.Info.id);
                    body = new JsonObject { { "nRemoveID", friend.Info.id } };
                }
                s.Push("onFriendRemove", body);
                return null;
            });

            server.On("area.friendHandler.leaveMessage", (s, msg) =>
            {
                PlayerState target = world.FindById(Long(msg, "nTarget"));
                string words = Str(msg, "words");
                JsonObject body;
                if (target == null) body = Fail(ERR_NO_PLAYER);
                else if (string.IsNullOrEmpty(words)) body = Fail(ERR_EMPTY_MESSAGE);
                else
                {
                    LeaveMessage(world, target, s.Player, Int(msg, "nType"), words);
                    s.Player.Info.profile.sayHelloCount++;
                    body = new JsonObject { { "nTarget", target.Info.id } };
                }
                s.Push("onLeaveMessage", body);
                return null;
            });

            // the messages left for the player: nType 0 the friends' (messages and alchemy assists), else that kind
            server.On("area.friendHandler.requestLeaveMessage", (s, msg) =>
            {
                int type = Int(msg, "nType");
                JsonArray list = new JsonArray();
                foreach (FriendMessage m in s.Player.Messages)
                {
                    if (type == 0 ? m.Type > 1 : m.Type != type) continue;
                    PlayerState from = world.FindById(m.FromId);
                    list.Add(new JsonObject
                    {
                        { "friend", from != null ? FriendJson(from, s.Player, world) : null },
                        { "nType", m.Type }, { "words", m.Words }, { "nTime", m.Time },
                    });
                }
                s.Push("onLeaveMessageList", new JsonObject { { "leaveMsg", list } });
                return null;
            });

            // helping a friend's alchemy: it ends sooner by the friend points' worth of time
            server.On("area.friendHandler.assistAlchemy", (s, msg) =>
            {
                PlayerState me = s.Player, friend = world.FindById(Long(msg, "nTargetID"));
                AlchemyPotInfo pot = friend == null ? null : AlchemyRunning(friend, world);
                JsonObject body;
                if (friend == null || !me.Friends.Contains(friend.Info.id)) body = Fail(ERR_NOT_FRIEND);
                else if (pot == null) body = Fail(ERR_NO_ALCHEMY);
                else if (friend.AlchemyHelpers.Contains(me.Info.id)) body = Fail(ERR_ALCHEMY_ASSISTED);
                else
                {
                    pot.endTime -= world.Configure.playerAttr.friendPoint * AlchemyPotInfo.SECONDS_PER_FRIENDSHIP_POINT;
                    friend.AlchemyHelpers.Add(me.Info.id);
                    me.Info.profile.alchemyAssistCount++;
                    LeaveMessage(world, friend, me, 1, "FRND_AlchemyAssistedYou");
                    body = new JsonObject { { "nTargetID", friend.Info.id }, { "endTime", pot.endTime } };
                }
                s.Push("onAssistAlchemy", body);
                return null;
            });
        }

        /// <summary>The friendships of the seed players (Players.jsonl: "friends" and "requestTo", user names),
        /// an alchemy running for "alchemyMinutes", their assist boss ("socBoss") and PVP chips ("chips").</summary>
        static void SeedFriends(World world)
        {
            foreach (JsonObject seed in world.Seeds)
            {
                PlayerState p = world.Find(Str(seed, "user"));
                if (p == null) continue;
                object list;
                if (seed.TryGetValue("friends", out list))
                    foreach (object name in (JsonArray)list)
                    {
                        PlayerState other = world.Find(name.ToString());
                        if (other == null || p.Friends.Contains(other.Info.id)) continue;
                        p.Friends.Add(other.Info.id);
                        other.Friends.Add(p.Info.id);
                    }
                if (seed.TryGetValue("requestTo", out list))
                    foreach (object name in (JsonArray)list)
                    {
                        PlayerState other = world.Find(name.ToString());
                        if (other != null && !other.FriendRequests.Contains(p.Info.id)) other.FriendRequests.Add(p.Info.id);
                    }
                SeedSocBoss(world, p, seed);
                SeedChips(p, seed);
                int minutes = Int(seed, "alchemyMinutes");
                if (minutes > 0)
                {
                    AlchemyPotInfo pot = p.Info.pots[0];
                    pot.PotState = AlchemyPotState.Metallurge;
                    pot.duration = minutes * 60;
                    pot.endTime = world.Now + pot.duration;
                }
            }
        }
    }
}
