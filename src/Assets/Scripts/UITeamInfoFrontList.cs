/*
 * Fills a table with one UIMaidSkillOutline row per maid, flagging the captain by id. The table is
 * handed to each row. The reset callback springs the skill panel back to its Awake position when
 * the table next repositions; this method does not request that itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITeamInfoFront : MonoBehaviour
{
	public Transform m_skillOutlinePrototype;

	public UITable m_table;

	public UIPanel m_panelSkill;

	private List<MaidInfo> m_maidList;

	private Vector3 m_panelSkillInitPos;

	private void Awake()
	{
		this.m_panelSkillInitPos = this.m_panelSkill.cachedTransform.localPosition;
	}

	public void SetMaids(List<MaidInfo> maidList, long captain)
	{
		this.m_maidList = maidList;
		Transform transform = this.m_table.transform;
		MonoUtil.SetChildCount(transform, this.m_skillOutlinePrototype, this.m_maidList.Count);
		for (int i = 0; i < this.m_maidList.Count; i++)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive(true);
			UIMaidSkillOutline component = child.GetComponent<UIMaidSkillOutline>();
			// Only a maid whose id equals captain gets the captain flag.
			component.SetMaid(this.m_maidList[i], this.m_maidList[i].id == captain, this.m_table);
		}
		this.m_table.onReposition = new UITable.OnReposition(this.ResetSkillPanel);
	}

	private void ResetSkillPanel()
	{
		SpringPanel.Begin(this.m_panelSkill.cachedGameObject, this.m_panelSkillInitPos, 1000f);
	}
}
