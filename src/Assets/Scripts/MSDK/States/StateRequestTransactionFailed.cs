/*
 * Entering clears the in-doing status flag on the MobageClient container of the parent machine;
 * the state has no per-frame work.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateRequestTransactionFailed : AbstractState
	{
		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					base.Parent.GetContainer<MobageClient>().ClearInDoingStatusFlag();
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
