/*
 * Rank page reply: any member may be absent, which leaves null arrays and zero ints.
 */
using CodeTitans.JSon;

// 玩家排行数据集。
[JSonSerializable]
public class RespPlayerRank
{
	#region Fix发送的数据。

	[JSonMember(SuppressThrowWhenMissing = true)]
	public FriendInfo[] friends;

	[JSonMember(SuppressThrowWhenMissing = true)]
	public int rank;

	[JSonMember(SuppressThrowWhenMissing = true)]
	public int count;

	[JSonMember(SuppressThrowWhenMissing = true)]
	public int[] ranks;

	#endregion
}
