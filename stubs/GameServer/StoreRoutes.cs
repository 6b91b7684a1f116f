// Stand-in game server: the store (buy history, buying with gold), as the store screens ask for them.
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    /// <summary>What the store keeps of a player: today's purchases by shop id.</summary>
    public partial class PlayerState
    {
        public readonly Dictionary<int, int> DailyPurchases = new Dictionary<int, int>();
        public readonly Dictionary<int, int> LastPurchaseTimes = new Dictionary<int, int>();
        /// <summary>The first-time offers (billExtraConfigures ids) already used.</summary>
        public readonly HashSet<int> BillExtrasUsed = new HashSet<int>();
        /// <summary>The month (yyyymm) of the daily login rewards, how many of its rewards were claimed, and the day
        /// (yyyymmdd) of the last normal claim.</summary>
        public int DailyRewardMonth, DailyRewardsClaimed, DailyRewardLastDay;
        /// <summary>The progress of the achievements and daily activities by category (what the player did today or so far).</summary>
        public readonly Dictionary<int, int> AchievementProgress = new Dictionary<int, int>();
        /// <summary>The day (yyyymmdd) the daily counters of AchievementProgress count.</summary>
        public int AchievementDay;
        /// <summary>The achievements whose rewards were taken, with the day (yyyymmdd) they were.</summary>
        public readonly Dictionary<int, int> AchievementsClaimed = new Dictionary<int, int>();
        /// <summary>How many times each order (orderListConfigures id) was handed in.</summary>
        public readonly Dictionary<int, int> OrdersDone = new Dictionary<int, int>();
        /// <summary>The gifts (mails) waiting in the bag's gift page, the newest last.</summary>
        public readonly List<MailInfo> Mails = new List<MailInfo>();
        /// <summary>The Mobage transactions whose goods were given.</summary>
        public readonly HashSet<string> ConfirmedTransactions = new HashSet<string>();
    }

    public static partial class Routes
    {
        /// <summary>The error codes of the store (the client shows ERR_code).</summary>
        const int ERR_NO_GOLD = 2101, ERR_NO_SUCH_GOODS = 2102, ERR_BUY_LIMIT = 2103, ERR_CARRY_LIMIT = 2104,
            ERR_NOT_PAID = 2105, ERR_TRANSACTION_USED = 2106, ERR_NO_ITEM = 2107, ERR_NOT_USABLE = 2108,
            ERR_REWARD_CLAIMED = 2109;
        /// <summary>The item types a player can open (E_ItemType GiftBox, GiftBag).</summary>
        const int ITEM_GIFT_BOX = 10, ITEM_GIFT_BAG = 11;

        /// <summary>A player change (onPlayerChange): the profile's money, and the given items as they are now.</summary>
        internal static JsonObject PlayerChange(PlayerState p, IEnumerable<int> itemIds)
        {
            ProfileInfo pr = p.Info.profile;
            JsonObject profile = new JsonObject
            {
                { "gold", pr.gold }, { "money", pr.money }, { "FP", pr.FP }, { "gachaticket", pr.gachaticket },
                { "AP", pr.AP }, { "vip", pr.vip }, { "goldrealin", pr.goldrealin }, { "monthly", pr.monthly },
            };
            JsonArray mod = new JsonArray();
            if (itemIds != null)
                foreach (int id in itemIds)
                {
                    ItemInfo item = p.Info.itemList.Find(x => x.configid == id);
                    mod.Add(new JsonObject { { "configid", id }, { "amount", item != null ? item.amount : 0 } });
                }
            return new JsonObject { { "uid", p.Info.uid }, { "id", p.Info.id }, { "profile", profile }, { "items_mod", mod } };
        }

        /// <summary>A refused change: the error code, with the ids the client's RespPlayerChange reads.</summary>
        internal static JsonObject ChangeError(PlayerState p, int code)
        {
            return new JsonObject { { "_c", code }, { "uid", p.Info.uid }, { "id", p.Info.id } };
        }

        static JsonArray PurchaseHistory(PlayerState p)
        {
            JsonArray list = new JsonArray();
            foreach (KeyValuePair<int, int> kv in p.DailyPurchases)
            {
                int last;
                p.LastPurchaseTimes.TryGetValue(kv.Key, out last);
                list.Add(new JsonObject { { "id", kv.Key }, { "dailyPurchaseAmount", kv.Value }, { "lastPurchaseTime", last } });
            }
            return list;
        }

        static int DailyLimit(ShopConfigure shop, int vipLv)
        {
            int[] limits = { shop.vip0Limit, shop.vip1Limit, shop.vip2Limit, shop.vip3Limit, shop.vip4Limit, shop.vip5Limit,
                shop.vip6Limit, shop.vip7Limit, shop.vip8Limit, shop.vip9Limit, shop.vip10Limit };
            return vipLv >= 0 && vipLv < limits.Length ? limits[vipLv] : 10;
        }

        /// <summary>The VIP level that much gold bought with real money reaches (vipConfigures' Recharge).</summary>
        internal static int VipLevel(World world, int goldRealIn)
        {
            int lv = 0;
            foreach (VIPConfigure v in world.Configure.vipConfigures) if (goldRealIn >= v.Recharge && v.Id > lv) lv = v.Id;
            return lv;
        }

        /// <summary>Gives a reward (CKReward's types: 1 item, 2 maid, 3 money, 4 gold, 5 friend points, 6 gacha
        /// tickets); gives back the change to push.</summary>
        internal static JsonObject GiveReward(World world, PlayerState p, int type, int id, int count)
        {
            List<int> items = new List<int>();
            JsonArray maids = new JsonArray();
            ProfileInfo pr = p.Info.profile;
            switch (type)
            {
                case 1: world.AddItem(p, id, count); items.Add(id); break;
                case 2:
                    for (int i = 0; i < count; i++)
                    {
                        MaidInfo maid = world.AddMaid(p, id);
                        maids.Add(new JsonObject { { "id", maid.id }, { "configid", maid.configid }, { "lv", maid.lv } });
                    }
                    break;
                case 3: pr.money += count; break;
                case 4: pr.gold += count; break;
                case 5: pr.FP += count; break;
                case 6: pr.gachaticket += count; break;
            }
            JsonObject change = PlayerChange(p, items);
            if (maids.Count > 0) change["maids_add"] = maids;
            return change;
        }

        /// <summary>The daily login rewards of this month: how many there are (a day each, as far as the table goes),
        /// the player's claims, whether today's and a missed day's claim are open.</summary>
        static void DailyRewardState(World world, PlayerState p, out int days, out bool normal, out bool retroactive)
        {
            System.DateTime today = System.DateTimeOffset.FromUnixTimeSeconds(world.Now).UtcDateTime;
            int month = today.Year * 100 + today.Month;
            if (p.DailyRewardMonth != month)
            {
                p.DailyRewardMonth = month;
                p.DailyRewardsClaimed = 0;
            }
            days = System.Math.Min(System.DateTime.DaysInMonth(today.Year, today.Month), world.Configure.dailyLoginRewardConfigure.Length);
            normal = p.DailyRewardLastDay != month * 100 + today.Day && p.DailyRewardsClaimed < days;
            retroactive = p.DailyRewardsClaimed + (normal ? 1 : 0) < System.Math.Min(today.Day, days);
        }

        /// <summary>What the server's orders ask and give (by orderListConfigures id): the limit of times (0 none),
        /// then the things needed and the rewards as (type, id, number), the types of OrderSourceInfo: 1 item, 3 money,
        /// 4 gold, 5 friend points, 6 gacha tickets.</summary>
        sealed class Order
        {
            public int Limit;
            public int[][] Needs, Gives;
        }

        static readonly Dictionary<int, Order> Orders = new Dictionary<int, Order>
        {
            { 6511, new Order { Limit = 2, Needs = new[] { new[] { 1, 6102, 2 }, new[] { 3, 0, 100 } }, Gives = new[] { new[] { 1, 6101, 3 }, new[] { 4, 0, 5 } } } },
            { 6512, new Order { Limit = 0, Needs = new[] { new[] { 1, 6103, 1 } }, Gives = new[] { new[] { 6, 0, 1 } } } },
        };

        /// <summary>The orders of an order event, with what the player did of them.</summary>
        static JsonObject OrderEvent(World world, PlayerState p, int eventId)
        {
            JsonArray list = new JsonArray();
            foreach (OrderListConfigure o in world.Configure.orderListConfigures)
            {
                Order order;
                if (o.EventsGroupID != eventId || !Orders.TryGetValue(o.id, out order)) continue;
                int done;
                p.OrdersDone.TryGetValue(o.id, out done);
                JsonArray needs = new JsonArray(), gives = new JsonArray();
                foreach (int[] n in order.Needs) needs.Add(new JsonObject { { "sType", n[0] }, { "sID", n[1] }, { "sNum", n[2] } });
                foreach (int[] g in order.Gives) gives.Add(new JsonObject { { "tType", g[0] }, { "tID", g[1] }, { "tNum", g[2] } });
                list.Add(new JsonObject { { "id", o.id }, { "convertLimit", order.Limit }, { "lastCount", done }, { "orderSource", needs }, { "orderTarget", gives } });
            }
            return new JsonObject { { "orderlist", list } };
        }

        /// <summary>How much of a thing (an OrderSourceInfo type) the player has.</summary>
        static int Has(PlayerState p, int type, int id)
        {
            ProfileInfo pr = p.Info.profile;
            switch (type)
            {
                case 1: { ItemInfo it = p.Info.itemList.Find(x => x.configid == id); return it != null ? it.amount : 0; }
                case 3: return pr.money;
                case 4: return pr.gold;
                case 5: return pr.FP;
                case 6: return pr.gachaticket;
            }
            return 0;
        }

        const int MAILS_A_PAGE = 10, MAIL_MAID = 20;
        static long s_nextMailId = 1;

        /// <summary>A gift for the player: a maid (nItemType 20) or an item, nItemValue of them.</summary>
        internal static MailInfo AddMail(PlayerState p, int itemType, int itemId, int value, string from, string title, string text)
        {
            MailInfo mail = new MailInfo
            {
                nMailID = s_nextMailId++, nFromType = 0, nItemType = itemType, nItemID = itemId, nItemValue = value,
                sFromName = from, sMailTitle = title, sMailText = text,
            };
            p.Mails.Add(mail);
            return mail;
        }

        const int ACHIEVEMENT_DAILY = 1, ACHIEVEMENT_MONTHLY_CATEGORY = 103;
        /// <summary>The categories the achievement rows name: stages finished and gacha draws today, the level reached.</summary>
        internal const int ACHIEVEMENT_STAGES = 104, ACHIEVEMENT_GACHA = 109, ACHIEVEMENT_LEVEL = 201;
        /// <summary>The daily counters the achievement list carries, by the category they count for.</summary>
        static readonly Dictionary<int, string> DailyCounters = new Dictionary<int, string>
        {
            { 104, "dailyFinishStage" }, { 107, "dailyPVPChipTimes" }, { 108, "dailyPVPLadderTimes" }, { 109, "dailyGachaTimes" },
            { 110, "dailySocBossTimes" }, { 111, "dailyCarriageTimes" }, { 112, "dailyTowerLevel" }, { 113, "dailyAlchemyTimes" },
            { 114, "dailyFinishActivityStage" }, { 115, "dailySoulUpgradeTimes" }, { 116, "dailyAnyGachaTimes" },
        };

        static int Today(World world)
        {
            System.DateTime d = System.DateTimeOffset.FromUnixTimeSeconds(world.Now).UtcDateTime;
            return d.Year * 10000 + d.Month * 100 + d.Day;
        }

        /// <summary>The progress of a category: the player's level, else what she did of it today.</summary>
        static int Progress(World world, PlayerState p, int category)
        {
            int progress;
            if (category == ACHIEVEMENT_LEVEL) return p.Info.profile.lv;
            return p.AchievementDay == Today(world) && p.AchievementProgress.TryGetValue(category, out progress) ? progress : 0;
        }

        /// <summary>The player did that many of a daily category (the counters start again each day).</summary>
        internal static void Count(World world, PlayerState p, int category, int count)
        {
            int progress = Progress(world, p, category);
            if (p.AchievementDay != Today(world)) p.AchievementProgress.Clear();
            p.AchievementDay = Today(world);
            p.AchievementProgress[category] = progress + count;
        }

        /// <summary>An achievement's state (the client's AchievementDragSlotData.State): 2 taken (today, for a daily
        /// one), 1 reached (the monthly pass held, or the progress up to Parameter1), else 0.</summary>
        static int AchievementState(World world, PlayerState p, AchievementConfigure a)
        {
            int day;
            if (p.AchievementsClaimed.TryGetValue(a.ID, out day) && (a.SubType != ACHIEVEMENT_DAILY || day == Today(world))) return 2;
            if (a.CategoryType == ACHIEVEMENT_MONTHLY_CATEGORY) return p.Info.profile.monthly > world.Now ? 1 : 0;
            return Progress(world, p, a.CategoryType) >= a.Parameter1 ? 1 : 0;
        }

        static void RegisterStore(Server server)
        {
            World world = server.World;

            // the seed players' gifts ("mails" of their Players.jsonl line: itemType, itemId, value, from, title, text)
            string seeds = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Players.jsonl");
            if (System.IO.File.Exists(seeds))
                foreach (string line in System.IO.File.ReadAllLines(seeds))
                {
                    if (line.Trim().Length == 0) continue;
                    JsonObject seed = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(line);
                    object mails;
                    PlayerState p = world.Find(Str(seed, "user"));
                    if (p == null || !seed.TryGetValue("mails", out mails)) continue;
                    foreach (object m in (JsonArray)mails)
                    {
                        JsonObject mail = (JsonObject)m;
                        AddMail(p, Int(mail, "itemType"), Int(mail, "itemId"), Int(mail, "value", 1), Str(mail, "from"), Str(mail, "title"), Str(mail, "text"));
                    }
                }

            // a page of the player's gifts
            server.On("area.mailHandler.getMailList", (s, msg) =>
            {
                int page = Int(msg, "nPage");
                JsonArray mails = new JsonArray();
                for (int i = page * MAILS_A_PAGE; i < s.Player.Mails.Count && i < (page + 1) * MAILS_A_PAGE; i++) mails.Add(World.ToJson(s.Player.Mails[i]));
                s.Push("onMailList", new JsonObject { { "mails", mails } });
                return null;
            });

            // taking a gift: its maid or items come, the gift goes
            server.On("area.mailHandler.receiveMail", (s, msg) =>
            {
                PlayerState p = s.Player;
                long id = Long(msg, "nMailID");
                MailInfo mail = p.Mails.Find(x => x.nMailID == id);
                JsonObject push;
                if (mail == null) push = ChangeError(p, ERR_REWARD_CLAIMED);
                else
                {
                    p.Mails.Remove(mail);
                    push = GiveReward(world, p, mail.nItemType == MAIL_MAID ? 2 : 1, mail.nItemID, mail.nItemValue);
                    Server.Log(p.UserName + " took gift " + id);
                }
                s.Push("onPlayerChange", push);
                return null;
            });

            // using items of the bag: a box of boxConfig gives its contents; a gift box gives what its row names (arg1 an item, else gold; arg2 how many),
            // a maid's chips, gathered to the number the chip table asks, give the maid
            server.On("area.playerHandler.useItem", (s, msg) =>
            {
                PlayerState p = s.Player;
                int itemId = Int(msg, "itemID"), count = Int(msg, "count", 1);
                // a box of the boxConfig table gives the items it holds
                if (System.Array.Exists(world.Configure.boxConfig, x => x.BoxId == itemId)) return UseItem(world, s, msg);
                ItemInfo have = p.Info.itemList.Find(x => x.configid == itemId);
                ItemConfigure conf = System.Array.Find(world.Configure.items, x => x.ItemId == itemId);
                PVEChipConfigure chip = System.Array.Find(world.Configure.pveChips, x => x.pveChipID == itemId);
                JsonObject push;
                if (have == null || count < 1 || have.amount < count || conf == null) push = ChangeError(p, ERR_NO_ITEM);
                else if (chip != null)
                {
                    if (count < chip.requireChips) push = ChangeError(p, ERR_NOT_USABLE);
                    else
                    {
                        have.amount -= chip.requireChips;
                        MaidInfo maid = world.AddMaid(p, chip.maidID);
                        push = PlayerChange(p, new[] { itemId });
                        push["maids_add"] = new JsonArray { new JsonObject { { "id", maid.id }, { "configid", maid.configid }, { "lv", maid.lv } } };
                    }
                }
                else if (conf.ItemType != ITEM_GIFT_BOX && conf.ItemType != ITEM_GIFT_BAG) push = ChangeError(p, ERR_NOT_USABLE);
                else
                {
                    have.amount -= count;
                    if (conf.arg1 > 0) world.AddItem(p, conf.arg1, conf.arg2 * count);
                    else p.Info.profile.gold += conf.arg2 * count;
                    push = PlayerChange(p, conf.arg1 > 0 ? new[] { itemId, conf.arg1 } : new[] { itemId });
                    Server.Log(p.UserName + " opened " + count + " x item " + itemId);
                }
                s.Push("onPlayerChange", push);
                return null;
            });

            // the month's daily login rewards: the days claimed ('1' a day), today's claim, a missed day's claim
            server.On("area.achieveHandler.getMonthLoginRewardList", (s, msg) =>
            {
                int days; bool normal, retroactive;
                DailyRewardState(world, s.Player, out days, out normal, out retroactive);
                string flags = new string('1', s.Player.DailyRewardsClaimed).PadRight(days, '0');
                s.Push("onGetMonthLoginRewardList", new JsonObject
                {
                    { "monthlyLogin", s.Player.DailyRewardsClaimed }, { "monthlyFlag", normal ? 1 : 0 },
                    { "monthlyFillFlag", retroactive ? 1 : 0 }, { "flags", flags },
                });
                return null;
            });

            // claiming the next day's reward: today's (nType 0), or a missed day's for the gold the day costs (nType 1)
            server.On("area.achieveHandler.getMonthLoginReward", (s, msg) =>
            {
                PlayerState p = s.Player;
                int days; bool normal, retroactive;
                DailyRewardState(world, p, out days, out normal, out retroactive);
                bool fill = Int(msg, "nType") == 1;
                DailyLoginRewardConfigure day = p.DailyRewardsClaimed < days ? world.Configure.dailyLoginRewardConfigure[p.DailyRewardsClaimed] : null;
                JsonObject answer;
                if (day == null || (fill ? !retroactive || normal : !normal)) answer = Error(ERR_REWARD_CLAIMED);
                else if (fill && p.Info.profile.gold < day.CurrencyCost) answer = Error(ERR_NO_GOLD);
                else
                {
                    DailyLoginRewardIndexConfigure reward = System.Array.Find(world.Configure.dailyLoginRewardIndexTable, x => x.ID == day.RewardID);
                    if (fill) p.Info.profile.gold -= day.CurrencyCost;
                    else p.DailyRewardLastDay = p.DailyRewardMonth * 100 + System.DateTimeOffset.FromUnixTimeSeconds(world.Now).UtcDateTime.Day;
                    p.DailyRewardsClaimed++;
                    int count = reward != null ? reward.Reward0Value : 0;
                    if (reward != null && day.VIPBonusRequireLv > 0 && p.Info.profile.vip >= day.VIPBonusRequireLv) count = (int)(count * day.VIPBonusMultiplier);
                    s.Push("onPlayerChange", reward != null ? GiveReward(world, p, reward.Reward0Type, reward.RewardItem0Id, count) : PlayerChange(p, null));
                    answer = new JsonObject { { "monthlyLogin", p.DailyRewardsClaimed } };
                    Server.Log(p.UserName + " claimed daily reward " + p.DailyRewardsClaimed + (fill ? " (retroactive)" : string.Empty));
                }
                s.Push("onGetMonthLoginReward", answer);
                return null;
            });

            // the achievements and daily activities: a digit a row (by ID) for its state, and the daily counters
            server.On("area.achieveHandler.getAchievementList", (s, msg) =>
            {
                int max = 0;
                foreach (AchievementConfigure a in world.Configure.achievementConfigure) max = System.Math.Max(max, a.ID);
                char[] flags = new string('0', max).ToCharArray();
                foreach (AchievementConfigure a in world.Configure.achievementConfigure)
                    if (a.ID > 0) flags[a.ID - 1] = (char)('0' + AchievementState(world, s.Player, a));
                JsonObject push = new JsonObject { { "flags", new string(flags) } };
                foreach (KeyValuePair<int, string> counter in DailyCounters) push[counter.Value] = Progress(world, s.Player, counter.Key);
                s.Push("onGetAchievementList", push);
                return null;
            });

            // taking a reached achievement's rewards (up to three of the reward table's row)
            server.On("area.achieveHandler.getAchievementReward", (s, msg) =>
            {
                PlayerState p = s.Player;
                int id = Int(msg, "nID");
                AchievementConfigure a = System.Array.Find(world.Configure.achievementConfigure, x => x.ID == id);
                JsonObject answer;
                if (a == null || AchievementState(world, p, a) != 1) answer = Error(ERR_REWARD_CLAIMED);
                else
                {
                    p.AchievementsClaimed[id] = Today(world);
                    AchievementRewardIndexConfigure r = System.Array.Find(world.Configure.achievementRewardIndexConfigure, x => x.ID == a.RewardID);
                    if (r != null)
                    {
                        int[,] rewards = { { r.Reward0Type, r.RewardItem0Id, r.Reward0Value }, { r.Reward1Type, r.RewardItem1Id, r.Reward1Value }, { r.Reward2Type, r.RewardItem2Id, r.Reward2Value } };
                        for (int i = 0; i < 3; i++)
                            if (rewards[i, 0] != 0) s.Push("onPlayerChange", GiveReward(world, p, rewards[i, 0], rewards[i, 1], rewards[i, 2]));
                    }
                    answer = new JsonObject { { "nID", id } };
                    Server.Log(p.UserName + " took achievement " + id);
                }
                s.Push("onGetAchievementReward", answer);
                return null;
            });

            // an order event's orders
            server.On("area.playerHandler.getOrderEvent", (s, msg) =>
            {
                s.Push("onOrderEvent", OrderEvent(world, s.Player, Int(msg, "eventId")));
                return null;
            });

            // handing in an order: what it needs goes, what it gives comes, the times done grow
            server.On("area.playerHandler.exchangeOrder", (s, msg) =>
            {
                PlayerState p = s.Player;
                int eventId = Int(msg, "eventId"), orderId = Int(msg, "orderId");
                OrderListConfigure conf = System.Array.Find(world.Configure.orderListConfigures, x => x.id == orderId && x.EventsGroupID == eventId);
                Order order;
                int done;
                p.OrdersDone.TryGetValue(orderId, out done);
                if (conf == null || !Orders.TryGetValue(orderId, out order)) { s.Push("onPlayerChange", ChangeError(p, ERR_NO_SUCH_GOODS)); return null; }
                if (order.Limit > 0 && done >= order.Limit) { s.Push("onPlayerChange", ChangeError(p, ERR_BUY_LIMIT)); return null; }
                foreach (int[] n in order.Needs)
                    if (Has(p, n[0], n[1]) < n[2]) { s.Push("onPlayerChange", ChangeError(p, ERR_NO_ITEM)); return null; }
                List<int> items = new List<int>();
                foreach (int[] n in order.Needs)
                {
                    ProfileInfo pr = p.Info.profile;
                    switch (n[0])
                    {
                        case 1: p.Info.itemList.Find(x => x.configid == n[1]).amount -= n[2]; items.Add(n[1]); break;
                        case 3: pr.money -= n[2]; break;
                        case 4: pr.gold -= n[2]; break;
                        case 5: pr.FP -= n[2]; break;
                        case 6: pr.gachaticket -= n[2]; break;
                    }
                }
                JsonArray added = new JsonArray();
                foreach (int[] g in order.Gives)
                {
                    bool isNew = g[0] == 1 && p.Info.itemList.Find(x => x.configid == g[1]) == null;
                    GiveReward(world, p, g[0], g[1], g[2]);
                    if (isNew) added.Add(new JsonObject { { "configid", g[1] }, { "amount", g[2] } });
                    else if (g[0] == 1) items.Add(g[1]);
                }
                p.OrdersDone[orderId] = done + 1;
                s.Push("onOrderEvent", OrderEvent(world, p, eventId));
                JsonObject change = PlayerChange(p, items);
                change["items_add"] = added;
                s.Push("onPlayerChange", change);
                Server.Log(p.UserName + " handed in order " + orderId);
                return null;
            });

            // the bonus offers on gold packs now running, and which of them the player has used ("1")
            server.On("area.playerHandler.requestBillingExtra", (s, msg) =>
            {
                JsonArray ids = new JsonArray();
                char[] flags = new char[0];
                foreach (BillExtraConfigure b in world.Configure.billExtraConfigures)
                {
                    ids.Add(b.ID);
                    if (flags.Length < b.ID) System.Array.Resize(ref flags, b.ID);
                }
                for (int i = 0; i < flags.Length; i++) flags[i] = s.Player.BillExtrasUsed.Contains(i + 1) ? '1' : '0';
                s.Push("onBillExtra", new JsonObject { { "extraIDs", ids }, { "flags", new string(flags) } });
                return null;
            });

            // a gold pack bought with Mobage coin: given only for a paid (PREPARED) transaction of that pack, once
            server.On("area.mobageHandler.confirmBilling", (s, msg) =>
            {
                PlayerState p = s.Player;
                int itemId = Int(msg, "item_id");
                string transactionId = Str(msg, "transaction_id");
                ItemInPurcaseConfigure pack = System.Array.Find(world.Configure.itemsInPurcase, x => x.id == itemId);
                MobageTransactionData transaction = null;
                try { transaction = Str(msg, "transaction").FromJSonString<MobageTransactionData>(); }
                catch (System.Exception) { }
                JsonObject push;
                if (pack == null || transaction == null || transaction.id != transactionId || transaction.items == null || transaction.items.Length == 0
                    || transaction.items[0].item == null || transaction.items[0].item.id != itemId.ToString()) push = ChangeError(p, ERR_NO_SUCH_GOODS);
                else if (transaction.state != "PREPARED") push = ChangeError(p, ERR_NOT_PAID);
                else if (!p.ConfirmedTransactions.Add(transactionId)) push = ChangeError(p, ERR_TRANSACTION_USED);
                else
                {
                    MonthlyConfigure monthly = System.Array.Find(world.Configure.monthlyConfigures, x => x.Id == pack.id);
                    if (monthly != null)
                    {
                        // a monthly pass: its days from now, or from the end of the pass the player still has
                        p.Info.profile.monthly = System.Math.Max(p.Info.profile.monthly, world.Now) + monthly.Days * 86400;
                    }
                    int gold = pack.gold;
                    foreach (BillExtraConfigure b in world.Configure.billExtraConfigures)
                        if ((int)b.BillID == pack.id && p.BillExtrasUsed.Add(b.ID)) gold += b.Increment;
                    p.Info.profile.gold += gold;
                    p.Info.profile.goldrealin += pack.gold;
                    p.Info.profile.vip = VipLevel(world, p.Info.profile.goldrealin);
                    push = PlayerChange(p, null);
                    Server.Log(p.UserName + " paid transaction " + transactionId + ": +" + gold + " gold");
                }
                s.Push("onPlayerChange", push);
                return null;
            });

            // today's purchases of the shop's goods
            server.On("area.playerHandler.getBuyHistory", (s, msg) =>
            {
                JsonObject push = PlayerChange(s.Player, null);
                push["purchaseHistory"] = PurchaseHistory(s.Player);
                s.Push("onPlayerChange", push);
                return null;
            });

            // buying goods of the shop table with gold: the gold goes, the items come, today's count grows
            server.On("area.playerHandler.buy", (s, msg) =>
            {
                PlayerState p = s.Player;
                int goodsId = Int(msg, "goodsid"), amount = Int(msg, "amount");
                ShopConfigure shop = System.Array.Find(world.Configure.Shops, x => x.id == goodsId);
                JsonObject push;
                if (shop == null || amount < 1) push = ChangeError(p, ERR_NO_SUCH_GOODS);
                else
                {
                    int bought;
                    p.DailyPurchases.TryGetValue(goodsId, out bought);
                    ItemConfigure conf = System.Array.Find(world.Configure.items, x => x.ItemId == shop.ItemId);
                    ItemInfo have = p.Info.itemList.Find(x => x.configid == shop.ItemId);
                    int cost = shop.Cost * amount;
                    if (cost > p.Info.profile.gold) push = ChangeError(p, ERR_NO_GOLD);
                    else if (shop.buyLimit == 1 && bought + amount > DailyLimit(shop, p.Info.profile.vip)) push = ChangeError(p, ERR_BUY_LIMIT);
                    else if (conf != null && conf.CarryLimit > 0 && (have != null ? have.amount : 0) + amount * shop.ItemAmount > conf.CarryLimit) push = ChangeError(p, ERR_CARRY_LIMIT);
                    else
                    {
                        p.Info.profile.gold -= cost;
                        world.AddItem(p, shop.ItemId, amount * shop.ItemAmount);
                        p.DailyPurchases[goodsId] = bought + amount;
                        p.LastPurchaseTimes[goodsId] = world.Now;
                        push = PlayerChange(p, new[] { shop.ItemId });
                        push["purchaseHistory"] = PurchaseHistory(p);
                        Server.Log(p.UserName + " bought " + amount + " x goods " + goodsId + " for " + cost + " gold");
                    }
                }
                s.Push("onPlayerChange", push);
                return null;
            });
        }
    }
}
