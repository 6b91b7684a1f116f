/// <summary>
/// Friend-list reply; a missing friends key keeps the empty array.
/// </summary>
[CodeTitans.JSon.JSonSerializable]
public class FriendResponse
{
	[CodeTitans.JSon.JSonMember(SuppressThrowWhenMissing = true)]
	public FriendInfo[] friends = new FriendInfo[0];
}
