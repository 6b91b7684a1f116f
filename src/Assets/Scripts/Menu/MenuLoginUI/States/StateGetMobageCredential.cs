/*
 * Connects to the SDK for credentials. On entry it hides the start UI, clears the in-progress flag
 * and calls ConnectSDK; each update then polls IsConnectSDKCompleted and arouses
 * StateInitServerList once it is true.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    internal sealed class StateGetMobageCredential : AbstractState
    {
        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    Parent.GetContainer<UIMenuLogin>().StartLoginUI.SetActive(false);
                    MobageClient.Instance.ClearInDoingStatusFlag();
                    MobageClient.Instance.ConnectSDK();
                });
            }
        }

        public override Action OnUpdateAction
        {
            get
            {
                return new Action(() =>
                {
                    // Until completion the state waits here on every update; nothing in it times
                    // out.
                    if (!MobageClient.Instance.IsConnectSDKCompleted)
                    {
                        return;
                    }

                    Parent.Arouse(typeof(StateInitServerList));
                });
            }
        }
    }
}
