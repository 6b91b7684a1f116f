// Stand-in game server: the maids' routes (strengthen, soul give, combine, sell, dedicate, train, outfits,
// formation, capture, gacha). Each checks the request against the player's state, changes that state and pushes
// the change (onPlayerChange) the client waits for; a refused request pushes its error code instead.
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>Error codes of the maid routes (ERR_ texts in the client's localization).</summary>
        internal const int ERR_MAID_NOT_FOUND = 7001, ERR_MONEY = 7002, ERR_GOLD = 7003, ERR_ITEM = 7004, ERR_MAID_RULE = 7005,
            ERR_NO_MATERIAL = 7006, ERR_GACHA = 7007;

        static RespPlayerChange NewChange(PlayerState p)
        {
            return new RespPlayerChange { uid = p.Info.uid, id = p.Info.id };
        }

        static RespMaidChange MaidChange(MaidInfo m)
        {
            return new RespMaidChange
            {
                id = m.id, configid = m.configid, lv = m.lv, form = m.form, SGCount = m.SGCount, exp = m.exp, SCCount = m.SCCount,
                towerDead = m.towerDead, ATKEnhanced = m.ATKEnhanced, DEFEnhanced = m.DEFEnhanced, HPEnhanced = m.HPEnhanced,
                ALCEnhanced = m.ALCEnhanced,
            };
        }

        static void PushChange(Session s, RespPlayerChange change)
        {
            s.Push("onPlayerChange", World.ToJson(change));
        }

        /// <summary>A refused request: the push the client waits for carries the error code.</summary>
        static JsonObject Refuse(Session s, string pushRoute, int code)
        {
            s.Push(pushRoute, new JsonObject { { "_c", code }, { "uid", s.Player.Info.uid }, { "id", s.Player.Info.id } });
            return null;
        }

        static List<long> Ids(JsonObject msg, string key)
        {
            List<long> ids = new List<long>();
            object v;
            if (msg.TryGetValue(key, out v) && v is JsonArray)
                foreach (object id in (JsonArray)v) ids.Add(Convert.ToInt64(id));
            return ids;
        }

        static MaidInfo FindMaid(PlayerState p, long id)
        {
            return p.Info.maidList.Find(x => x.id == id);
        }

        /// <summary>Takes amount of the item from the bag; the change records the new amount.</summary>
        static bool TakeItem(PlayerState p, RespPlayerChange change, int configid, int amount)
        {
            ItemInfo item = p.Info.itemList.Find(x => x.configid == configid);
            if (amount <= 0) return true;
            if (item == null || item.amount < amount) return false;
            item.amount -= amount;
            AddItemChange(change, item);
            return true;
        }

        static void AddItemChange(RespPlayerChange change, ItemInfo item)
        {
            List<RespItemChange> list = new List<RespItemChange>(change.items_mod ?? new RespItemChange[0]);
            list.RemoveAll(x => x.configid == item.configid);
            list.Add(new RespItemChange { configid = item.configid, amount = item.amount });
            change.items_mod = list.ToArray();
        }

        static void AddMaidChange(RespPlayerChange change, MaidInfo maid, bool added)
        {
            List<RespMaidChange> list = new List<RespMaidChange>((added ? change.maids_add : change.maids_mod) ?? new RespMaidChange[0]);
            list.RemoveAll(x => x.id == maid.id);
            list.Add(MaidChange(maid));
            if (added) change.maids_add = list.ToArray();
            else change.maids_mod = list.ToArray();
        }

        static void RemoveMaids(PlayerState p, RespPlayerChange change, List<long> ids)
        {
            p.Info.maidList.RemoveAll(x => ids.Contains(x.id));
            change.maids_del = ids.ToArray();
        }

        static RespProfileChange Profile(RespPlayerChange change)
        {
            if (change.profile == null) change.profile = new RespProfileChange();
            return change.profile;
        }

        /// <summary>The experience one material maid gives (the client's preview: the start experience and 55% of
        /// what she has gained).</summary>
        internal static int MaterialExp(MaidInfo m)
        {
            return (int)(m.CachedConf.startEXP + 0.55f * MaidInfo.GetExpByLevel(m.CachedConf.rarity, m.lv));
        }

        /// <summary>The maids of the request's list, none of them the target; null where one is not the player's.</summary>
        static List<MaidInfo> Materials(PlayerState p, List<long> ids, long targetId, int max)
        {
            List<MaidInfo> list = new List<MaidInfo>();
            foreach (long id in ids)
            {
                MaidInfo m = FindMaid(p, id);
                if (m == null || id == targetId || list.Contains(m)) return null;
                list.Add(m);
            }
            return list.Count > max ? null : list;
        }

        /// <summary>The form the target reached goes into the collection.</summary>
        static void Collect(PlayerState p, RespPlayerChange change, MaidInfo m)
        {
            p.Info.profile.SetCollection(m.CachedConf, m.form);
            Profile(change).collection = p.Info.profile.collection;
        }

        /// <summary>The days between two soul combines without an item (UIMenuMaidCombine.COMBINE_CD_DAYS).</summary>
        static int CombineItemsNeeded(PlayerState p, World world, int itemId)
        {
            double days = (world.Now - p.Info.profile.lastSCTime) / 86400.0;
            if (days > UIMenuMaidCombine.COMBINE_CD_DAYS) return 0;
            if (itemId == UIMenuMaidCombine.BIG_ITEM_ID) return 1;
            return days < 1 ? UIMenuMaidCombine.COMBINE_CD_DAYS : (int)Math.Ceiling(UIMenuMaidCombine.COMBINE_CD_DAYS - days);
        }

        /// <summary>Whether the maid stands in a formation (battle, tower or alchemy), where the client keeps her.</summary>
        static bool InFormation(PlayerState p, long id)
        {
            ProfileInfo pr = p.Info.profile;
            return (pr.formation != null && Array.IndexOf(pr.formation, id) >= 0) || (pr.tower_formation != null && Array.IndexOf(pr.tower_formation, id) >= 0)
                || (pr.alchemyformation != null && Array.IndexOf(pr.alchemyformation, id) >= 0);
        }

        static readonly Random s_random = new Random();

        /// <summary>A formation request (battleformation: 4 front and 8 combo maid ids, 0 where empty; itemformation;
        /// captain) checked against the player: her own maids, each once, within her CP, a captain of the front team,
        /// battle items she holds. Null where it does not hold.</summary>
        static long[] CheckFormation(PlayerState p, JsonObject msg, out int[] items, out long captain)
        {
            items = null;
            captain = Long(msg, "captain");
            object v;
            if (!msg.TryGetValue("battleformation", out v) || !(v is JsonArray) || ((JsonArray)v).Count != 12) return null;
            long[] formation = new long[12];
            int cp = 0;
            for (int i = 0; i < 12; i++)
            {
                formation[i] = Convert.ToInt64(((JsonArray)v)[i]);
                if (formation[i] == 0) continue;
                MaidInfo m = FindMaid(p, formation[i]);
                if (m == null || Array.IndexOf(formation, formation[i]) < i) return null;
                cp += m.CachedConf.carriagePoint;
            }
            int captainAt = Array.IndexOf(formation, captain);
            if (cp > p.Info.CP || (captain != 0 && (captainAt < 0 || captainAt >= 4))) return null;
            List<int> itemList = new List<int>();
            if (msg.TryGetValue("itemformation", out v) && v is JsonArray)
                foreach (object o in (JsonArray)v) itemList.Add(Convert.ToInt32(o));
            foreach (int id in itemList)
                if (id != 0 && p.Info.GetItemCount(id) < 1) return null;
            items = itemList.ToArray();
            return formation;
        }

        /// <summary>The hunters' coin types (HunterConfigure.CoinType) as the tables give them.</summary>
        const int COIN_FREE = 0, COIN_TICKET = 1, COIN_GOLD = 2, COIN_FRIEND_POINT = 3;
        /// <summary>Hunters with their own rhythm: the mystery hunter (once a day, on the client's days), the free
        /// delegation (once; the low bit of lastMysteryGachaTime).</summary>
        const int HUNTER_MYSTERY = 4, HUNTER_FREE = 5;

        /// <summary>One draw of a hunter: a star by the hunter's rates, then a maid of that star's bag by the bag's
        /// rates.</summary>
        static int Draw(World world, HunterConfigure hunter)
        {
            float[] starPct = { hunter.Star1Pct, hunter.Star2Pct, hunter.Star3Pct, hunter.Star4Pct, hunter.Star5Pct };
            int[] bags = { hunter.Stag1BagId, hunter.Stag2BagId, hunter.Stag3BagId, hunter.Stag4BagId, hunter.Stag5BagId };
            int star = Pick(starPct);
            MaidsHuntedCollectionConfigure bag = Array.Find(world.Configure.maidsHuntedCollection, x => x.id == bags[star]);
            if (bag == null) return 0;
            int count = Math.Min(bag.MaidCount, 20);
            int[] ids = new int[count];
            float[] pct = new float[count];
            for (int i = 0; i < count; i++)
            {
                ids[i] = Convert.ToInt32(typeof(MaidsHuntedCollectionConfigure).GetField("MaidId" + (i + 1)).GetValue(bag));
                pct[i] = Convert.ToSingle(typeof(MaidsHuntedCollectionConfigure).GetField("MaidPct" + (i + 1)).GetValue(bag));
            }
            return ids[Pick(pct)];
        }

        /// <summary>An index drawn by the weights.</summary>
        static int Pick(float[] weights)
        {
            float total = 0f;
            foreach (float w in weights) total += w;
            double roll = s_random.NextDouble() * total;
            for (int i = 0; i < weights.Length; i++)
            {
                if (roll < weights[i]) return i;
                roll -= weights[i];
            }
            return Array.FindLastIndex(weights, w => w > 0);
        }

        static void RegisterMaids(Server server)
        {
            World world = server.World;

            // strengthen: the material maids go into the target's experience, for money (type 0) or, with the VIP
            // right, for gold with the VIP bonus (type 1)
            server.On("area.playerHandler.soulUpgrade", (s, msg) =>
            {
                PlayerState p = s.Player;
                MaidInfo target = FindMaid(p, Long(msg, "target"));
                List<MaidInfo> materials = target == null ? null : Materials(p, Ids(msg, "sacrificer"), target.id, MaidInfo.MAX_STRENGTHEN_MATERIAL_COUNT);
                if (materials == null) return Refuse(s, "onPlayerChange", ERR_MAID_NOT_FOUND);
                if (materials.Count == 0) return Refuse(s, "onPlayerChange", ERR_NO_MATERIAL);
                if (!target.CanStrengthen || materials.Exists(x => x.configid == target.configid)) return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                bool advanced = Int(msg, "type") == 1;
                VIPConfigure vip = p.Info.profile.GetVIPConfigure();
                int exp = 0, money = 0, gold = 0;
                foreach (MaidInfo m in materials)
                {
                    exp += MaterialExp(m);
                    money += m.CachedConf.seCost;
                    gold += Array.Find(world.Configure.maids, x => x.rarity == m.CachedConf.rarity).seGoldCost;
                }
                if (vip != null) exp = (int)(exp * (vip.MaidUpgrade / 10000f + 1));
                RespPlayerChange change = NewChange(p);
                if (advanced)
                {
                    if (vip == null || vip.AdvancedStrengthen == 0) return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                    if (p.Info.profile.gold < gold) return Refuse(s, "onPlayerChange", ERR_GOLD);
                    exp = (int)(exp * (vip.VIPSEMultiplier / 10000f + 1));
                    p.Info.profile.gold -= gold;
                    Profile(change).gold = p.Info.profile.gold;
                }
                else
                {
                    if (p.Info.profile.money < money) return Refuse(s, "onPlayerChange", ERR_MONEY);
                    p.Info.profile.money -= money;
                    Profile(change).money = p.Info.profile.money;
                }
                target.AddExp(exp);
                Collect(p, change, target);
                AddMaidChange(change, target, false);
                RemoveMaids(p, change, materials.ConvertAll(x => x.id));
                PushChange(s, change);
                return null;
            });

            // soul give: maids of the target's kind (or soul dolls of her rarity and nature) each raise her level cap
            // once, for the money the client's table asks for each give
            server.On("area.playerHandler.soulGiven", (s, msg) =>
            {
                PlayerState p = s.Player;
                MaidInfo target = FindMaid(p, Long(msg, "target"));
                List<MaidInfo> materials = target == null ? null : Materials(p, Ids(msg, "sacrificer"), target.id, MaidInfo.MAX_SOUL_GIVE_MATERIAL_COUNT);
                if (materials == null) return Refuse(s, "onPlayerChange", ERR_MAID_NOT_FOUND);
                if (materials.Count == 0) return Refuse(s, "onPlayerChange", ERR_NO_MATERIAL);
                MaidConfigure conf = target.CachedConf;
                bool fits = materials.TrueForAll(m => m.configid == target.configid || (m.CachedConf.Type == E_MaidType.SoulGive &&
                    m.CachedConf.rarity == conf.rarity && (m.CachedConf.Nature == E_MaidNature.All || m.CachedConf.Nature == conf.Nature)));
                if (conf.rarity < 2 || !target.CanSoulGiven || materials.Count > target.SoulGiveCountLeft || !fits)
                    return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                int[][] costs = (int[][])typeof(UIMenuMaidGive).GetField("sgMoneyCostTable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                int money = 0;
                for (int i = 0; i < materials.Count; i++) money += costs[conf.rarity][target.SGCount + i];
                if (p.Info.profile.money < money) return Refuse(s, "onPlayerChange", ERR_MONEY);
                RespPlayerChange change = NewChange(p);
                p.Info.profile.money -= money;
                Profile(change).money = p.Info.profile.money;
                target.SGCount += materials.Count;
                target.UpdateForm();
                Collect(p, change, target);
                AddMaidChange(change, target, false);
                RemoveMaids(p, change, materials.ConvertAll(x => x.id));
                PushChange(s, change);
                return null;
            });

            // sell: the maids leave for the money of the table
            server.On("area.playerHandler.soulSold", (s, msg) =>
            {
                PlayerState p = s.Player;
                List<MaidInfo> maids = Materials(p, Ids(msg, "target"), 0, MenuMaidSelection.MAX_MAID_SELECTION_COUNT);
                if (maids == null) return Refuse(s, "onPlayerChange", ERR_MAID_NOT_FOUND);
                if (maids.Count == 0) return Refuse(s, "onPlayerChange", ERR_NO_MATERIAL);
                if (maids.Exists(m => m.CachedConf.canSoulDismiss == 0 || InFormation(p, m.id))) return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                RespPlayerChange change = NewChange(p);
                foreach (MaidInfo m in maids) p.Info.profile.money += m.CachedConf.sdGain;
                Profile(change).money = p.Info.profile.money;
                RemoveMaids(p, change, maids.ConvertAll(x => x.id));
                PushChange(s, change);
                return null;
            });

            // dedicate: the maids leave for soul crystals (item 401), each between the least and the most her rarity's
            // row of the dedication table gives, for the money (costmoney) that row asks
            server.On("area.playerHandler.maidDedicate", (s, msg) =>
            {
                PlayerState p = s.Player;
                List<MaidInfo> maids = Materials(p, Ids(msg, "target"), 0, MenuMaidSelection.MAX_MAID_SELECTION_COUNT);
                if (maids == null) return Refuse(s, "onPlayerChange", ERR_MAID_NOT_FOUND);
                if (maids.Count == 0) return Refuse(s, "onPlayerChange", ERR_NO_MATERIAL);
                if (maids.Exists(m => m.CachedConf.canSoulSacrifice == 0 || InFormation(p, m.id))) return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                int crystals = 0, cost = 0;
                foreach (MaidInfo m in maids)
                {
                    string rowId = m.CachedConf.rarity + (m.CachedConf.isBornHuman == 1 ? "s" : string.Empty);
                    MaidDedication row = Array.Find(world.Configure.maidDedication, x => x.id == rowId);
                    if (row == null) return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                    crystals += s_random.Next(row.minSoulCrystal, row.maxSoulCrystal + 1);
                    cost += row.costmoney;
                }
                if (p.Info.profile.money < cost) return Refuse(s, "onPlayerChange", ERR_MONEY);
                RespPlayerChange change = NewChange(p);
                p.Info.profile.money -= cost;
                Profile(change).money = p.Info.profile.money;
                AddItemChange(change, world.AddItem(p, 401, crystals));
                RemoveMaids(p, change, maids.ConvertAll(x => x.id));
                PushChange(s, change);
                return null;
            });

            // training: items of the attribute (the count the formula table gives for the next level) raise one
            // attribute's training level; now and then a critical training raises it twice
            server.On("area.playerHandler.maidEnhance", (s, msg) =>
            {
                PlayerState p = s.Player;
                MaidInfo target = FindMaid(p, Long(msg, "target"));
                int attrIndex = Int(msg, "attr", -1);
                if (target == null) return Refuse(s, "onPlayerChange", ERR_MAID_NOT_FOUND);
                if (target.CachedConf.Type != E_MaidType.Normal || attrIndex < 0 || attrIndex >= (int)MaidInfo.E_Attr.SIZE)
                    return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                MaidInfo.E_Attr attr = (MaidInfo.E_Attr)attrIndex;
                MaidEnhanceConfigure conf = world.Configure.maidEnhances[target.CachedConf.rarity - 1];
                ItemConfigure itemConf = conf.GetItemConf(attr);
                int level = target.GetEnhanceLevel(attr);
                if (itemConf == null || level >= conf.EnhanceLvMax) return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                RespPlayerChange change = NewChange(p);
                int need = world.Configure.maidEnhanceItemFormula.GetItemCount(conf.id, level + 1);
                if (!TakeItem(p, change, (int)itemConf.ItemId, need)) return Refuse(s, "onPlayerChange", ERR_ITEM);
                level = Math.Min(conf.EnhanceLvMax, level + (s_random.Next(10) == 0 ? 2 : 1));
                switch (attr)
                {
                    case MaidInfo.E_Attr.atk: target.ATKEnhanced = level; break;
                    case MaidInfo.E_Attr.def: target.DEFEnhanced = level; break;
                    case MaidInfo.E_Attr.hp: target.HPEnhanced = level; break;
                    default: target.ALCEnhanced = level; break;
                }
                AddMaidChange(change, target, false);
                PushChange(s, change);
                return null;
            });

            // outfits: each maid wears a form she may change to and has reached (her collection holds it)
            server.On("area.playerHandler.setMaidForm", (s, msg) =>
            {
                PlayerState p = s.Player;
                List<long> ids = Ids(msg, "target"), forms = Ids(msg, "form");
                if (ids.Count != forms.Count) return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                RespPlayerChange change = NewChange(p);
                for (int i = 0; i < ids.Count; i++)
                {
                    MaidInfo m = FindMaid(p, ids[i]);
                    int form = (int)forms[i];
                    if (m == null) return Refuse(s, "onPlayerChange", ERR_MAID_NOT_FOUND);
                    if (m.CachedConf.Type != E_MaidType.Normal || !m.CanChangeForm || form < 0 || form > (int)E_MaidForm.Completed
                        || !p.Info.profile.IsCollected(m.CachedConf, form))
                        return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                }
                for (int i = 0; i < ids.Count; i++)
                {
                    MaidInfo m = FindMaid(p, ids[i]);
                    m.form = (int)forms[i];
                    AddMaidChange(change, m, false);
                }
                PushChange(s, change);
                return null;
            });

            // the explore team: front, combo, battle items and captain
            server.On("area.playerHandler.adjustBattleInfo", (s, msg) =>
            {
                PlayerState p = s.Player;
                int[] items;
                long captain;
                long[] formation = CheckFormation(p, msg, out items, out captain);
                if (formation == null) return Refuse(s, "onUpdateFormation", ERR_MAID_RULE);
                p.Info.profile.formation = formation;
                p.Info.profile.itemformation = items;
                p.Info.profile.captain = captain;
                JsonArray ids = new JsonArray();
                foreach (long id in formation) ids.Add(id);
                s.Push("onUpdateFormation", new JsonObject { { "battleformation", ids } });
                return null;
            });

            // the tower team, the same way
            server.On("area.towerHandler.adjustTowerBattleInfo", (s, msg) =>
            {
                PlayerState p = s.Player;
                int[] items;
                long captain;
                long[] formation = CheckFormation(p, msg, out items, out captain);
                if (formation == null) return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                p.Info.profile.tower_formation = formation;
                p.Info.profile.itemformation = items;
                p.Info.profile.tower_captain = captain;
                RespPlayerChange change = NewChange(p);
                Profile(change).tower_formation = formation;
                Profile(change).itemformation = items;
                Profile(change).tower_captain = captain;
                PushChange(s, change);
                return null;
            });

            // capture: each maid defeated in the last battle may be bound by a contract (big: item 41, small: item
            // 40) the player holds, which always succeeds; a captured maid joins the player
            server.On("area.fightHandler.battleCaptureMaid", (s, msg) =>
            {
                PlayerState p = s.Player;
                object v;
                JsonArray infos = msg.TryGetValue("capture_info", out v) ? v as JsonArray : null;
                if (infos == null || infos.Count == 0) return Refuse(s, "onBattleCaptureMaid", ERR_NO_MATERIAL);
                List<int> catchable = new List<int>(p.CatchableMaids);
                Dictionary<int, int> contracts = new Dictionary<int, int>();
                foreach (object o in infos)
                {
                    int maid = Int((JsonObject)o, "maidid"), contract = Int((JsonObject)o, "contract");
                    int item = contract == (int)E_MaidContract.BigContract ? MenuMaidCatch.BIG_CONTACT_ID : contract == (int)E_MaidContract.SmallContract ? MenuMaidCatch.SMALL_CONTACT_ID : 0;
                    if (item == 0 || !catchable.Remove(maid)) return Refuse(s, "onBattleCaptureMaid", ERR_MAID_RULE);
                    contracts[item] = (contracts.ContainsKey(item) ? contracts[item] : 0) + 1;
                }
                foreach (KeyValuePair<int, int> c in contracts)
                    if (p.Info.GetItemCount(c.Key) < c.Value) return Refuse(s, "onBattleCaptureMaid", ERR_ITEM);
                RespPlayerChange change = NewChange(p);
                JsonArray results = new JsonArray();
                foreach (object o in infos)
                {
                    int maid = Int((JsonObject)o, "maidid");
                    int item = Int((JsonObject)o, "contract") == (int)E_MaidContract.BigContract ? MenuMaidCatch.BIG_CONTACT_ID : MenuMaidCatch.SMALL_CONTACT_ID;
                    TakeItem(p, change, item, 1);
                    p.CatchableMaids.Remove(maid);
                    AddMaidChange(change, world.AddMaid(p, maid), true);
                    Profile(change).collection = p.Info.profile.collection;
                    results.Add(new JsonObject { { "maidid", maid }, { "success", 1 } });
                }
                PushChange(s, change);
                s.Push("onBattleCaptureMaid", new JsonObject { { "capture_result", results } });
                return null;
            });

            // gacha: the hunter draws count maids for her price (ticket, gold or friend points per draw)
            server.On("area.playerHandler.gacha", (s, msg) =>
            {
                PlayerState p = s.Player;
                ProfileInfo pr = p.Info.profile;
                HunterConfigure hunter = Array.Find(world.Configure.hunters, x => x.id == Int(msg, "hunterid"));
                int count = Int(msg, "type");
                if (hunter == null || count < 1 || count > 10) return Refuse(s, "onPlayerChange", ERR_GACHA);
                // the gold hunter's ten draws bring an eleventh maid (GACHA_GachaEleven)
                int draws = count == 10 && (hunter.CoinType == COIN_TICKET || hunter.CoinType == COIN_GOLD) ? 11 : count;
                if (p.Info.maidList.Count + draws > pr.MaxMaidCount) return Refuse(s, "onPlayerChange", ERR_GACHA);
                int price = hunter.Price * count;
                RespPlayerChange change = NewChange(p);
                if (hunter.id == HUNTER_FREE)
                {
                    if ((pr.lastMysteryGachaTime & 1) == 1 || count != 1) return Refuse(s, "onPlayerChange", ERR_GACHA);
                    pr.lastMysteryGachaTime |= 1;
                    Profile(change).lastMysteryGachaTime = pr.lastMysteryGachaTime;
                }
                else if (hunter.id == HUNTER_MYSTERY)
                {
                    if (world.Now - (pr.lastMysteryGachaTime & ~1) <= 86400) return Refuse(s, "onPlayerChange", ERR_GACHA);
                    pr.lastMysteryGachaTime = (world.Now & ~1) | (pr.lastMysteryGachaTime & 1);
                    Profile(change).lastMysteryGachaTime = pr.lastMysteryGachaTime;
                }
                switch (hunter.CoinType)
                {
                    case COIN_TICKET:
                        if (pr.gachaticket < price) return Refuse(s, "onPlayerChange", ERR_ITEM);
                        pr.gachaticket -= price;
                        Profile(change).gachaticket = pr.gachaticket;
                        break;
                    case COIN_GOLD:
                        if (pr.gold < price) return Refuse(s, "onPlayerChange", ERR_GOLD);
                        pr.gold -= price;
                        Profile(change).gold = pr.gold;
                        break;
                    case COIN_FRIEND_POINT:
                        if (pr.FP < price) return Refuse(s, "onPlayerChange", ERR_MONEY);
                        pr.FP -= price;
                        Profile(change).FP = pr.FP;
                        break;
                }
                for (int i = 0; i < draws; i++)
                {
                    int configid = Draw(world, hunter);
                    if (configid > 0) AddMaidChange(change, world.AddMaid(p, configid), true);
                }
                Count(world, p, ACHIEVEMENT_GACHA, count);
                Profile(change).collection = pr.collection;
                PushChange(s, change);
                return null;
            });

            // soul combine: a maid of full level ascends (to the combined maid of the table, at level 1, else one more
            // critical step); her rising item is spent, and within the cool-down the item the client chose for it
            server.On("area.playerHandler.soulCombine", (s, msg) =>
            {
                PlayerState p = s.Player;
                MaidInfo target = FindMaid(p, Long(msg, "target"));
                if (target == null) return Refuse(s, "onPlayerChange", ERR_MAID_NOT_FOUND);
                MaidConfigure conf = target.CachedConf;
                if (conf.rarity < 3 || !target.CanSoulCombined) return Refuse(s, "onPlayerChange", ERR_MAID_RULE);
                int item = Int(msg, "item"), amount = Int(msg, "amount");
                int needed = CombineItemsNeeded(p, world, item);
                if (needed > 0 && (item != UIMenuMaidCombine.BIG_ITEM_ID && item != UIMenuMaidCombine.SMALL_ITEM_ID || amount < needed))
                    return Refuse(s, "onPlayerChange", ERR_ITEM);
                RespPlayerChange change = NewChange(p);
                ItemInfo rise = p.Info.itemList.Find(x => x.configid == conf.riseitemID);
                ItemInfo cooldown = p.Info.itemList.Find(x => x.configid == item);
                if ((conf.riseitemNum > 0 && (rise == null || rise.amount < conf.riseitemNum)) || (needed > 0 && (cooldown == null || cooldown.amount < needed)))
                    return Refuse(s, "onPlayerChange", ERR_ITEM);
                TakeItem(p, change, conf.riseitemID, conf.riseitemNum);
                if (needed > 0) TakeItem(p, change, item, needed);
                if (conf.combinedMaidID > 0)
                {
                    target.configid = conf.combinedMaidID;
                    target.ClearCacheInfo();
                    target.lv = 1;
                    target.exp = 0;
                    target.SGCount = 0;
                }
                target.SCCount++;
                target.UpdateForm();
                Collect(p, change, target);
                AddMaidChange(change, target, false);
                p.Info.profile.lastSCTime = world.Now;
                Profile(change).lastSCTime = world.Now;
                PushChange(s, change);
                return null;
            });
        }
    }
}
