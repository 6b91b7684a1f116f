/*
 * Fills a friend-suggestion popup with the first guest who is not yet a friend, then fetches that
 * guest's signature from the server to use as the description. Callers read Message: NoPop when
 * the guest list is empty, Add or Cancel after the matching button, and BeginGetPop otherwise.
 * RespFriendInfo is the shape decoded from the signature reply.
 */
using System;
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;
using SimpleJson;

[ProtoContract]
[JSonSerializable()]
public class RespFriendInfo
{
    [JSonMember]
    [ProtoMember(1)]
    public int id;

    /// <summary>
    /// If the reply has no signature, the empty default is kept instead of an exception being
    /// thrown.
    /// </summary>
    [JSonMember(SuppressThrowWhenMissing = true)]
    [ProtoMember(2)]
    public string signature = string.Empty;
}

public class PopFriend : MonoBehaviour
{
    public UILabel FriendDes;
    public UILabel FriendName;
    public UITexture FriendPic;
    public FriendInfo CurFriend;

	public const int BeginGetPop = 100;
    public const int Add = 101;
    public const int Cancel = 102;
    public const int NoPop = 103;
    public int Message = BeginGetPop;

    void OnAdd()
    {
        Message = Add;
    }

    void OnCancel()
    {
        Message = Cancel;
    }

    /// <summary>
    /// Returns early when the standard handler reports an error. Otherwise a null, empty or
    /// single-space signature falls back to a localized default line.
    /// </summary>
    void OnGetFriendInfo(JsonObject data)
    {
        if (ErrorCodeExtension.StandardErrorHandler(data, null))
        {
            return;
        }

        RespFriendInfo resp = data.ToString().FromJSonString<RespFriendInfo>();
        if ((resp.signature != null) && (resp.signature.Equals(string.Empty) == false) && (resp.signature.Equals(" ") == false))
        {
            FriendDes.text = resp.signature;
        }
        else
        {
            FriendDes.text = Localization.instance.Get("EXPLORE_AddFriendTalk");
        }
    }

    void RequestFriendInfo()
    {
        // No request is made in the Local connection state, so the description stays empty.
        if (WWWConnect.ins.State != E_ConnectionState.Local)
        {
            JsonObject jsonObject = new JsonObject();
            jsonObject.Add("nID", CurFriend.nDBID);
            WWWConnect.ins.Request("area.playerHandler.getSignature", jsonObject, E_SignalType.OnGetSignature, OnGetFriendInfo);
        }
    }

    /// <summary>
    /// Clears the labels and target, then scans guests in order, stopping at the first non-friend.
    /// The current assist player is skipped when LoadMap has an m_onClose handler. The name is set
    /// even without a cached maid, but the picture, CurFriend and signature request are set only
    /// when one exists. If every guest is a friend, Message stays BeginGetPop and CurFriend stays
    /// null.
    /// </summary>
    public void Init()
    {	
		FriendDes.text = string.Empty;
		FriendName.text = string.Empty;
        Message = BeginGetPop;
        CurFriend = null;

        int i;
        if (Singleton<MenuAssist>.ins.m_guestArray.Length > 0)
        {
            for (i = 0; i < Singleton<MenuAssist>.ins.m_guestArray.Length; i++)
            {
                if (!Singleton<MenuAssist>.ins.m_guestArray[i].bFriend)
                {
                    if ((LoadMap.ins.m_onClose != null) && (Singleton<MenuAssist>.ins.m_guestArray[i].nDBID == LoadMap.ins.AssistID))
                    {
                        continue;
                    }

                    FriendName.text = Singleton<MenuAssist>.ins.m_guestArray[i].sName;

                    if (Singleton<MenuAssist>.ins.m_guestArray[i].CachedMaid != null)
                    {
                        UIMaidIcon512.SetTexture(FriendPic, Singleton<MenuAssist>.ins.m_guestArray[i].CachedMaid.SpriteName);
                        CurFriend = Singleton<MenuAssist>.ins.m_guestArray[i];
                        RequestFriendInfo();
                    }
                    break;
                }
            }
        }
        else
        {
            Message = NoPop;
        }
    }
}
