/*
 * Passes straight through: entering arouses StateEndMobageSDKTransaction, and the state has no
 * per-frame work.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateRequestTransactionCompleted : AbstractState
	{
		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					base.Parent.Arouse(typeof(StateEndMobageSDKTransaction));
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
