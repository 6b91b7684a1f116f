/*
 * Entering builds the request from the current transaction held in MobageClientDataBetweenStates
 * and sends it through WWWConnect. The callback stores the reply and sets a flag, which the
 * per-frame update consumes once. An empty reply goes to StateRequestTransactionFailed with a
 * -2000 message whose confirm calls GameMain.ReLogin. An error reply also goes there, with the
 * server's code and a confirm that does nothing. Any other reply arouses
 * StateRequestTransactionCompleted.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.FSM;
using SimpleJson;

namespace Assets.Scripts.Mobage.States
{
	/// <summary>
	/// Asks the game server to confirm the paid Mobage transaction (it checks it with Mobage and gives the item).
	/// </summary>
	internal sealed class StateRequestTransaction : AbstractState
	{
		private enum ErrorAction
		{
			ReLogin,
			Nothing
		}

		/// <summary>
		/// These are the confirm callbacks for the error message boxes: ReLogin after an empty
		/// reply, and Nothing after an error reply.
		/// </summary>
		private readonly Dictionary<StateRequestTransaction.ErrorAction, Action> _errorActions;
		private bool _completedFlag;
		private JsonObject _completedMessage;

		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					this._completedFlag = false;
					this._completedMessage = null;
					// The OAuth token and secret come from the stored auth object; when it is null
					// or lacks a key, an empty string is sent in its place.
					JsonObject auth = MobageClientDataBetweenStates.Instance.AuthUsedForTransaction;
					JsonObject request = new JsonObject
					{
						{ "transaction_id", MobageClientDataBetweenStates.Instance.CurrentTransactionID },
						{ "transaction", MobageClientDataBetweenStates.Instance.CurrentTransactionString },
						{ "item_id", MobageClientDataBetweenStates.Instance.CurrentTransactionItemID },
						{ "oauth_token", auth != null && auth.ContainsKey("oauth_token") ? auth["oauth_token"] : string.Empty },
						{ "oauth_token_secret", auth != null && auth.ContainsKey("oauth_token_secret") ? auth["oauth_token_secret"] : string.Empty }
					};
					MobageClientDataBetweenStates.Instance.Write(">>>[input]" + base.GetType() + "::" + request);
					MonoSingleton<WWWConnect>.ins.Request(Global.REQUEST_TRANSACTION_ROUTE, request, E_SignalType.OnPlayerChange, this.CallbackOfResponse);
				};
			}
		}

		public override Action OnUpdateAction
		{
			get
			{
				return delegate
				{
					if (!this._completedFlag)
					{
						return;
					}
					// The flag is cleared first so that one reply is handled only once; until a
					// reply arrives, each update returns at once.
					this._completedFlag = false;
					if (this._completedMessage == null)
					{
						base.Parent.Arouse(typeof(StateRequestTransactionFailed));
						Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_ERR_-2000", string.Empty, UIWidget.Pivot.Center, this._errorActions[StateRequestTransaction.ErrorAction.ReLogin], 0, E_ModalLayer.System);
					}
					else if (this._completedMessage.IsError())
					{
						base.Parent.Arouse(typeof(StateRequestTransactionFailed));
						Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_ERR_" + this._completedMessage.GetErrorCode(), string.Empty, UIWidget.Pivot.Center, this._errorActions[StateRequestTransaction.ErrorAction.Nothing], 0, E_ModalLayer.System);
					}
					else
					{
						base.Parent.Arouse(typeof(StateRequestTransactionCompleted));
					}
				};
			}
		}

		private StateRequestTransaction()
		{
			this._completedFlag = false;
			this._errorActions = new Dictionary<StateRequestTransaction.ErrorAction, Action>
			{
				{
					StateRequestTransaction.ErrorAction.ReLogin,
					new Action(GameMain.ReLogin)
				},
				{
					StateRequestTransaction.ErrorAction.Nothing,
					delegate
					{
					}
				}
			};
		}

		/// <summary>
		/// The reply is stored before the flag is set, so when the update sees the flag the reply
		/// is already in place.
		/// </summary>
		private void CallbackOfResponse(JsonObject response)
		{
			MobageClientDataBetweenStates.Instance.Write(">>>[callback]" + base.GetType() + "::" + response);
			this._completedMessage = response;
			this._completedFlag = true;
		}
	}
}
