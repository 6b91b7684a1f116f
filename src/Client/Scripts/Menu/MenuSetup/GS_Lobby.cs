/*
 * Game state that shows the lobby menu on entry and unloads it on leave; its update does nothing.
 */
using UnityEngine;

public class GS_Lobby : GameState
{
    public override string Name{ get { return "GS_Lobby"; } }

	public GS_Lobby()
    {

	}

	public override void OnEnterState(params object[] Params)
    {
        Singleton<MenuLobby>.ins.Show();
	}

	public override void OnUpdate()
    {
	}
	
	public override void OnLeaveState(GameState newState)
    {
        Singleton<MenuLobby>.ins.Unload();
	}
}
