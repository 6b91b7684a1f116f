/*
 * Shows the maid list menu and passes the card ids to its controller.
 */
using UnityEngine;

public class MenuGetMaid : MenuBase<MenuGetMaid>
{
    public UIMenuGetMaid m_menuCtrl;

    public void Show(int[] maidCardIDs)
    {
        // Unlike the animation menus, this shows and re-fetches the controller on every call.
        Show(true);
        m_menuCtrl = Controller as UIMenuGetMaid;

        m_menuCtrl.Initialize(maidCardIDs);
    }
}
