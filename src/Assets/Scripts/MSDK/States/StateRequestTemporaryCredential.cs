/*
 * Requests a temporary credential for the current user over the Pomelo connection and turns the
 * reply into a state change. Entering the state sends the request. The response callback only
 * stores the reply and raises a flag, and the per-frame update reads that flag, so the reply is
 * acted on in the update. A good reply is stored in the shared MobageClientDataBetweenStates for
 * later states, and StateRequestTemporaryCredentialCompleted is aroused. A failed send, an empty
 * or error reply, or a timeout arouses StateRequestTemporaryCredentialFailed and shows a message
 * box whose confirm goes back to StateConnect.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.FSM;
using SimpleJson;
using UnityEngine;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateRequestTemporaryCredential : AbstractState
	{
		private enum ErrorAction
		{
			DefaultQuit,
			Retry
		}

		/// <summary>
		/// The Retry entry arouses StateConnect; it is the confirm callback handed to every error
		/// message box this state shows.
		/// </summary>
		private readonly Dictionary<StateRequestTemporaryCredential.ErrorAction, Action> _errorActions;
		private bool _completedFlag;
		private JsonObject _completedMessage;
		private float _startupTimeStamp;

		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					// These are reset on every entry so that a reply or timeout from an earlier
					// visit cannot be taken for this one; the timestamp starts the timeout clock.
					this._completedFlag = false;
					this._completedMessage = null;
					this._startupTimeStamp = Time.realtimeSinceStartup;
					JsonObject request = new JsonObject { { "uid", MobageClient.Instance.UserId } };
					MobageClientDataBetweenStates.Instance.Write(">>>[input]" + base.GetType() + "::" + request);
					try
					{
						MobageClientDataBetweenStates.Instance.PomeloClient.request(Global.REQUEST_TEMPLE_CREDENTIAL_ROUTE, request, new Action<JsonObject>(this.CallbackOfSuccesful));
					}
					catch (Exception e)
					{
						MobageClientDataBetweenStates.Instance.Write(">>>[error]" + base.GetType() + "::" + e.Message);
						base.Parent.Arouse(typeof(StateRequestTemporaryCredentialFailed));
						// A send that throws uses the same -2000 code as an empty reply and a
						// timeout; the message key is the state's type name, then _ERR_, then the
						// code.
						Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_ERR_-2000", string.Empty, UIWidget.Pivot.Center, this._errorActions[StateRequestTemporaryCredential.ErrorAction.Retry], 0, E_ModalLayer.System);
					}
				};
			}
		}

		public override Action OnUpdateAction
		{
			get
			{
				return delegate
				{
					// The flag is cleared before the reply is handled, so each reply is acted on
					// once. Without a reply, the request fails on the first update more than
					// RequestTimeLine seconds after entry: entered at 100 s with a limit of 15 s,
					// it fails on the first frame past 115 s.
					if (this._completedFlag)
					{
						this._completedFlag = false;
						if (this._completedMessage == null)
						{
							base.Parent.Arouse(typeof(StateRequestTemporaryCredentialFailed));
							Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_ERR_-2000", string.Empty, UIWidget.Pivot.Center, this._errorActions[StateRequestTemporaryCredential.ErrorAction.Retry], 0, E_ModalLayer.System);
						}
						else if (this._completedMessage.IsError())
						{
							base.Parent.Arouse(typeof(StateRequestTemporaryCredentialFailed));
							// An error reply puts its own code into the message key, so code 5
							// gives the type name followed by _ERR_5.
							Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_ERR_" + this._completedMessage.GetErrorCode(), string.Empty, UIWidget.Pivot.Center, this._errorActions[StateRequestTemporaryCredential.ErrorAction.Retry], 0, E_ModalLayer.System);
						}
						else
						{
							MobageClientDataBetweenStates.Instance.RequestTemporaryCredentialResponse = this._completedMessage;
							base.Parent.Arouse(typeof(StateRequestTemporaryCredentialCompleted));
						}
					}
					else if (Time.realtimeSinceStartup > this._startupTimeStamp + MobageClientDataBetweenStates.RequestTimeLine)
					{
						MobageClientDataBetweenStates.Instance.Write(">>>[timeout]" + base.GetType());
						base.Parent.Arouse(typeof(StateRequestTemporaryCredentialFailed));
						Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_ERR_-2000", string.Empty, UIWidget.Pivot.Center, this._errorActions[StateRequestTemporaryCredential.ErrorAction.Retry], 0, E_ModalLayer.System);
					}
				};
			}
		}

		private StateRequestTemporaryCredential()
		{
			this._completedFlag = false;
			this._errorActions = new Dictionary<StateRequestTemporaryCredential.ErrorAction, Action>
			{
				{
					StateRequestTemporaryCredential.ErrorAction.DefaultQuit,
					new Action(UnityEngine.Application.Quit)
				},
				{
					StateRequestTemporaryCredential.ErrorAction.Retry,
					delegate
					{
						base.Parent.Arouse(typeof(StateConnect));
					}
				}
			};
		}

		/// <summary>
		/// Only stores the reply and then sets the flag; the state change happens later in
		/// OnUpdateAction.
		/// </summary>
		private void CallbackOfSuccesful(JsonObject response)
		{
			MobageClientDataBetweenStates.Instance.Write(">>>[callback]" + base.GetType() + "::" + response);
			this._completedMessage = response;
			this._completedFlag = true;
		}
	}
}
