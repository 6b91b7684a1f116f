/*
 * Opens the carriage region menu and hands the starting region and the OK callback to its
 * controller.
 */
using System;

public class MenuCarriageRegion : MenuBase<MenuCarriageRegion>  {

	public UIMenuCarriageRegion m_menuCtrl;

	public void Show (int regionID, Action<int> onOK)
	{
		base.Show (true);

		m_menuCtrl = Controller as UIMenuCarriageRegion;
		m_menuCtrl.Initialize (regionID, onOK);
	}
}
