using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	/// <summary>
	/// Has no actions. What happens next is decided by the dialog StateAuthorizeToken shows.
	/// </summary>
	internal sealed class StateAuthorizeTokenFailed : AbstractState
	{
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
				return null;
			}
		}
	}
}
