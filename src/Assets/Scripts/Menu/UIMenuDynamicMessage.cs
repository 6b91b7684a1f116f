/*
 * Shows a loading spinner, asks CKResCache for a named dynamic UI prefab and instantiates it under
 * m_dynUIRoot, passing the instance to an optional callback. A failed load hides the spinner and
 * shows a retry button that reruns the same load.
 */
using System;
using UnityEngine;

/// <summary>
/// 动态加载预制件的通用窗口
/// </summary>
public class UIMenuDynamicMessage : MenuRootController
{
    public Transform m_dynUIRoot;
    public Transform m_btnRetryTrans;
    public UISprite m_spLoading;

    private string m_prefabName;
    private Action<Transform> m_onPrefabCreated;

    public void Initialize(string prefabName, Action<Transform> onPrefabCreated)
    {
        m_prefabName = prefabName;
        m_onPrefabCreated = onPrefabCreated;
        // The prefab name and callback are stored first so a later retry reuses them.
        StartLoading();
    }

    private void StartLoading()
    {
        m_spLoading.gameObject.SetActive(true);
        m_btnRetryTrans.gameObject.SetActive(false);
        Singleton<CKResCache>.ins.LoadDynUI(m_prefabName, (res) =>
        {
            m_spLoading.gameObject.SetActive(false);
            // A null result counts as failure; only the retry button is shown.
            if (res.m_obj == null)
            {
                m_btnRetryTrans.gameObject.SetActive(true);
            }
            else
            {
                GameObject prefab = res.m_obj as GameObject;
                Transform trans = MonoUtil.CreatePrefab(prefab, m_prefabName, m_dynUIRoot);
                if (m_onPrefabCreated != null)
                {
                    m_onPrefabCreated(trans);
                }
            }
        });
    }

    private void OnRetry()
    {
        StartLoading();
    }

    private void OnOK()
    {
        // Unloads the whole window rather than only hiding it.
        Unload();
    }
}
