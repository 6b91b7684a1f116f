/*
 * Holds the scripted tutorial sequences, the beginner guide state machine driver, and a small
 * registry of id-numbered game entities. Each tutorial class overrides GuideProcess (and sometimes
 * RecallProcess) as a coroutine that shows one overlay, dialogue or menu at a time, polls it every
 * frame until it closes, and ends with OnTutorialEnd. BeginnerGuideManager keeps an ordered queue
 * of state class names, which it may trim to resume from a "state@user" entry saved in
 * PlayerPrefs. It builds each state by reflection and saves the new state after every change. Each
 * BGS_ state creates its matching TutorialBehaviour object on Enter and destroys it on Exit, while
 * BaseGameEntity ids and EntityManager let the manager be found by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using SimpleJson;

public class BGBC_PVP : TutorialInClient
{
	protected override IEnumerator GuideProcess()
	{
		// Runs before any Find in this coroutine; the returned value is discarded and the library
		// is reached through ins afterwards.
		MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
		TutorialCommand tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep19_1");
		// The close callback first forwards ClickChip with argument 0 to the PVP menu controller,
		// then unloads the overlay; DontRequireReceiver means a controller without that method is
		// silently skipped.
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
            ((MonoBehaviour)Singleton<MenuPVP>.ins.m_meunCtrl).SendMessage("ClickChip", 0, SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.5f);
		// Yielding null re-checks once per frame, so the next overlay is requested only after this
		// one reports it is no longer shown.
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}
		
		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep19_2");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep19_3");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep19_4");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		// Reached only after all four overlays have closed in order.
		OnTutorialEnd();
	}
}

public class BGBC_SoulCombine : TutorialInClient
{
	protected override IEnumerator GuideProcess()
	{
		MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
		// Same pattern as the PVP sequence, but the close callbacks only unload the overlay and
		// forward no clicks to any menu.
		TutorialCommand tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep18_1");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep18_2");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep18_3");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		OnTutorialEnd();
	}
}

public class BGBC_SoulGive : TutorialInClient
{
	protected override IEnumerator GuideProcess()
	{
		MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
		TutorialCommand tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep17_1");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}
		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep17_2");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		OnTutorialEnd();
	}
}

public class BGBC_Sweep : TutorialInClient
{
	protected override IEnumerator GuideProcess()
	{
		// Shows a single localized message box instead of TutorialLib overlays, so no tutorial
		// library instance is requested here.
		Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("TTR_Sweep"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
		while(Singleton<MenuMessageBox>.ins.IsShown)
		{
			yield return null;
		}

		OnTutorialEnd();
	}
}

public class BGBC_Temple : TutorialInClient
{
	protected override IEnumerator GuideProcess()
	{
		MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
		TutorialCommand tuCommand;
		// The sequence is chosen by which menu is open when the coroutine starts; if neither the
		// PVP result menu nor the temple menu is shown, no step runs and the tutorial ends
		// immediately.
		if(Singleton<MenuBattleResultPVP>.ins.IsShown)
		{
			tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep20_1");
			Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
			{
                ((MonoBehaviour)Singleton<MenuBattleResultPVP>.ins.Controller).SendMessage("OnOK", SendMessageOptions.DontRequireReceiver);
                Singleton<MenuCommonTutorial>.ins.Unload();
            }, 1f);
			while (Singleton<MenuCommonTutorial>.ins.IsShown)
			{
				yield return null;
			}

			// Waits for the result menu itself to close, so the next overlay is only shown once
			// that menu is gone.
			while(Singleton<MenuBattleResultPVP>.ins.IsShown)
			{
				yield return null;
			}

			tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep20_2");
			Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
			{
				((MonoBehaviour)Singleton<MenuPVP>.ins.Controller).SendMessage("OnTemple", SendMessageOptions.DontRequireReceiver);
				Singleton<MenuCommonTutorial>.ins.Unload();
			}, 1f);
			while(Singleton<MenuCommonTutorial>.ins.IsShown)
			{
				yield return null;
			}

			// Unlike the other loops this one waits for a menu to appear rather than close; if the
			// temple menu never opens, the coroutine stays here.
			while(!Singleton<MenuPVPTemple>.ins.IsShown)
			{
				yield return null;
			}

			tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep20_4");
			Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
			{
				Singleton<MenuCommonTutorial>.ins.Unload();
			}, 0.3f);
			while (Singleton<MenuCommonTutorial>.ins.IsShown)
			{
				yield return null;
			}

			tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep20_5");
			Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
			{
				Singleton<MenuCommonTutorial>.ins.Unload();
			}, 0f);
			while (Singleton<MenuCommonTutorial>.ins.IsShown)
			{
				yield return null;
			}
			
		}
		else if(Singleton<MenuPVPTemple>.ins.IsShown)
		{
			// Taken when the temple menu is already open, and shows a separate three-step
			// sequence.
			tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep26_1");
			Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
			{
				Singleton<MenuCommonTutorial>.ins.Unload();
			}, 0.5f);
			while (Singleton<MenuCommonTutorial>.ins.IsShown)
			{
				yield return null;
			}

			tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep26_2");
			Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
			{
				Singleton<MenuCommonTutorial>.ins.Unload();
			}, 0f);
			while (Singleton<MenuCommonTutorial>.ins.IsShown)
			{
				yield return null;
			}

			tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep26_3");
			Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
			{
				Singleton<MenuCommonTutorial>.ins.Unload();
			}, 0f);
			while (Singleton<MenuCommonTutorial>.ins.IsShown)
			{
				yield return null;
			}

		}

		OnTutorialEnd();
	}
}


public class BGBC_Tower : TutorialInClient
{
	protected override IEnumerator GuideProcess()
	{
		MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
		TutorialCommand tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep28_1");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep28_2");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep28_3");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}

		OnTutorialEnd();
	}
}

public class BGBC_TowerQB : TutorialInClient
{
	protected override IEnumerator GuideProcess()
	{
		MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
		// Shows a single overlay, then ends the tutorial.
		TutorialCommand tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep28_5");
		Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
		{
			Singleton<MenuCommonTutorial>.ins.Unload();
		}, 0.5f);
		while (Singleton<MenuCommonTutorial>.ins.IsShown)
		{
			yield return null;
		}
		OnTutorialEnd();
	}
}

/// <summary>
/// MonoBehaviour base that gives each registered object an integer id for lookup through
/// EntityManager.
/// </summary>
public class BaseGameEntity : MonoBehaviour
{
    private int mId;

    /// <summary>
    /// Starts at -1 so that the first increment in DoStartGuide yields id 0.
    /// </summary>
    private static int mIdIndex = -1;

    /// <summary>
    /// Holds every id ever claimed; nothing removes entries, so an id stays taken even after
    /// RemoveEntity.
    /// </summary>
    private static ArrayList mIdArray = new ArrayList();

    public int Id
    {
        get
        {
            return mId;
        }
    }

    public static int IdIndex
    {
        get
        {
            return mIdIndex;
        }
        set
        {
            mIdIndex = value;
        }
    }

    protected void SetId(int pId)
    {
        // A duplicate id logs an error and leaves mId unchanged; a fresh object then keeps its
        // default Id of 0.
        if (mIdArray.Contains(pId))
        {
            UnityEngine.Debug.LogError("id error");
            return;
        }
        mIdArray.Add(pId);
        mId = pId;
    }

    /// <summary>
    /// Default handler reports the message as not handled; derived entities override it to react to
    /// a Telegraph.
    /// </summary>
    public virtual bool HandleMessage(Telegraph telepraph)
    {
        return false;
    }
}


public class BGBM_Origin : TutorialInMission
{
	protected override IEnumerator GuideProcess()
	{
		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_StoryGentle");

		// The flag is not read by the first wait, which polls the story book's IsShown instead.
		bool waiting = true;
		Singleton<MenuStoryBook>.ins.Show(1, 6);
		while (Singleton<MenuStoryBook>.ins.IsShown)
		{
			yield return null;
		}

		waiting = true;
		// This dialogue is awaited through the callback clearing the flag, so the loop below ends
		// only when that callback runs.
		SingletonProvider<PlotDialogue>.Instance.Show(173, delegate
		{
			waiting = false;
		}, true, false, true);
		while (waiting)
		{
			yield return null;
		}
		
		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");

		OnTutorialEnd();
	}

	/// <summary>
	/// Replays exactly the same steps as GuideProcess: story book, dialogue 173, then the lobby
	/// music.
	/// </summary>
	protected override IEnumerator RecallProcess()
	{
		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_StoryGentle");

		bool waiting = true;
		Singleton<MenuStoryBook>.ins.Show(1, 6);
		while (Singleton<MenuStoryBook>.ins.IsShown)
		{
			yield return null;
		}

		waiting = true;
		SingletonProvider<PlotDialogue>.Instance.Show(173, delegate
		{
			waiting = false;
		}, true, false, true);
		while (waiting)
		{
			yield return null;
		}

		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");

		OnTutorialEnd();
	}
}

/// <summary>
/// Guide state whose only work is owning a BGB_CreateRole object for as long as the state is
/// active.
/// </summary>
public class BGS_CreateRole : State<BeginnerGuideManager>
{
	private BGB_CreateRole m_bgb;

	public override void Enter(BeginnerGuideManager beginnerGuideManager)
	{
		m_bgb = MonoUtil.CreateBehaviour<BGB_CreateRole>("BGB_CreateRole");
	}

	public override void Execute(BeginnerGuideManager beginnerGuideManager)
	{
	}

	/// <summary>
	/// Destroys the whole hosting GameObject and clears the field, so a second Exit does nothing.
	/// </summary>
	public override void Exit(BeginnerGuideManager beginnerGuideManager)
	{
		if (m_bgb != null)
		{
			UnityEngine.Object.Destroy(m_bgb.gameObject);
			m_bgb = null;
		}
	}
}

public class BGB_CreateRole: TutorialBehaviour
{
    protected override IEnumerator GuideProcess()
    {
    	MonoSingleton<AudioManager>.ins.StopBGM();

		bool waiting = true;
		Singleton<MenuMissionStart>.ins.Show(1);
		while (Singleton<MenuMissionStart>.ins.IsShown)
		{
			yield return null;
		}
		// After each step a progress event is logged for tutorial 1 with step numbers 1, 2, 3, 4,
		// 6 and finally 20.
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 1, 1);

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(1, delegate
		{
			waiting = false;
		}, false, true);
		while (waiting)
		{
			yield return null;
		}
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 1, 2);

        Singleton<MenuProgressAnim>.ins.Play(2, null);
        while (Singleton<MenuProgressAnim>.ins.IsShown)
        {
            yield return null;
        }
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 1, 3);

        waiting = true;
        // Dialogue 2 starts inside the fade-in callback right after FadeOut, and only its close
        // callback clears waiting, so the loop below covers both the fade and the dialogue.
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, delegate
        {
            Singleton<MenuBlackScreen>.ins.FadeOut();
            SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(2, delegate
            {
                waiting = false;
            },false, true);
        }, false);
        while (waiting)
        {
            yield return null;
        }
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 1, 4);

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(19, delegate
		{
			waiting = false;
		}, false, true);
		while (waiting)
		{
			yield return null;
		}
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 1, 6);


		// One extra frame passes between the last dialogue closing and the result menu being
		// shown.
		yield return null;
		// Uses the shared CommonReward instance, as the other first guide steps do.
		Singleton<MenuMissionResult>.ins.Show(BeginnerGuideManager.CommonReward, null);
		while (Singleton<MenuMissionResult>.ins.IsShown)
		{
			yield return null;
		}



		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 1, 20);
        OnTutorialEnd();
    }

	/// <summary>
	/// Replays only dialogue 1 and then switches to the lobby music, skipping the menus, rewards
	/// and progress logging.
	/// </summary>
	protected override IEnumerator RecallProcess()
	{
		MonoSingleton<AudioManager>.ins.StopBGM();

		bool waiting = true;
		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(1, delegate
		{
			waiting = false;
		}, false, true);
		while (waiting)
		{
			yield return null;
		}

		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");
		OnTutorialEnd();
	}
}

/// <summary>
/// Same owning pattern as BGS_CreateRole, without an Execute override.
/// </summary>
public class BGS_GameTarget : State<BeginnerGuideManager>
{
	private BGB_GameTarget m_bgb;

	public override void Enter(BeginnerGuideManager beginnerGuideManager)
	{
		m_bgb = MonoUtil.CreateBehaviour<BGB_GameTarget>("BGB_GameTarget");
	}

	public override void Exit(BeginnerGuideManager beginnerGuideManager)
	{
		if (m_bgb != null)
		{
			UnityEngine.Object.Destroy(m_bgb.gameObject);
			m_bgb = null;
		}
	}
}

public class BGB_GameTarget: TutorialBehaviour
{
    protected override IEnumerator GuideProcess()
    {
		MonoSingleton<AudioManager>.ins.StopBGM();

		bool waiting = true;
		Singleton<MenuMissionStart>.ins.Show(2);
		while (Singleton<MenuMissionStart>.ins.IsShown)
		{
			yield return null;
		}

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(3, delegate
		{
			waiting = false;
		}, false, true);
		while (waiting)
		{
			yield return null;
		}

		MonoSingleton<AudioManager>.ins.StopBGM();
		
		yield return null;
		Singleton<MenuMissionResult>.ins.Show(BeginnerGuideManager.CommonReward, null);
		while (Singleton<MenuMissionResult>.ins.IsShown)
		{
			yield return null;
		}

		// Logs once at the end with only the tutorial id 2, unlike the per-step logging in
		// BGB_CreateRole.
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 2);
        OnTutorialEnd();
    }

	protected override IEnumerator RecallProcess()
	{
		MonoSingleton<AudioManager>.ins.StopBGM();

		bool waiting = true;
		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(3, delegate
		{
			waiting = false;
		}, false, true);
		while (waiting)
		{
			yield return null;
		}

		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");
		OnTutorialEnd();
	}
}

public class BGS_GetNewMaids : State<BeginnerGuideManager>
{
	private BGB_GetNewMaids m_bgb;

	public override void Enter(BeginnerGuideManager beginnerGuideManager)
	{
		m_bgb = MonoUtil.CreateBehaviour<BGB_GetNewMaids>("BGB_GetNewMaids");
	}

	public override void Exit(BeginnerGuideManager beginnerGuideManager)
	{
		if (m_bgb != null)
		{
			UnityEngine.Object.Destroy(m_bgb.gameObject);
			m_bgb = null;
		}
	}
}

public class BGB_GetNewMaids: TutorialBehaviour
{
    protected override IEnumerator GuideProcess()
    {
		MonoSingleton<AudioManager>.ins.StopBGM();

		bool waiting = true;
		Singleton<MenuMissionStart>.ins.Show(3);
		while (Singleton<MenuMissionStart>.ins.IsShown)
		{
			yield return null;
		}

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(4, delegate
		{
			waiting = false;
		}, false, true);
		while (waiting)
		{
			yield return null;
		}

        // The same two ids go to the animation and then to the get-maid menu, which opens only
        // after the animation closes.
        Singleton<MenuGetMaidAnim>.ins.Show(new int[] {2006, 1019});
        while(Singleton<MenuGetMaidAnim>.ins.IsShown)
        {
            yield return null;
        }

        Singleton<MenuGetMaid>.ins.Show(new int[]{2006, 1019});
        while(Singleton<MenuGetMaid>.ins.IsShown)
        {
            yield return null;
        }

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(18, delegate
		{
			waiting = false;
		}, false, true);
		while (waiting)
		{
			yield return null;
		}
		
		yield return null;
		Singleton<MenuMissionResult>.ins.Show(BeginnerGuideManager.CommonReward, null);
		while (Singleton<MenuMissionResult>.ins.IsShown)
		{
			yield return null;
		}

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 3);
        OnTutorialEnd();
    }

	/// <summary>
	/// Replays dialogues 4 and 18 only, skipping both maid menus and the reward.
	/// </summary>
	protected override IEnumerator RecallProcess()
	{
		MonoSingleton<AudioManager>.ins.StopBGM();

		bool waiting = true;
		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(4, delegate
		{
			waiting = false;
		}, false, true);
		while (waiting)
		{
			yield return null;
		}

		waiting = true;
		SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(18, delegate
		{
			waiting = false;
		}, false, true);
		while (waiting)
		{
			yield return null;
		}

		MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");
		OnTutorialEnd();
	}
}

/// <summary>
/// Drives the beginner guide: a queue of state names is consumed front to back, each becoming the
/// current state of mMachine.
/// </summary>
public class BeginnerGuideManager : BaseGameEntity
{
	static BeginnerGuideManager mInstance;

	StateMachine<BeginnerGuideManager> mMachine;
	List<string> mStatesQueue;

	/// <summary>
	/// Creates the hosting GameObject on first call; later calls return the cached component.
	/// </summary>
	public static BeginnerGuideManager Instance()
	{
		if (mInstance == null)
		{
			GameObject myObject = new GameObject("BeginnerGuideManager");
			myObject.AddComponent("BeginnerGuideManager");
			mInstance = myObject.GetComponent<BeginnerGuideManager>();
		}
		return mInstance;
	}

	public StateMachine<BeginnerGuideManager> Machine
	{
		get
		{
			return mMachine;
		}
	}

	string m_currentState = string.Empty;
	public string CurrentState
	{
		get
		{
			return m_currentState;
		}
	}

	/// <summary>
	/// Blocks repeated starts; NextState resets it when the queue runs out, so the guide can be
	/// started again after finishing.
	/// </summary>
	bool m_isStarted = false;
	public void StartBeginnerGuide()
	{
		if (m_isStarted)
		{
			return;
		}
		m_isStarted = true;

		// Names must exactly match State<BeginnerGuideManager> class names, because they are
		// resolved by Type.GetType; an unknown name makes Activator.CreateInstance throw on a null
		// type.
		mStatesQueue = new List<string>();	
		mStatesQueue.Add("BGS2_MaouBattle");
		mStatesQueue.Add("BGS_CreateRole");
		mStatesQueue.Add("BGS_GameTarget");
		mStatesQueue.Add("BGS_GetNewMaids");
		mStatesQueue.Add("BGS2_BattleAndStrengthen");
		mStatesQueue.Add("BGS2_Explore");

		// The saved value has the form "stateName@userName". It is honoured only if it splits into
		// exactly two parts, the user part matches the stored user name, the state is in the
		// queue, and the connection is local, or the server stage says the guide is unfinished, or
		// the saved state is one of the first two.
		if (PlayerPrefs.HasKey("beginnerguidestate"))
		{
			string beginnerGuideStateString = PlayerPrefs.GetString("beginnerguidestate", string.Empty);
			string[] splitBGState = beginnerGuideStateString.Split('@');
			if (splitBGState.Length == 2 && splitBGState[1] == PlayerPrefs.GetString("CK_USER_NAME", string.Empty))
			{
				if (mStatesQueue.Exists(x => {return x == splitBGState[0]; }))
				{
					if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local
						|| MonoSingleton<WWWConnect>.ins.Stage == E_PlayerStage.GuideNotCompleted
						|| splitBGState[0] == "BGS2_MaouBattle"
						|| splitBGState[0] == "BGS_CreateRole")
				    {
						// With no local player the full queue is kept and the guide starts from
						// the beginning.
						if (Singleton<PlayerInfoManager>.ins.LocalPlayer != null)
						{
							// Drops leading entries until the saved state is first; the Exists
							// check guarantees the loop stops before emptying. For a saved
							// "BGS_GetNewMaids", the queue becomes GetNewMaids,
							// BattleAndStrengthen, Explore.
							while (mStatesQueue.Count > 0 && mStatesQueue[0] != splitBGState[0])
							{
								mStatesQueue.RemoveAt(0);
							}
						}
					}
				}
			}
		}

		DoStartGuide();
	}

	/// <summary>
	/// With an empty queue nothing happens and no machine is created.
	/// </summary>
	void DoStartGuide()
	{
		if (mStatesQueue.Count == 0)
		{
			return;
		}

		mMachine = new StateMachine<BeginnerGuideManager>(this);
		// The first state goes through SetCurrentState rather than ChangeState, and it is popped
		// and saved just like the later ones.
		SetCurrentState();
		BaseGameEntity.IdIndex++;
		// The id must be set before registration because EntityManager keys entities by Id.
		SetId(BaseGameEntity.IdIndex);
		EntityManager.Instance().RegisterEntity(this);
	}

	/// <summary>
	/// Advances to the next queued state; when the queue is empty, it finishes the whole guide
	/// instead.
	/// </summary>
	public void NextState()
	{
		if (mStatesQueue.Count == 0)
		{
			// On completion the game moves to the lobby, runs the Tapjoy call for Android or iOS,
			// and clears DataCenter. Unless the connection is local, it then tells the server the
			// guide is done.
			MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Lobby));
			DeviceOSType deviceOSType = SingletonProvider<Global>.Instance.GetDeviceOSType();
			if (deviceOSType == DeviceOSType.Android)
			{
				TapjoyManager.DoTapjoy("TAPJOY_ANDROID_APP_ID");
			}
			else if(deviceOSType == DeviceOSType.iOS)
			{
				TapjoyManager.DoTapjoy("TAPJOY_IOS_APP_ID");
			}
			SingletonProvider<DataCenter>.Instance.Clear();

			if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
			{
				JsonObject jo = new JsonObject();
				jo.Add("guideCompleted", 1);
				MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.setGuideCompleted", jo, E_SignalType.OnPlayerChange, OnSetGuideCompleted);
			}
			
			// The saved PlayerPrefs entry and m_currentState are left as they were; only the
			// started flag is reset.
			m_isStarted = false;
			return;
		}

		string nextState = mStatesQueue[0];
		mStatesQueue.RemoveAt(0);
		// The next state is popped before ChangeState, so a name is consumed even if creating the
		// state fails.
		State<BeginnerGuideManager> state = System.Activator.CreateInstance(System.Type.GetType(nextState)) as State<BeginnerGuideManager>;
		mMachine.ChangeState(state);

		m_currentState = nextState;
		// Saving after every change lets a later StartBeginnerGuide resume at this state, subject
		// to its checks.
		WriteBeginnerGuideInfoToPlayerPrefs(nextState + "@" + PlayerPrefs.GetString("CK_USER_NAME", string.Empty));
	}

	/// <summary>
	/// Response handler for setGuideCompleted; it retries on failure and may start the CreateRole
	/// tutorial on success.
	/// </summary>
	void OnSetGuideCompleted(JsonObject msg)
	{
		if (msg == null || msg.IsError())
		{
			// On a null or error reply, a message box is shown whose callback resends the same
			// request with this method as handler, so the request is retried for as long as it
			// keeps failing.
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_-2000"), string.Empty, UIWidget.Pivot.Center, () => {
				JsonObject jo = new JsonObject();
				jo.Add("guideCompleted", 1);
				MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.setGuideCompleted", jo, E_SignalType.OnPlayerChange, OnSetGuideCompleted);
			}, 
			0, E_ModalLayer.System);
		}
        else
        {
			// On success, the client-side CreateRole tutorial starts only if the player's
			// tutorialIndex is still below 1.
			if (Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex < 1)
			{
				Singleton<TutorialManager>.ins.StartInClient(TuID.CreateRole);
			}
        }
	}

	void SetCurrentState()
	{
		string nextState = mStatesQueue[0];
		mStatesQueue.RemoveAt(0);
		State<BeginnerGuideManager> state = System.Activator.CreateInstance(System.Type.GetType(nextState)) as State<BeginnerGuideManager>;
		mMachine.SetCurrentState(state);

		m_currentState = nextState;
		WriteBeginnerGuideInfoToPlayerPrefs(nextState + "@" + PlayerPrefs.GetString("CK_USER_NAME", string.Empty));
	}

	void WriteBeginnerGuideInfoToPlayerPrefs(string str)
	{
		// Logs the new value together with the previously stored one before overwriting it.
		Debug.Log("WriteBeginnerGuideInfoToPlayerPrefs, " + str + ", " + PlayerPrefs.GetString("beginnerguidestate"));
		PlayerPrefs.SetString("beginnerguidestate", str);
	}

	/// <summary>
	/// Created once and then shared, so every caller receives the same instance and any change to
	/// its fields affects all later rewards.
	/// </summary>
	public static FinishEntity CommonReward
	{
		get
		{
			if (s_commonReward == null)
			{
				s_commonReward = new FinishEntity()
				{
					reward_coin = 1000,
					reward_fp = 200
				};
			}
			return s_commonReward;
		}
	}

	static FinishEntity s_commonReward;
}


public class ConfigureManager : SingletonProvider<ConfigureManager>
{
	public void DistinctPlot()
	{
		var npcs = StaticConfigure.ins.npcs;
		// Distinct keeps the first occurrence of each element under default equality, and the
		// shortened array replaces the configured one.
		npcs = npcs.Distinct().ToArray();
		StaticConfigure.ins.npcs = npcs;
	}

	public int GetExpFromAlchemyLevel(int alchemy_level)
	{
		// Returns NextExp from the alchemyExp row whose Level equals the argument.
		var ss = StaticConfigureExtension.Find<AlchemyLevelNeedExp>(StaticConfigure.ins.alchemyExp, x => {
			return x.Level == alchemy_level;
		});
		return ss.NextExp;
	}
}


/// <summary>
/// Plain holder pairing a value of the generic type with a name.
/// </summary>
public class Entity_Type <EntityType>
{
    public EntityType target;
    public string name;
}

public class EntityManager
{
    static EntityManager mInstance;

    /// <summary>
    /// Keyed by entity Id; RegisterEntity uses Dictionary.Add, so registering a second entity with
    /// the same Id throws.
    /// </summary>
    Dictionary<int, BaseGameEntity> mEntityMap = new Dictionary<int, BaseGameEntity>();

    public static EntityManager Instance()
    {
        if (mInstance == null)
        {
            mInstance = new EntityManager();
        }
        return mInstance;
    }
    /// <summary>
    /// Scans every pair, returning the entity whose key matches, or null when none does.
    /// </summary>
    public BaseGameEntity GetEntityFromId(int pId)
    {
        foreach (KeyValuePair<int, BaseGameEntity> item in mEntityMap)
        {
            if (item.Key == pId)
            {
                return item.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes every key that maps to this entity; keys are collected first because removing from a
    /// Dictionary inside its foreach throws.
    /// </summary>
    public void RemoveEntity(BaseGameEntity pEntity)
    {
        List<int> removeKeys = new List<int>();
        foreach (KeyValuePair<int, BaseGameEntity> item in mEntityMap)
        {
            if (item.Value == pEntity)
            {
                removeKeys.Add(item.Key);
            }
        }
        foreach (int key in removeKeys)
        {
            mEntityMap.Remove(key);
        }
    }

    public void RegisterEntity(BaseGameEntity pEntity)
    {
        mEntityMap.Add(pEntity.Id, pEntity);
    }

}

/// <summary>
/// Message record carrying sender and receiver ids, a message code, a dispatch time and a
/// behaviour, in the shape taken by BaseGameEntity.HandleMessage.
/// </summary>
public class Telegraph
{
    public int sender;

    public int receiver;

    public int message;

    public float dispatchTime;

    public MonoBehaviour behaviour;

    public Telegraph(int pSender, int pReceiver, int pMessage, float pDispatchTime, MonoBehaviour pBehaviour)
    {
        this.sender = pSender;
        this.receiver = pReceiver;
        this.message = pMessage;
        this.dispatchTime = pDispatchTime;
        this.behaviour = pBehaviour;
    }
}
