/*
 * An NPC state that does nothing: enter, execute, exit and Update are empty, and every telegraph
 * gets false.
 */
using UnityEngine;
using Fabric;

//NPCMachine
public class NPCStateIdle : State<NPCController>
{
	public override void Enter(NPCController pNPCController)
	{
	}
	public override void Execute(NPCController pNPCController)
	{
	}
	public override void Exit(NPCController pNPCController)
	{
	}
	public override bool OnMessage(NPCController pNPCController, Telegraph telegraph)
	{
		return false;
	}
	void Update()
	{
	}
}
