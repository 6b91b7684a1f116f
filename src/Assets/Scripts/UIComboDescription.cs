/*
 * Fills a skill description panel: the localized name, then the related maids' full names in
 * colour markup joined by ", ", then a line break and the localized description. With no names,
 * only the description appears. For an alchemy skill the names come from its ComboMaid, which may
 * be null.
 */
using UnityEngine;

public class UIComboDescription : MonoBehaviour
{
	public UISprite m_sprIcon;

	public UILabel m_lbName;

	public UILabel m_lbDesc;

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void SetSkill(SkillConfigure conf)
	{
		base.gameObject.SetActive(true);
		this.m_lbName.text = Localization.instance.Get(conf.name);
		string text = string.Empty;
		// For two maids this builds "[ffe3b5]A[-], [ffe3b5]B[-]" before the newline.
		foreach (MaidConfigure current in conf.MaidConfs)
		{
			if (!string.IsNullOrEmpty(text))
			{
				text += ", ";
			}
			text = text + "[ffe3b5]" + current.FullName + "[-]";
		}
		if (!string.IsNullOrEmpty(text))
		{
			text += "\n";
		}
		text += Localization.instance.Get(conf.description);
		this.m_lbDesc.text = text;
	}

	public void SetSkill(AlchemySkillConfigure conf)
	{
		base.gameObject.SetActive(true);
		this.m_lbName.text = Localization.instance.Get(conf.name);
		string text = string.Empty;
		if (conf.ComboMaid != null)
		{
			foreach (MaidConfigure current in conf.ComboMaid.MaidConfs)
			{
				if (!string.IsNullOrEmpty(text))
				{
					text += ", ";
				}
				text = text + "[ffe3b5]" + current.FullName + "[-]";
			}
		}
		if (!string.IsNullOrEmpty(text))
		{
			text += "\n";
		}
		text += Localization.instance.Get(conf.description);
		this.m_lbDesc.text = text;
	}
}
