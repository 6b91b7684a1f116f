/*
 * Opens the temple screen. In Local connection state the menu is shown at once. Otherwise the
 * current guard is first fetched from the server and written into the shared GuardInfo, which the
 * controller reads during Initialize.
 */
using CodeTitans.JSon;
using SimpleJson;

public class MenuPVPTemple : MenuBase<MenuPVPTemple>
{
    public UIMenuPVPTemple  m_menuCtrl;
    /// <summary>
    /// Set by the temple controller after it pops the battle history once, so that popup does not
    /// repeat on later openings of this menu instance.
    /// </summary>
    public bool             m_popupPrompted = false;
    
    public static bool OpenMenu(string param)
    {
        Singleton<MenuPVPTemple>.ins.Show();
        return true;
    }
    
    public void Show()
    {
        if ( MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local )
        {
            OpenMenu();
        }
        else
        {
            JsonObject req = new JsonObject();
            MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.getMaidNPC", req, E_SignalType.OnPVP, OnGetMaidNPC);
        }
    }
    
    private void OnGetMaidNPC(JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }
        var resp = data.ToString().FromJSonString<RespGetMaidNPC>();
        GuardInfo guardInfo = Singleton<PlayerInfoManager>.ins.GuardInfo;
        guardInfo.SetValue(resp.nMaidID, resp.nSucceed, resp.nFailed, resp.nTimes);
        OpenMenu();
    }
    
    private void OpenMenu()
    {
        Show(true);
        m_menuCtrl = Controller as UIMenuPVPTemple;
        m_menuCtrl.Initialize();
    }
}
