/*
 * Guides the battle-item chapter: a story dialogue, then the lobby with a button unlock, then the
 * formation screen, where prompts send the presses that equip the first item. A recorded battle
 * follows with the item bar visible, paused twice for prompts while battle input is blocked. The
 * battle runs while the prompts play, and its callback clears waiting, which is only polled after
 * input is reopened. RecallProcess plays just the three dialogues and ends the tutorial.
 */
using UnityEngine;
using System.Collections;

using Mobage;
using TellaTec;
using TellaTec.Net;

public class BGB2_BattleItem : TutorialInMission
{
	public BGB2_BattleItem () {}

	protected override IEnumerator GuideProcess () 
	{
		MonoSingleton<AudioManager>.ins.StopBGM ();

		//加载提示用的letter文字
		MonoSingleton<TutorialLib>.GetInstance ("Prefabs/TutorialEditor");

		bool waiting = true;

		TutorialCommand command = null;

		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show (29, delegate {
			waiting = false;
		}, true, false, true);
		while (waiting)
			yield return null;

		//进入主界面
		Singleton<MenuLobby>.ins.Show ();
		// ButtonLocks must have at least three entries for index 2.
		Singleton<MenuLobby>.ins.SetPage(1);
		Singleton<MenuLobby>.ins.m_menuCtrl.ButtonLocks[2].PlayUnlock(0.3f);

		command = MonoSingleton<TutorialLib>.ins.Find("ep7_40");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.3f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;

		// The formation screen is opened in its tutorial form before its lock animation plays and
		// the first prompt appears.
		Singleton<MenuMaidFormation>.ins.ShowTutorial2();

		Singleton<MenuMaidFormation>.ins.m_menuCtrl.m_btnLock.PlayUnlock(0.7f);

		command = MonoSingleton<TutorialLib>.ins.Find("ep7_8");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			// Together these four callbacks open the item list from formation, choose its first
			// entry, then pick the first item in the selection menu and confirm it.
			Singleton<MenuMaidFormation>.ins.m_menuCtrl.SendMessage("OnItem",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 2);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep7_9");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuMaidFormation>.ins.m_menuCtrl.SendMessage("ClickFirstItem",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep7_10");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuItemSelection>.ins.m_menuCtrl.SendMessage("ClickFirstItem",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 1.2f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep7_11");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuItemSelection>.ins.m_menuCtrl.SendMessage("OnOK",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		// None of the formation callbacks closes this screen, so it is unloaded here before the
		// next dialogue.
		Singleton<MenuMaidFormation>.ins.Unload();

		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show (998, delegate {
			waiting = false;
		}, true, false, true);
		while (waiting)
			yield return null;
    
		TextAsset textAsset = Resources.Load ("Battle/battle_4") as TextAsset;
		BattleLog battleLog = textAsset.bytes.FromProtoBuff<BattleLog> ();
  
		battleLog.m_init.m_playerLv = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv;
		battleLog.m_init.m_playerExp = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.exp;

		// Every fighter in team 1 gets m_form set to 1. Unlike the chapter 4 battle, the log is
		// not re-simulated here; only these fields change before the battle starts.
		foreach(BattleInitFighter fighter in battleLog.m_init.m_team1Init.m_fighters){
			fighter.m_form = 1;
		} 

		//战斗开始
		battleLog.m_BGPath = "bg_7";
		battleLog.m_hideItemBar = false;
		waiting = true;
		BattleProxy.StartTutorialBattle(battleLog, false, delegate(BattleLog x) {
			waiting = false;
		});
		
		//战斗里的提示
		command = MonoSingleton<TutorialLib>.ins.Find("ep5_1");
		// This prompt is not polled by IsShown. The pause loop below covers it, since the battle
		// begins only when this callback sends OnBattle.
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			Singleton<MenuBattlePrepare>.ins.m_menuCtrl.SendMessage("OnBattle",SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 1.5f);
		// No Pause actions are inserted into this log, so both waits on m_paused depend on pauses
		// arising from the loaded log or the battle view.
		while (BattleView.CurView == null || !BattleView.CurView.m_paused)
			yield return null;
		
		// Input stays blocked through both pause prompts and is reopened only after the second, so
		// the player cannot act in the battle in between.
		Singleton<MenuBattle>.ins.BlockInput();
		Singleton<MenuBattle>.ins.SetSpeedUp(false);
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep7_51");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			BattleView.CurView.m_paused = false;
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		while (!BattleView.CurView.m_paused)
			yield return null;
		
		command = MonoSingleton<TutorialLib>.ins.Find("ep7_52");
		Singleton<MenuCommonTutorial>.ins.Show(command, delegate {
			BattleView.CurView.m_paused = false;
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
			yield return null;
		
		Singleton<MenuBattle>.ins.OpenInput();
		
		// Waits for the battle callback set up by StartTutorialBattle.
		while (waiting)
			yield return null;

		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show (996, delegate {
			waiting = false;
		}, true, false, true);
		while (waiting)
			yield return null;
		
		MonoSingleton<AudioManager>.ins.PlayBGM ("BGM_LobbyExplore");
		//这一章的教程结束
		OnTutorialEnd ();
	}

	/// <summary>
	/// Plays dialogues 29, 998 and 996 in the same order as GuideProcess, then switches to the
	/// lobby track and ends the tutorial.
	/// </summary>
	protected override IEnumerator RecallProcess ()
	{
		MonoSingleton<AudioManager>.ins.StopBGM ();

		bool waiting = true;
		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show (29, delegate {
			waiting = false;
		}, true, false, true);
		while (waiting)
			yield return null;
		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show (998, delegate {
			waiting = false;
		}, true, false, true);
		while (waiting)
			yield return null;
		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show (996, delegate {
			waiting = false;
		}, true, false, true);
		while (waiting)
			yield return null;
		
		MonoSingleton<AudioManager>.ins.PlayBGM ("BGM_LobbyExplore");
		OnTutorialEnd ();
	}
}
