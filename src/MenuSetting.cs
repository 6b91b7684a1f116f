/// <summary>
/// Opens the settings menu and hands its controller an optional close callback.
/// </summary>
public class MenuSetting : MenuBase<MenuSetting>
{
    public UIMenuSetting m_menuCtrl;

    /// <summary>
    /// The parameter is ignored and no close callback is passed.
    /// </summary>
    public static bool OpenMenu(string param)
    {
        Singleton<MenuSetting>.ins.Show(null);
        return true;
    }

    public void Show(System.Action onClose)
    {
        Show(true);
        m_menuCtrl = Controller as UIMenuSetting;
        m_menuCtrl.Initialize(onClose);
    }
}
