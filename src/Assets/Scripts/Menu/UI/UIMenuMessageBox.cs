/*
 * Fills and lays out the message box that MenuMessageBox.Show opens. Initialize treats the text
 * and title as localization keys. It places the text either centered or left-aligned, stores the
 * callbacks and shows Cancel only for flag-style callbacks. OnOK and OnCancel start the
 * MenuMessageBox fade-out first and then run the stored callbacks.
 */
using System;
using UnityEngine;
using Defines;

/// <summary>
/// message box.
/// </summary>
public class UIMenuMessageBox : MenuRootController
{
	/// <summary>
	/// The Title and Text.
	/// </summary>
	public UILabel m_lbTitle;
	public UILabel m_lbText;
	public GameObject m_btnOK;
	public GameObject m_btnCancel;
	public UIGrid m_buttonGrid;

	/// <summary>
	/// callback
	/// </summary>
	public System.Action m_onClick;
	public System.Action<bool> m_onClickWithFlag;

	/// <summary>
	/// fade in anim
	/// </summary>
	public UIAnimController m_animFadein;

	/// <summary>
	/// confirm anim
	/// </summary>
	public UIAnimController m_animConfirm;

	/// <summary>
	/// cancel anim
	/// </summary>
	public UIAnimController m_animCancel;

	Vector3 m_textDefPos;

	void Awake()
	{
		// Captured once, so that every Initialize positions the text from this point and repeated
		// calls do not add up offsets.
		m_textDefPos = m_lbText.cachedTransform.localPosition;
	}

	#region show

	/// <summary>
	/// Initialize the specified text, title and onClick.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="title">Title.</param>
	/// <param name="onClick">On click.</param>
	public void Initialize(string text, string title, System.Action onClick, System.Action<bool> onClickWithFlag, UIWidget.Pivot pivot)
	{
		// Null or empty keys become empty without a lookup.
		text = string.IsNullOrEmpty(text) ? string.Empty : Localization.instance.Get(text);
		title = string.IsNullOrEmpty(title) ? string.Empty : Localization.instance.Get(title);

		m_lbTitle.text = title;
		m_lbText.text = text;
		if (pivot == UIWidget.Pivot.Left)
		{
			Vector3 textSize = Vector3.zero;
			Vector3 svec = m_lbText.transform.localScale;
			// The result is scaled by localScale. A single-line label uses the printed size. A
			// taller label is clamped to relativeSize when the printed width is wider. A label
			// under 1 high keeps textSize zero, so it gets no shift.
			var reSize = m_lbText.font.CalculatePrintedSize(text, m_lbText.supportEncoding, m_lbText.symbolStyle, m_lbText.spacingX, m_lbText.spacingY);
			
			if (m_lbText.relativeSize.y == 1)
			{
				textSize = new Vector3(reSize.x*svec.x, reSize.y*svec.y, svec.z);
			}
			else if (m_lbText.relativeSize.y > 1)
			{
				if (reSize.x > m_lbText.relativeSize.x)
					textSize = new Vector3(m_lbText.relativeSize.x*svec.x, m_lbText.relativeSize.y*svec.y, svec.z);
				else
					textSize = new Vector3(reSize.x*svec.x, reSize.y*svec.y, svec.z);
			}

			m_lbText.pivot = pivot;
			// Moving left by half the width puts a left-pivoted block where the centered one sat.
			// For example, a width of 200 moves it 100 units left.
			m_lbText.cachedTransform.localPosition = m_textDefPos + Vector3.left * textSize.x * 0.5f;
		}
		else
		{
			m_lbText.pivot = UIWidget.Pivot.Center;
			m_lbText.cachedTransform.localPosition = m_textDefPos;
		}

		m_onClick = onClick;
		m_onClickWithFlag = onClickWithFlag;
		// Only the Action<bool> overload gets a Cancel button; the plain Action overload shows OK
		// alone.
		m_btnCancel.SetActive(onClickWithFlag != null);
		m_buttonGrid.repositionNow = true;
		UICenterGrid.CenterGrid(m_buttonGrid);
	}

	/// <summary>
	/// Raises the OK event.
	/// </summary>
	void OnOK()
	{
		Singleton<MenuMessageBox>.ins.FadeOut(true);
		// The callbacks are copied and cleared before they are invoked. If a callback opens a new
		// box, the new box's callbacks are stored by Initialize and are not wiped here.
		var click = m_onClick;
		var clickWithFlag = m_onClickWithFlag;
		m_onClick = null;
		m_onClickWithFlag = null;
		if (click != null)
		{
			click();
		}
		if (clickWithFlag != null)
		{
			clickWithFlag(true);
		}
	}

	/// <summary>
	/// Raises the Cancel event.
	/// </summary>
	void OnCancel()
	{
		// Cancel passes false to the flag callback, while OK passes true.
		Singleton<MenuMessageBox>.ins.FadeOut(false);
		var click = m_onClick;
		var clickWithFlag = m_onClickWithFlag;
		m_onClick = null;
		m_onClickWithFlag = null;
		if (click != null)
		{
			click();
		}
		if (clickWithFlag != null)
		{
			clickWithFlag(false);
		}
	}
	#endregion
}
