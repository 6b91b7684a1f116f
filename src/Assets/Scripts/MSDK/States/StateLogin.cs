/*
 * Waits for the Mobage login result from the platform login listener, which is registered once
 * when the state is constructed rather than on each entry. The listener callbacks set a single
 * result value. On success, the per-frame update stores the user id and arouses
 * StateLoginCompleted. On cancel or error, it reports the message key through SetInitSDKFailed and
 * arouses StateLoginFailed.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateLogin : AbstractState
	{
		private enum LoginState
		{
			None,
			LoginSuccessfull,
			LoginRequired,
			LoginFailed
		}
		private const int CurrenctSelecetedRegion = 2;
		/// <summary>
		/// Holds the latest callback result; the update resets it to None after acting on it, so
		/// each result is acted on once.
		/// </summary>
		private StateLogin.LoginState _completedFlag;
		private string _completedMessage;
		private string _errorMessage;

		public override Action OnEnterAction
		{
			get
			{
				return null;
			}
		}

		public override Action OnUpdateAction
		{
			get
			{
				return delegate
				{
					if (this._completedFlag == LoginState.LoginSuccessfull)
					{
						this._completedFlag = LoginState.None;
						base.Parent.GetContainer<MobageClient>().SetUserID(this._completedMessage);
						base.Parent.Arouse(typeof(StateLoginCompleted));
					}
					else
					{
						// None and LoginRequired both leave the state waiting; only success or
						// failure causes a transition.
						if (this._completedFlag != LoginState.LoginFailed)
						{
							return;
						}
						this._completedFlag = LoginState.None;
						base.Parent.GetContainer<MobageClient>().SetInitSDKFailed(this._errorMessage);
						base.Parent.Arouse(typeof(StateLoginFailed));
					}
				};
			}
		}

		private StateLogin()
		{
            this._completedFlag = LoginState.None;
			// Registered in the constructor, so the listeners stay attached for the life of this
			// object rather than each time the state is entered; the dashboard listener has an
			// empty body.
			MobagePlatform.addLoginListener(new AddLoginCallBackLib.onLoginComplete(this.CallBackOfLoginSuccess), new AddLoginCallBackLib.onLoginRequired(this.CallBackOfLoginRequired), new AddLoginCallBackLib.onCancel(this.CallBackOfLoginCancel), new AddLoginCallBackLib.onError(this.CallBackOfLoginError));
			MobagePlatform.addDashBoardListener(delegate
			{
			});
		}

		private void CallBackOfLoginSuccess(string result)
		{
			this._completedFlag = LoginState.LoginSuccessfull;
			this._completedMessage = result;
		}

		private void CallBackOfLoginRequired()
		{
            this._completedFlag = LoginState.LoginRequired;
		}

		private void CallBackOfLoginCancel()
		{
            this._completedFlag = LoginState.LoginFailed;
			this._errorMessage = base.GetType() + "_CallBackOfLoginCancel";
		}

		private void CallBackOfLoginError(MobageError error)
		{
            this._completedFlag = LoginState.LoginFailed;
            this._errorMessage = base.GetType() + "_CallBackOfLoginError";
		}
	}
}
