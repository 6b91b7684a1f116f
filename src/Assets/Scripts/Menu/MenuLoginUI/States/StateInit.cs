/*
 * Start screen state: hides the connecting overlay, shows the start UI, plays the login music and
 * sets the version label.
 */
using System;
using Assets.Scripts.FSM;
namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    internal sealed class StateInit : AbstractState
    {
        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    Singleton<MenuConnecting>.ins.Hide();
                    Parent.GetContainer<UIMenuLogin>().StartLoginUI.SetActive(true);

                    MonoSingleton<AudioManager>.ins.PlayBGM("BGM_Login");

                    Parent.GetContainer<UIMenuLogin>().m_lbVersion.text = "Ver 1.7.0";

                    // The bottom bar stays visible only when APP_REAGION is CN; every other region
                    // hides it.
                    if(StaticConfigure.APP_REAGION != "CN")
                    {
                        Parent.GetContainer<UIMenuLogin>().m_bottomBar.SetActive(false);
                    }
                });
            }
        }

        public override Action OnUpdateAction { get { return null; } }
    }
}
