/*
 * Records one battle round for protobuf and JSON: its number, its actions, both teams' HP arrays
 * and a count of consumed random draws. Protobuf writes the action list directly, while JSON goes
 * through m_teamActions, which copies the list out on get and replaces its contents on set.
 */
using System.Collections.Generic;

using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract, JSonSerializable]
public class BattleRound
{
	[ProtoMember(1), JSonMember(SuppressThrowWhenMissing=true)]
	public int m_roundCount;
	
	[ProtoMember(2)]
	public List<BattleAction> m_actionList = new List<BattleAction>();
	[JSonMember(SuppressThrowWhenMissing=true), ProtoMember(3)]
	public int[] m_curTeam1HPs;
	[JSonMember(SuppressThrowWhenMissing=true), ProtoMember(4)]
	public int[] m_curTeam2HPs;
	[JSonMember(SuppressThrowWhenMissing=true), ProtoMember(5)]
	public int m_consumedRands;
	
	[JSonMember(SuppressThrowWhenMissing=true)]
	public BattleAction[] m_teamActions
	{
		get
		{
			return m_actionList.ToArray();
		}
		set
		{
			m_actionList.Clear();
			m_actionList.AddRange(value);
		}
	}
}
