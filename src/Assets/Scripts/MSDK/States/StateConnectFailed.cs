/*
 * Entered after a failed or timed-out connection. It disconnects the Pomelo client kept in the
 * shared data when one is still present, and it has no per-frame work.
 */
using Assets.Scripts.FSM;
using System;
using Pomelo.DotNetClient;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateConnectFailed : AbstractState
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
