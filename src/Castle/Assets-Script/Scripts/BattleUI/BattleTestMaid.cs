/*
 * Serializable record of one test maid: id, position, two counts and a level that defaults to 1.
 */
using UnityEngine;
using System;
using CodeTitans.JSon;

/// <summary>
/// Test maid configuration.
/// </summary>
[Serializable]
[JSonSerializable]
public class BattleTestMaid
{
	[JSonMember] public int m_maidID;
	[JSonMember] public int m_position;
	[JSonMember] public int m_SGCount;
	[JSonMember] public int m_SCCount;
	[JSonMember] public int m_level = 1;
}
