/*
 * Describes another player as shown in friend lists, carried in protobuf and JSON. It adds a
 * lazily built display maid for that player's captain, made from nConfigID, nCaptainLv, nForm and
 * nSCCount. CreateByPlayer builds such an entry from the local player's own profile and captain
 * maid.
 */
using System;
using CodeTitans.JSon;
using ProtoBuf;

[Serializable]
[JSonSerializable, ProtoContract]
public class FriendInfo
{
    [ProtoMember(1), JSonMember]
    public long nDBID;
    [ProtoMember(2), JSonMember]
    public int nLv;
    [ProtoMember(3), JSonMember]
    public int nPKWin;
    [ProtoMember(4), JSonMember]
    public int nPKLose;
    [ProtoMember(5), JSonMember]
    public int nConfigID; //称号卡配置ID
    [ProtoMember(6), JSonMember]
    public int nCaptainLv;
    [ProtoMember(7), JSonMember]
    public long nLastLogin;
    [ProtoMember(8), JSonMember]
    public bool bFriend;
    [ProtoMember(9), JSonMember]
    public int alchemyState; //炼金状态 0:评价  1：赠送  2：获得
    [ProtoMember(10), JSonMember]
    public int nFriendCount;
    [ProtoMember(11), JSonMember]
    public int nForm;
    [ProtoMember(12), JSonMember]
    public int nSCCount;
    [ProtoMember(13), JSonMember(SuppressThrowWhenMissing = true)]
    public int nValueX;//友情点赠送计数
    [ProtoMember(14), JSonMember(SuppressThrowWhenMissing = true)]
    public int nValueY;
    [ProtoMember(15), JSonMember]
    public string sName;
    [ProtoMember(16), JSonMember(SuppressThrowWhenMissing = true)]
    public string sSignature = string.Empty;

    //本地属性
    MaidInfo m_cachedMaid = null;

    public string Signature
    {
        get
        {
            // A null or empty signature falls back to the localized default text.
            return string.IsNullOrEmpty(sSignature) ? Localization.instance.Get("PINFO_DefaultSignature") : sSignature;
        }
    }
    public int FriendVal
    {
        get
        {
            // Turns the bool into the integer values of E_BinaryChoice.
            return bFriend ? (int)E_BinaryChoice.True : (int)E_BinaryChoice.False;
        }
    }

    public MaidInfo CachedMaid
    {
        get
        {
            if (m_cachedMaid == null)
            {
                // Builds a bare MaidInfo with id -1 that carries only the captain's config, level,
                // form and SCCount.
                m_cachedMaid = MaidInfo.Create(-1, nConfigID, nCaptainLv, nForm, nSCCount);
            }
            return m_cachedMaid;
        }
    }

    public static FriendInfo CreateByPlayer(PlayerInfo player)
    {
        // Until a captain is found below, nConfigID stays 0 and nCaptainLv stays 1.
        FriendInfo info = new FriendInfo()
        {
            nDBID = player.id,
            nLv = player.profile.lv,
            nPKWin = player.profile.pkWin,
            nPKLose = player.profile.pkLose,
            nCaptainLv = 1,
            bFriend = true,
            sName = player.profile.name,
        };
        MaidInfo mid = player.maidList.Find(x => x.id == player.profile.captain);
        // If the profile's captain id matches no maid in maidList, the captain fields keep those
        // defaults.
        if (mid != null)
        {
            info.nConfigID = mid.configid;
            info.nCaptainLv = mid.lv;
            info.nForm = mid.form;
            info.nSCCount = mid.SCCount;
        }
        return info;
    }
}
