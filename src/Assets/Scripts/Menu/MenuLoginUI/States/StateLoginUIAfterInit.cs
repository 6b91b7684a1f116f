/*
 * Shows the login form after initialization: it unloads the connecting overlay, hides the start UI
 * and checks exactly one tab. Without the SDK it fills the username and password tab from saved
 * preferences. With the SDK it shows, on the server list tab, the name of the server stored as
 * SELECTED_SERVER.
 */
using System;
using Assets.Scripts.FSM;
using G = UnityEngine.GameObject;
using PP = UnityEngine.PlayerPrefs;

namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    internal sealed class StateLoginUIAfterInit : AbstractState
    {
        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    Singleton<MenuConnecting>.ins.Unload();
                    Parent.GetContainer<UIMenuLogin>().StartLoginUI.SetActive(false);

                    if (!Singleton<GameDefine>.ins.MOBAGE)
                    {
                        // Each branch unchecks the other tab before checking its own.
                        Parent.GetContainer<UIMenuLogin>().m_tabServerList.isChecked = false;
                        // These preferences are written by OnClickLoginButton and OnConnect.
                        Parent.GetContainer<UIMenuLogin>().m_inUserName.text = PP.GetString("CK_USER_NAME");
                        Parent.GetContainer<UIMenuLogin>().m_inPassword.text = PP.GetString("CK_USER_PW");
                        Parent.GetContainer<UIMenuLogin>().m_tabUsrPwd.isChecked = true;
                    }
                    else
                    {
                        Parent.GetContainer<UIMenuLogin>().m_tabUsrPwd.isChecked = false;
                        var id = PP.GetString("SELECTED_SERVER");
                        var serverInfo = MobageClient.Instance.GetServerInfoFromId(id);
                        Parent.GetContainer<UIMenuLogin>().m_lbServerName.text = serverInfo.name;
                        Parent.GetContainer<UIMenuLogin>().m_tabServerList.isChecked = true;
                    }
                });
            }
        }

        public override Action OnUpdateAction { get { return null; } }
    }
}
