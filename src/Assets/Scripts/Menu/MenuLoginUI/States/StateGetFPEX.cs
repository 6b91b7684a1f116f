/*
 * Asks the server for an fpEX value, adds a lobby login message when the value is positive, then
 * arouses StateGetLoginInfo. On a null or error reply it disconnects and shows an error. The
 * error's action shows the connecting overlay and re-enters this state to send the request again.
 */
using System;
using Assets.Scripts.FSM;
namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    using MobageUnity.UIFramework;
    using SimpleJson;
    internal sealed class StateGetFPEX : AbstractState
    {
        private readonly Action _retryAction;

        internal StateGetFPEX()
        {
            // Built once per instance, so every failure reuses the same retry action.
            this._retryAction = () =>
            {
                Singleton<MenuConnecting>.ins.Show();
                this.Parent.Arouse(typeof(StateGetFPEX));
            };
        }

        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.getFPEX", new JsonObject()
                    {
                        { "playerid", 0 }
                    }, E_SignalType.OnGetFPEX, OnGetFPEX);
                });
            }
        }

        public override Action OnUpdateAction { get { return null; } }

        private void OnGetFPEX(JsonObject data)
        {
            if (data == null || data.IsError())
            {
                this.OnFailed();
                return;
            }
            object obj;

            if(data.TryGetValue("fpEX",out obj))
            {
                // A missing fpEX key skips the message but still moves on; with fpEX 5, MSG_FP is
                // formatted with 5.
                int fpExtra = Convert.ToInt32(obj);

                if(fpExtra > 0)
                {
                    Singleton<MenuLobby>.ins.m_loginMessage.Add(new LoginMessage{ m_message = string.Format(Localization.instance.Get("MSG_FP"), fpExtra)});
                }
            }

            this.Parent.Arouse(typeof(StateGetLoginInfo));
        }

        private void OnFailed()
        {
            MonoSingleton<WWWConnect>.ins.Disconnect();
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("StateGetFPEX_ERR_ConnectFail"), string.Empty, UIWidget.Pivot.Center, this._retryAction, 0, E_ModalLayer.System);
        }
    }
}
