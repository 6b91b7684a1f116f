using UnityEngine;

/// <summary>
/// Guide NPC state talk.
/// </summary>
public class GuideNPCStateTalk : State<GuideNPCController>
{
	/// <summary>
	/// The m_instance.
	/// </summary>
	private static GuideNPCStateTalk mInstance;
	/// <summary>
	/// Instance this instance.
	/// </summary>
	public static GuideNPCStateTalk Instance(){
		// One lazily created instance is shared by every controller, so any per-NPC data has to
		// stay on the controller.
		if(mInstance == null){
			mInstance = new GuideNPCStateTalk();
		}
		return mInstance;
	}
	/// <summary>
	/// Enter the specified pNPCController.
	/// </summary>
	/// <param name="pNPCController">P NPC controller.</param>
	public override void Enter(GuideNPCController pNPCController)
	{
		// Full brightness undoes the 0.44 grey set when entering Idle.
		pNPCController.Photo.color = Color.white;
	}
	/// <summary>
	/// Execute the specified pNPCController.
	/// </summary>
	/// <param name="pNPCController">P NPC controller.</param>
	public override void Execute(GuideNPCController pNPCController){
	}
	/// <summary>
	/// Exit the specified pNPCController.
	/// </summary>
	/// <param name="pNPCController">P NPC controller.</param>
	public override void Exit(GuideNPCController pNPCController){
	}
	/// <summary>
	/// Ons the message.
	/// </summary>
	/// <returns><c>true</c>, if message was ond, <c>false</c> otherwise.</returns>
	/// <param name="pNPCController">P NPC controller.</param>
	/// <param name="telegraph">Telegraph.</param>
	public override bool OnMessage(GuideNPCController pNPCController, Telegraph telegraph){
		// This state does not consume any message.
		return false;
	}
}
