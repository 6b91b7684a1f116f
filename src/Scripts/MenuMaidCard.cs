/*
 * Opens the maid card view in two steps. Show records the maid, shows the connecting indicator if
 * needed and starts the asynchronous 1024 texture load; OnLoaded hides the indicator, opens the
 * menu and hands the texture on.
 */
using UnityEngine;

public class MenuMaidCard : MenuBase<MenuMaidCard>
{
    public UIMenuMaidCard m_menuCtrl;

    private MaidInfo m_maidInfo;

    public void Show(MaidInfo maidInfo)
    {
        m_maidInfo = maidInfo;
        if (!Singleton<MenuConnecting>.ins.IsShown)
        {
            Singleton<MenuConnecting>.ins.Show();
        }
        Singleton<CKResCache>.ins.LoadMaid1024(m_maidInfo.SpriteName, OnLoaded);
    }

    private void OnLoaded(CKResMgr.CKRes res)
    {
        Singleton<MenuConnecting>.ins.Hide();
        Texture tex = res.m_obj as Texture;
        Show(true);
        m_menuCtrl = Controller as UIMenuMaidCard;
        m_menuCtrl.Initialize(tex, m_maidInfo);
    }
}
