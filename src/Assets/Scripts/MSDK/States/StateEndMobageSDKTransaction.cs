/*
 * Ends a transaction. On entry it first marks the current transaction completed on the
 * MobageClient container. It then invokes the TransactionFinishedAction from the shared data only
 * when one is set, so the callback already sees the transaction marked complete.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateEndMobageSDKTransaction : AbstractState
	{
		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					base.Parent.GetContainer<MobageClient>().SetCurrentTransactionCompleted();
                    if (MobageClientDataBetweenStates.Instance.TransactionFinishedAction != null)
                    {
                        MobageClientDataBetweenStates.Instance.TransactionFinishedAction();
                    }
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
