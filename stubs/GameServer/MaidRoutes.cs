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
            ERR_NO_MATERIAL = 7006;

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

        static void RegisterMaids(Server server)
        {
            World world = server.World;
        }
    }
}
