/*
 * Holds the decoded reply; a missing leaveMsg member keeps the empty array.
 */
using System;
using CodeTitans.JSon;

/// <summary>
/// area.friendHandler.requestLeaveMessage 的回应
/// </summary>
[JSonSerializable]
public class FriendMessageResp
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    public FriendMessageInfo[] leaveMsg = new FriendMessageInfo[0];
}
