// Stand-in game server: the players it keeps in memory by user name, and the configure tables it answers from.
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJson;

namespace GameServer
{
    /// <summary>One player of the server: the data the client's PlayerInfo reads, and what only the server keeps.</summary>
    public partial class PlayerState
    {
        public string UserName;
        public string Password;
        public PlayerInfo Info;
        /// <summary>Whether the beginner guide was completed (area.playerHandler.setGuideCompleted).</summary>
        public bool GuideCompleted;
        /// <summary>The login was with a Mobage user id.</summary>
        public bool FromMobage;
        /// <summary>The bulletins whose rewards were taken.</summary>
        public readonly List<int> BulletinRewardsTaken = new List<int>();
        /// <summary>The stage records by level id (area.mapHandler.getLevelInfo).</summary>
        public readonly Dictionary<int, List<StageInfoData>> Stages = new Dictionary<int, List<StageInfoData>>();
    }

    public class World
    {
        readonly Dictionary<string, PlayerState> m_players = new Dictionary<string, PlayerState>();
        long m_nextId = 10001;

        public World(string bundleFolder)
        {
            BundleFolder = bundleFolder;
            Configure = BundleData.Make(bundleFolder);
            string seeds = Path.Combine(AppContext.BaseDirectory, "Players.jsonl");
            if (File.Exists(seeds))
                foreach (string line in File.ReadAllLines(seeds))
                    if (line.Trim().Length > 0) Seeds.Add((JsonObject)SimpleJson.SimpleJson.DeserializeObject(line));
            foreach (JsonObject seed in Seeds) Seed(seed);
        }

        /// <summary>The lines of Players.jsonl, read once: the parts' routes read the keys of their own from them.</summary>
        public readonly List<JsonObject> Seeds = new List<JsonObject>();

        /// <summary>A player who has played before (the beginner guide done unless guideCompleted is 0): user, password,
        /// name, level, money, gold.</summary>
        public PlayerState Seed(JsonObject seed)
        {
            {
                PlayerState p = Create(Routes.Str(seed, "user"), Routes.Str(seed, "password"));
                p.GuideCompleted = Routes.Int(seed, "guideCompleted", 1) == 1; // 0: a player inside the beginner guide
                p.Info.profile.name = Routes.Str(seed, "name");
                p.Info.profile.lv = Routes.Int(seed, "lv", 1);
                p.Info.profile.exp = Routes.Int(seed, "exp");
                p.Info.profile.money = Routes.Int(seed, "money");
                p.Info.profile.gold = Routes.Int(seed, "gold");
                p.Info.profile.tutorialIndex = Routes.Int(seed, "tutorialIndex"); // how far the tutorials before a mission got
                p.Info.profile.missionId = Routes.Int(seed, "missionId", p.Info.profile.missionId); // the mission it stands at
                p.LastLogin = Now; // it played until the server's start
                object list;
                if (seed.TryGetValue("maids", out list))
                    foreach (object configid in (JsonArray)list) AddMaid(p, Convert.ToInt32(configid));
                if (seed.TryGetValue("formation", out list)) // the seeded maids in the formation (1-based, 0 empty); the first is captain
                {
                    long[] f = p.Info.profile.formation;
                    for (int i = 0; i < ((JsonArray)list).Count && i < f.Length; i++) { int k = Convert.ToInt32(((JsonArray)list)[i]); f[i] = k > 0 ? p.Info.maidList[k - 1].id : 0; }
                    p.Info.profile.captain = f[0];
                }
                if (seed.TryGetValue("items", out list))
                    foreach (object item in (JsonArray)list)
                        AddItem(p, Routes.Int((JsonObject)item, "configid"), Routes.Int((JsonObject)item, "amount", 1));
                return p;
            }
        }

        public string BundleFolder { get; private set; }
        /// <summary>The tables the client reads from Configure.bytes, as the server reads them.</summary>
        public StaticConfigure Configure { get; private set; }

        /// <summary>The server's clock, in seconds since 1970 (UTC), as the client's ServerTime reads it.</summary>
        public int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        public IEnumerable<PlayerState> Players { get { return m_players.Values; } }

        /// <summary>The news ticker's messages (RequestGetBroadcastResp: starttime, duration, priority, interval,
        /// repeat, content).</summary>
        public readonly List<JsonObject> Broadcasts = new List<JsonObject>();

        public PlayerState Find(string userName)
        {
            PlayerState p;
            return userName != null && m_players.TryGetValue(userName, out p) ? p : null;
        }

        public PlayerState FindById(long id)
        {
            foreach (PlayerState p in m_players.Values) if (p.Info.id == id) return p;
            return null;
        }

        /// <summary>A new player: level 1, the starting AP/BP/gold of the tables, no maids yet, no name until the
        /// beginner guide creates the role.</summary>
        public PlayerState Create(string userName, string password)
        {
            long id = m_nextId++;
            PlayerInfo info = new PlayerInfo();
            info.uid = id;
            info.id = id;
            info.profile = new ProfileInfo();
            info.profile.name = string.Empty;
            info.profile.lv = 1;
            info.profile.AP = Configure.playerAttr.maxAP;
            info.profile.BP = Configure.playerAttr.maxBP;
            info.profile.money = 1000;
            info.profile.gold = 10;
            info.profile.formation = new long[12];
            info.profile.itemformation = new int[4];
            info.profile.alchemyformation = new long[12];
            info.profile.lastSCTime = Now;
            info.pots = new AlchemyPotInfo[3];
            for (int i = 0; i < info.pots.Length; i++) info.pots[i] = new AlchemyPotInfo { id = i };
            PlayerState player = new PlayerState { UserName = userName, Password = password, Info = info };
            m_players[userName] = player;
            return player;
        }

        long m_nextMaidId = 1;

        /// <summary>A new maid of that configure id, at level 1, in the player's collection.</summary>
        public MaidInfo AddMaid(PlayerState p, int configid)
        {
            MaidInfo maid = new MaidInfo { id = m_nextMaidId++, configid = configid, lv = 1 };
            p.Info.maidList.Add(maid);
            p.Info.profile.SetCollection(maid.CachedConf, maid.form);
            return maid;
        }

        /// <summary>Adds items of that configure id to the player's bag.</summary>
        public ItemInfo AddItem(PlayerState p, int configid, int amount)
        {
            ItemInfo item = p.Info.itemList.Find(x => x.configid == configid);
            if (item == null)
            {
                item = new ItemInfo { configid = configid, amount = 0 };
                p.Info.itemList.Add(item);
            }
            item.amount += amount;
            return item;
        }

        /// <summary>The player's data as the onPlayerAll push carries it.</summary>
        public static JsonObject ToJson(object data)
        {
            return (JsonObject)SimpleJson.SimpleJson.DeserializeObject(SerializerExtension.ToJSonString(data));
        }
    }
}
