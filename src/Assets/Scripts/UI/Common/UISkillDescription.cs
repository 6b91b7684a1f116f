/*
 * Shows a skill's localized name and description, activating the panel on each SetSkill call; the
 * two overloads take either skill configuration type and act identically, while Hide deactivates
 * it.
 */
using UnityEngine;

public class UISkillDescription : MonoBehaviour
{
	public UISprite	m_sprIcon;

	public UILabel	m_lbName;

	public UILabel	m_lbDesc;

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetSkill(SkillConfigure conf)
	{
		gameObject.SetActive(true);
		m_lbName.text = Localization.instance.Get(conf.name);
		m_lbDesc.text = Localization.instance.Get(conf.description);
	}

	public void SetSkill(AlchemySkillConfigure conf)
	{
		gameObject.SetActive(true);
		m_lbName.text = Localization.instance.Get(conf.name);
		m_lbDesc.text = Localization.instance.Get(conf.description);
	}
}
