/*
 * On a click message, plays the named sound effect through the audio manager, unless this
 * component is disabled or the name is empty.
 */
using UnityEngine;

/// <summary>
/// 按钮点击音效
/// </summary>
public class UICKButtonSound : MonoBehaviour
{
    public string m_audioName = "SFX_Select";

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(m_audioName))
        {
            return;
        }
        MonoSingleton<AudioManager>.ins.PlaySFX(m_audioName);
    }
}
