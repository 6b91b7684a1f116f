/*
 * Fetches the current Mobage user with five fields and checks that its id matches the user id
 * already held by the MobageClient container. The callbacks only store the result or an error key,
 * along with flags. On a match, the update stores the name and id and arouses
 * StateGetUserInfoCompleted. Otherwise it reports the error key through SetInitSDKFailed and
 * arouses StateGetUserInfoFailed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateGetUserInfo : AbstractState
	{
		private bool _completedFlag;
		private MobageUser _completedMessage;
		private string _errorMessage;
		private bool _failedFlag;

		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					this._completedFlag = false;
					this._failedFlag = false;
					MobagePeople.getCurrentUser(new List<string>
					{
						"id",
						"age",
						"displayName",
						"thumbnailUrl",
						"hasApp"
					}, new PeopleUserCallBackLib.OnSuccess(this.CallBackOfSuccess), new PeopleUserCallBackLib.OnError(this.CallBackOfError));
				};
			}
		}

		public override Action OnUpdateAction
		{
			get
			{
				return delegate
				{
					if (this._completedFlag && !this._failedFlag)
					{
						this._completedFlag = false;
						this._failedFlag = false;
						// A mismatch turns the success into a failure: the flags are set to failed
						// here, and the failure branch handles it on the next update call.
						if (base.Parent.GetContainer<MobageClient>().UserId != _completedMessage.id)
						{
							this._completedFlag = false;
							this._failedFlag = true;
							this._errorMessage = base.GetType() + "_UserIDNotMatched";
						}
						else
						{
							base.Parent.GetContainer<MobageClient>().SetUserNameAndID(this._completedMessage.displayName, this._completedMessage.id);
							base.Parent.Arouse(typeof(StateGetUserInfoCompleted));
						}
					}
					else
					{
						if (this._completedFlag || !this._failedFlag)
						{
							return;
						}
						this._completedFlag = false;
						this._failedFlag = false;
						base.Parent.GetContainer<MobageClient>().SetInitSDKFailed(this._errorMessage);
						base.Parent.Arouse(typeof(StateGetUserInfoFailed));
					}
				};
			}
		}

		private StateGetUserInfo()
		{
            this._completedFlag = false;
			this._failedFlag = false;
		}

		private void CallBackOfSuccess(MobageUser result)
		{
            this._completedFlag = true;
            this._failedFlag = false;
            this._completedMessage = result;
		}

		private void CallBackOfError(MobageError errorMessage)
		{
            // The SDK error is not inspected; every error maps to the same message key.
            this._completedFlag = false;
            this._failedFlag = true;
            this._errorMessage = base.GetType() + "_CallBackOfError";
		}
	}
}
