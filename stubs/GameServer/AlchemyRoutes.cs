// Stand-in game server: alchemy (area.alchemyHandler.*, area.playerHandler.adjustAlchemyInfo), as MenuMetallurge and
// its panels ask for it. The pots are the player's PlayerInfo.pots, the alchemists profile.alchemyformation (4 a pot);
// a pot's time comes from its formula and its maids' alchemy values by the game's own MetallurgeFormula. Each answer
// is the onPlayerChange push with the pots, the purse and the items that changed (the product first).
using System;
using System.Collections.Generic;
using SimpleJson;

namespace GameServer
{
    public static partial class Routes
    {
        /// <summary>Error codes of the alchemy routes (texts ERR_code).</summary>
        const int ALC_ERR_POT = 4301, ALC_ERR_NO_MAID = 4302, ALC_ERR_FORMULA = 4303, ALC_ERR_NO_MONEY = 4304,
            ALC_ERR_MATERIALS = 4305, ALC_ERR_NOT_DONE = 4306, ALC_ERR_COST = 4307, ALC_ERR_MEMBERS = 4308;
        /// <summary>
        /// Serves the alchemy requests, and each handler answers by a push and returns null.
        /// adjustAlchemyInfo checks a 12-entry formation against the player's maids and copies four
        /// slots per pot, except into pots at work. startAlchemy checks pot, maids, formula level,
        /// money and materials in that order, spends the materials and money, and sets the end time
        /// from AlchemyDuration. extractAlchemy and speedUpAlchemy both end in ExtractAlchemy,
        /// which rolls for success and for a doubled critical product, then frees the pot.
        /// </summary>
        const int ALC_POT_MAIDS = 4, ALC_SPEED_UP_GOLD = 4;

        static readonly Random s_alchemyRandom = new Random();

        static AlchemyPotInfo Pot(PlayerInfo info, int potId)
        {
            return potId >= 0 && potId < info.pots.Length ? info.pots[potId] : null;
        }

        /// <summary>The alchemists of a pot in a formation of 12 (zeros left out).</summary>
        static long[] PotMembers(long[] formation, int potId)
        {
            List<long> ids = new List<long>();
            for (int i = potId * ALC_POT_MAIDS; i < (potId + 1) * ALC_POT_MAIDS && formation != null && i < formation.Length; i++)
                if (formation[i] != 0) ids.Add(formation[i]);
            return ids.ToArray();
        }

        static long[] LongArray(JsonObject msg, string key)
        {
            object v;
            if (!msg.TryGetValue(key, out v) || !(v is JsonArray)) return null;
            List<long> list = new List<long>();
            foreach (object o in (JsonArray)v) list.Add(Convert.ToInt64(o));
            return list.ToArray();
        }

        static int[] FormulaMaterials(FormulaConfigure f, bool counts)
        {
            return counts
                ? new[] { f.Material1Count, f.Material2Count, f.Material3Count, f.Material4Count, f.Material5Count, f.Material6Count, f.Material7Count }
                : new[] { (int)f.Material1ID, (int)f.Material2ID, (int)f.Material3ID, (int)f.Material4ID, (int)f.Material5ID, (int)f.Material6ID, (int)f.Material7ID };
        }

        static int AlchemyValue(PlayerInfo info, long[] members)
        {
            int value = 0;
            foreach (long id in members)
            {
                MaidInfo maid = info.maidList.Find(x => x.id == id);
                if (maid != null) value += maid.CardAlchemyValue;
            }
            return value;
        }

        /// <summary>The time of a pot: the formula's, less the maids' alchemy value in percent, less the VIP's share.</summary>
        static int AlchemyDuration(World world, PlayerInfo info, FormulaConfigure f, long[] members)
        {
            int percent = Math.Min(Math.Max(MetallurgeFormula.MaidAlchemyValueToRuduceTimePercent(AlchemyValue(info, members)), 0), MetallurgeFormula.ALCHEMY_SKILL_PERCENT_BASE);
            int duration = MetallurgeFormula.GetAlchemyDuration(f.RequireTime, 0, percent);
            VIPConfigure vip = Array.Find(world.Configure.vipConfigures, x => x.Id == info.profile.vipLv);
            if (vip != null) duration = duration * (10000 - vip.AlchemyTime) / 10000;
            return duration;
        }

        static RespPotChange PotChange(AlchemyPotInfo pot)
        {
            return new RespPotChange { id = pot.id, potState = pot.potState, currentFormulation = (int)pot.currentFormulation, endTime = pot.endTime };
        }

        static void PushPots(Session s, RespPlayerChange change)
        {
            List<RespPotChange> pots = new List<RespPotChange>();
            foreach (AlchemyPotInfo pot in s.Player.Info.pots) pots.Add(PotChange(pot));
            change.pots = pots.ToArray();
            change.profile = change.profile ?? TowerParts.Purse(s.Player.Info);
            TowerParts.PushChange(s, change);
        }

        /// <summary>The product of a finished pot: by the formula's success rate the product (two on a critical), else
        /// the first material back where the formula returns it; the pot is free again.</summary>
        static void ExtractAlchemy(World world, Session s, AlchemyPotInfo pot)
        {
            PlayerInfo info = s.Player.Info;
            FormulaConfigure f = Array.Find(world.Configure.formulas, x => x.FormulaId == pot.currentFormulation);
            long[] members = pot.memberIds ?? new long[0];
            int alchemyValue = AlchemyValue(info, members);
            RespPlayerChange change = new RespPlayerChange { profile = TowerParts.Purse(info) };
            if (f != null)
            {
                int rate = Math.Min(MetallurgeFormula.GetSuccessRate(f.Chance, 0), 100);
                int itemId;
                int count;
                if (s_alchemyRandom.Next(100) < rate)
                {
                    itemId = (int)f.Item1Id;
                    float crit = MetallurgeFormula.GetCrit(f.CritChanceParam, MetallurgeFormula.MaidAlchemyValueToCrit(alchemyValue));
                    count = s_alchemyRandom.NextDouble() < crit ? 2 : 1;
                    info.profile.Aexp += f.SuccessGainEXP;
                    change.profile.Aexp = info.profile.Aexp;
                }
                else
                {
                    itemId = (int)f.Material1ID;
                    count = f.FailReturnType != 0 ? f.Material1Count : 0;
                }
                bool had = info.itemList.Exists(x => x.configid == itemId);
                ItemInfo item = world.AddItem(s.Player, itemId, count);
                RespItemChange ic = new RespItemChange { configid = itemId, amount = item.amount };
                if (had) change.items_mod = new[] { ic };
                else change.items_add = new[] { ic };
            }
            pot.PotState = AlchemyPotState.Idle;
            pot.currentFormulation = 0;
            pot.endTime = 0;
            PushPots(s, change);
        }

        static void RegisterAlchemy(Server server)
        {
            World world = server.World;

            server.On("area.alchemyHandler.getAlchemyInfo", (s, msg) =>
            {
                PushPots(s, new RespPlayerChange());
                return null;
            });

            // the alchemists of the three pots (a pot at work keeps its own)
            server.On("area.playerHandler.adjustAlchemyInfo", (s, msg) =>
            {
                PlayerInfo info = s.Player.Info;
                long[] formation = LongArray(msg, "alchemyformation");
                if (formation == null || formation.Length != 3 * ALC_POT_MAIDS || Array.Exists(formation, id => id != 0 && !info.maidList.Exists(m => m.id == id)))
                {
                    TowerParts.PushError(s, "onUpdateAlchemyFormation", ALC_ERR_MEMBERS);
                    return null;
                }
                for (int potId = 0; potId < info.pots.Length; potId++)
                {
                    AlchemyPotInfo pot = info.pots[potId];
                    if (pot.PotState == AlchemyPotState.Metallurge) continue;
                    Array.Copy(formation, potId * ALC_POT_MAIDS, info.profile.alchemyformation, potId * ALC_POT_MAIDS, ALC_POT_MAIDS);
                    pot.memberIds = PotMembers(formation, potId);
                }
                JsonArray list = new JsonArray();
                foreach (long id in info.profile.alchemyformation) list.Add(id);
                s.Push("onUpdateAlchemyFormation", new JsonObject { { "alchemyformation", list } });
                return null;
            });

            server.On("area.alchemyHandler.startAlchemy", (s, msg) =>
            {
                PlayerInfo info = s.Player.Info;
                int potId = Int(msg, "potId");
                AlchemyPotInfo pot = Pot(info, potId);
                long formulaId = Long(msg, "formulationId");
                FormulaConfigure f = Array.Find(world.Configure.formulas, x => x.FormulaId == formulaId);
                long[] members = PotMembers(LongArray(msg, "memberIds") ?? info.profile.alchemyformation, potId);
                int error = 0;
                if (pot == null || pot.PotState != AlchemyPotState.Idle) error = ALC_ERR_POT;
                else if (members.Length == 0) error = ALC_ERR_NO_MAID;
                else if (Array.Exists(members, id => !info.maidList.Exists(m => m.id == id))) error = ALC_ERR_MEMBERS;
                else if (f == null || f.RequireAlchemyLevel > info.profile.AlchemyLevel()) error = ALC_ERR_FORMULA;
                else if (f.RequireCurrency > info.profile.money) error = ALC_ERR_NO_MONEY;
                else
                {
                    int[] ids = FormulaMaterials(f, false), counts = FormulaMaterials(f, true);
                    for (int i = 0; i < ids.Length; i++)
                        if (ids[i] != 0 && info.GetItemCount(ids[i]) < counts[i]) error = ALC_ERR_MATERIALS;
                }
                if (error != 0)
                {
                    TowerParts.PushError(s, "onPlayerChange", error);
                    return null;
                }
                RespPlayerChange change = new RespPlayerChange();
                List<RespItemChange> items = new List<RespItemChange>();
                int[] materialIds = FormulaMaterials(f, false), materialCounts = FormulaMaterials(f, true);
                for (int i = 0; i < materialIds.Length; i++)
                {
                    if (materialIds[i] == 0) continue;
                    ItemInfo item = world.AddItem(s.Player, materialIds[i], -materialCounts[i]);
                    items.Add(new RespItemChange { configid = materialIds[i], amount = item.amount });
                }
                change.items_mod = items.ToArray();
                info.profile.money -= f.RequireCurrency;
                Array.Clear(info.profile.alchemyformation, potId * ALC_POT_MAIDS, ALC_POT_MAIDS);
                Array.Copy(members, 0, info.profile.alchemyformation, potId * ALC_POT_MAIDS, members.Length);
                pot.memberIds = members;
                pot.currentFormulation = f.FormulaId;
                pot.duration = AlchemyDuration(world, info, f, members);
                pot.endTime = world.Now + pot.duration;
                pot.PotState = AlchemyPotState.Metallurge;
                PushPots(s, change);
                return null;
            });

            // stopped: the pot is free, the materials and the money are spent
            server.On("area.alchemyHandler.abortAlchemy", (s, msg) =>
            {
                AlchemyPotInfo pot = Pot(s.Player.Info, Int(msg, "potId"));
                if (pot == null || pot.PotState != AlchemyPotState.Metallurge) TowerParts.PushError(s, "onPlayerChange", ALC_ERR_POT);
                else
                {
                    pot.PotState = AlchemyPotState.Idle;
                    pot.endTime = 0;
                    PushPots(s, new RespPlayerChange());
                }
                return null;
            });

            server.On("area.alchemyHandler.extractAlchemy", (s, msg) =>
            {
                AlchemyPotInfo pot = Pot(s.Player.Info, Int(msg, "potId"));
                if (pot == null || pot.PotState != AlchemyPotState.Metallurge || world.Now < pot.endTime) TowerParts.PushError(s, "onPlayerChange", ALC_ERR_NOT_DONE);
                else ExtractAlchemy(world, s, pot);
                return null;
            });

            // finished at once: a gold a minute left, or a friendship point for every few seconds left
            server.On("area.alchemyHandler.speedUpAlchemy", (s, msg) =>
            {
                PlayerInfo info = s.Player.Info;
                AlchemyPotInfo pot = Pot(info, Int(msg, "potId"));
                if (pot == null || pot.PotState != AlchemyPotState.Metallurge)
                {
                    TowerParts.PushError(s, "onPlayerChange", ALC_ERR_POT);
                    return null;
                }
                int left = Math.Max(0, pot.endTime - world.Now);
                bool gold = Int(msg, "type") == ALC_SPEED_UP_GOLD;
                int cost = gold ? (left + AlchemyPotInfo.SECONDS_PER_GOLD - 1) / AlchemyPotInfo.SECONDS_PER_GOLD
                                : (left + AlchemyPotInfo.SECONDS_PER_FRIENDSHIP_POINT - 1) / AlchemyPotInfo.SECONDS_PER_FRIENDSHIP_POINT;
                if (cost > (gold ? info.profile.gold : info.profile.FP))
                {
                    TowerParts.PushError(s, "onPlayerChange", ALC_ERR_COST);
                    return null;
                }
                if (gold) info.profile.gold -= cost;
                else info.profile.FP -= cost;
                ExtractAlchemy(world, s, pot);
                return null;
            });
        }
    }
}
