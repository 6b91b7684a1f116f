// Stand-in game server: PVP. Chip PVP (the chips a player holds, opponents who hold the chip one wants, paid in
// coins by level), the ladder (weekly seasons, opponents near one's ladder score, worshipping the first) and the
// temple guards (an NPC of pvpTemples bought to fight for the player when others attack); the fights themselves are
// the battle's.
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        internal const int ERR_NO_CHIP = 11201, ERR_NO_MONEY = 11202, ERR_CHIP_LOCKED = 11203, ERR_NO_SEASON = 11204,
            ERR_WORSHIPPED = 11205, ERR_NOT_FIRST = 11206, ERR_NO_GUARD = 11207, ERR_GUARD_LOCKED = 11208,
            ERR_OTHER_GUARD = 11209, ERR_GUARD_MAX = 11210;
        /// <summary>The activity id of the ladder (area.playerHandler.getActivityState nID), and its search types.</summary>
        const int LADDER_ACTIVITY = 10, LADDER_NORMAL = 0, LADDER_ELITE = 1;

        /// <summary>The ladder's season: a week, from Monday 00:00 (UTC) to the next.</summary>
        static int LadderSeasonEnd(World world)
        {
            DateTime now = DateTimeOffset.FromUnixTimeSeconds(world.Now).UtcDateTime;
            DateTime monday = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            return (int)new DateTimeOffset(monday.AddDays(7), TimeSpan.Zero).ToUnixTimeSeconds();
        }
        /// <summary>How many opponents a PVP search offers.</summary>
        const int PVP_OPPONENTS = 3;

        /// <summary>The maids a player fights with: the front of the formation, else the maid they show.</summary>
        internal static List<MaidInfo> FightingMaids(PlayerInfo p)
        {
            List<MaidInfo> maids = new List<MaidInfo>();
            if (p.profile.formation != null)
                foreach (long id in p.profile.formation)
                {
                    MaidInfo m = id == 0 ? null : p.maidList.Find(x => x.id == id);
                    if (m != null && maids.Count < 4) maids.Add(m);
                }
            if (maids.Count == 0 && ShownMaid(p) != null) maids.Add(ShownMaid(p));
            return maids;
        }

        /// <summary>A player as an opponent (PVPEntity): their maids and their temple guard.</summary>
        internal static JsonObject PVPEntityJson(PlayerState p, int chipId)
        {
            List<MaidInfo> maids = FightingMaids(p.Info);
            PVPEntity e = new PVPEntity { nDBID = p.Info.id, nLv = p.Info.profile.lv, nChipID = chipId, sName = p.Info.profile.name };
            for (int i = 0; i < maids.Count; i++)
            {
                MaidInfo m = maids[i];
                switch (i)
                {
                    case 0: e.nMaidID0 = m.configid; e.nMaidLv0 = m.lv; e.nMaidForm0 = m.form; e.nMaidSCCount0 = m.SCCount; break;
                    case 1: e.nMaidID1 = m.configid; e.nMaidLv1 = m.lv; e.nMaidForm1 = m.form; e.nMaidSCCount1 = m.SCCount; break;
                    case 2: e.nMaidID2 = m.configid; e.nMaidLv2 = m.lv; e.nMaidForm2 = m.form; e.nMaidSCCount2 = m.SCCount; break;
                    case 3: e.nMaidID3 = m.configid; e.nMaidLv3 = m.lv; e.nMaidForm3 = m.form; e.nMaidSCCount3 = m.SCCount; break;
                }
            }
            e.nMaidNPC = p.GuardId;
            e.nMaidNPC_succeed = p.GuardSucceed;
            e.nMaidNPC_failed = p.GuardFailed;
            e.nMaidNPC_times = p.GuardTimes;
            return World.ToJson(e);
        }

        static JsonArray EntitiesJson(World world, IEnumerable<long> ids, int chipId)
        {
            JsonArray list = new JsonArray();
            foreach (long id in ids)
            {
                PlayerState p = world.FindById(id);
                if (p != null) list.Add(PVPEntityJson(p, chipId));
            }
            return list;
        }

        static int MatchCost(World world, int lv)
        {
            foreach (PlayerLevelConfigure c in world.Configure.playerLevels)
                if (c.level == lv) return c.matchCost;
            return 0;
        }

        static void RegisterPvp(Server server)
        {
            World world = server.World;

            server.On("area.pvpHandler.getChipsInfo", (s, msg) =>
            {
                PlayerState p = world.FindById(Long(msg, "playerid")) ?? s.Player;
                JsonArray chips = new JsonArray();
                foreach (ChipInfo c in p.Info.chipList) chips.Add(World.ToJson(c));
                s.Push("onGetChipsInfo", new JsonObject { { "chips", chips }, { "nScore", p.Info.pvp_score } });
                return null;
            });

            // the players nearest in level who hold the chip; the search costs the coins of the player's level
            server.On("area.pvpHandler.searchPlayerByPVP", (s, msg) =>
            {
                PlayerState me = s.Player;
                int chipId = Int(msg, "nChipID");
                PVPMaidConfigure chip = Array.Find(world.Configure.pvpMaidConf, c => c.id == chipId);
                int cost = MatchCost(world, me.Info.profile.lv);
                JsonObject body;
                if (chip == null) body = Fail(ERR_NO_CHIP);
                else if (me.Info.profile.lv < chip.unlockLv) body = Fail(ERR_CHIP_LOCKED);
                else if (me.Info.profile.money < cost) body = Fail(ERR_NO_MONEY);
                else
                {
                    List<PlayerState> found = new List<PlayerState>();
                    foreach (PlayerState p in world.Players)
                        if (p != me && p.Info.GetChipCount(chipId) > 0 && FightingMaids(p.Info).Count > 0) found.Add(p);
                    found.Sort((a, b) => Math.Abs(a.Info.profile.lv - me.Info.profile.lv).CompareTo(Math.Abs(b.Info.profile.lv - me.Info.profile.lv)));
                    if (found.Count > PVP_OPPONENTS) found.RemoveRange(PVP_OPPONENTS, found.Count - PVP_OPPONENTS);
                    me.PVPOpponents.Clear();
                    foreach (PlayerState p in found) me.PVPOpponents.Add(p.Info.id);
                    me.PVPChip = chipId;
                    me.PvpLadder = false;
                    if (found.Count > 0)
                    {
                        me.Info.profile.money -= cost;
                        PushPlayer(s);
                    }
                    body = new JsonObject { { "pvpEntities", EntitiesJson(world, me.PVPOpponents, chipId) } };
                }
                s.Push("onSearchPlayerPVP", body);
                return null;
            });

            // the opponents of the last search again, as they are now
            server.On("area.pvpHandler.refreshPVPEntity", (s, msg) =>
            {
                s.Push("onRefreshPVPEntity", new JsonObject { { "pvpEntities", EntitiesJson(world, s.Player.PVPOpponents, s.Player.PVPChip) } });
                return null;
            });
        }

        static void RegisterLadder(Server server)
        {
            World world = server.World;

            server.On("area.playerHandler.getActivityState", (s, msg) =>
            {
                int id = Int(msg, "nID");
                bool ladder = id == LADDER_ACTIVITY;
                s.Push("onGetActivityState", new JsonObject
                {
                    { "nID", id }, { "nState", ladder ? 1 : 0 }, { "nEndTime", ladder ? LadderSeasonEnd(world) : 0 },
                });
                return null;
            });

            // the player's ladder record: score, wins and losses, matches this season, whether the first may be worshipped
            server.On("area.pvpHandler.getLadderInfo", (s, msg) =>
            {
                PlayerInfo p = s.Player.Info;
                bool worshipped = s.Player.WorshipDay == world.Now / 86400;
                s.Push("onGetLadderInfo", new JsonObject
                {
                    { "win", p.profile.pkWin }, { "lose", p.profile.pkLose }, { "score", p.pvp_score },
                    { "times", s.Player.LadderTimes }, { "worship", worshipped ? 1 : 0 }, { "wsflag", worshipped ? 0 : 1 },
                });
                return null;
            });

            // opponents nearest the player's ladder score (elite: only those above it), for coins or (elite) gold
            server.On("area.pvpHandler.searchPlayerByPVPLadder", (s, msg) =>
            {
                PlayerState me = s.Player;
                int type = Int(msg, "nType");
                ProfileInfo pr = me.Info.profile;
                int coins = type == LADDER_NORMAL ? MatchCost(world, pr.lv) : 0, gold = type == LADDER_ELITE ? world.Configure.playerAttr.ladderEliteSearchGold : 0;
                JsonObject body;
                if (pr.money < coins) body = Fail(ERR_NO_MONEY);
                else if (pr.gold < gold) body = Fail(FR_ERR_NO_GOLD);
                else
                {
                    List<PlayerState> found = new List<PlayerState>();
                    foreach (PlayerState p in world.Players)
                        if (p != me && p.GuideCompleted && FightingMaids(p.Info).Count > 0 && (type != LADDER_ELITE || p.Info.pvp_score > me.Info.pvp_score)) found.Add(p);
                    found.Sort((a, b) => Math.Abs(a.Info.pvp_score - me.Info.pvp_score).CompareTo(Math.Abs(b.Info.pvp_score - me.Info.pvp_score)));
                    if (found.Count > PVP_OPPONENTS) found.RemoveRange(PVP_OPPONENTS, found.Count - PVP_OPPONENTS);
                    me.PVPOpponents.Clear();
                    foreach (PlayerState p in found) me.PVPOpponents.Add(p.Info.id);
                    me.PVPChip = 0;
                    me.PvpLadder = true;
                    if (found.Count > 0 && coins + gold > 0)
                    {
                        pr.money -= coins;
                        pr.gold -= gold;
                        PushPlayer(s);
                    }
                    body = new JsonObject { { "pvpEntities", EntitiesJson(world, me.PVPOpponents, 0) } };
                }
                s.Push("onSearchPlayerPVP", body);
                return null;
            });

            // once a day, the first of the ladder may be worshipped for the coins of playerAttr.worshipMoney
            server.On("area.pvpHandler.worship", (s, msg) =>
            {
                PlayerState me = s.Player, target = world.FindById(Long(msg, "nID"));
                List<PlayerState> ranked = Ranked(world, RANK_LADDER);
                JsonObject body;
                if (target == null) body = Fail(ERR_NO_PLAYER);
                else if (ranked.Count == 0 || ranked[0] != target || target == me) body = Fail(ERR_NOT_FIRST);
                else if (me.WorshipDay == world.Now / 86400) body = Fail(ERR_WORSHIPPED);
                else
                {
                    me.WorshipDay = world.Now / 86400;
                    me.Info.profile.money += world.Configure.playerAttr.worshipMoney;
                    body = new JsonObject { { "profile", new JsonObject { { "money", me.Info.profile.money } } } };
                }
                // a change of the player (RespPlayerChange) names the player even when it refuses
                body["uid"] = me.Info.uid;
                body["id"] = me.Info.id;
                s.Push("onPlayerChange", body);
                return null;
            });
        }

        static JsonObject GuardJson(PlayerState p)
        {
            return new JsonObject { { "nMaidID", p.GuardId }, { "nSucceed", p.GuardSucceed }, { "nFailed", p.GuardFailed }, { "nTimes", p.GuardTimes } };
        }

        static void RegisterTemple(Server server)
        {
            World world = server.World;

            server.On("area.pvpHandler.getMaidNPC", (s, msg) =>
            {
                s.Push("onGetMaidNPC", GuardJson(s.Player));
                return null;
            });

            // a guard for guideTimes fights (bMax: up to maxGuideTimes), paid per fight in gold (costType 0) or coins
            server.On("area.pvpHandler.buyMaidNPC", (s, msg) =>
            {
                PlayerState me = s.Player;
                ProfileInfo pr = me.Info.profile;
                int id = Int(msg, "nID");
                PVPTempleConfigure conf = Array.Find(world.Configure.pvpTemples, c => c.id == id);
                int current = me.GuardId == id ? me.GuardTimes : 0;
                int times = conf == null ? 0 : Math.Min(Int(msg, "bMax") == 1 ? conf.maxGuideTimes : conf.guideTimes, conf.maxGuideTimes - current);
                int cost = conf == null ? 0 : conf.cost * times;
                JsonObject body;
                if (conf == null) body = Fail(ERR_NO_GUARD);
                else if (pr.lv < conf.unlockLv) body = Fail(ERR_GUARD_LOCKED);
                else if (me.GuardTimes > 0 && me.GuardId != id) body = Fail(ERR_OTHER_GUARD);
                else if (times <= 0) body = Fail(ERR_GUARD_MAX);
                else if (conf.costType == 0 ? pr.gold < cost : pr.money < cost) body = Fail(conf.costType == 0 ? FR_ERR_NO_GOLD : ERR_NO_MONEY);
                else
                {
                    if (conf.costType == 0) pr.gold -= cost;
                    else pr.money -= cost;
                    if (me.GuardId != id)
                    {
                        me.GuardId = id;
                        me.GuardSucceed = me.GuardFailed = 0;
                    }
                    me.GuardTimes = current + times;
                    PushPlayer(s);
                    body = GuardJson(me);
                }
                s.Push("onBuyMaidNPC", body);
                return null;
            });

            // the guard leaves (its fights left are lost)
            server.On("area.pvpHandler.clearMaidNPC", (s, msg) =>
            {
                s.Player.GuardTimes = 0;
                s.Push("onClearMaidNPC", GuardJson(s.Player));
                return null;
            });
        }

        /// <summary>The seed players' chips (Players.jsonl "chips": configid and amount).</summary>
        static void SeedChips(PlayerState p, JsonObject seed)
        {
            object list;
            if (!seed.TryGetValue("chips", out list)) return;
            foreach (object o in (JsonArray)list)
            {
                JsonObject c = (JsonObject)o;
                p.Info.chipList.Add(new ChipInfo { configid = Int(c, "configid"), amount = Int(c, "amount", 1) });
            }
        }
    }
}
