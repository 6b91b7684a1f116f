// Stand-in game server: the beginner guide and the tutorials (the role a new player creates, the guide's end,
// the tutorial progress flag, and the formations the tutorials set up).
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>The error a role request with no name gets.</summary>
        const int ERR_EMPTY_NAME = 1003;
        /// <summary>The maid the gacha tutorial (BGB2_Gacha) draws.</summary>
        const int GACHA_TUTORIAL_MAID = 3005;

        /// <summary>The maids the player gets when the tutorial before a mission of that index is passed
        /// (area.playerHandler.setGuideFlag): the gacha's draw; after the shop the two maids the formation tutorial
        /// shows first and puts in its combo team (BGB2_Formation: 1004, 2028); after the formation the maid its story
        /// gives (MAID5); after the carriage the one it shows (MAID6).</summary>
        internal static readonly Dictionary<int, int[]> TutorialMaids = new Dictionary<int, int[]>
        {
            { 0, new[] { GACHA_TUTORIAL_MAID } },
            { 1, new[] { 1004, 2028 } },
            { 2, new[] { TutorialManager.MAID5 } },
            { 3, new[] { TutorialManager.MAID6 } },
        };

        /// <summary>What changed of the player, as the onPlayerChange push carries it (RespPlayerChange).</summary>
        internal static JsonObject ProfileChange(PlayerState p, JsonObject profile)
        {
            return new JsonObject { { "uid", p.Info.uid }, { "id", p.Info.id }, { "profile", profile } };
        }

        static void RegisterTutorial(Server server)
        {
            World world = server.World;
            // the new player's role: name and avatar; the whole player goes back (onPlayerAll)
            server.On("area.playerHandler.createRole", (s, msg) =>
            {
                string name = Str(msg, "playername");
                if (string.IsNullOrEmpty(name) || name.Trim().Length == 0) return Error(ERR_EMPTY_NAME);
                s.Player.Info.profile.name = name;
                s.Player.Info.profile.career = Int(msg, "avatarid", 1);
                PushPlayer(s);
                return null;
            });

            // the beginner guide is over: the next login goes to the lobby
            server.On("area.playerHandler.setGuideCompleted", (s, msg) =>
            {
                s.Player.GuideCompleted = Int(msg, "guideCompleted") == 1;
                s.Push("onPlayerChange", ProfileChange(s.Player, new JsonObject()));
                return null;
            });

            // the tutorials before a mission: how far the player got (guideFlag: flag << 16 | tutorialIndex); each one
            // passed gives the reward its result screen shows (BeginnerGuideManager.CommonReward), the gacha tutorial
            // the maid it showed
            server.On("area.playerHandler.setGuideFlag", (s, msg) =>
            {
                ProfileInfo profile = s.Player.Info.profile;
                int passed = profile.tutorialIndex;
                profile.guideFlag = Int(msg, "guideFlag");
                JsonObject change = new JsonObject { { "guideFlag", profile.guideFlag } };
                JsonArray maids = new JsonArray();
                if (profile.tutorialIndex > passed)
                {
                    profile.money += BeginnerGuideManager.CommonReward.reward_coin;
                    profile.FP += BeginnerGuideManager.CommonReward.reward_fp;
                    change["money"] = profile.money;
                    change["FP"] = profile.FP;
                    int[] given;
                    if (TutorialMaids.TryGetValue(passed, out given))
                        foreach (int id in given) maids.Add(World.ToJson(world.AddMaid(s.Player, id)));
                }
                JsonObject push = ProfileChange(s.Player, change);
                push["maids_add"] = maids;
                s.Push("onPlayerChange", push);
                return null;
            });
        }
    }
}
