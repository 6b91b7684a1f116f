/*
 * Opens the maid strengthening menu, optionally with a maid preselected: each Show variant
 * displays the base menu, caches its controller as the strengthening controller, then initializes
 * it.
 */
using UnityEngine;

public class MenuMaidStrengthen : MenuBase<MenuMaidStrengthen>
{
	public MenuMaidStrengthen() : base()
	{
	}

	public static bool OpenMenu(string param)
	{
		Singleton<MenuMaidStrengthen>.ins.Show();
		return true;
	}

	public void Show()
	{
		base.Show(true);
		this.m_menuCtrl = (base.Controller as UIMenuMaidStrengthen);
		this.m_menuCtrl.Initialize();
	}

	public void Show(MaidInfo maidInfo)
	{
		base.Show(true);
		this.m_menuCtrl = (base.Controller as UIMenuMaidStrengthen);
		MaidSelNode selection = new MaidSelNode
		{
			m_info = maidInfo
		};
		// The target maid is set before Initialize runs, so initialization happens with the
		// preselection already in place.
		this.m_menuCtrl.m_targetMaid.SetMaidInfo(selection);
		this.m_menuCtrl.Initialize();
	}

	public UIMenuMaidStrengthen m_menuCtrl;
}
