// Stand-in game server, tool side: makes the scripted battles the tutorials load from Resources
// (src/Resources/Battle/battle_N.bytes, the game's BattleLog in protobuf) from the readable battle_N.json beside
// them: the teams (the BattleLog's JSON); where the file names "pauses", the rounds are fought with the game's
// own JFBattle and a pause is put at the start of each round named there, as the guide's scripted battle waits
// on them. Run: dotnet run --project stubs/GameServer -- battles
using System.Collections.Generic;
using System.IO;
using SimpleJson;

namespace GameServer
{
    public static class TutorialBattles
    {
        public static void Make(World world)
        {
            string folder = Path.Combine(Path.GetDirectoryName(world.BundleFolder), "src", "Resources", "Battle");
            foreach (string file in Directory.GetFiles(folder, "battle_*.json"))
            {
                string json = File.ReadAllText(file);
                BattleLog log = json.FromJSonString<BattleLog>();
                object pauses;
                if (((JsonObject)SimpleJson.SimpleJson.DeserializeObject(json)).TryGetValue("pauses", out pauses))
                {
                    JFBattle battle = new JFBattle();
                    battle.Init(log.m_init);
                    battle.DoBattle(log);
                    foreach (object round in (JsonArray)pauses)
                    {
                        int r = System.Convert.ToInt32(round);
                        if (r < log.m_roundList.Count) log.m_roundList[r].m_actionList.Insert(0, BattleAction.Pause);
                    }
                }
                File.WriteAllBytes(Path.ChangeExtension(file, ".bytes"), log.ToProtoBuff());
                Server.Log("made " + Path.ChangeExtension(file, ".bytes") + ": " + log.m_roundList.Count + " rounds");
            }
        }
    }
}
