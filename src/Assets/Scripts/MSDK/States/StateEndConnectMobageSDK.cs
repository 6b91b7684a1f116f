/*
 * Closes the connect flow: on entry it calls SetConnectSDKCompletedFlag on the MobageClient
 * container, arouses nothing further, and has no per-frame work.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateEndConnectMobageSDK : AbstractState
	{
		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					base.Parent.GetContainer<MobageClient>().SetConnectSDKCompletedFlag();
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
