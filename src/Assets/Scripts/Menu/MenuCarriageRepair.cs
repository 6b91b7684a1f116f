/// <summary>
/// Non-full-screen menu that, once shown, passes the carriage ID to its repair controller for
/// setup.
/// </summary>
public class MenuCarriageRepair : MenuBase<MenuCarriageRepair>  {
	public UIMenuCarriageRepair m_menuCtrl;

	public override bool IsFullScreen {
		get { return false; }
	}

	public void Show (int carriageID)
	{
		base.Show (true);
		m_menuCtrl = Controller as UIMenuCarriageRepair;
		m_menuCtrl.Initialize (carriageID);
	}
}
