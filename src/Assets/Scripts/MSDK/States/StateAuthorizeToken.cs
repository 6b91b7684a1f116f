/*
 * Sends the temporary OAuth token, which an earlier state stored in the shared data, to the Mobage
 * auth API and moves the state machine on the result. The SDK callbacks only record flags, a
 * message key, an error action and a failure count. The per-frame update reads those flags and
 * clears them so each result is handled once. On success it stores the verifier in the shared data
 * and arouses StateAuthorizeTokenCompleted. On failure it arouses StateAuthorizeTokenFailed and
 * shows a message box whose button either restarts at StateConnect or quits.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateAuthorizeToken : AbstractState
	{
		private enum ErrorAction
		{
			DefaultQuit,
            Retry
        }

		/// <summary>
		/// Maps each error choice to the message box button action: DefaultQuit closes the
		/// application, and Retry arouses StateConnect so the whole connect flow runs again.
		/// </summary>
		private readonly Dictionary<StateAuthorizeToken.ErrorAction, Action> _errorActions;
        private bool _completedFlag;
		private string _completedMessage;
		private StateAuthorizeToken.ErrorAction _errorActionType;
		private string _errorMessage;
		private bool _failedFlag;
		/// <summary>
		/// Counts failures reported by the error callback; any success callback resets it to zero,
		/// including one with an empty response.
		/// </summary>
		private int _retryTimes;

		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					this._completedFlag = false;
					this._failedFlag = false;
					// Reads the oauth_token entry from the response stored by the temporary
					// credential step, so that response must already be in the shared data when
					// this state is entered.
					string value = MobageClientDataBetweenStates.Instance.RequestTemporaryCredentialResponse["oauth_token"].ToString();
                    MobageClientDataBetweenStates.Instance.Write(">>>[input]" + base.GetType() + "::" + value);
					MobageAuth.authorizeToken(value, new AuthCallBackLib.OnSuccess(this.CallbackOfSuccesful), new AuthCallBackLib.OnError(this.CallbackOfFailed));
				};
			}
		}

		public override Action OnUpdateAction
		{
			get
			{
				return delegate
				{
					// Success needs completed set and failed clear; both flags are cleared before
					// arousing, so the transition fires only once.
					if (this._completedFlag && !this._failedFlag)
					{
                        this._completedFlag = false;
                        this._failedFlag = false;
                        MobageClientDataBetweenStates.Instance.AuthVerifier = this._completedMessage;
                        base.Parent.Arouse(typeof(StateAuthorizeTokenCompleted));
					}
					else
					{
						// Waits until a callback has set failed without completed.
						if (this._completedFlag || !this._failedFlag)
						{
							return;
						}
                        this._completedFlag = false;
                        this._failedFlag = false;
                        base.Parent.Arouse(typeof(StateAuthorizeTokenFailed));
						// Exact match on the count since the last success: 1 shows the stored
						// retry box, 2 shows the quit box, and 3 shows the retry box again.
						if (this._retryTimes == 2)
						{
							Singleton<MenuMessageBox>.ins.Show(base.GetType() + "_CallbackOfFailedRestart", string.Empty, UIWidget.Pivot.Center, this._errorActions[StateAuthorizeToken.ErrorAction.DefaultQuit], 0, E_ModalLayer.System);
						}
						else
						{
							Singleton<MenuMessageBox>.ins.Show(this._errorMessage, string.Empty, UIWidget.Pivot.Center, this._errorActions[this._errorActionType], 0, E_ModalLayer.System);
						}
					}
				};
			}
		}

		private StateAuthorizeToken()
		{
			this._retryTimes = 0;
			this._completedFlag = false;
			this._failedFlag = false;
			this._errorActions = new Dictionary<StateAuthorizeToken.ErrorAction, Action>
			{
				{
					StateAuthorizeToken.ErrorAction.DefaultQuit,
					new Action(UnityEngine.Application.Quit)
				},
				{
					StateAuthorizeToken.ErrorAction.Retry,
					delegate
					{
						base.Parent.Arouse(typeof(StateConnect));
					}
				}
			};
		}

		private void CallbackOfSuccesful(string response)
		{
            this._retryTimes = 0;
            MobageClientDataBetweenStates.Instance.Write(">>>[success]" + base.GetType() + "::" + response);
            // A null or empty response counts as a failure with Retry, but the failure count stays
            // at the zero it was just reset to.
            if (string.IsNullOrEmpty(response))
			{
                this._completedFlag = false;
                this._failedFlag = true;
				this._errorMessage = base.GetType() + "_CallbackOfSuccesfulResponseNull";
				this._errorActionType = StateAuthorizeToken.ErrorAction.Retry;
				return;
			}
            this._completedFlag = true;
            this._failedFlag = false;
            this._completedMessage = response;
		}

		private void CallbackOfFailed(MobageError response)
		{
            this._completedFlag = false;
            this._failedFlag = true;
            // Raised before the update reads it, so a second failure in a row is seen as 2 by the
            // next update.
            this._retryTimes++;
            MobageClientDataBetweenStates.Instance.Write(">>>[error]" + base.GetType() + "::" + response.code + "@" + response.description);
            this._errorMessage = base.GetType() + "_CallbackOfFailed";
            this._errorActionType = StateAuthorizeToken.ErrorAction.Retry;
		}
	}
}
