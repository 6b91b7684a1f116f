/*
 * Describes one reward as a type, an id and a count, serializable to JSON and protobuf, and turns
 * it into an icon and a display name. Items, maids and chips look up their configuration in
 * StaticConfigure by id and cache it, while money, gold, friend points and tickets need none.
 * GetRewards builds the reward list from a server change payload. Items and maids come from the
 * view entries, chips from the added chips, and the four currencies from positive differences
 * against a profile snapshot taken earlier with ProfileBackup.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using ProtoBuf;
using UnityEngine;

[ProtoContract, JSonSerializable]
public class CKReward
{
    /// <summary>
    /// Maid icons are wider than the 86 by 86 square used for every other type; both sizes are
    /// multiplied by the scale passed to SetTexture.
    /// </summary>
    private static readonly Vector3 MAID_ICON_SIZE = new Vector3(100, 86, 1);
    private static readonly Vector3 OTHER_ICON_SIZE = new Vector3(86, 86, 1);

    /// <summary>
    /// Stored as an int for serialization; the Type property reads and writes this same field as
    /// E_Type.
    /// </summary>
    [JSonMember, ProtoMember(1)]
    public int type;
    public E_Type Type
    {
        get { return (E_Type)type; }
        set { type = (int)value; }
    }
    public enum E_Type
    {
        /// <summary>
        /// Numbering starts at 1, so the later members are Maid 2, Money 3, Gold 4, FriendPoint 5,
        /// Ticket 6 and Chip 7.
        /// </summary>
        Item = 1,
        Maid,
        Money,
        Gold,
        FriendPoint,
        Ticket,
        Chip,
    }
    [JSonMember, ProtoMember(2)]
    public int id;
    [JSonMember, ProtoMember(3)]
    public int count;
    private object m_cachedConf;
    public object CachedConf
    {
        get
        {
            // The lookup runs at most once per found entry; a Find that returns null leaves the
            // cache empty, so it is retried on the next read.
            if (m_cachedConf == null)
            {
                switch (Type)
                {
                    case E_Type.Item:
                        m_cachedConf = StaticConfigure.ins.items.Find(x => x.ItemId == id);
                        break;
                    case E_Type.Maid:
                        m_cachedConf = StaticConfigure.ins.maids.Find(x => x.id == id);
                        break;
                    case E_Type.Chip:
                        m_cachedConf = StaticConfigure.ins.pvpMaidConf.Find(x => x.id == id);
                        break;
                    // Currency types have no configuration, so they return null without touching
                    // the cache.
                    default:
                        return null;
                }
            }
            return m_cachedConf;
        }
    }
    public void SetTexture(UITexture uiTexture, float scale)
    {
        switch (Type)
        {
            case E_Type.Item:
                // A missing configuration leaves the texture untouched for this type.
                if (CachedConf != null)
                    UIItemIcon96.SetTexture(uiTexture, (CachedConf as ItemConfigure).ItemIcon).SetSize(OTHER_ICON_SIZE * scale);
                break;
            case E_Type.Maid:
                if (CachedConf != null)
                    UIMaidIcon128.SetTexture(uiTexture, (CachedConf as MaidConfigure).GetSpriteName(0)).SetSize(MAID_ICON_SIZE * scale);
                break;
            case E_Type.Money:
                // Currency icons use fixed sprite names and need no lookup.
                UIItemIcon96.SetTexture(uiTexture, "player_carriageCoin").SetSize(OTHER_ICON_SIZE * scale);
                break;
            case E_Type.Gold:
                UIItemIcon96.SetTexture(uiTexture, "player_goldCoin").SetSize(OTHER_ICON_SIZE * scale);
                break;
            case E_Type.FriendPoint:
                UIItemIcon96.SetTexture(uiTexture, "player_friendPoint").SetSize(OTHER_ICON_SIZE * scale);
                break;
            case E_Type.Ticket:
                UIItemIcon96.SetTexture(uiTexture, "player_gachaTicket").SetSize(OTHER_ICON_SIZE * scale);
                break;
            case E_Type.Chip:
                if(CachedConf != null)
                    UIChipIcon128.SetTexture(uiTexture, (CachedConf as PVPMaidConfigure).pieceIcon).SetSize(OTHER_ICON_SIZE * scale);
                break;
        }
    }
    public string Name
    {
        get
        {
            switch (Type)
            {
                case E_Type.Item:
                    // Falls back to a type prefix plus the id when the configuration is missing,
                    // e.g. item 42 gives "item_42".
                    return (CachedConf != null) ? Localization.instance.Get((CachedConf as ItemConfigure).ItemName) : "item_" + id;
                case E_Type.Maid:
                    return (CachedConf != null) ? (CachedConf as MaidConfigure).FullName : "maid_" + id;
                case E_Type.Money:
                    return Localization.instance.Get("EXPLORE_Coin");
                case E_Type.Gold:
                    return Localization.instance.Get("EXPLORE_Gold");
                case E_Type.FriendPoint:
                    return Localization.instance.Get("GACHA_Friend");
                case E_Type.Ticket:
                    return Localization.instance.Get("BAG_GachaTicket");
                case E_Type.Chip:
                    return (CachedConf != null) ? Localization.instance.Get((CachedConf as PVPMaidConfigure).name) : "chip_" + id;
            }
            // Reached only for type values outside E_Type.
            return string.Empty;
        }
    }
    /// <summary>
    /// Copies only the four currency fields that GetRewards compares; take it before the change is
    /// applied so that the differences are the gains.
    /// </summary>
    public static ProfileInfo ProfileBackup(ProfileInfo profile)
    {
        ProfileInfo tmp = new ProfileInfo();
        tmp.money = profile.money;
        tmp.gold = profile.gold;
        tmp.FP = profile.FP;
        tmp.gachaticket = profile.gachaticket;
        return tmp;
    }
    public static List<CKReward> GetRewards(ProfileInfo oldPlayerProfile, SimpleJson.JsonObject playerChangeData)
    {
        var re = new List<CKReward>();
        {
            // The same JSON is parsed twice: once as a view change for items and maids, and once
            // as a profile change for currencies and chips.
            RespPlayerViewChange info = playerChangeData.ToString().FromJSonString<RespPlayerViewChange>();
            if (info != null)
            {
                if (info.itemView != null)
                {
                    foreach (var v in info.itemView)
                        re.Add(new CKReward { Type = E_Type.Item, id = v.id, count = v.amount });
                }
                if (info.maidView != null)
                {
                    foreach (var v in info.maidView)
                        re.Add(new CKReward { Type = E_Type.Maid, id = v.id, count = v.amount });
                }
            }
        }
        {
            RespPlayerChange info = playerChangeData.ToString().FromJSonString<RespPlayerChange>();
            if (info != null)
            {
                if (info.profile != null)
                {
                        // A value of -1 is skipped, and only increases count, e.g. gold going from
                        // 500 to 650 gives a Gold reward of 150, while a drop gives none.
                        if (info.profile.money != -1 && info.profile.money - oldPlayerProfile.money > 0)
                            re.Add(new CKReward { Type = E_Type.Money, count = info.profile.money - oldPlayerProfile.money });
                        if (info.profile.gold != -1 && info.profile.gold - oldPlayerProfile.gold > 0)
                            re.Add(new CKReward { Type = E_Type.Gold, count = info.profile.gold - oldPlayerProfile.gold });
                        if (info.profile.FP != -1 && info.profile.FP - oldPlayerProfile.FP > 0)
                            re.Add(new CKReward { Type = E_Type.FriendPoint, count = info.profile.FP - oldPlayerProfile.FP });
                        if (info.profile.gachaticket != -1 && info.profile.gachaticket - oldPlayerProfile.gachaticket > 0)
                            re.Add(new CKReward { Type = E_Type.Ticket, count = info.profile.gachaticket - oldPlayerProfile.gachaticket });
                }
                if (info.chips_add != null)
                {
                    foreach (var v in info.chips_add)
                        re.Add(new CKReward { Type = E_Type.Chip, id = v.configid, count = v.amount });
                }
            }
        }
        return re;
    }
}
