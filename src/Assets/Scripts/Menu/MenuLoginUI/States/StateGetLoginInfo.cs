/*
 * Requests login info after StateGetFPEX, turns parts of the reply into lobby login messages, then
 * arouses StateGoToLobby. A maidnpc entry with any recorded fights adds a guard message for the
 * matching battle NPC. A monthly countdown under three days adds a reminder that can open the
 * monthly store page. A null or error reply disconnects and offers a retry that re-enters this
 * state.
 */
using System;
using Assets.Scripts.FSM;
namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    using MobageUnity.UIFramework;
    using SimpleJson;

    internal sealed class StateGetLoginInfo : AbstractState
    {
        private readonly Action _retryAction;
        internal StateGetLoginInfo()
        {
            _retryAction = () =>
            {
                Singleton<MenuConnecting>.ins.Show();
                this.Parent.Arouse(typeof(StateGetLoginInfo));
            };
        }

        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getLoginInfo", new JsonObject()
                    {
                        { "playerid", 0 }
                    }, E_SignalType.OnGetLoginInfo, OnGetLoginInfo);
                });
            }
        }

        public override Action OnUpdateAction
        {
            get { return null; }
        }
        
        private void OnGetLoginInfo(JsonObject data)
        {
            if (data == null || data.IsError())
            {
                OnFailed();
                return;
            }

            object obj;
            if(data.TryGetValue("maidnpc",out obj) == true)
            {
                RespGetMaidNPC maidnNpcProtocol;
                try
                {
                    // A malformed maidnpc payload is treated as absent, so login continues.
                    maidnNpcProtocol = obj.ToString().FromJSonString<RespGetMaidNPC>();
                }
                catch(Exception)
                {
                    maidnNpcProtocol = null;
                }

                // Total fights are nSucceed + nFailed; with 3 wins and 2 losses, MSG_PVPGuard gets
                // the NPC name, 5 and 3. No message is added when the id matches no entry in
                // battlenpcs.
                if(maidnNpcProtocol != null && (maidnNpcProtocol.nSucceed + maidnNpcProtocol.nFailed) > 0)
                {
                    var maidn_npc = StaticConfigure.ins.battlenpcs.Find(x => x.id == maidnNpcProtocol.nMaidID);

                    if(maidn_npc != null)
                    {
                        Singleton<MenuLobby>.ins.m_loginMessage.Add(new LoginMessage
                        {
                            m_message = string.Format(Localization.instance.Get("MSG_PVPGuard"),
                                                      Localization.instance.Get(maidn_npc.name),
                                                      maidnNpcProtocol.nSucceed + maidnNpcProtocol.nFailed,
                                                      maidnNpcProtocol.nSucceed)
                        });
                    }
                }
            }

            TimeSpan countdown = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.MonthlyCountdown;
            // The reminder appears only when the countdown is strictly between zero and three
            // days: 2.5 days qualifies, while 0 seconds or exactly 3 days does not.
            if(countdown.TotalSeconds > 0 && countdown.TotalDays < 3)
            {
                Singleton<MenuLobby>.ins.m_loginMessage.Add(new LoginMessage
                {
                    m_message = string.Format(Localization.instance.Get("MSG_Monthly"), countdown.LocalizedShortString()),
                    m_onClose = flag=>{
                        // The store page opens only when the message closes with a true flag.
                        if(flag == true)
                        {
                            Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyMonthlyUser, null);
                        }
                    }
                });
            }
            
            Parent.Arouse(typeof(StateGoToLobby));
        }

        private void OnFailed()
        {
            MonoSingleton<WWWConnect>.ins.Disconnect();
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("StateGetLoginInfo_ERR_ConnectFail"), string.Empty, UIWidget.Pivot.Center, _retryAction, 0, E_ModalLayer.System);
        }
    }
}
