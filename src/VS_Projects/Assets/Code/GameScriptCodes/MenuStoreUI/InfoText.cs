/*
 * Lets the popup's confirm handler destroy its own object through InfoTextMgr.
 */
using UnityEngine;

/// <summary>
/// 文字信息的控制脚本
/// </summary>
public class InfoText : MonoBehaviour
{
    void BtnSure()
    {
        InfoTextMgr.UnloadInfoText(gameObject);
    }
}
