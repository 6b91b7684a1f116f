/*
 * Holds a mail message carried in protobuf and JSON, with an optional attachment given by type, id
 * and value. ItemConf and MaidConf each look up the attachment's static configuration only when
 * nItemType matches their kind. The result is cached in fields that carry no serialization
 * attributes.
 */
using UnityEngine;
using CodeTitans.JSon;
using ProtoBuf;

[JSonSerializable, ProtoContract]
public class MailInfo
{
    public MailInfo()
    {

    }
    [ProtoMember(1), JSonMember]
    public long nMailID;
    [ProtoMember(2), JSonMember]
    public int nFromType; //0：系统，1：玩家，2：NPC
    [ProtoMember(3), JSonMember]
    public int nItemType;
    [ProtoMember(4), JSonMember]
    public int nItemID;
    [JSonMember, ProtoMember(5)]
    public int nItemValue;
    [ProtoMember(6), JSonMember]
    public string sFromName;
    [JSonMember, ProtoMember(7)]
    public string sMailTitle;
    [ProtoMember(8), JSonMember]
    public string sMailText;

    //本地属性
    ItemConfigure m_itemConf = null;
    MaidConfigure m_maidConf = null;

    public ItemConfigure ItemConf
    {
        get
        {
            // For any other item type, or when nothing matches, this returns null. A failed lookup
            // is repeated on the next access.
            if (nItemType == (int)E_ItemType.Material && m_itemConf == null)
            {
                m_itemConf = StaticConfigure.ins.items.Find(x => x.ItemId == nItemID);
            }
            return m_itemConf;
        }
    }

    public MaidConfigure MaidConf
    {
        get
        {
            // Null unless nItemType is MAID; a miss is looked up again on each access.
            if (nItemType == (int)E_ItemType.MAID && m_maidConf == null)
            {
                m_maidConf = StaticConfigure.ins.maids.Find(x => x.id == nItemID);
            }
            return m_maidConf;
        }
    }
}
