/*
 * Shows the panel with one leader marker per front slot, lit only for slots holding a positive id.
 */
using UnityEngine;

public class UITabSetLeader : MonoBehaviour
{
	public UISetLeader[] m_uiSetLeaders;

	public void Show(long[] frontTeam)
	{
		// Always visits four slots, so m_uiSetLeaders needs at least four entries; slots past the
		// array's end are hidden.
		for (int i = 0; i < 4; i++)
		{
			if (i < frontTeam.Length && frontTeam[i] > 0L)
			{
				this.m_uiSetLeaders[i].m_label.enabled = true;
				this.m_uiSetLeaders[i].m_sprite.enabled = true;
			}
			else
			{
				this.m_uiSetLeaders[i].m_label.enabled = false;
				this.m_uiSetLeaders[i].m_sprite.enabled = false;
			}
		}
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}
