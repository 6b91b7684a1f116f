/*
 * Turns table sections on or off from a flag array and then asks the table to re-layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI table.
/// </summary>
public class UIRichTextTable : MonoBehaviour
{
	/// <summary>
	/// Table control.
	/// </summary>
	public UITable m_table;

	public GameObject[] m_sections;

	#region function

	/// <summary>
	/// Updates the layout.
	/// </summary>
	public void UpdateLayout(bool[] sectionActivities)
	{
		if (m_sections != null && sectionActivities != null)
		{
			// The loop stops at the shorter array, so with 3 sections and 5 flags only 3 change
			// and the extra flags are ignored.
			for (int i = 0; i < m_sections.Length && i < sectionActivities.Length; ++i)
			{
				m_sections[i].SetActive(sectionActivities[i]);
			}
		}
		
		//calc routine
		if (m_table != null)
		{
			m_table.repositionNow = true;
		}
	}

	/// <summary>
	/// When run as a coroutine, this yields once, so the reposition is requested a frame later.
	/// </summary>
	private IEnumerator WaitAndReposition()
	{
		yield return null;
		if (m_table != null)
		{
			m_table.repositionNow = true;
		}
	}
	#endregion
}
