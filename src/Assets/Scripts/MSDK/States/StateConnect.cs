/*
 * Opens the Pomelo client connection to the auth server set in GameDefine, replacing any client
 * left in the shared data, and waits at most three seconds for the connect callback. The callback
 * only stores the response and a flag. The per-frame update arouses StateConnectCompleted for a
 * response that is neither null nor an error. Otherwise it arouses StateConnectFailed and shows a
 * message box whose action re-enters this state. A failed client init is handled directly on
 * enter.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.FSM;
using SimpleJson;
using UnityEngine;
using Pomelo.DotNetClient;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateConnect : AbstractState
	{
		private enum ErrorAction
		{
			DefaultQuit,
			Retry
		}

		private readonly Dictionary<StateConnect.ErrorAction, Action> _errorActions;
        private bool _completedFlag;
		private JsonObject _completedMessage;
		private StateConnect.ErrorAction _errorActionType;
		/// <summary>
		/// Real time at which this state was entered; the update measures the three-second timeout
		/// from it.
		/// </summary>
		private float _startupTimeStamp;

        public override Action OnEnterAction
        {
            get
            {
                return delegate
                {
                    Singleton<MenuConnecting>.ins.Show();
                    // realtimeSinceStartup is not affected by Unity's time scale, so the timeout
                    // runs even when game time is slowed or paused.
                    _startupTimeStamp = Time.realtimeSinceStartup;
                    // Init on the shared data runs only when a client from an earlier attempt
                    // exists, before that reference is replaced.
                    if (MobageClientDataBetweenStates.Instance.PomeloClient != null)
                    {
                        MobageClientDataBetweenStates.Instance.Init();
                    }
                    MobageClientDataBetweenStates.Instance.PomeloClient = new PomeloClient();

					MobageClientDataBetweenStates.Instance.Write(">>>" + base.GetType() + "::Connect:AUTH_IP:" + Singleton<GameDefine>.ins.AUTH_IP + "@" + Singleton<GameDefine>.ins.AUTH_PORT);
                    bool bInit = MobageClientDataBetweenStates.Instance.PomeloClient.init(Singleton<GameDefine>.ins.AUTH_IP, Singleton<GameDefine>.ins.AUTH_PORT);
					if (!bInit)
					{
                        // On init failure the failed state is aroused first, then the new client
                        // is disconnected, closed and removed from the shared data so the next
                        // attempt starts without it.
                        base.Parent.Arouse(typeof(StateConnectFailed));
                        MobageClientDataBetweenStates.Instance.PomeloClient.disconnect();
                        MobageClientDataBetweenStates.Instance.PomeloClient.Closed();
                        MobageClientDataBetweenStates.Instance.PomeloClient = null;
						Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_InitPomeloClientError", string.Empty, UIWidget.Pivot.Center, this._errorActions[StateConnect.ErrorAction.Retry], 0, E_ModalLayer.System);
					    return;
				    }
                    // Only a success callback is passed to connect; a connection that never calls
                    // back is caught by the timeout in the update.
                    MobageClientDataBetweenStates.Instance.PomeloClient.connect(null, new Action<JsonObject>(this.CallbackOfSuccesful));
                };
            }
        }

		public override Action OnUpdateAction
		{
			get
			{
                return delegate
                {
                    // The timeout is checked before the completion flag, so a response stored too
                    // late is never acted on; for example, if the state was entered at 10.0, any
                    // frame after 13.0 takes this branch.
                    if (Time.realtimeSinceStartup > this._startupTimeStamp + 3f)
                    {
						MobageClientDataBetweenStates.Instance.Write(">>>[timeout]" + base.GetType());
                        base.Parent.Arouse(typeof(StateConnectFailed));
						Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_InitPomeloClientError", string.Empty, UIWidget.Pivot.Center, this._errorActions[StateConnect.ErrorAction.Retry], 0, E_ModalLayer.System);
                    }
                    else
                    {
                        if (this._completedFlag)
                        {
                            this._completedFlag = false;

                            // A null response uses the fixed code -2000 in the message key, while
                            // an error response uses its own error code.
                            if (this._completedMessage == null)
                            {
                                base.Parent.Arouse(typeof(StateConnectFailed));
								Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_ERR_-2000", string.Empty, UIWidget.Pivot.Center, this._errorActions[StateConnect.ErrorAction.Retry], 0, E_ModalLayer.System);
                            }
                            else if (this._completedMessage.IsError())
                            {
                                base.Parent.Arouse(typeof(StateConnectFailed));
                                Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_ERR_" + this._completedMessage.GetErrorCode(), string.Empty, UIWidget.Pivot.Center, this._errorActions[StateConnect.ErrorAction.Retry], 0, E_ModalLayer.System);
                            }
                            else
                            {
                                base.Parent.Arouse(typeof(StateConnectCompleted));
                            }
                        }
                    }
                };
			}
		}

		private StateConnect()
		{
            this._completedFlag = false;
			this._errorActions = new Dictionary<StateConnect.ErrorAction, Action>
			{
				{
					StateConnect.ErrorAction.DefaultQuit,
					new Action(UnityEngine.Application.Quit)
				},
				{
					StateConnect.ErrorAction.Retry,
					delegate
					{
						base.Parent.Arouse(typeof(StateConnect));
					}
				}
			};
		}

        /// <summary>
        /// Only records the response and flag; all transitions are left to the update.
        /// </summary>
        private void CallbackOfSuccesful(JsonObject response)
        {
            MobageClientDataBetweenStates.Instance.Write(">>>[callback]" + base.GetType() + "::" + response);
            this._completedFlag = true;
            this._completedMessage = response;
        }
	}
}
