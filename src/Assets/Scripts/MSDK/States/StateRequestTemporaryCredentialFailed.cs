/*
 * Entering disconnects the shared Pomelo client when there is one, which closes the connection the
 * failed request used; the state has no per-frame work.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateRequestTemporaryCredentialFailed : AbstractState
	{
		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					if (MobageClientDataBetweenStates.Instance.PomeloClient != null)
					{
						MobageClientDataBetweenStates.Instance.PomeloClient.disconnect();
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
