// Stand-in game server: the assist bosses (area.socbossHandler.*): each player's own boss and the friends' ones,
// attacks (paid with assist points, friend points or items; the fight itself is the battle's), the killer, the
// rewards of a killed boss by its level, and calling one's boss back early for gold.
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>
        /// Keeps each player's assist bosses in PlayerState.SocBosses. States 0 and 1 are
        /// attackable until EndTime, 2 is open for rewards, and 3 waits for RebirthTime. OwnBoss
        /// creates a first boss lazily, picked from the configured list by player id, and revives
        /// bosses that are due; Reborn raises the level and clears the killer, attackers and
        /// rewarded lists. Handlers find a boss by owner id and level. An attack is paid in assist
        /// points, friend points or an item before the attacker is recorded. forceRebirth charges
        /// gold for the time left, capped by sBossDailyForceReborn plus any VIP bonus.
        /// </summary>
        internal const int ERR_BOSS_GONE = 11101, ERR_NO_SP = 11102, FR_ERR_NO_ITEM = 11103, FR_ERR_NO_GOLD = 11104,
            ERR_NO_RECALL = 11105, ERR_NO_REWARD = 11106;

        /// <summary>How long a killed boss takes to come back (seconds).</summary>
        const int BOSS_REBIRTH_SECONDS = 3600;
        /// <summary>What one attack costs in assist points; a charge costs three.</summary>
        const int ATTACK_SP = 1, CHARGE_SP = 3;

        static int BossDisappearSeconds(World world, int bossId)
        {
            foreach (AssistBossConfigure c in world.Configure.assistBossConfigure)
                if (c.id == bossId) return c.disappearTime;
            return BOSS_REBIRTH_SECONDS;
        }

        /// <summary>The player's own boss: made at the first look (a boss shows its player's captain, so a player
        /// without maids has none), back when its time has come.</summary>
        static SocBoss OwnBoss(World world, PlayerState p)
        {
            if (p.SocBosses.Count == 0 && world.Configure.assistBossConfigure.Length > 0 && ShownMaid(p.Info) != null)
            {
                AssistBossConfigure conf = world.Configure.assistBossConfigure[(int)(p.Info.id % world.Configure.assistBossConfigure.Length)];
                p.SocBosses.Add(new SocBoss { Lv = 1, BossId = conf.id, State = 0, RebirthTime = world.Now, EndTime = world.Now + conf.disappearTime });
            }
            foreach (SocBoss b in p.SocBosses)
                if (b.State == 3 && b.RebirthTime <= world.Now) Reborn(world, b);
            return p.SocBosses.Count > 0 ? p.SocBosses[0] : null;
        }

        static void Reborn(World world, SocBoss b)
        {
            b.Lv++;
            b.State = 1;
            b.RebirthTime = world.Now;
            b.EndTime = world.Now + BossDisappearSeconds(world, b.BossId);
            b.KillerId = 0;
            b.Attackers.Clear();
            b.Rewarded.Clear();
        }

        static JsonObject BossJson(PlayerState owner, SocBoss b)
        {
            MaidInfo maid = ShownMaid(owner.Info);
            return new JsonObject
            {
                { "nPlayerID", owner.Info.id }, { "nPlayerLv", owner.Info.profile.lv },
                { "nCaptainID", maid != null ? maid.configid : 0 }, { "nCaptainLv", maid != null ? maid.lv : 0 },
                { "nCaptainForm", maid != null ? maid.form : 0 },
                { "nLv", b.Lv }, { "nClone", b.Clones.Count }, { "nState", b.State },
                { "nRebirthTime", b.RebirthTime }, { "nEndTime", b.EndTime }, { "nBossID", b.BossId },
                { "nCloneID0", b.Clones.Count > 0 ? b.Clones[0] : 0 }, { "nCloneID1", b.Clones.Count > 1 ? b.Clones[1] : 0 },
                { "nCloneID2", b.Clones.Count > 2 ? b.Clones[2] : 0 }, { "nCloneID3", b.Clones.Count > 3 ? b.Clones[3] : 0 },
                { "sPlayerName", owner.Info.profile.name },
            };
        }

        /// <summary>The bosses the player sees: their own, the friends' alive ones, and the killed ones whose
        /// reward the player may take.</summary>
        internal static JsonObject SocBossList(World world, PlayerState me)
        {
            JsonArray list = new JsonArray();
            SocBoss own = OwnBoss(world, me);
            if (own != null) list.Add(BossJson(me, own));
            foreach (long id in me.Friends)
            {
                PlayerState f = world.FindById(id);
                if (f == null) continue;
                OwnBoss(world, f);
                foreach (SocBoss b in f.SocBosses)
                    if (((b.State == 0 || b.State == 1) && b.EndTime > world.Now)
                        || (b.State == 2 && b.Attackers.Contains(me.Info.id) && !b.Rewarded.Contains(me.Info.id)))
                        list.Add(BossJson(f, b));
            }
            return new JsonObject { { "bossInfo", list } };
        }

        static SocBoss FindBoss(World world, long owner, int lv, out PlayerState ownerState)
        {
            ownerState = world.FindById(owner);
            if (ownerState == null) return null;
            return ownerState.SocBosses.Find(b => b.Lv == lv);
        }

        /// <summary>Takes one item of that type from the bag; false when there is none.</summary>
        static bool UseItemOfType(World world, PlayerState p, E_ItemType type)
        {
            foreach (ItemInfo item in p.Info.itemList)
            {
                ItemConfigure conf = Array.Find(world.Configure.items, c => c.ItemId == item.configid);
                if (conf == null || conf.Type != type || item.amount < 1) continue;
                item.amount--;
                if (item.amount == 0) p.Info.itemList.Remove(item);
                return true;
            }
            return false;
        }

        /// <summary>A reward of the assist boss table: 1 item, 2 maid, 3 coins, 4 gold, 5 friend points, 6 gacha tickets.</summary>
        static void GiveBossReward(World world, PlayerState p, int type, int id, int num)
        {
            ProfileInfo pr = p.Info.profile;
            switch (type)
            {
                case 1: world.AddItem(p, id, num); break;
                case 2: for (int i = 0; i < num; i++) world.AddMaid(p, id); break;
                case 3: pr.money += num; break;
                case 4: pr.gold += num; break;
                case 5: pr.FP += num; break;
                case 6: pr.gachaticket += num; break;
            }
        }

        static void RegisterAssistBoss(Server server)
        {
            World world = server.World;

            server.On("area.socbossHandler.attack", (s, msg) =>
            {
                PlayerState me = s.Player, owner;
                SocBoss boss = FindBoss(world, Long(msg, "nBossFrom"), Int(msg, "nBossLv"), out owner);
                ProfileInfo pr = me.Info.profile;
                JsonObject body = null;
                if (boss == null || !((boss.State == 0 || boss.State == 1) && boss.EndTime > world.Now)) body = Fail(ERR_BOSS_GONE);
                else
                {
                    switch ((LootType)Int(msg, "nType"))
                    {
                        case LootType.InstanceMaid:
                            if (!pr.UseSP(ATTACK_SP)) body = Fail(ERR_NO_SP);
                            break;
                        case LootType.CharityMaid:
                            // what the assist points lack is paid in friend points
                            int lack = Math.Max(0, CHARGE_SP - pr.CurSP), fp = lack * world.Configure.playerAttr.fP2SP;
                            if (pr.FP < fp) body = Fail(ERR_NO_SP);
                            else
                            {
                                pr.FP -= fp;
                                pr.UseSP(CHARGE_SP - lack);
                            }
                            break;
                        case LootType.InstanceItem:
                            if (!UseItemOfType(world, me, E_ItemType.Attack)) body = Fail(FR_ERR_NO_ITEM);
                            break;
                        case LootType.CharityItem:
                            if (!UseItemOfType(world, me, E_ItemType.Charge)) body = Fail(FR_ERR_NO_ITEM);
                            break;
                    }
                    if (body == null)
                    {
                        if (!boss.Attackers.Contains(me.Info.id)) boss.Attackers.Add(me.Info.id);
                        if (owner != me) LeaveMessage(world, owner, me, 3, "攻击了你的援助BOSS");
                        PushPlayer(s);
                        body = new JsonObject { { "nBossFrom", owner.Info.id }, { "nBossLv", boss.Lv } };
                    }
                }
                s.Push("onSocBossAttack", body);
                return null;
            });

            server.On("area.socbossHandler.getKiller", (s, msg) =>
            {
                PlayerState owner;
                SocBoss boss = FindBoss(world, Long(msg, "nID"), Int(msg, "nLv"), out owner);
                PlayerState killer = boss == null ? null : world.FindById(boss.KillerId);
                JsonObject body;
                if (boss == null) body = Fail(ERR_BOSS_GONE);
                else body = new JsonObject { { "friend", killer != null ? FriendJson(killer, s.Player, world) : World.ToJson(new FriendInfo()) } };
                s.Push("onGetKiller", body);
                return null;
            });

            server.On("area.socbossHandler.getAttackReward", (s, msg) =>
            {
                PlayerState me = s.Player, owner;
                SocBoss boss = FindBoss(world, Long(msg, "nID"), Int(msg, "nLv"), out owner);
                JsonObject body;
                if (boss == null || boss.State != 2 || (owner != me && !boss.Attackers.Contains(me.Info.id)) || boss.Rewarded.Contains(me.Info.id))
                    body = Fail(ERR_NO_REWARD);
                else
                {
                    AssistBossReward[] rows = world.Configure.assistBossRewardConfigure;
                    AssistBossReward row = Array.Find(rows, r => r.id == boss.Lv) ?? (rows.Length > 0 ? rows[rows.Length - 1] : null);
                    if (row != null)
                    {
                        GiveBossReward(world, me, row.pRewardType, row.pRewardId, row.pRewardNum);
                        if (boss.KillerId == me.Info.id) GiveBossReward(world, me, row.kRewardType, row.kRewardId, row.kRewardNum);
                    }
                    boss.Rewarded.Add(me.Info.id);
                    int lv = boss.Lv;
                    if (owner == me)
                    {
                        boss.State = 3;
                        boss.RebirthTime = world.Now + BOSS_REBIRTH_SECONDS;
                    }
                    PushPlayer(s);
                    body = new JsonObject { { "bossFrom", owner.Info.id }, { "bossLv", lv }, { "state", owner == me ? boss.State : 2 } };
                }
                s.Push("onGetAttackReward", body);
                return null;
            });

            // one's own boss back before its time: gold for the time left, a few times a day
            server.On("area.socbossHandler.forceRebirth", (s, msg) =>
            {
                PlayerState me = s.Player, owner;
                SocBoss boss = FindBoss(world, Long(msg, "nID"), Int(msg, "nLv"), out owner);
                ProfileInfo pr = me.Info.profile;
                int max = world.Configure.playerAttr.sBossDailyForceReborn
                    + (pr.vipLv > 0 ? world.Configure.vipConfigures[pr.vipLv - 1].SbossForceRebornplus : 0);
                int cost = boss == null ? 0 : Math.Max(1, (int)Math.Floor(Math.Max(0, boss.RebirthTime - world.Now) * world.Configure.playerAttr.bossCallRelive));
                JsonObject body;
                if (boss == null || owner != me || (boss.State != 2 && boss.State != 3)) body = Fail(ERR_BOSS_GONE);
                else if (pr.socBossFRTimes >= max) body = Fail(ERR_NO_RECALL);
                else if (pr.gold < cost) body = Fail(FR_ERR_NO_GOLD);
                else
                {
                    pr.gold -= cost;
                    pr.socBossFRTimes++;
                    Reborn(world, boss);
                    PushPlayer(s);
                    body = new JsonObject { { "nID", me.Info.id }, { "nLv", boss.Lv } };
                }
                s.Push("onForceRebirth", body);
                return null;
            });
        }

        /// <summary>The seed players' bosses (Players.jsonl "socBoss": lv, bossId, state, killer and attackers by
        /// user name).</summary>
        static void SeedSocBoss(World world, PlayerState p, JsonObject seed)
        {
            object o;
            if (!seed.TryGetValue("socBoss", out o) || !(o is JsonObject)) return;
            JsonObject b = (JsonObject)o;
            SocBoss boss = new SocBoss { Lv = Int(b, "lv", 1), BossId = Int(b, "bossId"), State = Int(b, "state") };
            boss.RebirthTime = world.Now;
            boss.EndTime = world.Now + BossDisappearSeconds(world, boss.BossId);
            PlayerState killer = world.Find(Str(b, "killer"));
            if (killer != null) boss.KillerId = killer.Info.id;
            object list;
            if (b.TryGetValue("attackers", out list))
                foreach (object name in (JsonArray)list)
                {
                    PlayerState a = world.Find(name.ToString());
                    if (a != null) boss.Attackers.Add(a.Info.id);
                }
            p.SocBosses.Add(boss);
        }
    }
}
