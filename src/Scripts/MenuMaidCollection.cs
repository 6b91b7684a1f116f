/*
 * Opens the maid collection menu. Online it passes the player profile's collection data; in Local
 * connection state it builds an array with every bit set instead.
 */
using UnityEngine;

public class MenuMaidCollection : MenuBase<MenuMaidCollection>
{
    public UIMenuMaidCollection m_menuCtrl;

    public static bool OpenMenu(string param)
    {
        Singleton<MenuMaidCollection>.ins.Show();
        return true;
    }

    public void Show()
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            Show(true);
            m_menuCtrl = Controller as UIMenuMaidCollection;
            m_menuCtrl.Initialize(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.collection);
        }
        else
        {
            // One uint per 16 maids, rounded up: 40 maids give ceil(2.5) = 3 entries, each set to
            // 0xFFFFFFFF.
            int num = Mathf.CeilToInt(StaticConfigure.ins.maids.Length / 16f);
            uint[] collectInfos = new uint[num];
            for (int i = 0; i < num; ++i)
            {
                collectInfos[i] = 0xFFFFFFFF;
            }
            Show(true);
            m_menuCtrl = Controller as UIMenuMaidCollection;
            m_menuCtrl.Initialize(collectInfos);
        }
    }
}
