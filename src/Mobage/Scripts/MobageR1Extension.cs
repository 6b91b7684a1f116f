/*
 * Serializable copies of the SDK's transaction, billing item and item types, plus server list and
 * token responses, each marked for both CodeTitans JSON and protobuf serialization. The SetFrom
 * methods copy an SDK transaction, down through its items, into these types.
 * RequestTokenCredentialResp carries the server list as a JSON string, which its ServerList
 * property converts to and from ServerInfo objects.
 */
using System.Collections.Generic;

using UnityEngine;

using SimpleJson;
using ProtoBuf;
using CodeTitans.JSon;

#region API version : r1 ProtoBuf data

[JSonSerializable]
[ProtoContract]
public class MobageTransactionData
{
    [JSonMember]
    [ProtoMember(1)]
    public string published;
    [JSonMember]
    [ProtoMember(2)]
    public string comment;
    [JSonMember]
    [ProtoMember(3)]
    public string id;  //Transaction ID
    [JSonMember]
    [ProtoMember(4)]
    public string updated;

    /// <summary>
    /// Protobuf serializes this list, while JSON goes through the items property below, so both
    /// formats carry the same entries.
    /// </summary>
    [ProtoMember(5)]
    public List<MobageBillingItemData> itemsList;  //keep the same to MobageTransaction.items.

    /// <summary>
    /// Each get returns a new array and each set copies the given array into a new list, so
    /// changing either array afterwards does not change itemsList.
    /// </summary>
    [JSonMember]
    public MobageBillingItemData[] items
    {
        get
        {
            return itemsList.ToArray();
        }
        set
        {
            itemsList = new List<MobageBillingItemData>(value);
        }
    }

    [JSonMember]
    [ProtoMember(6)]
    public string state;  // keep the same to MobageTransaction.state.  [INITIATED / PREPARED / CONSUMED / CLOSED]

    /// <summary>
    /// Builds a fresh item list from the SDK transaction, replacing any earlier items.
    /// </summary>
    public void SetFrom(MobageTransaction mobage_transaction)
    {
        comment = mobage_transaction.comment;
        id = mobage_transaction.id;

        itemsList = new List<MobageBillingItemData>();
        foreach (MobageBillingItem billing_item in mobage_transaction.items)
        {
            MobageBillingItemData data_item = new MobageBillingItemData();
            data_item.SetFrom(billing_item);
            itemsList.Add(data_item);
        }

        published = mobage_transaction.published;
        state = mobage_transaction.state;
        updated = mobage_transaction.updated;
    }
}

[JSonSerializable]
[ProtoContract]
public class MobageBillingItemData
{
    [JSonMember]
    [ProtoMember(1)]
    public MobageItemDataData item { get; set; }

    [JSonMember]
    [ProtoMember(2)]
    public int quantity { get; set; }

    public void SetFrom(MobageBillingItem mobage_billing_item)
    {
        MobageItemDataData item_data = new MobageItemDataData();
        item_data.SetFrom(mobage_billing_item.item);

        item = item_data;
        quantity = mobage_billing_item.quantity;
    }
}

[JSonSerializable]
[ProtoContract]
public class MobageItemDataData
{
    /// <summary>
    /// The protobuf field numbers do not follow declaration order; the numbers, not the order,
    /// define the wire format, so they must stay as they are.
    /// </summary>
    [JSonMember]
    [ProtoMember(5)]
    public string description;
    [JSonMember]
    [ProtoMember(3)]
    public string id;
    [JSonMember]
    [ProtoMember(1)]
    public string imageUrl;
    [JSonMember]
    [ProtoMember(2)]
    public string name;
    [JSonMember]
    [ProtoMember(4)]
    public int price;

    public void SetFrom(MobageItemData mobage_item_data)
    {
        description = mobage_item_data.description;
        id = mobage_item_data.id;
        imageUrl = mobage_item_data.imageUrl;
        name = mobage_item_data.name;
        price = mobage_item_data.price; 
    }
}

/// <summary>
/// 从RequestTokenCredentialResp.serverlist中转换出来的服务器列表数据结构
/// 根据接收的服务器JSON，自定义一个列表专用结构。并添加[ProtoContract]属性，实现Json序列化和反序列化。
/// 由于动态数组不能保存到PlayerPrefs中，这里需要使用JSonSerializer进行序列化和反序列化。
/// </summary>
[ProtoContract]
[JSonSerializable]
public class ServerInfo
{
    [ProtoMember(1)]
    [JSonMember]
    public string id;

    [ProtoMember(2)]
    [JSonMember]
    public string name;

    [ProtoMember(3)]
    [JSonMember]
    public int status;

    [ProtoMember(4)]
    [JSonMember]
    public string ip;

    [ProtoMember(5)]
    [JSonMember]
    public string port;

    /// <summary>
    /// May be absent from the JSON; in that case it stays an empty string.
    /// </summary>
    [ProtoMember(6)]
    [JSonMember(SuppressThrowWhenMissing = true)]
    public string content_url = string.Empty;
}

/// <summary>
/// Mobage API response内容，添加[ProtoContract]属性，实现Json序列化和反序列化。
/// 由于从服务器接收的JSON中的字段"serverlist"是String类型的json数据,但是原来非动态数组，这里使用动态数组类型（方便修改）
/// 需要用用户自己定义的数据结构替代，即这里的ServerList！！
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RequestTokenCredentialResp
{
    [ProtoMember(1)]
    [JSonMember]
    public string oauth_token;

    [ProtoMember(2)]
    [JSonMember]
    public string oauth_token_secret;

    [ProtoMember(3)]
    [JSonMember]
    public string oauth2_token;

    [ProtoMember(4)]
    [JSonMember]
    public string ip;

    [JSonMember]
    [ProtoMember(5)]
    public string port;

    [ProtoMember(6)]
    [JSonMember]
    public string serverlist;

    /// <summary>
    /// Parses serverlist on every get and re-serializes on every set, so each read yields fresh
    /// objects, and edits to them are lost unless the array is assigned back.
    /// </summary>
    public ServerInfo[] ServerList
    {
        get { return SerializerExtension.FromJSonString<ServerInfo[]>(serverlist); }
        set { serverlist = SerializerExtension.ToJSonString(value); }
    }

    /// <summary>
    /// Optional in the JSON, like ServerInfo.content_url.
    /// </summary>
    [ProtoMember(7)]
    [JSonMember(SuppressThrowWhenMissing = true)]
    public string contentURL;
}

#endregion
