/*
 * Handles the explore screen's quit and AP buttons through LoadMap's shared CurrentMode. A press
 * in MapMode opens WarningUI and switches to WarningMode. The AP handler switches from MapMode to
 * APMode and opens the AP menu. Both reset GetWarningMessage to 100.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class QuitExplore : MonoBehaviour
{
    private void OnApPress()
    {
        if (MonoSingleton<LoadMap>.ins.CurrentMode == SelectMode.MapMode)
        {
            MonoSingleton<LoadMap>.ins.CurrentMode = SelectMode.APMode;
            MonoSingleton<LoadMap>.ins.GetWarningMessage = 100;
            Singleton<MenuAPBP>.ins.Show(E_MenuAPBP.AP, (System.Action) null);
        }
    }

    /// <summary>
    /// Acts only on the press-down event and only in MapMode. Because of that outer check, the
    /// WarningMode branch below runs only if WarningUI is already active while the mode is still
    /// MapMode.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        if ((MonoSingleton<LoadMap>.ins.CurrentMode == SelectMode.MapMode) && isPressed)
        {
            if (!MonoSingleton<LoadMap>.ins.WarningUI.activeInHierarchy)
            {
                if (MonoSingleton<LoadMap>.ins.CurrentMode == SelectMode.MapMode)
                {
                    MonoSingleton<LoadMap>.ins.CurrentMode = SelectMode.WarningMode;
                    MonoSingleton<LoadMap>.ins.GetWarningMessage = 100;
                    MonoSingleton<LoadMap>.ins.WarningUI.SetActive(true);
                }
            }
            else if (MonoSingleton<LoadMap>.ins.CurrentMode == SelectMode.WarningMode)
            {
                MonoSingleton<LoadMap>.ins.CurrentMode = SelectMode.MapMode;
                MonoSingleton<LoadMap>.ins.GetWarningMessage = 100;
                MonoSingleton<LoadMap>.ins.WarningUI.SetActive(false);
            }
        }
    }
}
