/*
 * Runs the in-game exploration tutorial. BGS2_Explore is a guide state that, on Enter, creates a
 * BGB2_Explore behaviour and, on Exit, destroys it. The behaviour's coroutine opens the world map,
 * selects and then clears a stage, and confirms an exploration. When online, it also guides
 * choosing a friend on the assist menu. It then waits for the lobby and shows a last step.
 * Progress is logged at sub-steps 1 to 6 and 10 of tutorial 5.
 */
using System.Collections;
using UnityEngine;

public class BGS2_Explore : State<BeginnerGuideManager>
{
    //************************************************
    //step8_1　ゲーム中の探索
    //************************************************
    private BGB2_Explore m_bgb;

    public BGS2_Explore()
    {

    }

    public override void Enter(BeginnerGuideManager beginnerGuideManager)
    {
        // The state owns the behaviour it creates here; Exit destroys its GameObject.
        m_bgb = MonoUtil.CreateBehaviour<BGB2_Explore>("BGB2_Explore");
    }

    public override void Exit(BeginnerGuideManager beginnerGuideManager)
    {
        // The null check and the reset to null make Exit do nothing when Enter has not run or Exit
        // has already run.
        if (m_bgb != null)
        {
            UnityEngine.Object.Destroy(m_bgb.gameObject);
            m_bgb = null;
        }
    }
}

public class BGB2_Explore : TutorialBehaviour
{
    protected override IEnumerator GuideProcess()
    {
        var tutorial = MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
        TutorialCommand tuCommand = null;

        Singleton<MenuLobby>.ins.Show();
        Singleton<MenuLobby>.ins.SetPage(1);
        Singleton<MenuLobby>.ins.ActiveStoneMaid();
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_31");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuWorldMap>.ins.Show();
            Singleton<MenuCommonTutorial>.ins.Unload();
        });
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

		// Each call logs a sub-step of tutorial 5 after its guided step closes. The values 1 to 6
		// follow the flow and 10 marks the end.
		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 5, 1);

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_32");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // The first stage comes from GetSelectId1 and GetSelectArrayIdIndex1, SelectLevel is
            // set, and OnStagePress is sent so the map acts on that selection.
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectId = Singleton<MenuWorldMap>.ins.m_menuWorldMap.GetSelectId1();
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectArrayIdIndex = Singleton<MenuWorldMap>.ins.m_menuWorldMap.GetSelectArrayIdIndex1();
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectLevel = true;
            Singleton<MenuWorldMap>.ins.Controller.SendMessage("OnStagePress", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0.6f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 5, 2);

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_33");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // ep7_33 clears the selection (id 0, index -1, SelectLevel false) and sends
            // OnStagePress again, so the map receives the press with no stage selected.
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectId = 0;
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectArrayIdIndex = -1;
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.SelectLevel = false;
            Singleton<MenuWorldMap>.ins.Controller.SendMessage("OnStagePress", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 1);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 5, 3);

		tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_34");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        });
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_35");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        });
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_36");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // LenrnMode is set on the world map before OnConfirm is sent, so the confirm handler
            // sees the flag already set.
            Singleton<MenuWorldMap>.ins.m_menuWorldMap.LenrnMode = true;
            Singleton<MenuWorldMap>.ins.Controller.SendMessage("OnConfirm", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        });
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 5, 4);

		// In the Local connection state the friend invitation steps are skipped and the coroutine
		// goes straight to waiting for the lobby.
		if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            //フレンド招待
            while (!Singleton<MenuAssist>.ins.IsShown && !(MonoSingleton<GameStateManager>.ins.CurState is GS_Explore))
                yield return null;

            // The loop above ends when the assist menu opens or the game state becomes GS_Explore.
            // The friend steps run only when the state is still not GS_Explore.
            if (!(MonoSingleton<GameStateManager>.ins.CurState is GS_Explore))
            {
                tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep5_2");
                Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
                {
                    Singleton<MenuAssist>.ins.m_menuCtrl.SendMessage("OnClickFirstFriend", SendMessageOptions.DontRequireReceiver);
                    Singleton<MenuCommonTutorial>.ins.Unload();
                }, 0.3f);
                while (Singleton<MenuCommonTutorial>.ins.IsShown)
                    yield return null;

                tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep5_1");
                Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
                {
                    Singleton<MenuAssist>.ins.m_menuCtrl.SendMessage("OnOK", SendMessageOptions.DontRequireReceiver);
                    Singleton<MenuCommonTutorial>.ins.Unload();
                });
                while (Singleton<MenuCommonTutorial>.ins.IsShown)
                    yield return null;

				MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 5, 5);
			}
        }

        // Waits until the game state is GS_Lobby and the lobby menu is shown; both must hold in
        // the same frame.
        while (!(MonoSingleton<GameStateManager>.ins.CurState is GS_Lobby && Singleton<MenuLobby>.ins.IsShown))
            yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 5, 6);

		// ActiveStoneMaid is called again on the returned lobby, as it was before the first step.
		Singleton<MenuLobby>.ins.ActiveStoneMaid();
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep7_37");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        });
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
            yield return null;

		MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 5, 10);

		OnTutorialEnd();
    }
}
