/*
 * Shows the ep5_1 prompt, whose callback opens MenuTutorial, and then shows ep5_1 a second time
 * over that menu. When both prompts have closed, the tutorial is ended and OnEnter is sent to
 * MenuTutorial's controller. OnEnter is sent after OnTutorialEnd in the same frame.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using MiniJSON;

public class BGBC_LeadToGacha : TutorialInClient
{
    protected override IEnumerator GuideProcess()
    {

        MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");

        TutorialCommand tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep5_1");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuTutorial>.ins.Show();
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0.5f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep5_1");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate ()
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0.5f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }

        OnTutorialEnd();
        Singleton<MenuTutorial>.ins.m_menuCtrl.SendMessage("OnEnter", SendMessageOptions.DontRequireReceiver);
    }
}
