using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	/// <summary>
	/// Pass-through state: on entry it moves straight on to StateRequestTokenCredential.
	/// </summary>
	internal sealed class StateAuthorizeTokenCompleted : AbstractState
	{
		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					base.Parent.Arouse(typeof(StateRequestTokenCredential));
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
