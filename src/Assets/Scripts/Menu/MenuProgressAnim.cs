using System;
using UnityEngine;

/// <summary>
/// Menus the in.
/// </summary>
public class MenuProgressAnim : MenuBase<MenuProgressAnim>
{
	/// <summary>
	/// controller
	/// </summary>
	public UIMenuProgressAnim m_menuCtrl;

	/// <summary>
	/// Read by UIMenuProgressAnim.OnAnimEnd through the singleton. It is never cleared.
	/// </summary>
	public System.Action m_onEnd;

	/// <summary>
	/// show prorgess anim on top
	/// </summary>
	public void Play(int id, System.Action onEnd = null, bool canSkip = true)
	{
		Show(true);

		m_menuCtrl = Controller as UIMenuProgressAnim;
		m_menuCtrl.Initiate(id, canSkip);
		m_menuCtrl.Play();
		m_onEnd = onEnd;
	}
}
