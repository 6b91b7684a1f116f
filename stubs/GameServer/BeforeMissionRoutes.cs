// Stand-in game server: the tutorials before a mission after the gacha one (Shop, Formation, Carriage): how far a
// seeded player got (the "tutorialIndex" of its Players.jsonl line) and the maids each passed tutorial gives.
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>The maids the player gets when the tutorial before a mission of that index is passed
        /// (area.playerHandler.setGuideFlag): the gacha's draw (TutorialManager.MAID4); after the shop the two maids the
        /// formation tutorial shows first and puts in its combo team (BGB2_Formation: 1004, 2028); after the formation
        /// the maid its story gives (MAID5); after the carriage the one it shows (MAID6).</summary>
        internal static readonly Dictionary<int, int[]> TutorialMaids = new Dictionary<int, int[]>
        {
            { 0, new[] { GACHA_TUTORIAL_MAID } },
            { 1, new[] { 1004, 2028 } },
            { 2, new[] { TutorialManager.MAID5 } },
            { 3, new[] { TutorialManager.MAID6 } },
        };

        static void RegisterBeforeMission(Server server)
        {
            World world = server.World;
            // the seed players who stopped at a tutorial before a mission
            string players = Path.Combine(AppContext.BaseDirectory, "Players.jsonl");
            if (File.Exists(players))
                foreach (string line in File.ReadAllLines(players))
                {
                    if (line.Trim().Length == 0) continue;
                    JsonObject seed = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(line);
                    PlayerState p = seed.ContainsKey("tutorialIndex") ? world.Find(Str(seed, "user")) : null;
                    if (p != null) p.Info.profile.tutorialIndex = Int(seed, "tutorialIndex");
                }
        }
    }
}
