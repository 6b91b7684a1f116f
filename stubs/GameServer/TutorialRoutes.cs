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

        /// <summary>The maids the beginner guide gives: the two BGS_GetNewMaids shows, then the one its catch gives.</summary>
        static readonly int[] GUIDE_MAIDS = { TutorialManager.MAID1, TutorialManager.MAID2, TutorialManager.MAID3 };
        /// <summary>The guide's chapters that end with a result (BeginnerGuideManager.CommonReward): BGS_CreateRole,
        /// BGS_GameTarget, BGS_GetNewMaids and BGS2_BattleAndStrengthen.</summary>
        const int GUIDE_RESULTS = 4;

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

            // the beginner guide is over: the next login goes to the lobby. The guide's chapters show their maids and
            // rewards on the client only and send nothing for them; its end gives them: each result's reward, the maids
            // in the formation as the guide's battle has them (the first captain), and the caught one
            server.On("area.playerHandler.setGuideCompleted", (s, msg) =>
            {
                PlayerState p = s.Player;
                ProfileInfo pr = p.Info.profile;
                JsonObject change = new JsonObject();
                JsonArray maids = new JsonArray();
                if (!p.GuideCompleted && Int(msg, "guideCompleted") == 1)
                {
                    change["money"] = pr.money += GUIDE_RESULTS * BeginnerGuideManager.CommonReward.reward_coin;
                    change["FP"] = pr.FP += GUIDE_RESULTS * BeginnerGuideManager.CommonReward.reward_fp;
                    List<MaidInfo> given = new List<MaidInfo>();
                    foreach (int id in GUIDE_MAIDS) given.Add(world.AddMaid(p, id));
                    foreach (MaidInfo maid in given) maids.Add(World.ToJson(maid));
                    if (pr.captain == 0)
                    {
                        pr.formation[0] = pr.captain = given[0].id;
                        pr.formation[1] = given[1].id;
                        JsonArray ids = new JsonArray();
                        foreach (long id in pr.formation) ids.Add(id);
                        change["formation"] = ids;
                        change["captain"] = pr.captain;
                    }
                }
                p.GuideCompleted = Int(msg, "guideCompleted") == 1;
                JsonObject push = ProfileChange(p, change);
                push["maids_add"] = maids;
                s.Push("onPlayerChange", push);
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
