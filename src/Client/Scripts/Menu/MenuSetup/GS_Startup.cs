/*
 * Game state that unloads every menu, paints the camera background black and shows the login menu
 * on entry; update and leave do nothing.
 */
using UnityEngine;

public class GS_Startup : GameState
{
	public override string Name	{ get { return "GS_Startup"; } }

	public GS_Startup()
    {

	}

	public override void OnEnterState(params object[] Params)
    {
        MenuManager.ins.UnloadAllMenus();
        Camera.main.backgroundColor = Color.black;

        Singleton<MenuLogin>.ins.Show();
	}

	public override void OnUpdate()
    {
	}
	
	public override void OnLeaveState(GameState newState)
    {
	}
}
