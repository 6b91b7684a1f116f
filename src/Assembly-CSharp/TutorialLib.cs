/*
 * A singleton that holds the tutorial command list and looks commands up by ID.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PureMVC.Core;

public class TutorialLib : MonoSingleton<TutorialLib> {
	public bool m_extendListView = false;
	public List<TutorialCommand> m_tutorialList = new List<TutorialCommand>();

	/// <summary>
	/// Searches linearly and returns the first command whose m_id equals id, so with duplicate IDs
	/// the earlier entry wins. Returns null when none matches.
	/// </summary>
	public TutorialCommand Find(string id)
	{
		return m_tutorialList.Find((x)=>{ return x.m_data.m_id == id; });
	}
}
