/*
 * Shows the strengthen animation menu after checking its inputs. It passes them to the controller.
 * It closes behind a black fade, either plainly or by moving on to the evolve animation for the
 * one maid. The controller chooses the close.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MenuStrengthenAnim : MenuBase<MenuStrengthenAnim>
{
    public UIMenuStrengthenAnim m_menuCtrl;

    public void Show(MaidInfo target, MaidInfo[] materials, MaidInfo targetAfter)
    {
        if (target == null)
            throw new ArgumentNullException("target");

        // Zero materials throws just as null does, so the controller can assume at least one.
        if (materials == null || materials.Length < 1)
            throw new ArgumentNullException("materials");

        if (targetAfter == null)
            throw new ArgumentNullException("targetAfter");

        if (!IsShown)
        {
            Show(true);
            m_menuCtrl = Controller as UIMenuStrengthenAnim;
        }

        m_menuCtrl.Initialize(target, materials, targetAfter);
    }

    public override void Unload()
    {
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () =>
        {
            base.Unload();
            Singleton<MenuBlackScreen>.ins.Hide();
        }, false);
    }

    /// <summary>
    /// Runs base.Unload and opens the evolve menu with one-item before and after lists, all while
    /// the screen is black, then lifts the black screen.
    /// </summary>
    public void UnloadAndEvolve(MaidInfo before, MaidInfo after)
    {
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, () =>
        {
            base.Unload();

            var maidsBefore = new List<MaidInfo>();
            maidsBefore.Add(before);

            var maidsAfter = new List<MaidInfo>();
            maidsAfter.Add(after);

            Singleton<MenuEvolveAnim>.ins.Show(maidsBefore, maidsAfter, null);
            Singleton<MenuBlackScreen>.ins.Hide();
        }, false);
    }
}
