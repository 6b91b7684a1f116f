using UnityEngine;

/**
 * @brief 退出探索的确认面板 (SceneRes/UIPreFab/GameQuitWarningUI, LoadMap.WarningUI): its buttons give LoadMap the
 * answer that LoadMap.CloseWarningPanel reads, 101 to leave the stage, 102 to go on exploring.
 */
public class GameQuitWarning : MonoBehaviour
{
    public const int Quit = 101;
    public const int Cancel = 102;

    void OnQuit()
    {
        MonoSingleton<LoadMap>.ins.GetWarningMessage = Quit;
    }

    void OnCancel()
    {
        MonoSingleton<LoadMap>.ins.GetWarningMessage = Cancel;
    }
}
