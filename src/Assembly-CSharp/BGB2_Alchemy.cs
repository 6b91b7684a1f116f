/*
 * Runs a scripted tutorial as a coroutine: it plays plot dialogues, makes a temporary tutorial
 * player that copies FP and level from the local player, and then walks through a fixed chain of
 * TutorialLib steps on the metallurge and alchemy menus. Each step shows a MenuCommonTutorial
 * overlay, and the overlay's callback sends the message for the intended click before unloading
 * it. The coroutine polls IsShown every frame, so the steps run strictly one after another.
 * RecallProcess replays only the dialogues. After a non-recall run, the player-change handler
 * collects the ids of maids 1001 and 2011 into a 12-slot formation request, and the reply updates
 * the profile.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class BGB2_Alchemy : TutorialInMission
{
	protected override IEnumerator GuideProcess()
	{
		MonoSingleton<AudioManager>.ins.StopBGM();

		// The dialogue callbacks capture this flag. Each dialogue sets it to true before Show, and
		// the loop after it yields one frame at a time until the callback clears it.
		var waiting = true;

		// This runs before any TutorialLib.ins.Find call below, and the returned value is not
		// kept.
		MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");

		TutorialCommand tuCommand = null;

		// The sort preference is saved before the selection menu opens, because later steps click
		// maids by list index 0 and 1.
		PlayerPrefs.SetString("MAID_SORT", "MAID_SortByGotcha");

		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show(27, () => waiting = false, true, false, true);

		while (waiting)
		{
			yield return null;
		}

		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show(28, () =>  waiting = false, true, false, true);

		while (waiting)
		{
			yield return null;
		}

		// The tutorial player stays in DataCenter until the cleanup after the last step sets it
		// back to null.
		SingletonProvider<DataCenter>.Instance.mTutorialPlayer = SingletonProvider<DataCenter>.Instance.GetDefaultPlayerInfo();
		SingletonProvider<DataCenter>.Instance.mTutorialPlayer.profile.FP = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP;
		SingletonProvider<DataCenter>.Instance.mTutorialPlayer.profile.lv = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv;

		Singleton<MenuLobby>.ins.Show();
		Singleton<MenuLobby>.ins.SetPage(2);
		Singleton<MenuLobby>.ins.m_menuCtrl.ButtonLocks[4].PlayUnlock(0.3f);

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_0");
		// Every step follows the same pattern: Show with a callback that ends in Unload, then a
		// loop that waits until IsShown turns false. Here the callback only unloads, and the float
		// argument adds up to 1.6f.
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, () =>
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.3f + 1.3f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		// These are the same config ids that OnGetRewardComp later looks up.
		Singleton<MenuGetMaidAnim>.ins.Show(new int[] { 1001, 2011 });

		while (Singleton<MenuGetMaidAnim>.ins.IsShown)
		{
			yield return null;
		}

		Singleton<MenuMetallurge>.ins.Show(true);

		TutorialCommand tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_1");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
			// DontRequireReceiver means that if no component handles the method, nothing is sent
			// and the tutorial still moves on.
			MainPanelController.Instance().AlchemistControllerAddLast.SendMessage("OnTutorialSelectMaid", SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();

		}, 0.3f + 0.9f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_2");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
			// Index 0 here and index 1 in the next step pick the first two entries in list order.
			Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("ClickMaidByIndex", 0, SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 1.2f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_3");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
			Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("ClickMaidByIndex", 1, SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_4");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
			Singleton<MenuMaidSelection>.ins.m_menuCtrl.SendMessage("OnOK", SendMessageOptions.DontRequireReceiver);
			Singleton<MenuCommonTutorial>.ins.Unload();

		}, 0f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		// This empty GameObject is the argument passed to every later button handler, and it is
		// destroyed only after the last step.
		var go = new GameObject();

		// This is sent directly rather than from a callback, so the save click fires before ep10_5
		// is shown.
		MainPanelController.Instance().SendMessage("OnButtonSaveClick", go, SendMessageOptions.DontRequireReceiver);

		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_5");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
				MainPanelController.Instance().SendMessage("OnButtonSureClick", go, SendMessageOptions.DontRequireReceiver);

				Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}


		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_6");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{


			FormulasListController.Instance().SendMessage("ClickFirstFormulaController", SendMessageOptions.DontRequireReceiver);

			Singleton<MenuCommonTutorial>.ins.Unload();

		}, 1.2f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_7");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
				FormulaController.Instance().SendMessage("OnButtonSureClick", go, SendMessageOptions.DontRequireReceiver);
				Singleton<MenuCommonTutorial>.ins.Unload();

		}, 0f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		// The keys go from ep10_7 to ep10_9 and then to ep10_11, and only the keys written here
		// are looked up.
		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_9");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
				MainPanelController.Instance().SendMessage("OnButtonSureClick", go, SendMessageOptions.DontRequireReceiver);
				Singleton<MenuCommonTutorial>.ins.Unload();

		}, 1.2f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_11");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
				AlchemyPotViewController.Instance().SendMessage("OnFinishRightNowButtonClick", go, SendMessageOptions.DontRequireReceiver);
				Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_12");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
				Singleton<AlchemyFinishRightNowBox>.ins.m_menuCtrl.gameObject.SendMessage("OnButtonPointClick", go, SendMessageOptions.DontRequireReceiver);
				Singleton<MenuCommonTutorial>.ins.Unload();

		}, 0f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tutorialCommand = MonoSingleton<TutorialLib>.ins.Find("ep10_13");
		Singleton<MenuCommonTutorial>.ins.Show(tutorialCommand, () =>
		{
				// Both messages go out before Unload, the result panel first and then the main
				// panel cancel.
				AlchemyResultPanelController.Instance().SendMessage("OnTouch", go, SendMessageOptions.DontRequireReceiver);

				MainPanelController.Instance().SendMessage("OnButtonCancelClick", go, SendMessageOptions.DontRequireReceiver);
				Singleton<MenuCommonTutorial>.ins.Unload();

		}, 0f);

		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		// Cleanup happens before the closing dialogue, so the tutorial player is already null when
		// dialogue 999 plays.
		Object.Destroy(go);
		SingletonProvider<DataCenter>.Instance.mTutorialPlayer = null;
		Singleton<MenuMetallurge>.ins.Unload();


		waiting = true;

		SingletonProvider<PlotDialogue>.Instance.Show(999, () => waiting = false, true, false, true);

		while (waiting)
		{
			yield return null;
		}

		// The BGM, stopped when the coroutine began, restarts only after the final dialogue.
		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");

		OnTutorialEnd();

	}

	/// <summary>
	/// This plays dialogues 27, 28 and 999 with no menus, no tutorial player and no formation
	/// request.
	/// </summary>
	protected override IEnumerator RecallProcess()
	{
		MonoSingleton<AudioManager>.ins.StopBGM();

		var waiting = true;

		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show(27, () => waiting = false, true, false, true);

		while (waiting)
		{
			yield return null;
		}

		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show(28, () => waiting = false, true, false, true);

		while (waiting)
		{
			yield return null;
		}

		waiting = true;

		SingletonProvider<PlotDialogue>.Instance.Show(999, () => waiting = false, true, false, true);

		while (waiting)
		{
			yield return null;
		}

		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");

		OnTutorialEnd();

	}

	/// <summary>
	/// It clears the tutorial state and calls m_onEnd if set. Only a non-recall run registers the
	/// player-change handler, and the behaviour's own GameObject is destroyed last.
	/// </summary>
	protected override void OnTutorialEnd()
	{
		Singleton<TutorialManager>.ins.SetTutorialState(false, string.Empty);

		if (m_onEnd != null)
		{
			m_onEnd();
		}

		if (!m_isRecall)
		{
			Singleton<SignalSlot>.ins.Register(E_SignalType.OnPlayerChange, OnGetRewardComp, true);
		}

		Destroy(gameObject);
	}

	private void OnGetRewardComp(object obj)
	{
		// Only slots 0 and 1 are filled, so the other ten are sent as 0. The reply is accepted
		// only if it also has 12 entries.
		long[] longArr = new long[12];

		JsonObject jsonObj = obj as JsonObject;

		var resp = SerializerExtension.FromJSonString<RespPlayerChange>(jsonObj.ToString());

		// Added maids are placed before modified ones, and Find returns the first match, so an
		// added entry wins when both lists hold a config id. For example, if maids_add holds
		// configid 1001 with id 55 and no 2011 exists, the result is longArr[0]=55 and
		// longArr[1]=0.
		var resps = new List<RespMaidChange>();
		var maidAdd = resp.maids_add;
		var maidMod = resp.maids_mod;

		if (maidAdd != null) resps.AddRange(maidAdd);
		if (maidMod != null) resps.AddRange(maidMod);

		long id_1001 = 0, id_2011 = 0;

		RespMaidChange tou;
		tou = resps.Find(x => x.configid == 1001);
		if (tou != null) id_1001 = tou.id;

		tou = resps.Find(x => x.configid == 2011);
		if (tou != null) id_2011 = tou.id;

		longArr[0] = id_1001;
		longArr[1] = id_2011;

		// In local connection state nothing is sent and the stored formation is left unchanged.
		if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
		{
			var obj2 = new JsonObject();
			obj2.Add("alchemyformation", longArr);

			MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.adjustAlchemyInfo", obj2, E_SignalType.OnUpdateAlchemyFormation, OnUpdateAlchemyFormationComp);
		}
	}

	private void OnUpdateAlchemyFormationComp(JsonObject response)
	{
		// A true result from the handler ends processing here and leaves the profile untouched.
		if (ErrorCodeExtension.StandardErrorHandler(response, null))
		{
			return;
		}

		var resp = SerializerExtension.FromJSonString<RespUpdateAlchemyFormation>(response.ToString());

		var dc = SingletonProvider<DataCenter>.Instance;

		// The profile formation is replaced only when the reply parses, has a formation, and holds
		// exactly 12 entries.
		if (resp != null && resp.alchemyformation != null && resp.alchemyformation.Length == 12)
		{
			dc.PlayerInfo.profile.alchemyformation = resp.alchemyformation;
		}
	}
}
