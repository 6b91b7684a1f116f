/*
 * Wraps a single friend record for protobuf, as field 1, and JSON serialization.
 */
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract]
[JSonSerializable]
public class KillFriendInfo
{
    [ProtoMember(1), JSonMemberAttribute]
    public FriendInfo friend;
}
