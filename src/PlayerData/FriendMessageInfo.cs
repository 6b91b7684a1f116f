/*
 * Deserialized entry of the leave-message list; any missing field keeps its default, with words
 * defaulting to the empty string rather than null.
 */
using System;
using CodeTitans.JSon;

/// <summary>
/// 好友留言 / 动态 (nType 0: 留言, 1: 炼金协助, 文字为本地化key)
/// </summary>
[JSonSerializable]
public class FriendMessageInfo
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    public FriendInfo friend;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int nType;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public string words = string.Empty;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int nTime;
}
