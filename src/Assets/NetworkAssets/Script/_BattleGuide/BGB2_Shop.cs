/*
 * Runs the shop tutorial, with each stage gated on either a dialogue callback clearing `waiting`
 * or MenuCommonTutorial closing. The guide plays plot dialogues 12 and 13 and then opens the
 * lobby. Its prompts send the player from gacha to the store's buy-item page, press the first
 * item, show a purchase-success message and close the store. Dialogue 14 and a reward screen
 * follow, then the lobby music and a completion log at step 7. RecallProcess replays only the
 * three dialogues and then restores the lobby music.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public class BGB2_Shop : TutorialBeforeMission
{
    protected override IEnumerator GuideProcess()
    {
        MonoSingleton<AudioManager>.ins.StopBGM();
        MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
        var waiting = true;
        TutorialCommand tuCommand = null;

        waiting = true;
        // Each dialogue blocks the coroutine until its callback sets `waiting` to false; the flag
        // must be set back to true before every Show, or the next loop would not wait.
        SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(12, delegate
        {
            waiting = false;
        }, false, true);
        while (waiting)
        {
            yield return null;
        }
        waiting = true;
        SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(13, delegate
        {
            waiting = false;
        }, false, true);
        while (waiting)
        {
            yield return null;
        }
        Singleton<MenuLobby>.ins.Show();
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep14_0");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // Completing ep14_0 sends OnGacha to the lobby controller. The next step's callback
            // unloads MenuGacha, so the gacha menu is expected to be open by then.
            Singleton<MenuLobby>.ins.m_menuCtrl.SendMessage("OnGacha", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep14_1");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // The store opens on its BuyItem page before MenuGacha is unloaded, so the two menus
            // are swapped within a single callback.
            Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem);
            Singleton<MenuGacha>.ins.Unload();
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0.5f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep14_2");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // Presses store item 0 through the tutorial hook instead of waiting for a real tap.
            Singleton<MenuStore>.ins.OnItemPressTutorial(0);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0.8f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep14_3");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // The success message is shown directly from this step with no close callback; the
            // ep14_4 step unloads it together with the store.
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("STORE_BuySuccessItem"), string.Empty
                , UIWidget.Pivot.Center, (System.Action)null, 0, E_ModalLayer.Normal);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep14_4");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuMessageBox>.ins.Unload();
            Singleton<MenuStore>.ins.Unload();
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        // Returns the lobby from its sub-screen with OnSubBack once the store is closed.
        Singleton<MenuLobby>.ins.m_menuCtrl.SendMessage("OnSubBack", SendMessageOptions.DontRequireReceiver);
        waiting = true;
        SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(14, delegate
        {
            waiting = false;
        }, false, true);
        while (waiting)
        {
            yield return null;
        }
        // Waits one more frame after dialogue 14 closes before the reward screen opens.
        yield return null;
        // The reward screen shows BeginnerGuideManager.CommonReward, and the loop holds until it
        // is closed.
        Singleton<MenuMissionResult>.ins.Show(BeginnerGuideManager.CommonReward, null);
        while (Singleton<MenuMissionResult>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");
        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 7);
        OnTutorialEnd();
    }

    /// <summary>
    /// Replays dialogues 12, 13 and 14 in order with the same wait pattern, skipping the menu
    /// steps, the reward screen and the completion log.
    /// </summary>
    protected override IEnumerator RecallProcess()
    {
        MonoSingleton<AudioManager>.ins.StopBGM();
        var waiting = true;

        waiting = true;
        SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(12, delegate
        {
            waiting = false;
        }, false, true);
        while (waiting)
        {
            yield return null;
        }
        waiting = true;
        SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(13, delegate
        {
            waiting = false;
        }, false, true);
        while (waiting)
        {
            yield return null;
        }
        waiting = true;
        SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Show(14, delegate
        {
            waiting = false;
        }, false, true);
        while (waiting)
        {
            yield return null;
        }
        MonoSingleton<AudioManager>.ins.PlayBGM("BGM_LobbyExplore");
        OnTutorialEnd();
        yield break;
    }
}
