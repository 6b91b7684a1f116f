/*
 * Scene-level singleton that owns the alchemy screens. Awake loads the four panel prefabs from
 * Resources. Start plays the alchemy BGM, keeping the value PlayBGM returns for LastAudio, then
 * opens panel 0. ShowPanel hides every panel registered in mPanels, then creates, refreshes and
 * shows the main or formula panel; CreatePanel is the only place that adds to mPanels. The result
 * and skill detail panels are created when first needed by their own methods, placed at z -20 and
 * never registered, so ShowPanel does not hide them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetallurgePanelManager : MonoBehaviour
{
    private static MetallurgePanelManager mInstance = null;

    /// <summary>
    /// Templates loaded once in Awake and cloned on demand.
    /// </summary>
    private GameObject mMainPanelPrefab = null;
    private GameObject mFormulaPanelPrefab = null;
    private GameObject mAlchemyResultPanelPrefab = null;
    private GameObject mSkillDetailPanelPrefab = null;

    // 冶金面板根目录
    private Transform mPanelRootTrans = null;

    /// <summary>
    /// Stays null until the first CreatePanel call, which is why ShowPanel checks it before hiding.
    /// </summary>
    private List<BasePanelController> mPanels = null;

    /// <summary>
    /// 储存上次AudioIndex,从冶金退出时提供播放用
    /// </summary>
    private string mLastAudio;

    public static MetallurgePanelManager Instance()
    {
        return mInstance;
    }

    /// <summary>
    /// 上次冶金界面播放的AudioIndex
    /// </summary>
    public string LastAudio
    {
        get
        {
            return mLastAudio;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        // Instance() returns null until this Awake has run.
        mInstance = this;
        mMainPanelPrefab = Resources.Load("Prefabs/Metallurge/MainPanel") as GameObject;
        // A missing prefab is reported in a message box and the log, but Awake carries on, so the
        // failure shows up later when that panel is instantiated.
        if (mMainPanelPrefab == null)
        {
           	string content = "load main panel prefab error";
            Singleton<MenuMessageBox>.ins.Show(content, string.Empty, UIWidget.Pivot.Center, null);
            Debug.LogError(content);
        }
        mFormulaPanelPrefab = Resources.Load("Prefabs/Metallurge/FormulaPanel") as GameObject;
        if (mFormulaPanelPrefab == null)
        {
            string content = "load formula panel prefab error";
            Singleton<MenuMessageBox>.ins.Show(content, string.Empty, UIWidget.Pivot.Center, null);
            Debug.LogError(content);
        }
        mAlchemyResultPanelPrefab = Resources.Load("Prefabs/Metallurge/AlchemyResultPanel") as GameObject;
        if (mAlchemyResultPanelPrefab == null)
        {
            string content = "load alchemy result panel prefab error";
            Singleton<MenuMessageBox>.ins.Show(content, string.Empty, UIWidget.Pivot.Center, null);
            Debug.LogError(content);
        }
        mSkillDetailPanelPrefab = Resources.Load("Prefabs/Metallurge/SkillDetailPanel") as GameObject;
        if (mSkillDetailPanelPrefab == null)
        {
            string content = "load skill detail panel prefab error";
            Singleton<MenuMessageBox>.ins.Show(content, string.Empty, UIWidget.Pivot.Center, null);
            Debug.LogError(content);
        }
        mPanelRootTrans = this.gameObject.transform;
    }

    void Start()
    {
        // LastAudio is only set here, so it reads null until Start has run.
        mLastAudio = AudioManager.ins.PlayBGM("BGM_Alchemy");
        ShowPanel(0);
    }

	/// <summary>
	/// 显示某个界面
	/// </summary>
	/// <param name="index">Index.</param>
    public void ShowPanel(int index)
    {
        // Every registered panel is hidden first; for an index other than MAIN or FORMULA, nothing
        // is shown afterwards.
        if (mPanels != null)
        {
            for (int i = 0; i < mPanels.Count; i++)
            {
                BasePanelController panel = mPanels[i];
                panel.Hide();
            }
        }

        // 根据参数，实例化界面或刷新界面
        switch (index)
        {
            case (int)E_FacilityType.MAIN:
                // Instance() is called again right after CreatePanel, so the new panel's
                // controller has to set its static instance while it is being instantiated.
                if (MainPanelController.Instance() == null)
                {
                    CreatePanel((int)E_FacilityType.MAIN);
                }
                // Initiate loads the data, ExpressData fills the view, Show makes it visible and
                // PlayAnim runs its animation. A panel that already exists goes through the same
                // steps, so it is refreshed on every call.
                MainPanelController.Instance().Initiate();                
                MainPanelController.Instance().ExpressData();
                MainPanelController.Instance().Show();
                MainPanelController.Instance().PlayAnim();
                break;
            case (int)E_FacilityType.FORMULA:
                if (FormulaController.Instance() == null)
                {
                    CreatePanel((int)E_FacilityType.FORMULA);
                }
                FormulaController.Instance().Initiate();
                FormulaController.Instance().ExpressData();
                FormulaController.Instance().Show();
                FormulaController.Instance().PlayAnim();
                break;
            default:
                break;
        }
    }

    public void ShowAlchemyResultPanel(AlchemyResult result, int item_id, int count)
    {
        // Found through the controller's static Instance, so one result panel is reused; later
        // calls re-initiate it with the new result, item id and count.
        BasePanelController ctrl = AlchemyResultPanelController.Instance();
        // 如果没有界面就创建
        if (ctrl == null)
        {
            GameObject panelGo = Instantiate(mAlchemyResultPanelPrefab) as GameObject;
            Transform panelTrans = panelGo.transform;
            ctrl = panelTrans.GetComponent<AlchemyResultPanelController>();
            panelTrans.parent = this.mPanelRootTrans;
            // z -20 puts this panel in front of the main and formula panels, which CreatePanel
            // leaves at z 0.
            panelTrans.localPosition = new Vector3(0, 0, -20);
            panelTrans.localRotation = Quaternion.identity;
            panelTrans.localScale = Vector3.one;
        }
        (ctrl as AlchemyResultPanelController).Initiate(result, item_id, count);
        (ctrl as AlchemyResultPanelController).ExpressData();
        (ctrl as AlchemyResultPanelController).Show();
    }

    /// <summary>
    /// Shows the skill detail panel.
    /// </summary>
    /// <param name="maids_id">Maids identifier list.</param>
    public void ShowSkillDetailPanel(long[] maids_id)
    {
        SkillDetailPanelController skillDetailPanelController = SkillDetailPanelController.Instance();
        // 如果没有界面就创建
        if (skillDetailPanelController == null)
        {
            GameObject panelGo = Instantiate(mSkillDetailPanelPrefab) as GameObject;
            Transform panelTrans = panelGo.transform;
            skillDetailPanelController = panelTrans.GetComponent<SkillDetailPanelController>();
            panelTrans.parent = this.mPanelRootTrans;
            panelTrans.localPosition = new Vector3(0, 0, -20);
            panelTrans.localRotation = Quaternion.identity;
            panelTrans.localScale = Vector3.one;
        }
        skillDetailPanelController.Initiate(maids_id);
        skillDetailPanelController.ExpressData();
        skillDetailPanelController.Show();
    }

    /// <summary>
    /// Hides the skill detail panel.
    /// </summary>
    public void HideSkillDetailPanel()
    {
        SkillDetailPanelController skillDetailPanelController = SkillDetailPanelController.Instance();
        // ShowSkillDetailPanel has to have created the panel first; before that, Instance() is
        // null.
        skillDetailPanelController.Hide();
    }

    private void CreatePanel(int index)
    {
        GameObject panelGo = null;
        Transform panelTrans = null;
        BasePanelController basePanelController = null;
        switch (index)
        {
            case (int)E_FacilityType.MAIN:
                panelGo = Instantiate(mMainPanelPrefab) as GameObject;
                basePanelController = panelGo.GetComponent<MainPanelController>();
                break;
            case (int)E_FacilityType.FORMULA:
                panelGo = Instantiate(mFormulaPanelPrefab) as GameObject;
                basePanelController = panelGo.GetComponent<FormulaController>();
                break;
            default:
                break;
        }

        // Both failures are reported, but execution goes on into the list and transform setup
        // below.
        if (panelGo == null)
        {
            string content = "create panel error";
            Singleton<MenuMessageBox>.ins.Show(content, string.Empty, UIWidget.Pivot.Center, null);
            Debug.LogError(content);
        }
        if (basePanelController == null)
        {
            string content = "basePanelController null";
            Singleton<MenuMessageBox>.ins.Show (content, string.Empty, UIWidget.Pivot.Center, null);
            Debug.LogError(content);
        }
        if (mPanels == null)
        {
            mPanels = new List<BasePanelController>();
        }
        // Registering here is what lets ShowPanel hide this panel when another one is requested.
        mPanels.Add(basePanelController);
        panelTrans = panelGo.transform;

        // The parent is set first, then local position, rotation and scale are reset, so the clone
        // sits at the root's origin whatever its prefab held.
        panelTrans.parent = mPanelRootTrans;
        panelTrans.localPosition = Vector3.zero;
        panelTrans.localRotation = Quaternion.identity;
        panelTrans.localScale = Vector3.one;
    }

	/// <summary>
	/// For Test
	/// </summary>
    void OnEnable()
    {
        Debug.Log("MetallurgePanelManager.OnEnable");
    }
}
