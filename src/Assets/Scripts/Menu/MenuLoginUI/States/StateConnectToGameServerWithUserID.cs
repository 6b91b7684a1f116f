/*
 * Login state that connects to the game server and picks the next state from the result. On entry
 * it connects either with a user name and password kept in PlayerPrefs or, when the GameDefine
 * flag is set, with the platform client's user id. WWWConnect answers through OnLogIn, OnRegister
 * or OnFailed. A successful login leads to StateGetFPEX and a successful register to
 * StateGoToTutorial. Every error shows a box whose close either retries this state or quits the
 * app.
 */
using System;
using UnityEngine;
using Assets.Scripts.FSM;
using Mobage;


namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    internal sealed class StateConnectToGameServerWithUserID : AbstractState
    {
        private readonly System.Action _retryAction;

        internal StateConnectToGameServerWithUserID()
        {
            // Retry shows the connecting menu and re-enters this same state, which reruns the
            // connect in OnEnterAction.
            _retryAction = () =>
            {
                Singleton<MenuConnecting>.ins.Show();
                Parent.Arouse(typeof(StateConnectToGameServerWithUserID));
            };
        }

        public override System.Action OnEnterAction
        {
            get
            {
                return () =>
                {
                    if (!Singleton<GameDefine>.ins.MOBAGE)
                    {
                        MonoSingleton<WWWConnect>.ins.Connect(PlayerPrefs.GetString("CK_USER_NAME"), PlayerPrefs.GetString("CK_USER_PW"), OnLogIn, OnRegister, OnFailed);
                    }
                    else
                    {
                        MonoSingleton<WWWConnect>.ins.Connect(
                        MobageClient.Instance.UserId, "1234",
                        OnLogIn,
                        OnRegister,
                        OnFailed
                        );
                    }
                };
            }
        }

        public override System.Action OnUpdateAction
        {
            get
            {
                return null;
            }
        }

        #region Event Handler

        private void OnLogIn(SimpleJson.JsonObject data)
        {
            if (data == null)
            {
                // A null reply uses the fixed code -2000 in a message key built from this type's
                // name.
                Singleton<MenuMessageBox>.ins.Show(GetType() + "_ERR_-2000", string.Empty, UIWidget.Pivot.Center, _retryAction);
            }
            else if (data.IsError())
            {
                Singleton<MenuMessageBox>.ins.Show(GetType() + "_ERR_" + data.GetErrorCode(), string.Empty, UIWidget.Pivot.Center, _retryAction);
            }
            else
            {
                // Replaces any leftover login messages with the _announce marker, so the lobby's
                // first queued message opens the announcement.
                Singleton<MenuLobby>.ins.m_loginMessage.Clear();
                Singleton<MenuLobby>.ins.m_loginMessage.Add(new LoginMessage { m_message = "_announce" });
                Parent.Arouse(typeof(StateGetFPEX));
            }
        }

        private void OnRegister(SimpleJson.JsonObject data)
        {

            if (data == null)
            {
                Singleton<MenuMessageBox>.ins.Show(GetType() + "_ERR_-2000", string.Empty, UIWidget.Pivot.Center, _retryAction);
            }
            else if (data.IsError())
            {
                Singleton<MenuMessageBox>.ins.Show(GetType() + "_ERR_" + data.GetErrorCode(), string.Empty, UIWidget.Pivot.Center, _retryAction);
            }
            else
            {
                Parent.Arouse(typeof(StateGoToTutorial));
            }
        }

        private void OnFailed(string errorString, bool needRestart = false)
        {
            // needRestart makes closing the box quit the application instead of retrying.
            Singleton<MenuMessageBox>.ins.Show(GetType() + "_" + errorString, string.Empty, UIWidget.Pivot.Center, needRestart ? new System.Action(Application.Quit) : _retryAction);
        }
        #endregion
    }
}
