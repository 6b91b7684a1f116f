/*
 * Fills a table with one UIComboInfo row per combo skill and shows the count. After the table is
 * laid out again, the skill panel springs back to the position saved in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITeamInfoCombo : MonoBehaviour
{
	public Transform m_comboInfoPrototype;

	public UITable m_table;

	public UIPanel m_panelSkill;

	public UILabel m_lbComboCount;

	private List<SkillConfigure> m_comboList;

	private Vector3 m_panelSkillInitPos;

	private void Awake()
	{
		this.m_panelSkillInitPos = this.m_panelSkill.cachedTransform.localPosition;
	}

	public void SetCombos(List<SkillConfigure> comboList)
	{
		this.m_comboList = comboList;
		Transform transform = this.m_table.transform;
		MonoUtil.SetChildCount(transform, this.m_comboInfoPrototype, this.m_comboList.Count);
		for (int i = 0; i < this.m_comboList.Count; i++)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive(true);
			UIComboInfo component = child.GetComponent<UIComboInfo>();
			component.SetCombo(this.m_comboList[i]);
		}
		// The callback is set before the reposition is requested, so the reset follows this
		// layout.
		this.m_table.onReposition = new UITable.OnReposition(this.ResetSkillPanel);
		this.m_table.repositionNow = true;
		this.m_lbComboCount.text = this.m_comboList.Count.ToString();
	}

	private void ResetSkillPanel()
	{
		SpringPanel.Begin(this.m_panelSkill.cachedGameObject, this.m_panelSkillInitPos, 1000f);
	}
}
