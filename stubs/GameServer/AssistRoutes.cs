// Stand-in game server: the helpers a player may take into a stage (friends and other players near their level)
// and the one picked.
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>How many players who are not friends are offered as helpers.</summary>
        const int GUEST_HELPERS = 5;

        static void RegisterAssist(Server server)
        {
            World world = server.World;

            // the friends, then the other players nearest in level; only players with a maid to lend
            server.On("area.pveHandler.assistBattle", (s, msg) =>
            {
                PlayerState me = s.Player;
                List<long> ids = new List<long>();
                foreach (long id in me.Friends)
                {
                    PlayerState f = world.FindById(id);
                    if (f != null && ShownMaid(f.Info) != null) ids.Add(id);
                }
                List<PlayerState> guests = new List<PlayerState>();
                foreach (PlayerState p in world.Players)
                    if (p != me && !me.Friends.Contains(p.Info.id) && p.GuideCompleted && ShownMaid(p.Info) != null) guests.Add(p);
                guests.Sort((a, b) => Math.Abs(a.Info.profile.lv - me.Info.profile.lv).CompareTo(Math.Abs(b.Info.profile.lv - me.Info.profile.lv)));
                for (int i = 0; i < guests.Count && i < GUEST_HELPERS; i++) ids.Add(guests[i].Info.id);
                s.Push("onAssistBattle", FriendList(ids, me, world));
                return null;
            });

            server.On("area.pveHandler.setAssist", (s, msg) =>
            {
                object info;
                long id = msg.TryGetValue("assistInfo", out info) && info is JsonObject ? Long((JsonObject)info, "nDBID") : 0;
                PlayerState helper = world.FindById(id);
                JsonObject body;
                if (helper == null || ShownMaid(helper.Info) == null) body = Fail(ERR_NO_PLAYER);
                else if (helper == s.Player) body = Fail(ERR_FRIEND_SELF);
                else
                {
                    s.Player.AssistHelper = helper.Info.id;
                    body = new JsonObject { { "nDBID", helper.Info.id } };
                }
                s.Push("onSetAssist", body);
                return null;
            });
        }
    }
}
