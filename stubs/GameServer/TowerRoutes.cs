// Stand-in game server: the tower (area.towerHandler.*), as CTowerEngine asks for it. The player's progress is kept in
// PlayerInfo.towerInfo (one TowerInfo a tower whose floor table has rows); a chest's rewards come from its row of
// boxTowerConfig and go into the player's state, which the onPlayerChange push shows.
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    /// <summary>Helpers of the tower, carriage and alchemy routes: the player changes the client applies.</summary>
    public static class TowerParts
    {
        /// <summary>The onPlayerChange push (RespPlayerChange: -1 and null mean unchanged).</summary>
        public static void PushChange(Session s, RespPlayerChange change)
        {
            change.uid = s.Player.Info.uid;
            change.id = s.Player.Info.id;
            s.Push("onPlayerChange", World.ToJson(change));
        }

        /// <summary>The profile's purse as a change (money, gold, friendship points, gacha tickets).</summary>
        public static RespProfileChange Purse(PlayerInfo info)
        {
            return new RespProfileChange
            {
                money = info.profile.money,
                gold = info.profile.gold,
                FP = info.profile.FP,
                gachaticket = info.profile.gachaticket,
            };
        }

        /// <summary>A push that carries only an error code (the client's StandardErrorHandler shows ERR_code).</summary>
        public static void PushError(Session s, string route, int code)
        {
            s.Push(route, new JsonObject { { "_c", code }, { "uid", s.Player.Info.uid }, { "id", s.Player.Info.id } });
        }
    }

    public static partial class Routes
    {
        /// <summary>Error codes of the tower routes (texts ERR_code).</summary>
        const int TOWER_ERR_OTHER_TOWER = 4101, TOWER_ERR_NOT_A_BOX = 4102, TOWER_ERR_NO_RESTART = 4103, TOWER_ERR_NO_GOLD = 4104;
        /// <summary>The kinds of a floor's node (TowerConfigure.typeN) and of a reward (BoxReward.type, ETowerBoxReward).</summary>
        const int TOWER_NODE_BOX = 2;

        static TowerConfigure[] TowerFloors(World world, int towerId)
        {
            return towerId == 2 ? world.Configure.towerConfigures2 : world.Configure.towerConfigures;
        }

        /// <summary>The first node of a floor (its index 1..6), 1 where the floor has none.</summary>
        static int TowerFirstNode(TowerConfigure floor)
        {
            if (floor != null)
                for (int i = 0; i < floor.levelTypes.Length; i++)
                    if (floor.levelTypes[i] != 0) return i + 1;
            return 1;
        }

        static int TowerRestartMax(World world, PlayerInfo info)
        {
            int vip = info.profile.vipLv;
            if (vip < 1) return 0;
            foreach (TowerVipConfigure v in world.Configure.towerVipConfigures)
                if (v.vipLevel == vip) return v.refreshTimeMax;
            return 0;
        }

        /// <summary>The player's towers, made at the first floor the first time they are asked for.</summary>
        static TowerInfo[] Towers(World world, PlayerState p)
        {
            if (p.Info.towerInfo == null || p.Info.towerInfo.Length == 0)
            {
                List<TowerInfo> towers = new List<TowerInfo>();
                for (int id = 1; id <= 2; id++)
                {
                    TowerConfigure[] floors = TowerFloors(world, id);
                    if (floors.Length == 0) continue;
                    towers.Add(new TowerInfo { towerid = id, level = 1, state = TowerFirstNode(floors[0]), level_record = 1, state_record = 1 });
                }
                p.Info.towerInfo = towers.ToArray();
            }
            int max = TowerRestartMax(world, p.Info);
            foreach (TowerInfo t in p.Info.towerInfo)
            {
                // a tower not climbed yet starts at its first floor's first node
                TowerConfigure[] floors = TowerFloors(world, t.towerid);
                if (t.level < 1 && floors.Length > 0)
                {
                    t.level = t.level_record = t.state_record = 1;
                    t.state = TowerFirstNode(floors[0]);
                }
                t.remain_restart_times = System.Math.Max(0, max - t.restart_times);
            }
            return p.Info.towerInfo;
        }

        static JsonObject TowerArray(World world, PlayerState p)
        {
            JsonArray list = new JsonArray();
            foreach (TowerInfo t in Towers(world, p)) list.Add(World.ToJson(t));
            return new JsonObject { { "towerInfoArray", list } };
        }

        static TowerInfo FindTower(World world, PlayerState p, int towerId)
        {
            foreach (TowerInfo t in Towers(world, p)) if (t.towerid == towerId) return t;
            return null;
        }

        /// <summary>Gives one reward of a chest to the player and notes it in the change and the reward list.</summary>
        static void TowerGive(World world, PlayerState p, int type, int id, int count, RespPlayerChange change, List<JsonObject> rewards)
        {
            PlayerInfo info = p.Info;
            switch (type)
            {
                case (int)ETowerBoxReward.ITEMS:
                    ItemInfo item = world.AddItem(p, id, count);
                    List<RespItemChange> items = new List<RespItemChange>(change.items_mod ?? new RespItemChange[0]);
                    items.RemoveAll(x => x.configid == id);
                    items.Add(new RespItemChange { configid = id, amount = item.amount });
                    change.items_mod = items.ToArray();
                    break;
                case (int)ETowerBoxReward.MAIDS:
                    List<RespMaidChange> maids = new List<RespMaidChange>(change.maids_add ?? new RespMaidChange[0]);
                    for (int i = 0; i < count; i++)
                    {
                        MaidInfo maid = world.AddMaid(p, id);
                        maids.Add(new RespMaidChange { id = maid.id, configid = maid.configid, lv = maid.lv });
                        rewards.Add(new JsonObject { { "type", type }, { "id", id }, { "count", 1 }, { "mail", 0 } });
                    }
                    change.maids_add = maids.ToArray();
                    return;
                case (int)ETowerBoxReward.SILVER: info.profile.money += count; break;
                case (int)ETowerBoxReward.GOLD: info.profile.gold += count; break;
                case (int)ETowerBoxReward.FP: info.profile.FP += count; break;
                case (int)ETowerBoxReward.TICKET: info.profile.gachaticket += count; break;
                default: return;
            }
            rewards.Add(new JsonObject { { "type", type }, { "id", id }, { "count", count }, { "mail", 0 } });
        }

        static void RegisterTower(Server server)
        {
            World world = server.World;

            server.On("area.towerHandler.getTowerInfo", (s, msg) =>
            {
                s.Push("onTowerInfo", TowerArray(world, s.Player));
                return null;
            });

            // climbing a tower: the one the player climbs now (tower 1's current_tower) is the only one open
            server.On("area.towerHandler.requestStartTower", (s, msg) =>
            {
                int towerId = Int(msg, "towerid");
                TowerInfo[] towers = Towers(world, s.Player);
                TowerInfo tower = FindTower(world, s.Player, towerId);
                int current = towers[0].current_tower;
                if (tower == null || (current != 0 && current != towerId))
                {
                    TowerParts.PushError(s, "onStartTower", TOWER_ERR_OTHER_TOWER);
                    return null;
                }
                foreach (TowerInfo t in towers) t.current_tower = towerId;
                s.Push("onTowerChange", TowerArray(world, s.Player));
                s.Push("onStartTower", new JsonObject { { "towerid", towerId } });
                return null;
            });

            // the chest that ends a floor: its rewards, then the next floor
            server.On("area.towerHandler.openTowerBox", (s, msg) =>
            {
                int towerId = Int(msg, "towerid");
                int boxId = Int(msg, "box_id");
                TowerInfo tower = FindTower(world, s.Player, towerId);
                TowerConfigure[] floors = TowerFloors(world, towerId);
                TowerConfigure floor = tower == null || tower.level < 1 || tower.level > floors.Length ? null : floors[tower.level - 1];
                if (floor == null || tower.state != 6 || floor.type6 != TOWER_NODE_BOX || floor.state6 != boxId)
                {
                    TowerParts.PushError(s, "onOpenTowerBox", TOWER_ERR_NOT_A_BOX);
                    return null;
                }
                BoxTowerConfigure box = System.Array.Find(world.Configure.boxTowerConfig, x => x.BoxId == boxId);
                RespPlayerChange change = new RespPlayerChange();
                List<JsonObject> rewards = new List<JsonObject>();
                if (box != null)
                {
                    int[] types = { box.itemType1, box.itemType2, box.itemType3, box.itemType4, box.itemType5, box.itemType6, box.itemType7, box.itemType8, box.itemType9, box.itemType10, box.itemType11, box.itemType12, box.itemType13, box.itemType14, box.itemType15 };
                    int[] ids = { box.itemID1, box.itemID2, box.itemID3, box.itemID4, box.itemID5, box.itemID6, box.itemID7, box.itemID8, box.itemID9, box.itemID10, box.itemID11, box.itemID12, box.itemID13, box.itemID14, box.itemID15 };
                    int[] counts = { box.itemCount1, box.itemCount2, box.itemCount3, box.itemCount4, box.itemCount5, box.itemCount6, box.itemCount7, box.itemCount8, box.itemCount9, box.itemCount10, box.itemCount11, box.itemCount12, box.itemCount13, box.itemCount14, box.itemCount15 };
                    for (int i = 0; i < types.Length; i++)
                        if (types[i] != 0) TowerGive(world, s.Player, types[i], ids[i], counts[i], change, rewards);
                }
                tower.level++;
                tower.state = tower.level <= floors.Length ? TowerFirstNode(floors[tower.level - 1]) : 1;
                if (tower.level > tower.level_record)
                {
                    tower.level_record = tower.level;
                    tower.state_record = tower.state;
                }
                change.profile = TowerParts.Purse(s.Player.Info);
                TowerParts.PushChange(s, change);
                s.Push("onTowerChange", TowerArray(world, s.Player));
                JsonArray list = new JsonArray();
                foreach (JsonObject r in rewards) list.Add(r);
                s.Push("onOpenTowerBox", new JsonObject { { "boxRewardArray", list } });
                return null;
            });

            // a restart: the tower back to its first floor, for the gold of the day's next restart
            server.On("area.towerHandler.requestRestartTower", (s, msg) =>
            {
                int towerId = Int(msg, "towerid");
                TowerInfo[] towers = Towers(world, s.Player);
                TowerInfo tower = FindTower(world, s.Player, towerId);
                PlayerInfo info = s.Player.Info;
                TowerRefreshPriceConfigure[] prices = world.Configure.towerRefreshPriceConfigures;
                int used = towers[0].restart_times;
                int error = 0;
                if (tower == null || used >= TowerRestartMax(world, info) || used >= prices.Length) error = TOWER_ERR_NO_RESTART;
                else if (info.profile.gold < prices[used].price) error = TOWER_ERR_NO_GOLD;
                if (error != 0)
                {
                    TowerParts.PushError(s, "onRestartTower", error);
                    s.Push("onTowerChange", TowerArray(world, s.Player));
                    return null;
                }
                info.profile.gold -= prices[used].price;
                foreach (TowerInfo t in towers)
                {
                    t.restart_times = used + 1;
                    t.current_tower = towerId;
                }
                TowerConfigure[] floors = TowerFloors(world, towerId);
                tower.level = 1;
                tower.state = TowerFirstNode(floors.Length > 0 ? floors[0] : null);
                RespPlayerChange change = new RespPlayerChange { profile = new RespProfileChange { gold = info.profile.gold } };
                List<RespMaidChange> revived = new List<RespMaidChange>();
                foreach (MaidInfo maid in info.maidList)
                    if (maid.towerDead != 0)
                    {
                        maid.towerDead = 0;
                        revived.Add(new RespMaidChange { id = maid.id, towerDead = 0 });
                    }
                if (revived.Count > 0) change.maids_mod = revived.ToArray();
                TowerParts.PushChange(s, change);
                s.Push("onTowerChange", TowerArray(world, s.Player));
                return null;
            });
        }
    }
}
