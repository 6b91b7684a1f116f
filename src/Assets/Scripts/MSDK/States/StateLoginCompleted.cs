/*
 * On entry it sets the menubar position through MobageCNService, then arouses StateGetUserInfo to
 * fetch and check the user; it has no per-frame work.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateLoginCompleted : AbstractState
	{
		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					MobageCNService.setMenubarPosition("2");
					base.Parent.Arouse(typeof(StateGetUserInfo));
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
