/*
 * Opens the world map's level view, then three prompts guide the player in order. ep27_4 presses
 * the activity button through the map controller. ep27_5 clicks the first activity banner. ep27_6
 * only closes before the tutorial ends. Each prompt's callback unloads the prompt, and the
 * coroutine polls IsShown each frame to move on.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using MiniJSON;

public class BGBC_Activity : TutorialInClient
{
    protected override IEnumerator GuideProcess()
    {
        MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
        Singleton<MenuWorldMap>.ins.m_menuWorldMap.ShowLevel();
        TutorialCommand tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep27_4");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuWorldMap>.ins.Controller.SendMessage("BtnActivity", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0.5f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep27_5");
        Transform firstActivityTrans = null;
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // The banner is looked up when the step completes, not when the prompt opens; if there
            // is no banner at index 0, no click is sent and the prompt just unloads.
            firstActivityTrans = Singleton<MenuWorldMap>.ins.m_menuWorldMap.GetActivityBanner(0);
            if (firstActivityTrans != null)
            {
                firstActivityTrans.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 1.5f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep27_6");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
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
