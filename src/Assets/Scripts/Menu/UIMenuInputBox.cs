using System;
using UnityEngine;

/// <summary>
/// input box.
/// </summary>
public class UIMenuInputBox : MenuRootController
{
	//text.
	public UIInput m_input;

	//max chars.
	int m_maxChars;

	//callbacks.
	System.Action<string> m_onClick;

	System.Action<int, string> m_onClick2;

	int m_curSpellIndex;

	/// <summary>
	/// Initialize the specified text, title ans onClick.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="title">Title.</param>
	/// <param name="onClick">On click.</param>
	public void Initialize(string text, string title, int maxChars, System.Action<string> onClick)
	{
		m_input.text = text;
		m_maxChars = maxChars;
		// Typing may run 10 characters past the limit, and the submitted text is then cut back to
		// m_maxChars. With maxChars 12, 22 can be typed and 12 kept. With 0 or less, there is no
		// slack and no cut.
		m_input.maxChars = maxChars + (maxChars > 0 ? 10 : 0);
		m_input.selected = true;
		m_onClick = onClick;
	}

	public void Initialize(string text, string title, int maxChars, int spellIndex, System.Action<int, string> onClick)
	{
		m_input.text = text;
		m_maxChars = maxChars;
		m_input.maxChars = maxChars + (maxChars > 0 ? 10 : 0);
		m_input.selected = true;
		m_curSpellIndex = spellIndex;
		m_onClick2 = onClick;
	}

	/// <summary>
	/// Ons the bG.
	/// </summary>
	void OnBG()
	{
		Hide();
	}

	/// <summary>
	/// Raises the submit event.
	/// </summary>
	void OnSubmit(string text)
	{
		Hide();
		// The two-argument callback is chosen by whether MenuSpell is shown, not by which
		// Initialize ran.
		if (Singleton<MenuSpell>.ins.IsShown)
		{
			if (m_onClick2 != null)
			{
				// The text is trimmed and filtered before the length cut.
				string newName = NameCreater.ReplaceIllegalWords(m_input.text.Trim());
				m_onClick2(m_curSpellIndex, m_maxChars > 0 && newName.Length > m_maxChars ? newName.Substring(0, m_maxChars) : newName);
				m_onClick = null;
			}
		}
		else if (m_onClick != null)
		{
			string newName = NameCreater.ReplaceIllegalWords(m_input.text.Trim());
			m_onClick(m_maxChars > 0 && newName.Length > m_maxChars ? newName.Substring(0, m_maxChars) : newName);
			// Cleared so a repeated submit does nothing. m_onClick2 is never cleared here.
			m_onClick = null;
		}
	}
}
