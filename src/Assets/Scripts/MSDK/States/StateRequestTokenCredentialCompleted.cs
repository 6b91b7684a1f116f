/*
 * Passes straight through: entering arouses StateEndConnectMobageSDK, and the state has no
 * per-frame work.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateRequestTokenCredentialCompleted : AbstractState
	{
		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					base.Parent.Arouse(typeof(StateEndConnectMobageSDK));
				};
			}
		}

		public override Action OnUpdateAction
		{
			get
			{
				return null;
			}
		}
	}
}
