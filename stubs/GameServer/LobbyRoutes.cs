// Stand-in game server: what the lobby asks for when it opens (hints, the news ticker) and its menus' routes
// (AP/BP restore, profile, gift codes, bulletins).
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>Error codes of the lobby's routes (the client shows ERR_code).</summary>
        const int ERR_ITEM_NOT_ENOUGH = 5001, ERR_GIFT_CODE_UNKNOWN = 5002, ERR_GIFT_CODE_USED = 5003, ERR_BULLETIN_REWARD_TAKEN = 5004,
            ERR_NO_BULLETIN_REWARD = 5005, ERR_UNKNOWN_CHEAT = 5006;

        /// <summary>The item each restore type uses when the request names none (MenuAPBP: AP, BP, sweep points).</summary>
        static readonly Dictionary<int, int> RestoreItems = new Dictionary<int, int> { { 1, 108 }, { 2, 109 }, { 3, 110 } };

        /// <summary>Sweep points one sweep ticket gives back (as MenuSP counts the tickets it needs).</summary>
        const int SWEEP_POINTS_A_TICKET = 5;

        /// <summary>Takes that many items of the player's bag; false (nothing taken) when there are fewer.</summary>
        internal static bool LobbyTakeItem(PlayerState p, int configid, int amount)
        {
            ItemInfo item = p.Info.itemList.Find(x => x.configid == configid);
            if (item == null || item.amount < amount) return false;
            item.amount -= amount;
            if (item.amount == 0) p.Info.itemList.Remove(item);
            return true;
        }

        /// <summary>The player's change as the onPlayerChange push carries it: the profile fields given, the items
        /// of those ids as they are now (deleted where none are left).</summary>
        internal static void LobbyPushChange(Session s, JsonObject profile, params int[] itemIds)
        {
            PlayerInfo info = s.Player.Info;
            JsonObject change = new JsonObject { { "uid", info.uid }, { "id", info.id } };
            if (profile != null) change["profile"] = profile;
            JsonArray mod = new JsonArray(), del = new JsonArray();
            foreach (int id in itemIds)
            {
                int n = info.GetItemCount(id);
                if (n > 0) mod.Add(new JsonObject { { "configid", id }, { "amount", n } });
                else del.Add(id);
            }
            if (mod.Count > 0) change["items_mod"] = mod;
            if (del.Count > 0) change["items_del"] = del;
            s.Push("onPlayerChange", change);
        }

        /// <summary>A refusal of a route the client waits on onPlayerChange for: the push carries the error code
        /// (the ack stays OK: an error ack is the client's fatal case).</summary>
        internal static JsonObject LobbyRefuseChange(Session s, int code)
        {
            s.Push("onPlayerChange", new JsonObject { { "uid", s.Player.Info.uid }, { "id", s.Player.Info.id }, { "_c", code } });
            return null;
        }

        static void RegisterLobby(Server server)
        {
            World world = server.World;
            // the seed players' AP, BP, sweep points, hint flags, VIP level, tower record and cleared stages, where their line gives them
            foreach (JsonObject seed in world.Seeds)
            {
                PlayerState p = world.Find(Str(seed, "user"));
                if (p == null) continue;
                ProfileInfo prof = p.Info.profile;
                prof.AP = Int(seed, "AP", prof.AP);
                prof.BP = Int(seed, "BP", prof.BP);
                if (seed.ContainsKey("AP")) prof.useAPTime = world.Now;
                if (seed.ContainsKey("BP")) prof.useBPTime = world.Now;
                if (seed.ContainsKey("sweepPoint")) { prof.sweepPoint = Int(seed, "sweepPoint"); prof.lastSweepTime = world.Now; }
                p.NotifyFlag = (uint)Long(seed, "notify", p.NotifyFlag);
                // the feature tutorials' players: the VIP level, tower 1's best floor (climbed again from floor 1)
                // and the stages cleared once ([levelId, stageId] each)
                prof.vip = Int(seed, "vip", prof.vip);
                int record = Int(seed, "towerRecord");
                if (record > 0) p.Info.towerInfo = new[] { new TowerInfo { towerid = 1, level = 1, state = 1, level_record = record } };
                object cleared;
                if (seed.TryGetValue("cleared", out cleared))
                    foreach (object stage in (JsonArray)cleared)
                        StageRecord(p, Convert.ToInt32(((JsonArray)stage)[0]), Convert.ToInt32(((JsonArray)stage)[1])).firstCompeleted = 1;
            }
            // the gift codes the server knows (code, money, gold, items), each good once a player
            Dictionary<string, JsonObject> giftCodes = new Dictionary<string, JsonObject>();
            string codes = Path.Combine(AppContext.BaseDirectory, "GiftCodes.jsonl");
            if (File.Exists(codes))
                foreach (string line in File.ReadAllLines(codes))
                    if (line.Trim().Length > 0)
                    {
                        JsonObject code = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(line);
                        giftCodes[Str(code, "code")] = code;
                    }
            // the broadcasts the server starts with
            string seeds = Path.Combine(AppContext.BaseDirectory, "Broadcasts.jsonl");
            if (File.Exists(seeds))
                foreach (string line in File.ReadAllLines(seeds))
                    if (line.Trim().Length > 0) world.Broadcasts.Add((JsonObject)SimpleJson.SimpleJson.DeserializeObject(line));

            // the lobby's hint flags the player has pending
            server.On("area.mailHandler.getNotifyFlag", (s, msg) =>
            {
                s.Push("onNotifyFlag", new JsonObject { { "flag", s.Player.NotifyFlag } });
                return null;
            });

            // a hint seen: its bits cleared, the flags left pushed back
            server.On("area.mailHandler.clearNotifyFlag", (s, msg) =>
            {
                s.Player.NotifyFlag &= ~(uint)Long(msg, "mask");
                s.Push("onNotifyFlag", new JsonObject { { "flag", s.Player.NotifyFlag } });
                return null;
            });

            // the assist bosses: the player's own and the friends' (AssistBossRoutes.cs)
            server.On("area.socbossHandler.getSocBossList", (s, msg) =>
            {
                s.Push("onGetSocBossList", SocBossList(world, s.Player));
                return null;
            });

            // the bulletins whose rewards the player has taken
            server.On("area.billboardHandler.getBillboardInfo", (s, msg) =>
            {
                JsonArray ids = new JsonArray();
                foreach (int id in s.Player.BulletinRewardsTaken) ids.Add(id);
                s.Push("onBillboardInfo", new JsonObject { { "get_ids", ids } });
                return null;
            });

            // the news ticker: the broadcasts whose time (starttime, for duration seconds) covers now, the
            // highest priority first
            server.On("connector.entryHandler.getBroadcast", (s, msg) =>
            {
                List<JsonObject> now = world.Broadcasts.FindAll(b => Int(b, "starttime") <= world.Now && world.Now < Int(b, "starttime") + Int(b, "duration"));
                now.Sort((a, b) => Int(b, "priority").CompareTo(Int(a, "priority")));
                JsonArray content = new JsonArray();
                foreach (JsonObject b in now) content.Add(b);
                return new JsonObject { { "content", content } };
            });

            // AP, BP or sweep points given back with an item (type 1, 2, 3; the item named or the type's own; MenuSP
            // sends how many sweep tickets)
            server.On("area.playerHandler.restoreAPBP", (s, msg) =>
            {
                int type = Int(msg, "type");
                int itemId;
                if (!RestoreItems.TryGetValue(type, out itemId)) return Error(500);
                itemId = Int(msg, "itemid", itemId);
                int amount = Int(msg, "amount", 1);
                if (amount < 1) return Error(500);
                if (!LobbyTakeItem(s.Player, itemId, amount)) return LobbyRefuseChange(s, ERR_ITEM_NOT_ENOUGH);
                ProfileInfo prof = s.Player.Info.profile;
                JsonObject change = new JsonObject();
                if (type == 1)
                {
                    prof.AP = prof.MaxAP;
                    prof.useAPTime = world.Now;
                    change["AP"] = prof.AP;
                    change["useAPTime"] = prof.useAPTime;
                }
                else if (type == 2)
                {
                    prof.BP = prof.MaxBP;
                    prof.useBPTime = world.Now;
                    change["BP"] = prof.BP;
                    change["useBPTime"] = prof.useBPTime;
                }
                else
                {
                    prof.sweepPoint = System.Math.Min(prof.MaxSweepPoint, CurSweepPoint(world, prof) + SWEEP_POINTS_A_TICKET * amount);
                    prof.lastSweepTime = world.Now;
                    change["sweepPoint"] = prof.sweepPoint;
                    change["lastSweepTime"] = prof.lastSweepTime;
                }
                LobbyPushChange(s, change, itemId);
                return null;
            });

            // a player's profile texts (the spells and the signature), the asker's own or another's
            server.On("area.playerHandler.getPlayerDetails", (s, msg) =>
            {
                PlayerState p = world.FindById(Long(msg, "playerid")) ?? s.Player;
                s.Push("onPlayerDetails", new JsonObject { { "tsukkomi", p.DetailsTsukkomi }, { "signature", p.DetailsSignature } });
                return null;
            });

            // the profile closed with changes: the texts kept
            server.On("area.playerHandler.setPlayerDetails", (s, msg) =>
            {
                s.Player.DetailsTsukkomi = Str(msg, "tsukkomi") ?? s.Player.DetailsTsukkomi;
                s.Player.DetailsSignature = Str(msg, "signature") ?? s.Player.DetailsSignature;
                s.Push("onPlayerDetails", new JsonObject { { "tsukkomi", s.Player.DetailsTsukkomi }, { "signature", s.Player.DetailsSignature } });
                return null;
            });

            // a gift code: its money, gold and items go to the player (onPlayerChange), then the answer
            server.On("area.missionHandler.getGiftByCode", (s, msg) =>
            {
                string text = (Str(msg, "giftCode") ?? string.Empty).Trim();
                JsonObject gift;
                if (!giftCodes.TryGetValue(text, out gift))
                    s.Push("onGetGiftByCode", Error(ERR_GIFT_CODE_UNKNOWN));
                else if (s.Player.UsedGiftCodes.Contains(text))
                    s.Push("onGetGiftByCode", Error(ERR_GIFT_CODE_USED));
                else
                {
                    s.Player.UsedGiftCodes.Add(text);
                    ProfileInfo prof = s.Player.Info.profile;
                    prof.money += Int(gift, "money");
                    prof.gold += Int(gift, "gold");
                    List<int> itemIds = new List<int>();
                    object items;
                    if (gift.TryGetValue("items", out items))
                        foreach (object o in (JsonArray)items)
                        {
                            int id = Int((JsonObject)o, "configid");
                            world.AddItem(s.Player, id, Int((JsonObject)o, "amount", 1));
                            itemIds.Add(id);
                        }
                    LobbyPushChange(s, new JsonObject { { "money", prof.money }, { "gold", prof.gold } }, itemIds.ToArray());
                    s.Push("onGetGiftByCode", new JsonObject());
                }
                return null;
            });

            // a bulletin's reward (its rewardID in the bulletin reward table), once a player: items, maids, money,
            // gold, friend points and tickets, pushed as the player's change with what was given to view
            server.On("area.billboardHandler.requestGetBillboardReward", (s, msg) =>
            {
                int id = Int(msg, "billboard_id");
                string file = Path.Combine(world.BundleFolder, "WWWLoad", "BulletinRes", "bulletins.json");
                List<CKBulletin> bulletins = File.Exists(file) ? File.ReadAllText(file).FromJSonString<List<CKBulletin>>() : new List<CKBulletin>();
                CKBulletin bulletin = bulletins.Find(b => b.id == id && b.beginDate <= world.Now && world.Now <= b.endDate);
                CKRewardConfigure reward = bulletin == null ? null : System.Array.Find(world.Configure.bulletinRewards, r => r.id == bulletin.rewardID);
                if (reward == null) return LobbyRefuseChange(s, ERR_NO_BULLETIN_REWARD);
                if (s.Player.BulletinRewardsTaken.Contains(id)) return LobbyRefuseChange(s, ERR_BULLETIN_REWARD_TAKEN);
                s.Player.BulletinRewardsTaken.Add(id);
                ProfileInfo prof = s.Player.Info.profile;
                List<int> itemIds = new List<int>();
                JsonArray itemView = new JsonArray(), maidView = new JsonArray(), maidsAdd = new JsonArray();
                foreach (CKReward r in reward.RewardList)
                {
                    switch ((CKReward.E_Type)r.type)
                    {
                        case CKReward.E_Type.Item:
                            world.AddItem(s.Player, r.id, r.count);
                            itemIds.Add(r.id);
                            itemView.Add(new JsonObject { { "id", r.id }, { "amount", r.count } });
                            break;
                        case CKReward.E_Type.Maid:
                            for (int i = 0; i < r.count; i++) maidsAdd.Add(World.ToJson(world.AddMaid(s.Player, r.id)));
                            maidView.Add(new JsonObject { { "id", r.id }, { "amount", r.count } });
                            break;
                        case CKReward.E_Type.Money: prof.money += r.count; break;
                        case CKReward.E_Type.Gold: prof.gold += r.count; break;
                        case CKReward.E_Type.FriendPoint: prof.FP += r.count; break;
                        case CKReward.E_Type.Ticket: prof.gachaticket += r.count; break;
                    }
                }
                PlayerInfo info = s.Player.Info;
                JsonObject change = new JsonObject
                {
                    { "uid", info.uid }, { "id", info.id },
                    { "profile", new JsonObject { { "money", prof.money }, { "gold", prof.gold }, { "FP", prof.FP }, { "gachaticket", prof.gachaticket } } },
                };
                JsonArray items = new JsonArray();
                foreach (int itemId in itemIds) items.Add(new JsonObject { { "configid", itemId }, { "amount", info.GetItemCount(itemId) } });
                if (items.Count > 0) change["items_mod"] = items;
                if (maidsAdd.Count > 0) change["maids_add"] = maidsAdd;
                if (itemView.Count > 0) change["itemView"] = itemView;
                if (maidView.Count > 0) change["maidView"] = maidView;
                s.Push("onPlayerChange", change);
                return null;
            });

            // the debug console's commands ("opcommand": NAME ARGS), as its local-mode branches change the player;
            // the change is pushed, then onGM
            server.On("gm.gmHandler.cheatcode", (s, msg) =>
            {
                string[] args = (Str(msg, "opcommand") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int n = 0;
                if (args.Length > 1) int.TryParse(args[1], out n);
                PlayerState p = s.Player;
                ProfileInfo prof = p.Info.profile;
                JsonObject change = new JsonObject();
                List<int> itemIds = new List<int>();
                switch (args.Length > 0 ? args[0].ToLower() : string.Empty)
                {
                    case "addmoney": prof.money += n; change["money"] = prof.money; break;
                    case "addgold": prof.gold += n; change["gold"] = prof.gold; break;
                    case "addrealgold":
                        prof.gold += n;
                        prof.goldrealin += n;
                        change["gold"] = prof.gold;
                        change["goldrealin"] = prof.goldrealin;
                        break;
                    case "addfp": prof.FP += n; change["FP"] = prof.FP; break;
                    case "addticket": prof.gachaticket += n; change["gachaticket"] = prof.gachaticket; break;
                    case "clearmoney": prof.money = 0; change["money"] = 0; break;
                    case "setlevel":
                        prof.lv = n;
                        prof.exp = PlayerInfo.GetExpByLevel(n);
                        change["lv"] = prof.lv;
                        change["exp"] = prof.exp;
                        break;
                    case "restore":
                        prof.AP = prof.MaxAP;
                        prof.BP = prof.MaxBP;
                        prof.sweepPoint = prof.MaxSweepPoint;
                        prof.useAPTime = prof.useBPTime = prof.lastSweepTime = world.Now;
                        change["AP"] = prof.AP;
                        change["BP"] = prof.BP;
                        change["sweepPoint"] = prof.sweepPoint;
                        change["useAPTime"] = change["useBPTime"] = change["lastSweepTime"] = world.Now;
                        break;
                    case "additem":
                        int count = 1;
                        if (args.Length > 2) int.TryParse(args[2], out count);
                        world.AddItem(p, n, count);
                        itemIds.Add(n);
                        break;
                    case "addmaid":
                        JsonObject maids = new JsonObject { { "uid", p.Info.uid }, { "id", p.Info.id }, { "maids_add", new JsonArray { World.ToJson(world.AddMaid(p, n)) } } };
                        s.Push("onPlayerChange", maids);
                        s.Push("onGM", new JsonObject());
                        return null;
                    default:
                        Server.Log("cheat: unknown command " + Str(msg, "opcommand"));
                        s.Push("onGM", Error(ERR_UNKNOWN_CHEAT));
                        return null;
                }
                LobbyPushChange(s, change, itemIds.ToArray());
                s.Push("onGM", new JsonObject());
                return null;
            });
        }
    }
}
