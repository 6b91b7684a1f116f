/// <summary>
/// Menu wrapper: OpenMenu shows the batch-download screen, and Show fetches the controller as
/// UIMenuBatchDownload and initializes it, so m_menuCtrl is set only after Show.
/// </summary>
public class MenuBatchDownload : MenuBase<MenuBatchDownload> {
    public UIMenuBatchDownload m_menuCtrl;

    public MenuBatchDownload() {}

    public static bool OpenMenu(string param) {
        Singleton<MenuBatchDownload>.ins.Show();
        return true;
    }

    public void Show() {
        base.Show(true);
        m_menuCtrl = Controller as UIMenuBatchDownload;
        m_menuCtrl.Initialize();
    }

    public override void Unload() {
        base.Unload();
    }
}
