/*
 * Holds a serializable lineup for protobuf and JSON. Each node pairs a long id with a position,
 * and the lineup adds an int type and position; formation starts as an empty array rather than
 * null.
 */
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract, JSonSerializable]
public class BattleFormation
{
	// 阵容中的女仆
	[ProtoContract, JSonSerializable]
	public class Node
	{
		[ProtoMember(1), JSonMember]
		public long maidid;
		[ProtoMember(2), JSonMember]
		public int pos;
	}
	
	// 阵容中的女仆
	[ProtoMember(1), JSonMember]
	public Node[] formation = new Node[0];
	
	// 阵容类型
	[ProtoMember(2), JSonMember]
	public int type;

	// 站位的位置
	[ProtoMember(3), JSonMember]
	public int pos;
}
