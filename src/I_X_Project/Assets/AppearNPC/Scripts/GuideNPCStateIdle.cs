using UnityEngine;

/// <summary>
/// Guide NPC state idle.
/// </summary>
public class GuideNPCStateIdle : State<GuideNPCController>
{
	/// <summary>
	/// The m_instance.
	/// </summary>
	private static GuideNPCStateIdle mInstance;
	/// <summary>
	/// Instance this instance.
	/// </summary>
	public static GuideNPCStateIdle Instance(){
		// One shared instance serves every controller, so it holds no per-NPC data; Talk compares
		// against it by reference.
		if(mInstance == null){
			mInstance = new GuideNPCStateIdle();
		}
		return mInstance;
	}
	/// <summary>
	/// Enter the specified pNPCController.
	/// </summary>
	/// <param name="pNPCController">P NPC controller.</param>
	public override void Enter(GuideNPCController pNPCController)
	{
		if(pNPCController.Photo == null)
		{
			string message = "texture photo is null";
			Singleton<MenuMessageBox>.ins.Show(message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			Debug.LogError(message);
		}
		// Dims the photo to 44 % grey to show that this NPC is not the one speaking.
		pNPCController.Photo.color = new Color(0.44f, 0.44f, 0.44f);

		Vector3 p = pNPCController.CacheTransform.localPosition;
		// Moves the NPC back to depth 0.
		p.z = 0;
		pNPCController.CacheTransform.localPosition = p;

		ContentAppearNew new_content = pNPCController.Content;
		// Hides the bubble (scale 0) so the next Show plays the appear clip from the start.
		new_content.Reset();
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
		return false;
	}
}
