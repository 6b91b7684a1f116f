/*
 * Plays a dialogue, grants one fixed maid, plays a second dialogue, then shows the common reward.
 * After that it switches the music, reports step 9 to WWWConnect and ends the tutorial.
 */
using UnityEngine;
using System.Collections;

using Mobage;
using TellaTec;
using TellaTec.Net;

public class BGB2_Carriage : TutorialBeforeMission
{
	public BGB2_Carriage () {}

	protected override IEnumerator GuideProcess () 
	{
		MonoSingleton<AudioManager>.ins.StopBGM ();

		bool waiting = true;

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (17, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;

		int maidID = 3009;

		Singleton<MenuGetMaid>.ins.Show (new int[]{maidID});
		Singleton<MenuGetMaidAnim>.ins.Show (new int[]{maidID});
		// Both menus are opened with the same ID, but only MenuGetMaid is polled; the animation
		// screen's state is not checked.
		while (Singleton<MenuGetMaid>.ins.IsShown)
			yield return null;

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (21, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;

		//显示奖励
		Singleton<MenuMissionResult>.ins.Show(BeginnerGuideManager.CommonReward,null);
		while (Singleton<MenuMissionResult>.ins.IsShown)
			yield return null;

		MonoSingleton<AudioManager>.ins.PlayBGM ("BGM_LobbyExplore");

		//教学全部完成
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",9);

		//这一章的教程结束
		OnTutorialEnd ();
	}


	/// <summary>
	/// Plays only the first dialogue.
	/// </summary>
	protected override IEnumerator RecallProcess ()
	{
		MonoSingleton<AudioManager>.ins.StopBGM ();

		bool waiting = true;
		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (17, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;


		MonoSingleton<AudioManager>.ins.PlayBGM ("BGM_LobbyExplore");
		OnTutorialEnd ();
	}
}
