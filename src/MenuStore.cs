/*
 * Opens the store menu on a chosen page and forwards refresh, tutorial presses and closing to the
 * UIMenuStore controller. OpenMenu maps a text parameter to a page, and Show caches the controller
 * and the close callback. Close runs that callback before unloading.
 */
using System;
using CodeTitans.JSon;

public class MenuStore : MenuBase<MenuStore> {
    public enum StorePage {
        BuyItem,
        ExchangeGold,
        BuyMonthlyUser,
        BuyVIP
    }

    private Assets.Scripts.Menu.MenuStoreUI.UIMenuStore _menuCtrl;

    private System.Action _onCloseAction;

    public static bool OpenMenu(string param)
    {
        // Any text other than Gold or Monthly opens the VIP page, so BuyItem cannot be reached
        // through OpenMenu.
        switch(param)
        {
            case ("Gold"):
                Singleton<MenuStore>.ins.Show(StorePage.ExchangeGold, null);
                break;
            case ("Monthly"):
                Singleton<MenuStore>.ins.Show(StorePage.BuyMonthlyUser, null);
                break;
            case ("VIP"):
                Singleton<MenuStore>.ins.Show(StorePage.BuyVIP, null);
                break;
            default:
                Singleton<MenuStore>.ins.Show(StorePage.BuyVIP, null);
                break;
        }
        return true;
    }

    /// <summary>
    /// 菜单显示
    /// </summary>
    /// <param name="storePage">商店界面选择</param>
    /// <param name="onClose">关闭调用方法</param>
    public void Show(StorePage storePage, System.Action onClose = null) {
        Show(true);
        // A controller of another type leaves _menuCtrl null, and no page is then shown.
        _menuCtrl = Controller as Assets.Scripts.Menu.MenuStoreUI.UIMenuStore;
        _onCloseAction = onClose;
        if (_menuCtrl != null)
            _menuCtrl.Show(storePage);
    }

    /// <summary>
    /// 刷新页面
    /// </summary>
    public void Refresh() {
        if (_menuCtrl != null)
            _menuCtrl.Refresh();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void Close() {
        // The callback runs before Unload, while the menu still exists.
        if (_onCloseAction != null)
            _onCloseAction();

        Unload();
    }


    public void OnItemPressTutorial(byte index) {
        _menuCtrl.OnItemPressTutorial(index);
    }
}
