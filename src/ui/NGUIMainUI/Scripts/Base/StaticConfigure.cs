/*
 * Row classes for the game's static configuration tables. Each public field is bound three ways:
 * to a protobuf member number, to a JSON member and to a named table column through Column, so a
 * row can be loaded from any of these sources. Enum properties cast the stored int columns in both
 * directions. AlchemySkillConfigure and AlchemyComboSkillMemberConfigure look up linked rows in
 * the lists on StaticConfigure.ins the first time they are read, so those lists must be loaded
 * before then. SectionContentConf turns its Content key into localized text and can pick a
 * career-specific key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeTitans.JSon;

[System.Serializable]//为UNITY扩容使用
[ProtoBuf.ProtoContract]
[JSonSerializable]
public class ItemConfigure
{
    /// <summary>
    /// Protobuf identifies fields by these member numbers, not by name, so renumbering a field
    /// stops existing binary data from mapping onto it; new fields need unused numbers.
    /// </summary>
    [ProtoBuf.ProtoMember(1)]
    [JSonMember ,Column("id")]
    public long ItemId;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember ,Column("itemType")]
    public int ItemType;

    // for itemGroupType
    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("itemGroupType")]
    public int ItemGroupType;
    // 16进制, 00000XXX	战斗物品

    [ProtoBuf.ProtoMember(4)]
    [JSonMember ,Column("itemName")] 
    public string ItemName;
    [ProtoBuf.ProtoMember(5)]
    [JSonMember ,Column("itemIcon")]
    public string ItemIcon;
    [ProtoBuf.ProtoMember(6)]
    [JSonMember ,Column("maxUsePerCombat")]
    public int MaxUsePerCombat;
    [ProtoBuf.ProtoMember(7)]
    [JSonMember ,Column("carryLimit")]
    public int CarryLimit;
    [ProtoBuf.ProtoMember(8)]
    [JSonMember ,Column("itemSkillId")]
    public int itemSkillId;
    [ProtoBuf.ProtoMember(9)]
    [JSonMember ,Column("itemDescription")]
    public string ItemDescription;
    [ProtoBuf.ProtoMember(10)]
    [JSonMember ,Column("arg1")]
    public int arg1;
    [ProtoBuf.ProtoMember(11)]
    [JSonMember ,Column("arg2")]
    public int arg2;
    /// <summary>
    /// The public parameterless constructor lets the protobuf and JSON serializers create an
    /// instance before they fill in its fields.
    /// </summary>
    public ItemConfigure(){}
	
    /// <summary>
    /// Typed view over ItemType: the getter casts the stored int, and the setter writes the int
    /// back, so the serialized column and the enum never hold different values.
    /// </summary>
    public E_ItemType Type { get { return (E_ItemType)ItemType; } set { ItemType = (int)value; } }
}

//界面提供
[Serializable]
[JSonSerializable]
[ProtoBuf.ProtoContract]
public class ShopConfigure
{
    // 商店物品编号
    [ProtoBuf.ProtoMember(1)]
    [JSonMember ,Column("id")] 
    public int id;

    // 花费货币类型
    [ProtoBuf.ProtoMember(2)]
    [JSonMember ,Column("CostType")]
    public int CostType;

    // 花费数值
    [ProtoBuf.ProtoMember(3)]
    [JSonMember ,Column("Cost")]
    public int Cost;
	
    // 类型
    [ProtoBuf.ProtoMember(4)]
    [JSonMember ,Column("ItemType")]
    public int ItemType;
	
    // Item ID
    [ProtoBuf.ProtoMember(5)]
    [JSonMember ,Column("ItemId")]
    public int ItemId;
	
    // 数量
    [ProtoBuf.ProtoMember(6)]
    [JSonMember ,Column("ItemAmount")]
    public int ItemAmount;
	
    // 购买次数限制
    [ProtoBuf.ProtoMember(7)]
    [JSonMember ,Column("BuyLimit")]
    public int buyLimit;
	
    // 对应0-15个VIP等级对应不同数量的商品限购次数
    [ProtoBuf.ProtoMember(8)]
    [JSonMember ,Column("Vip0Limit")]
    public int vip0Limit;
    /// <summary>
    /// The VIP limits take contiguous protobuf numbers 8 to 23, one field per level from 0 to 15,
    /// so any new field has to start at 24.
    /// </summary>
    [ProtoBuf.ProtoMember(9)]
    [JSonMember ,Column("Vip1Limit")]
    public int vip1Limit;
    [ProtoBuf.ProtoMember(10)]
    [JSonMember ,Column("Vip2Limit")]
    public int vip2Limit;
    [ProtoBuf.ProtoMember(11)]
    [JSonMember ,Column("Vip3Limit")]
    public int vip3Limit;
    [ProtoBuf.ProtoMember(12)]
    [JSonMember ,Column("Vip4Limit")]
    public int vip4Limit;
    [ProtoBuf.ProtoMember(13)]
    [JSonMember ,Column("Vip5Limit")]
    public int vip5Limit;
    [ProtoBuf.ProtoMember(14)]
    [JSonMember ,Column("Vip6Limit")]
    public int vip6Limit;
    [ProtoBuf.ProtoMember(15)]
    [JSonMember ,Column("Vip7Limit")]
    public int vip7Limit;
    [ProtoBuf.ProtoMember(16)]
    [JSonMember ,Column("Vip8Limit")]
    public int vip8Limit;
    [ProtoBuf.ProtoMember(17)]
    [JSonMember ,Column("Vip9Limit")]
    public int vip9Limit;
    [ProtoBuf.ProtoMember(18)]
    [JSonMember ,Column("Vip10Limit")]
    public int vip10Limit;
    [ProtoBuf.ProtoMember(19)]
    [JSonMember ,Column("Vip11Limit")]
    public int vip11Limit;
    [ProtoBuf.ProtoMember(20)]
    [JSonMember ,Column("Vip12Limit")]
    public int vip12Limit;
    [ProtoBuf.ProtoMember(21)]
    [JSonMember ,Column("Vip13Limit")]
    public int vip13Limit;
    [ProtoBuf.ProtoMember(22)]
    [JSonMember ,Column("Vip14Limit")]
    public int vip14Limit;
    [ProtoBuf.ProtoMember(23)]
    [JSonMember ,Column("Vip15Limit")]
    public int vip15Limit;
    public ShopConfigure() { }

    /// <summary>
    /// Reads and writes go straight through to CostType, so assigning C_Type changes the value that
    /// gets serialized.
    /// </summary>
    public E_CostType C_Type { get { return (E_CostType)CostType; } set { CostType = (int)value; } }
    /// <summary>
    /// Same pass-through as C_Type, but over ItemType, with E_ShopItemType as the enum.
    /// </summary>
    public E_ShopItemType S_Type { get { return (E_ShopItemType)ItemType; } set { ItemType = (int)value; } }
}

//界面提供
[ProtoBuf.ProtoContract]
[JSonSerializable]
public class AlchemySkillConfigure
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember ,Column("id")]
    public int id;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember ,Column("name")]
    public string name;

    [ProtoBuf.ProtoMember(3)]
    [JSonMember ,Column("type")]
    public int type;
    [ProtoBuf.ProtoMember(4)]
    [JSonMember ,Column("icon")]
    public string icon;
	
    [ProtoBuf.ProtoMember(5)]
    [JSonMember ,Column("successRatePlus")]
    public int successRatePlus;
    [ProtoBuf.ProtoMember(6)]
    [JSonMember ,Column("acceleratePercentPlus")]
    public int acceleratePercentPlus;
    [ProtoBuf.ProtoMember(7)]
    [JSonMember ,Column("accelerateAmountPlus")]
    public int accelerateAmountPlus;
    [ProtoBuf.ProtoMember(8)]
    [JSonMember ,Column("criticleRatePlus")]
    public int criticleRatePlus;
    [ProtoBuf.ProtoMember(9)]
    [JSonMember ,Column("moneyCostMinus")]
    public int moneyCostMinus;
    [ProtoBuf.ProtoMember(10)]
    [JSonMember, Column("AlchemyValuePlus")]
    public int AlchemyValuePlus;
    [ProtoBuf.ProtoMember(11)]
    [JSonMember, Column("AlchemyExpPlus")]
    public int AlchemyExpPlus;
    [ProtoBuf.ProtoMember(12)]
    [JSonMember ,Column("description")]
    public string description;

    /// <summary>
    /// Cache for ComboMaid. It is not a protobuf or JSON member, so it is never serialized and
    /// starts as null on every loaded row.
    /// </summary>
    private AlchemyComboSkillMemberConfigure m_comboMaid;

    public AlchemySkillConfigure() { }

    public ALCHEMY_SKILL_TYPE Type { get { return (ALCHEMY_SKILL_TYPE)type; } set { type = (int)value; } }

    /// <summary>
    /// Finds the combo member row whose id equals this skill's id, in
    /// StaticConfigure.ins.alchemyComboSkillsMember. Only skills of type TYPE_COMBO get a row; any
    /// other type returns null without a lookup.
    /// </summary>
    public AlchemyComboSkillMemberConfigure ComboMaid
    {
        get
        {
            // Only a non-null match is kept. If no row matches, the field stays null and the list
            // is searched again on the next read.
            if (m_comboMaid == null && Type == ALCHEMY_SKILL_TYPE.TYPE_COMBO)
            {
                m_comboMaid = StaticConfigure.ins.alchemyComboSkillsMember.Find(x => x.id == id);
            }
			
            return m_comboMaid;
        }
    }
}


[ProtoBuf.ProtoContract]
[JSonSerializable]
public class AlchemyComboSkillMemberConfigure
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember ,Column("id")]
    public int id;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember ,Column("maid1")]
    public int maid1;
    [ProtoBuf.ProtoMember(3)]
    [JSonMember ,Column("maid2")]
    public int maid2;
    [ProtoBuf.ProtoMember(4)]
    [JSonMember ,Column("maid3")]
    public int maid3;
    [ProtoBuf.ProtoMember(5)]
    [JSonMember ,Column("maid4")]
    public int maid4;

    /// <summary>
    /// Built once by MaidConfs and then reused. It is not serialized.
    /// </summary>
    private MaidConfigure[] m_maidConfs;

    public AlchemyComboSkillMemberConfigure()
    {
    }

    /// <summary>
    /// Adds the maid row for one slot id to the list. The list only grows, and slots are handled in
    /// the order the caller passes them.
    /// </summary>
    private static void AddMaidConf(ref List<MaidConfigure> maidConfs, int maidID)
    {
        // Zero or a negative id marks an empty slot, and nothing is added for it.
        if (maidID <= 0)
            return;

        // A linear search of StaticConfigure.ins.maids. An id with no matching row is skipped
        // without any error, so the final array can be shorter than the number of filled slots.
        MaidConfigure conf = StaticConfigure.ins.maids.Find(x => x.id == maidID);
        if (conf != null)
            maidConfs.Add(conf);
    }

    /// <summary>
    /// Resolves maid1 to maid4 into maid rows, keeping slot order and leaving out empty or unknown
    /// ids. For example, maid1=3, maid2=0, maid3=7 and maid4=0 give two entries, the rows for 3 and
    /// 7 in that order.
    /// </summary>
    public MaidConfigure[] MaidConfs
    {
        get
        {
            // The array is built only on the first read. If the maids list is not loaded yet, an
            // empty or short array gets cached and is not rebuilt later.
            if (m_maidConfs == null)
            {
                List<MaidConfigure> lstMaidConf = new List<MaidConfigure>();
                AddMaidConf(ref lstMaidConf, maid1);
                AddMaidConf(ref lstMaidConf, maid2);
                AddMaidConf(ref lstMaidConf, maid3);
                AddMaidConf(ref lstMaidConf, maid4);
                // The result can hold from zero to four entries. It is empty, never null, when no
                // slot resolves.
                m_maidConfs = lstMaidConf.ToArray();
            }

            return m_maidConfs;
        }
    }
}

[ProtoBuf.ProtoContract]
[JSonSerializable]
public class AlchemyLevelNeedExp
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("Level")]
    public int Level;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("NextExp")]
    public int NextExp;

    public AlchemyLevelNeedExp()
    {
    }
}

[ProtoBuf.ProtoContract]
[JSonSerializable]
public class MissionFormulaNeedId
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("formulaid")]
    public int FormulaId;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("missionid")]
    public int MissionId;

    public MissionFormulaNeedId()
    {
    }
}
[ProtoBuf.ProtoContract]
[JSonSerializable]
public class PlayerAPConfigure
{
    //= vlaue1 + 行数 * 50 来获取ID
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("id")]
    public int id;

    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("APplus")]
    public int apPlus;

    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("unlockLv")]
    public int unlockLv;

    [ProtoBuf.ProtoMember(4)]
    [JSonMember, Column("unlockVipLv")]
    public int unlockVIPLv;

    public PlayerAPConfigure()
    {
    }
}
[ProtoBuf.ProtoContract]
[JSonSerializable]
public class SectionInfoConf
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("SectionId")]
    public int SectionId;

    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("Background")]
    public int Background;

    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("ContentCount")]
    public int ContentCount;

    [ProtoBuf.ProtoMember(4)]
    [JSonMember, Column("StartContentId")]
    public int StartContentId;

    [ProtoBuf.ProtoMember(5)]
    [JSonMember, Column("AnnounceId")]
    public int AnnounceId;

    [ProtoBuf.ProtoMember(6)]
    [JSonMember, Column("StoryID")]
    public int StoryID;

    public SectionInfoConf()
    {
    }
}

[ProtoBuf.ProtoContract]
[JSonSerializable]
public class SectionContentConf
{
    /// <summary>
    /// NPCId is a string here but an int in NPCInfoConf, so matching the two rows needs a
    /// conversion.
    /// </summary>
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("NPCId")]
    public string NPCId;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("NPCType")]
    public string NPCType;
    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("ParticipateNPCId")]
    public string ParticipateNPCId;
    [ProtoBuf.ProtoMember(4)]
    [JSonMember, Column("Content")]
    public string Content;
    [ProtoBuf.ProtoMember(5)]
    [JSonMember, Column("SectionId")]
    public int SectionId;
    [ProtoBuf.ProtoMember(6)]
    [JSonMember, Column("SomethingType")]
    public int SomethingType;
    [ProtoBuf.ProtoMember(7)]
    [JSonMember, Column("BackgroundIndex")]
    public string BackgroundIndex;
    [ProtoBuf.ProtoMember(8)]
    [JSonMember, Column("NameBackgroundFlag")]
    public string NameBackgroundFlag;
    [ProtoBuf.ProtoMember(9)]
    [JSonMember, Column("ContentId")]
    public int ContentId;
    [ProtoBuf.ProtoMember(10)]
    [JSonMember, Column("SomethingId")]
    public int SomethingId;
    [ProtoBuf.ProtoMember(11)]
    [JSonMember, Column("IsAttack")]
    public int IsAttack;
    [ProtoBuf.ProtoMember(12)]
    [JSonMember, Column("NPCPositionIndex")]
    public string NPCPositionIndex;
    [ProtoBuf.ProtoMember(13)]
    [JSonMember, Column("NPCTowardFlag")]
    public string NPCTowardFlag;
    /// <summary>
    /// The C# field is called Audio, but it is bound to the "BGM" column and JSON member, so data
    /// files must use BGM.
    /// </summary>
    [ProtoBuf.ProtoMember(14)]
    [JSonMember, Column("BGM")]
    public string Audio;
    [ProtoBuf.ProtoMember(15)]
    [JSonMember, Column("DialogueFrameTowardFlag")]
    public string DialogueFrameTowardFlag;
    [ProtoBuf.ProtoMember(16)]
    [JSonMember, Column("NPCNameFlag")]
    public string NPCNameFlag;
    /// <summary>
    /// Uses Content as a localization key as it stands, with no career selection. A Content that
    /// holds '@' is looked up with its suffix included.
    /// </summary>
    public string ContentValue { get { return Localization.instance.Get(Content); } }
    /// <summary>
    /// Content may end in "@" plus a list of careers. When the given career appears in that suffix,
    /// the key becomes base@career; otherwise it becomes just the base. For example, with Content
    /// "talk_9@12": career 1 looks up "talk_9@1", and career 3 looks up "talk_9".
    /// </summary>
    public string GetCententValue(int career)
    {
        // Only the last '@' is used, so any earlier '@' stays part of the base key.
        int seliction = Content.LastIndexOf('@');
        if (seliction == -1)
        {
            return Localization.instance.Get(Content);
        }
        string a = Content.Substring(0, seliction);
        // When '@' is the last character, the suffix is empty, no career matches, and the base key
        // is used.
        string b = Content.Length - 1 > seliction ? Content.Substring(seliction + 1) : string.Empty;
        // The match is a substring test. A suffix of "12" therefore matches career 1 and career 2
        // as well as 12.
        return Localization.instance.Get(b.Contains(career.ToString()) ? (a + "@" + career) : a);
    }



    public SectionContentConf()
    {
    }
}


/// <summary>
/// Unlike most of the other rows, StoryConf keeps its Type as a raw string, with no enum property
/// over it.
/// </summary>
[ProtoBuf.ProtoContract]
[JSonSerializable]
public class StoryConf
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("StoryId")]
    public int StoryId;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("StoryImages")]
    public string StoryImages;
    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("SomethingType")]
    public int SomethingType;
    [ProtoBuf.ProtoMember(4)]
    [JSonMember, Column("SomethingId")]
    public int SomethingId;
    [ProtoBuf.ProtoMember(5)]
    [JSonMember, Column("Type")]
    public string Type;
    [ProtoBuf.ProtoMember(6)]
    [JSonMember, Column("SpriteName")]
    public string SpriteName;
    /// <summary>
    /// The field is Contents, but its column and JSON member are "Content".
    /// </summary>
    [ProtoBuf.ProtoMember(7)]
    [JSonMember, Column("Content")]
    public string Contents;
    public StoryConf()
    {

    }

}

/// <summary>
/// A plain data row with no lookups or derived properties. Its SomethingType and SomethingId are
/// stored exactly as read.
/// </summary>
[ProtoBuf.ProtoContract]
[JSonSerializable]
public class ProgressAnimConf
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("Id")]
    public int Id;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("SomethingType")]
    public int SomethingType;
    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("SomethingId")]
    public int SomethingId;
    public ProgressAnimConf()
    {

    }
}

[ProtoBuf.ProtoContract]
[JSonSerializable]
public class NPCInfoConf
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("NPCId")]
    public int NPCId;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("NPCType")]
    public int NPCType;
    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("Name")]
    public string Name;
    [ProtoBuf.ProtoMember(4)]
    [JSonMember, Column("PhotoName")]
    public string PhotoName;
    /// <summary>
    /// IsMaid is stored as an int column, and this class does not turn it into a bool.
    /// </summary>
    [ProtoBuf.ProtoMember(5)]
    [JSonMember, Column("IsMaid")]
    public int IsMaid;
    public NPCInfoConf()
    {

    }
}

/// <summary>
/// ShowItemAtlas and ShowItemSpriteName are kept as raw strings, and nothing here checks that the
/// atlas or sprite exists.
/// </summary>
[ProtoBuf.ProtoContract]
[JSonSerializable]
public class ShowItemConf
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("ShowItemId")]
    public int ShowItemId;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("ShowItemAtlas")]
    public string ShowItemAtlas;
    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("ShowItemSpriteName")]
    public string ShowItemSpriteName;
    [ProtoBuf.ProtoMember(4)]
    [JSonMember, Column("SomethingType")]
    public int SomethingType;
    [ProtoBuf.ProtoMember(5)]
    [JSonMember, Column("SomethingId")]
    public int SomethingId;
    [ProtoBuf.ProtoMember(6)]
    [JSonMember, Column("ItemName")]
    public string ItemName;
    public ShowItemConf()
    {
    }
}


/// <summary>
/// RoleDescription is stored as read, and this class does not pass it through Localization.
/// </summary>
[ProtoBuf.ProtoContract]
[JSonSerializable]
public class RoleConf
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("RoleId")]
    public int RoleId;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("RolePhoto")]
    public string RolePhoto;
    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("RoleDescription")]
    public string RoleDescription;
    public RoleConf()
    {

    }
}


[ProtoBuf.ProtoContract]
[JSonSerializable]
public class SendCardsConf
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("SendCardsId")]
    public int SendCardsId;
    /// <summary>
    /// CardsId holds the raw column string, and nothing in this class splits it into separate ids.
    /// </summary>
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("CardsId")]
    public string CardsId;
    public SendCardsConf()
    {

    }

}


/// <summary>
/// Content here is returned as stored. Unlike SectionContentConf, this row has no localization
/// accessor.
/// </summary>
[ProtoBuf.ProtoContract]
[JSonSerializable]
public class AnnounceConf
{
    [ProtoBuf.ProtoMember(1)]
    [JSonMember, Column("Id")]
    public int Id;
    [ProtoBuf.ProtoMember(2)]
    [JSonMember, Column("Content")]
    public string Content;
    /// <summary>
    /// DoSomethingType and DoSomethingId are plain ints, with no enum cast or lookup attached to
    /// them.
    /// </summary>
    [ProtoBuf.ProtoMember(3)]
    [JSonMember, Column("DoSomethingType")]
    public int DoSomethingType;
    [ProtoBuf.ProtoMember(4)]
    [JSonMember, Column("DoSomethingId")]
    public int DoSomethingId;
    public AnnounceConf()
    {
    }


}
