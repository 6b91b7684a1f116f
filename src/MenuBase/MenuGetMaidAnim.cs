/*
 * Shows the get-maid animation menu only if hidden, then always passes the ids to its controller.
 */
using UnityEngine;

public class MenuGetMaidAnim : MenuBase<MenuGetMaidAnim>
{
    UIMenuGetMaidAnim m_menuCtrl;

    public void Show(int[] maidIDs)
    {
        if (!IsShown)
        {
            Show(true);
            m_menuCtrl = Controller as UIMenuGetMaidAnim;
        }

        m_menuCtrl.Initialize(maidIDs);
    }
}
