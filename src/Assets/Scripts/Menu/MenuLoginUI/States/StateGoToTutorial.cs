/*
 * Leaves the login flow for GS_Tutorial: it changes the game state, hides the connecting overlay,
 * uninitializes the login state machine and unloads the login menu.
 */
using System;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    internal sealed class StateGoToTutorial : AbstractState
    {
        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Tutorial));
                    Singleton<MenuConnecting>.ins.Hide();
                    Parent.Uninit();
                    Singleton<MenuLogin>.ins.Unload();
                });
            }
        }

        public override Action OnUpdateAction { get { return null; } }
    }
}
