/*
 * Battle game state whose enter, update and leave hooks all do nothing; it supplies only its name.
 */
using UnityEngine;

public class GS_Battle : GameState
{
	public override string Name	{ get { return "GS_Battle"; } }

	public GS_Battle()
    {

	}

	public override void OnEnterState(params object[] Params)
    {
	}

	public override void OnUpdate()
    {
	}
	
	public override void OnLeaveState(GameState newState)
    {
	}
}
