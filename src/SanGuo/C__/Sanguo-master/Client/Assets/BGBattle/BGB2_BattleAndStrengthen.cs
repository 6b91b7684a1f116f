/*
 * Runs one chapter of a guided tutorial as a single coroutine: story dialogue, a recorded battle
 * replayed with scripted pauses, a recruit screen, lobby and album prompts, then a strengthen and
 * evolve walkthrough. Each step opens a prompt or dialogue whose completion callback either sends
 * the message for the button the prompt points at to a menu controller, or clears a flag. The
 * coroutine then polls IsShown or that flag every frame before going on, so the steps run strictly
 * in order. The local waiting flag is reused, and it is set true before each Show whose callback
 * clears it. Progress is reported to WWWConnect under chapter 4 with a rising step index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Mobage;
using TellaTec;
using TellaTec.Net;

/// <summary>
/// GuideProcess is the full guided run; RecallProcess is a shorter sequence. Both finish by calling
/// OnTutorialEnd.
/// </summary>
public class BGB2_BattleAndStrengthen : TutorialBehaviour
{
	public BGB2_BattleAndStrengthen () {}

	protected override IEnumerator GuideProcess () 
	{
		MonoSingleton<AudioManager>.ins.StopBGM ();

		// Obtains the TutorialLib instance from this prefab path before any Find lookup. The
		// return value is not kept because every later call goes through ins.
		MonoSingleton<TutorialLib>.GetInstance ("Prefabs/TutorialEditor");

		bool waiting = true;

		// This runs before any maid list appears. Later steps click the entry at index 0 of such
		// lists, so what that entry is depends on this stored preference.
		PlayerPrefs.SetString("MAID_SORT","MAID_SortByGotcha");

		Singleton<MenuMissionStart>.ins.Show (4);
		while (Singleton<MenuMissionStart>.ins.IsShown)
			yield return null;

		// Step indices for chapter 4 rise by one from 0 to 25 through the run, then jump to 30 for
		// the final report.
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,0);

		waiting = true;
		// The callback clears waiting, and the loop below polls it once per frame; without the
		// loop, the battle setup would start while the dialogue is still open.
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (5, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;

		// The asset must exist: the as cast yields null otherwise, and textAsset.bytes then
		// throws.
		TextAsset textAsset = Resources.Load ("Battle/battle_2") as TextAsset;
		BattleLog battleLog = textAsset.bytes.FromProtoBuff<BattleLog> ();

		// Assumes team 1 holds at least two fighters. The captain skill is taken from the
		// configured maid whose id is 2006, so Find must match one entry or leaderSkillID is read
		// from null.
		battleLog.m_init.m_team1Init.m_fighters [0].m_maidID = 2006;
		battleLog.m_init.m_team1Init.m_fighters [1].m_maidID = 1019;
		battleLog.m_init.m_team1Init.m_captainSkill = StaticConfigure.ins.maids.Find (x => x.id == 2006).leaderSkillID;

		// The log goes through JFBattle after the fighter swap and before the pauses are inserted,
		// so the simulation sees the new team but not the pause actions. m_roundList must hold at
		// least two rounds when the next lines run.
		JFBattle battle = new JFBattle ();
		battle.Init (battleLog.m_init);
		battle.DoBattle (battleLog);

		// Puts a Pause at the front of the first and second rounds. The two waits on m_paused
		// further down are each released by a prompt callback that sets m_paused back to false.
		battleLog.m_roundList[0].m_actionList.Insert (0, BattleAction.Pause);
		battleLog.m_roundList[1].m_actionList.Insert (0, BattleAction.Pause);

		// Level and experience are copied in after the simulation, so they only affect what the
		// log carries into StartTutorialBattle.
		battleLog.m_init.m_playerLv = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv;
		battleLog.m_init.m_playerExp = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.exp;

		//战斗开始
		waiting = true;
		// The battle starts without blocking. Its callback clears waiting when the battle reports
		// back, but that flag is not polled until every in-battle prompt is done.
		BattleProxy.StartTutorialBattle(battleLog, false, delegate(BattleLog x) {
			waiting = false;
		});

		//战斗里的剧情
		TutorialCommand command = MonoSingleton<TutorialLib>.ins.Find("ep4_1");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 1.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		// A separate flag is needed here because waiting is still owned by the battle callback;
		// reusing it would let the battle's end clear it instead of the click.
		bool waitingClick = true;
		command = MonoSingleton<TutorialLib>.ins.Find("ep4_1_2");
		// The ep4_1_2 callback opens ep4_1_3, so the second prompt appears only after the first
		// completes. The captured command variable is reassigned inside that callback.
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			command = MonoSingleton<TutorialLib>.ins.Find("ep4_1_3");
			Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
				waitingClick = false;
			}, 0);
		}, 0);
		while (waitingClick)
			yield return null;

		// Neither chained callback unloads the tutorial menu, so it is closed once here after
		// both.
		Singleton<MenuCommonTutorial>.ins.Unload();


		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,1);

		command = MonoSingleton<TutorialLib>.ins.Find("ep4_2");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			// DontRequireReceiver lets the send go through with no error when no handler named
			// OnBattle exists on that controller.
			Singleton<MenuBattlePrepare>.ins.m_menuCtrl.SendMessage("OnBattle",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		// The null check is needed because the battle view may not exist yet right after OnBattle.
		// The loop ends at the first inserted Pause.
		while (BattleView.CurView == null || !BattleView.CurView.m_paused)
			yield return null;
		
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,2);

		command = MonoSingleton<TutorialLib>.ins.Find("ep4_11");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			// Clearing m_paused resumes the battle. The loop further down then waits for it to
			// stop at the second inserted Pause.
			BattleView.CurView.m_paused = false;
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		while (!BattleView.CurView.m_paused)
			yield return null;
		
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,3);

		command = MonoSingleton<TutorialLib>.ins.Find("ep4_12");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			// Speed-up is switched on before the battle resumes for the rest of the fight.
			Singleton<MenuBattle>.ins.SetSpeedUp(true);
			BattleView.CurView.m_paused = false;
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		// Waits for the StartTutorialBattle callback, which means the battle has finished.
		while (waiting)
			yield return null;
		
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,4);

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (6, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;

		MonoSingleton<AudioManager>.ins.PlayBGM ("BGM_StoryGentle");

		//打完了，出抽卡汇报
		Singleton<MenuMaidCatch>.ins.Show (new int[]{2013});
		command = MonoSingleton<TutorialLib>.ins.Find("ep5_5");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidCatch>.ins.m_menuCtrl.SendMessage("ClickMaidByIndex",0,SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.3f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,5);

		command = MonoSingleton<TutorialLib>.ins.Find("ep5_6");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidCatch>.ins.m_menuCtrl.SendMessage("ClickTutorialContact",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,6);
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep5_7");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidCatch>.ins.m_menuCtrl.SendMessage("ClickTutorialOK",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,7);

		//等召唤动画
		while (Singleton<MenuGetMaidAnim>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,8);

		//最后提示更换
		command = MonoSingleton<TutorialLib>.ins.Find("ep5_8");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidCatch>.ins.m_menuCtrl.SendMessage("FinishTutorial",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;


		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,9);

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (7, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,10);

		MonoSingleton<AudioManager>.ins.PlayBGM ("BGM_StoryGentle");
            
		//进入主界面
		Singleton<MenuLobby>.ins.Show ();
		Singleton<MenuLobby>.ins.ActiveStoneMaid();
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_0_1");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,11);

		//剧情提示
		Singleton<MenuLobby>.ins.m_menuCtrl.m_pageCtrl.SetHeight(688f);
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_0_2");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuCommonTutorial>.ins.Unload();
			// Unlike most callbacks, this one unloads the prompt before sending OnSoulSub to the
			// lobby controller.
			Singleton<MenuLobby>.ins.m_menuCtrl.SendMessage("OnSoulSub",SendMessageOptions.DontRequireReceiver);
		}, 1);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,12);

		command = MonoSingleton<TutorialLib>.ins.Find("ep6_0_3");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.7f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,13);

		//关掉专辑
		Singleton<MenuLobby>.ins.m_menuCtrl.SendMessage("OnSoulBack",SendMessageOptions.DontRequireReceiver);

		//进入强化界面
		Singleton<MenuMaidStrengthen>.ins.Show ();
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_0");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.3f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,14);


		// Shows the get-maid animation for a fixed ID and blocks until it closes.
		Singleton<MenuGetMaidAnim>.ins.Show (new int[]{102});

		while (Singleton<MenuGetMaidAnim>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,15);
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_1");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			// From here the prompts alternate between the strengthen screen and the maid selection
			// menu: open the target slot, pick index 0, confirm, then do the same for the material
			// slot, then confirm the strengthen.
			Singleton<MenuMaidStrengthen>.ins.m_menuCtrl.SendMessage("OpenTutorialTarget",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.3f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
	
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,16);
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_2");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("ClickMaidByIndex",0,SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 1.2f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,17);
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_3");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("OnOK",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,18);
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_4");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidStrengthen>.ins.m_menuCtrl.SendMessage("OpenTutorialMaterial",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 1.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,19);
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_5");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("ClickMaidByIndex",0,SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 1.2f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,20);
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_6");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("OnOK",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,21);
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_7");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidStrengthen>.ins.m_menuCtrl.SendMessage("OnTutorialOK",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 1.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,22);
		
		// Either animation may follow OnTutorialOK. The loop waits until neither is showing.
		while (Singleton<MenuStrengthenAnim>.ins.IsShown || Singleton<MenuEvolveAnim>.ins.IsShown)
			yield return null;
	    
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,23);
	    
		waiting = true;
		// The evolve screen stays open under the next three prompts. Its callback clears waiting,
		// but that flag is only checked after ep6_10 closes, so it may complete at any point
		// before then.
		Singleton<MenuEvolveTutorial>.ins.Show (delegate {
			waiting = false;
		});
        
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_8");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 1.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
	    
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_9");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
	    
		command = MonoSingleton<TutorialLib>.ins.Find("ep6_10");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
	    
		while (waiting)
			yield return null;
	    
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,24);
        
		waiting = true;
		// Both menus are unloaded inside the fade callback, while the screen is black. FadeOut
		// then starts, and waiting clears so the coroutine goes on.
		Singleton<MenuBlackScreen>.ins.FadeIn (Color.black, delegate {
			Singleton<MenuEvolveTutorial>.ins.Unload ();
			Singleton<MenuMaidStrengthen>.ins.Unload();
			Singleton<MenuBlackScreen>.ins.FadeOut ();
			waiting = false;
		});
		while (waiting)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,25);

		MonoSingleton<AudioManager>.ins.PlayVOX ("2001_04", 0.5f);

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (8, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;

		yield return null;

		// The callback is null, so the end of this screen is detected only by polling IsShown.
		Singleton<MenuMissionResult>.ins.Show (BeginnerGuideManager.CommonReward, null);
		while (Singleton<MenuMissionResult>.ins.IsShown)
			yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",4,30);
			
		//这一章的教程结束
		OnTutorialEnd ();
	}

	/// <summary>
	/// Plays dialogues 5 to 8 in the same order as GuideProcess, with no battle, menus or progress
	/// reports, and ends on the lobby track rather than the story track.
	/// </summary>
	protected override IEnumerator RecallProcess ()
	{
		MonoSingleton<AudioManager>.ins.StopBGM ();

		bool waiting = true;
		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (5, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (6, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;
		
		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (7, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;
		
		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show (8, delegate {
			waiting = false;
		}, false, true);
		while (waiting)
			yield return null;


		MonoSingleton<AudioManager>.ins.PlayBGM ("BGM_LobbyExplore");
		OnTutorialEnd ();
	}
}
