/*
 * Refreshes the current lobby tip label, if one exists, and then runs eleven prompts, ep29_1 to
 * ep29_11, one after another. ep29_3 opens the carriage menu and ep29_7 closes it. ep29_8 opens
 * the maid enhance menu and ep29_10 closes it, so the prompts in between are shown over those
 * menus. Each step waits until the prompt's callback has unloaded it.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using MiniJSON;
public class BGBC_CollectAndEnhance : TutorialInClient
{
    protected override IEnumerator GuideProcess()
    {
        MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");
        // s_current may be null when no lobby tip exists, so the label is updated only when one is
        // present.
        if (UILobbyTip.s_current != null)
        {
            UILobbyTip.s_current.UpdateLabel();
        }
        TutorialCommand tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_1");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0.3f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_2");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_3");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCarriage>.ins.Show();
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        // This wait also requires the carriage menu to be open, so ep29_4 is not shown over the
        // lobby if the carriage menu takes longer to appear than the prompt takes to close.
        while (Singleton<MenuCommonTutorial>.ins.IsShown || !Singleton<MenuCarriage>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_4");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_5");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_6");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_7");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // The carriage menu is unloaded before ep29_8 opens the enhance menu, so the two are
            // never requested at the same time.
            Singleton<MenuCarriage>.ins.Unload();
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_8");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuMaidEnhance>.ins.Show();
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_9");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_10");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            // Closes the enhance menu opened by ep29_8; ep29_11 then runs with neither menu open.
            Singleton<MenuMaidEnhance>.ins.Unload();
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep29_11");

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
