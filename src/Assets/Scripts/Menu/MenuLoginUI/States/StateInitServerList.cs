/*
 * Picks a game server after SDK credentials are obtained and arouses StateLoginUIAfterInit once
 * its address is set. It tries, in order, the saved SELECTED_SERVER id, the server reported as
 * latest, and then a server chosen from the list by the numeric user id. Each success saves the
 * chosen id. When the chosen server cannot be applied, or no servers are known, a message leads
 * back to StateGetMobageCredential.
 */
using System;
using Assets.Scripts.FSM;
using SimpleJson;

namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    using MobageUnity.UIFramework;
    using G = UnityEngine.GameObject;
    using Random = UnityEngine.Random;
    using PP = UnityEngine.PlayerPrefs;

    internal sealed class StateInitServerList : AbstractState
    {
        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    if (!string.IsNullOrEmpty(PP.GetString("SELECTED_SERVER")))
                    {
                        var id = PP.GetString("SELECTED_SERVER");
                        if (MobageClient.Instance.SetIPAndPortFromServersList(id))
                        {
                            Parent.Arouse(typeof(StateLoginUIAfterInit));
                            return;
                        }

                        // A saved id that can no longer be applied is cleared, so later runs do
                        // not try it again.
                        PP.SetString("SELECTED_SERVER",string.Empty);
                    }

                    var latestServerInfo = MobageClient.Instance.GetLatestServerInfo();

                    if (latestServerInfo != null)
                    {
                        if (MobageClient.Instance.SetIPAndPortFromServersList(latestServerInfo.id))
                        {
                            PP.SetString("SELECTED_SERVER", latestServerInfo.id);
                            Parent.Arouse(typeof(StateLoginUIAfterInit));
                            return;
                        }

                        // When the latest server fails to apply, the flow ends here; the list
                        // fallback below is not tried.
                        Singleton<MenuMessageBox>.ins.Show(GetType() + ">latestServerInfo.2", string.Empty, UIWidget.Pivot.Center,
                                                           () => Parent.Arouse(typeof(StateGetMobageCredential)), 0, E_ModalLayer.System);
                        return;
                    }
                    
                    int userId;
                    // A non-numeric user id falls back to 0, which selects the first server.
                    if (!int.TryParse(MobageClient.Instance.UserId, out userId))
                    {
                        userId = 0;
                    }

                    if (MobageClient.Instance.ServersInfo != null && MobageClient.Instance.ServersInfo.Count > 0)
                    {
                        // Spreads users over servers by id: with user id 7 and 3 servers, 7 % 3 =
                        // 1 picks the second entry.
                        var randIndex = userId % MobageClient.Instance.ServersInfo.Count;
                        var randServerInfo = MobageClient.Instance.ServersInfo[randIndex];

                        if (MobageClient.Instance.SetIPAndPortFromServersList(randServerInfo.id))
                        {
                            PP.SetString("SELECTED_SERVER", randServerInfo.id);
                            Parent.Arouse(typeof(StateLoginUIAfterInit));
                            return;
                        }

                        Singleton<MenuMessageBox>.ins.Show(GetType() + ">latestServerInfo==null.2", string.Empty, UIWidget.Pivot.Center,
                                                           () => Parent.Arouse(typeof(StateGetMobageCredential)), 0, E_ModalLayer.System);
                    }
                    else
                    {
                        // Reached when there is no server list, or it is empty.
                        Singleton<MenuMessageBox>.ins.Show(GetType() + ">latestServerInfo==null.3", string.Empty, UIWidget.Pivot.Center,
                                                           () => Parent.Arouse(typeof(StateGetMobageCredential)), 0, E_ModalLayer.System);
                    }
                });
            }
        }

        public override Action OnUpdateAction { get { return null; } }
    }
}
