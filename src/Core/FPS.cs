/*
 * Counts frames in Update and, every half second of real time, turns the count into a rate. OnGUI
 * draws that rate at the top right and the CKDebug lines in a column, each only while its
 * GameDefine switch is on.
 */
using UnityEngine;

/// <summary>
/// Shows the frame rate when GameDefine.SHOW_FPS is on, and the debug log when SHOW_CKDEBUG is.
/// </summary>
public class FPS : MonoSingleton<FPS>
{
    private const float UPDATE_INTERVAL = 0.5f;
    private float m_lastTime;
    private int m_frames;
    private float m_fps;

    public float CurrentFPS
    {
        get { return m_fps; }
    }

    private void Update()
    {
        m_frames++;
        float now = Time.realtimeSinceStartup;
        if (now - m_lastTime >= UPDATE_INTERVAL)
        {
            // Frames over elapsed real time: for example, 31 frames in 0.52 s gives about 59.6.
            // Real time is not affected by timeScale, so the rate still counts while the game is
            // paused.
            m_fps = m_frames / (now - m_lastTime);
            m_frames = 0;
            m_lastTime = now;
        }
    }

    private void OnGUI()
    {
        if (Singleton<GameDefine>.ins.SHOW_FPS)
        {
            GUI.Label(new Rect(Screen.width - 100, 0, 100, 20), string.Format("FPS {0:F1}", m_fps));
        }
        if (Singleton<GameDefine>.ins.SHOW_CKDEBUG)
        {
            GUILayout.BeginVertical();
            foreach (string line in CKDebug.Lines)
            {
                GUILayout.Label(line);
            }
            GUILayout.EndVertical();
        }
    }
}
