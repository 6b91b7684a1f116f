/*
 * Fills a banner texture, a title and scrollable content, each only when its widget is assigned.
 */
using UnityEngine;

/// <summary>
/// UI texture message.
/// </summary>
public class UITextureMessage : MonoBehaviour
{
	/// <summary>
	/// Tex control.
	/// </summary>
	public UITexture m_tex;

	public UILabel m_lbTitle;
	public UILabel m_lbContent;

	public UIDraggablePanel m_dragPanel;

	#region functions
	public void SetContent(string textureName, string formatName, string title, float titleSize, string content, float contentSize)
	{
		if (m_tex != null)
		{
			UIDynamicBanner.SetTexture(m_tex, textureName, formatName);
		}

		if (m_lbTitle != null)
		{
			// A size of 0 or less keeps the current scale, while 1.2 gives a scale of (1.2, 1.2,
			// 1).
			if (titleSize > 0)
			{
				m_lbTitle.cachedTransform.localScale = new Vector3(titleSize, titleSize, 1);
			}
			m_lbTitle.text = title;
		}

		if (m_lbContent != null)
		{
			if (contentSize > 0)
			{
				m_lbContent.cachedTransform.localScale = new Vector3(contentSize, contentSize, 1);
			}
			m_lbContent.text = content;
		}

		if (m_dragPanel != null)
		{
			// The position is reset after the new text is set, so the reset applies to the new
			// content.
			m_dragPanel.ResetPosition();
		}
	}
	#endregion
}
