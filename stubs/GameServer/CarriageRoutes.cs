// Stand-in game server: the carriage expeditions (area.carriageHandler.*), as UIMenuCarriage and UIMenuCarriageRepair
// ask for them. The carriages are the player's PlayerInfo.carriageList; each answer is the onPlayerChange push with the
// carriages, the purse and the items that changed (a harvest's rewards also as itemView, which the reward screen shows).
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>Error codes of the carriage routes (texts ERR_code).</summary>
        const int CRG_ERR_LOCKED = 4201, CRG_ERR_NO_GOLD = 4202, CRG_ERR_VIP = 4203, CRG_ERR_NO_MEMBERS = 4204,
            CRG_ERR_NO_MONEY = 4205, CRG_ERR_BUSY = 4206, CRG_ERR_NOT_DONE = 4207, CRG_ERR_DAMAGE = 4208, CRG_ERR_NO_REGION = 4209;

        /// <summary>The carriage of that index (1..), made (locked, but for the first) where the list is shorter.</summary>
        static CarriageInfo Carriage(PlayerInfo info, int index)
        {
            while (info.carriageList.Count < index)
                info.carriageList.Add(new CarriageInfo { id = info.carriageList.Count + 1, unlocked = info.carriageList.Count == 0 ? 1 : 0 });
            return info.carriageList[index - 1];
        }

        /// <summary>The start of the server's day, from which a carriage's daily damage and speed-ups count.</summary>
        static int CarriageDayStart(World world)
        {
            return world.Now - world.Now % 86400;
        }

        /// <summary>A new day clears the day's damage and speed-ups (CarriageInfo.ResetTime is resetTime + 1 day).</summary>
        static void CarriageNewDay(World world, CarriageInfo c)
        {
            if (world.Now >= c.resetTime + 86400)
            {
                c.resetTime = CarriageDayStart(world);
                c.damageIntensity = 0;
                c.clearCDCount = 0;
            }
        }

        static MaidConfigure CarriageMaidConf(World world, PlayerInfo info, long maidId)
        {
            MaidInfo maid = info.maidList.Find(x => x.id == maidId);
            return maid == null ? null : Array.Find(world.Configure.maids, x => x.id == maid.configid);
        }

        static void PushCarriage(Session s, CarriageInfo carriage, RespPlayerChange change, JsonArray itemView = null)
        {
            change.carriage = new[] { carriage };
            change.profile = TowerParts.Purse(s.Player.Info);
            change.uid = s.Player.Info.uid;
            change.id = s.Player.Info.id;
            JsonObject body = World.ToJson(change);
            if (itemView != null) body["itemView"] = itemView;
            s.Push("onPlayerChange", body);
        }

        /// <summary>The rewards of an expedition: for each member, the region's reward rows of her rarity (and nature,
        /// where the row names one).</summary>
        static void CarriageHarvest(World world, Session s, CarriageInfo c)
        {
            PlayerInfo info = s.Player.Info;
            RespPlayerChange change = new RespPlayerChange();
            Dictionary<int, int> items = new Dictionary<int, int>();
            foreach (long maidId in c.members)
            {
                MaidConfigure conf = CarriageMaidConf(world, info, maidId);
                if (conf == null) continue;
                foreach (CarriageRewardConfigure row in world.Configure.carriageRewards)
                {
                    if (row.region != c.region || row.rare != conf.rarity || (row.nature != 0 && row.nature != conf.nature)) continue;
                    foreach (CKReward r in row.RewardList)
                    {
                        switch ((CKReward.E_Type)r.type)
                        {
                            case CKReward.E_Type.Item:
                                world.AddItem(s.Player, r.id, r.count);
                                int had;
                                items.TryGetValue(r.id, out had);
                                items[r.id] = had + r.count;
                                break;
                            case CKReward.E_Type.Money: info.profile.money += r.count; break;
                            case CKReward.E_Type.Gold: info.profile.gold += r.count; break;
                            case CKReward.E_Type.FriendPoint: info.profile.FP += r.count; break;
                            case CKReward.E_Type.Ticket: info.profile.gachaticket += r.count; break;
                        }
                    }
                }
            }
            c.state = 0;
            JsonArray itemView = new JsonArray();
            List<RespItemChange> mods = new List<RespItemChange>();
            foreach (KeyValuePair<int, int> kv in items)
            {
                itemView.Add(new JsonObject { { "id", kv.Key }, { "amount", kv.Value } });
                mods.Add(new RespItemChange { configid = kv.Key, amount = info.GetItemCount(kv.Key) });
            }
            change.items_mod = mods.ToArray();
            PushCarriage(s, c, change, itemView);
        }

        static void RegisterCarriage(Server server)
        {
            World world = server.World;
            StaticConfigure conf = world.Configure;

            server.On("area.carriageHandler.unlockCarriage", (s, msg) =>
            {
                PlayerInfo info = s.Player.Info;
                int index = Int(msg, "index");
                CarriageUnlockConfigure unlock = Array.Find(conf.carriageUnlocks, x => x.id == index - 1);
                if (unlock == null) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_LOCKED);
                else if (unlock.vip > info.profile.vipLv) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_VIP);
                else if (unlock.cost > info.profile.gold) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_NO_GOLD);
                else
                {
                    info.profile.gold -= unlock.cost;
                    CarriageInfo c = Carriage(info, index);
                    c.unlocked = 1;
                    PushCarriage(s, c, new RespPlayerChange());
                }
                return null;
            });

            server.On("area.carriageHandler.extendCarriage", (s, msg) =>
            {
                PlayerInfo info = s.Player.Info;
                CarriageInfo c = Carriage(info, Int(msg, "index"));
                CarriageAddSeatConfigure seat = Array.Find(conf.carriageAddSeats, x => x.id > c.seatExtendCount);
                if (c.unlocked == 0 || seat == null) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_LOCKED);
                else if (seat.vip > info.profile.vipLv) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_VIP);
                else if (seat.cost > info.profile.gold) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_NO_GOLD);
                else
                {
                    info.profile.gold -= seat.cost;
                    c.seatExtendCount++;
                    PushCarriage(s, c, new RespPlayerChange());
                }
                return null;
            });

            // the members of every carriage as the menu leaves them (an idle carriage's team is kept for next time)
            server.On("area.carriageHandler.setMembers", (s, msg) =>
            {
                PlayerInfo info = s.Player.Info;
                List<CarriageInfo> changed = new List<CarriageInfo>();
                for (int i = 1; msg.ContainsKey("members" + i); i++)
                {
                    CarriageInfo c = Carriage(info, i);
                    if (c.state != 0) continue;
                    List<long> ids = new List<long>();
                    foreach (object id in (JsonArray)msg["members" + i])
                        if (info.maidList.Exists(x => x.id == Convert.ToInt64(id))) ids.Add(Convert.ToInt64(id));
                    c.members = ids.ToArray();
                    changed.Add(c);
                }
                RespPlayerChange change = new RespPlayerChange { carriage = changed.ToArray(), uid = info.uid, id = info.id };
                s.Push("onPlayerChange", World.ToJson(change));
                return null;
            });

            // an expedition: the fare by the members' rarity, the region's damage on the day's count, back after its duration
            server.On("area.carriageHandler.startExpedition", (s, msg) =>
            {
                PlayerInfo info = s.Player.Info;
                CarriageInfo c = Carriage(info, Int(msg, "index"));
                CarriageNewDay(world, c);
                CarriageRegionConfigure region = Array.Find(conf.carriageRegions, x => x.id == Int(msg, "region"));
                List<long> members = new List<long>();
                int fare = 0;
                object list;
                if (msg.TryGetValue("members", out list) && list is JsonArray)
                    foreach (object id in (JsonArray)list)
                    {
                        MaidConfigure maid = CarriageMaidConf(world, info, Convert.ToInt64(id));
                        if (maid == null) continue;
                        members.Add(Convert.ToInt64(id));
                        fare += conf.carriageCollects[maid.rarity - 1].cost;
                    }
                if (c.unlocked == 0) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_LOCKED);
                else if (c.state != 0) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_BUSY);
                else if (members.Count == 0) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_NO_MEMBERS);
                else if (region == null || region.vip > info.profile.vipLv) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_NO_REGION);
                else if (fare > info.profile.money) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_NO_MONEY);
                else if (c.damageIntensity >= c.CurDamageLimit) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_DAMAGE);
                else
                {
                    info.profile.money -= fare;
                    c.members = members.ToArray();
                    c.region = region.id;
                    c.state = 1;
                    c.harvestTime = world.Now + region.duration;
                    c.damageIntensity += region.damage;
                    PushCarriage(s, c, new RespPlayerChange());
                }
                return null;
            });

            // gold for the day's next speed-up: the expedition comes back at once
            server.On("area.carriageHandler.speedUpHarvest", (s, msg) =>
            {
                PlayerInfo info = s.Player.Info;
                CarriageInfo c = Carriage(info, Int(msg, "index"));
                CarriageNewDay(world, c);
                CarriageColldownResetConfigure cd = conf.carriageCooldownResets[Math.Min(c.clearCDCount, conf.carriageCooldownResets.Length - 1)];
                if (c.state == 0) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_NOT_DONE);
                else if (cd.cost > info.profile.gold) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_NO_GOLD);
                else
                {
                    info.profile.gold -= cd.cost;
                    c.clearCDCount++;
                    CarriageHarvest(world, s, c);
                }
                return null;
            });

            server.On("area.carriageHandler.harvestExpedition", (s, msg) =>
            {
                CarriageInfo c = Carriage(s.Player.Info, Int(msg, "index"));
                if (c.state == 0 || world.Now < c.harvestTime) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_NOT_DONE);
                else CarriageHarvest(world, s, c);
                return null;
            });

            // a hammer takes its repair value off the day's damage
            server.On("area.carriageHandler.repairCarriage", (s, msg) =>
            {
                CarriageInfo c = Carriage(s.Player.Info, Int(msg, "index"));
                CarriageNewDay(world, c);
                int repair = Int(msg, "hammer") == 1 ? conf.carriageAttr.bigHammerRepair : conf.carriageAttr.smallHammerRepair;
                if (c.state != 0) TowerParts.PushError(s, "onPlayerChange", CRG_ERR_BUSY);
                else
                {
                    c.damageIntensity = Math.Max(0, c.damageIntensity - repair);
                    PushCarriage(s, c, new RespPlayerChange());
                }
                return null;
            });
        }
    }
}
