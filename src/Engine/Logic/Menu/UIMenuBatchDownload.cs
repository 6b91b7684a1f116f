/*
 * Downloads every bundle in the current bundle info except paths containing "1024" through one
 * CKResPackage, showing progress each frame. OnBeginDownload starts the run once; OnPackageReady
 * either offers a retry when the failure count reaches m_failLimit or shows completion. On
 * quitting the menu or the application, the bundle version and finished count are saved to
 * PlayerPrefs; a later run passes that count to the package only when the version still matches,
 * else zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMenuBatchDownload : MenuRootController {
    /// <summary>
    /// Passed to the package and compared against its failure count in OnPackageReady.
    /// </summary>
    public const int m_failLimit = 8;
    public UISprite m_spProgress;
    public UILabel m_lbProgress;
    public UILabel m_lbState;
    public UIAnimController m_animBubble;
    public UIAnimController m_animBegin;
    public UITexture m_texMaid;
    public GameObject m_btnBegin;

    bool m_hasBegun = false;
    bool m_hasFinished = false;
    int m_totalCount = 0;
    CKResPackage m_package = null;

    public void Initialize() {
        m_lbState.text = Localization.instance.Get("BD_Info");
        UINPCIcon512.SetTexture(m_texMaid, "npc_fira_1");
        m_animBubble.Play(null);
    }

    void Update() {
        if (m_hasBegun && !m_hasFinished) {
            // Example: 45 of 120 paths finished gives 0.375, shown as 37.5 percent in the current
            // culture's "P1" format.
            float progressRate = (float)m_package.m_finishedSet.Count / (float)m_totalCount;
            m_spProgress.fillAmount = progressRate;
            m_lbProgress.text = progressRate.ToString("P1");
        }
    }

    void OnBeginDownload() {
        // The button is disabled before the guard, so a repeat press still leaves it disabled.
        UIButtonState.AttachTo(m_btnBegin).WidgetsEnable(false);
        if (m_hasBegun)
            return;
        m_hasBegun = true;
        if (MonoSingleton<CKResMgr>.ins.CurBundleInfo == null) {
            // 当前包内无资源包，直接宣告下载完成
            OnPackageReady();
            return;
        }

        int lastVersion = PlayerPrefs.GetInt("CK_BD_VERSION", 0);
        int lastProgress = PlayerPrefs.GetInt("CK_BD_PROGRESS", 0);
        // A saved count from a different bundle version is discarded and the download starts from
        // zero.
        if (lastVersion != MonoSingleton<CKResMgr>.ins.CurBundleInfo.version) {
            lastProgress = 0;
        }

        List<string> pathList = new List<string>();
        foreach (BundleMeta meta in MonoSingleton<CKResMgr>.ins.CurBundleInfo.metaList) {
            // Paths containing "1024" are left out of both the package and the progress total.
            if (meta.path.Contains("1024"))
                continue;
            pathList.Add(meta.path);
        }
        m_totalCount = pathList.Count;
        m_package = CKResPackage.Create(OnPackageReady, pathList.ToArray(),
            StaticConfigure.ins.playerAttr.batDldConcurrent, 0f, m_failLimit, true, lastProgress);
        m_lbState.text = Localization.instance.Get("BD_Checking");
        m_animBegin.Play(null);
    }

    void OnPackageReady() {
        m_hasFinished = true;
        // A null package here means the no-bundle path, which goes straight to success.
        if (m_package != null && m_package.m_curFailCount >= m_failLimit) {
            // 无法下载完成
            Singleton<MenuMessageBox>.ins.Show(
                Localization.instance.Get("BD_RetryConfirm"), string.Empty,
                (bool flag) => {
                    if (flag) {
                        // 重试
                        m_hasBegun = false;
                        m_hasFinished = false;
                        m_totalCount = 0;
                        if (m_package != null) {
                            CKResPackage.Destroy(m_package);
                            m_package = null;
                        }
                        OnBeginDownload();
                    }else {
                        QuitMenu();
                    }
                }, UIWidget.Pivot.Center, 0, E_ModalLayer.System);
            return;
        }

        // Progress is forced to 100% since Update stops once m_hasFinished is set.
        m_spProgress.fillAmount = 1f;
        m_lbProgress.text = "100.0%";
        m_lbState.text = Localization.instance.Get("BD_Finished");
        Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("BD_UpToDate"), string.Empty,
            UIWidget.Pivot.Center, (System.Action)null, 0, E_ModalLayer.System);
    }

    void OnClose() {
        // Confirmation is asked only while a download is running; otherwise the menu closes at
        // once.
        if (m_hasBegun && !m_hasFinished) {
            // 中断确认
            Singleton<MenuMessageBox>.ins.Show(
                Localization.instance.Get("BD_InterruptConfirm"), string.Empty,
                (bool flag) => {
                    if (flag) {
                        QuitMenu();
                    }
                }, UIWidget.Pivot.Center, 0, E_ModalLayer.System);
        }else {
            QuitMenu();
        }
    }

    // 退出当前界面，记录下载情况
    void QuitMenu() {
        // 记录当前进度
        if (MonoSingleton<CKResMgr>.ins.CurBundleInfo != null && m_package != null) {
            PlayerPrefs.SetInt("CK_BD_VERSION", MonoSingleton<CKResMgr>.ins.CurBundleInfo.version);
            PlayerPrefs.SetInt("CK_BD_PROGRESS", m_package.m_finishedSet.Count);
            PlayerPrefs.Save();
        }
        Unload();
    }

    // 意外退出游戏，记录下载情况
    void OnApplicationQuit() {
        // Same save as QuitMenu, for when the application quits while this menu is open.
        if (MonoSingleton<CKResMgr>.ins.CurBundleInfo != null && m_package != null) {
            PlayerPrefs.SetInt("CK_BD_VERSION", MonoSingleton<CKResMgr>.ins.CurBundleInfo.version);
            PlayerPrefs.SetInt("CK_BD_PROGRESS", m_package.m_finishedSet.Count);
            PlayerPrefs.Save();
        }
    }

    void OnDestroy() {
        // The package is destroyed with this component so it does not outlive the menu.
        if (m_package != null) {
            CKResPackage.Destroy(m_package);
            m_package = null;
        }
    }
}
