/// <summary>
/// The answer to a friend request (nResult of area.friendHandler.friendAddAnswer).
/// </summary>
public enum E_FriendResult
{
    Reject = 0,
    Accept = 1,
}
