/*
 * Each instance is one row in the formula list, bound to one formula id. Initiate looks the
 * formula up in the shared DataCenter and loads its atlas. ExpressData fills the name and
 * proficiency labels, and shows a lock when the player's alchemy level is too low. A click, or
 * auto-selection in Initiate, highlights the row, fills the shared FormulaDetailController and
 * records the id as FormulasListController's JumpToFormalaID. SingletonProvider at the end hands
 * out one lazily built instance per type, and DataCenter is reached through it.
 */
using UnityEngine;

/// <summary>
/// Class : SingleFormulaController
/// Description : 单个配方控制类
/// </summary>
public class SingleFormulaController : BasePanelController
{
    private long mId;
    
    public UILabel mName;
    public UILabel mProficiency;
    
    private FormulaConfigure mFormulaInfo;
    private UIAtlas mAtlas;
    private ItemConfigure[] mItemsInfo;

    private PlayerInfo mPlayerInfo;

    public UISprite mLock;
    private bool m_playingHighlight = false;

    public UISprite m_spPad;
    
    public void Initiate(long pId)
    {
        mId = pId;
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        // ExpressData reads mFormulaInfo, so Initiate has to run before it.
        mFormulaInfo = dataCenter.GetFormulaFromId(mId);

        mPlayerInfo = dataCenter.PlayerInfo;
        string atlasPath = mFormulaInfo.AtlasName;
        // The atlas prefab is looked up under Resources/Atlases by the formula's AtlasName.
        GameObject prefab = Resources.Load("Atlases/" + atlasPath, typeof(GameObject)) as GameObject;
        mAtlas = prefab.GetComponent<UIAtlas>();
        if (mAtlas == null)
        {
            Debug.LogError("load atlas error");
        }

        // With no jump target (0), the first row initiated selects itself; OnButtonSelectClick
        // then stores that row's id, so later rows no longer match. A nonzero target selects only
        // the row with that id.
        if (FormulasListController.Instance().JumpToFormalaID == 0
            || mId == FormulasListController.Instance().JumpToFormalaID)
        {
            m_spPad.color = new Color(0.16f, 0.5f, 0.9f, 0.58f);
            OnButtonSelectClick(null);
        }
    }

    void Awake()
    {
        mCachedTrans = this.gameObject.transform;
    }

    void Start()
    {
        UIEventListener.Get(gameObject).onClick += OnButtonSelectClick;
    }

    public void ExpressData()
    {
        mProficiency.text = Localization.instance.Get("pam_proficiency") + " : " + 
            mFormulaInfo.RequireAlchemyLevel.ToString();

        // Equal levels count as unlocked; only a strictly higher requirement shows the lock and
        // the red text.
        if (mFormulaInfo.RequireAlchemyLevel > mPlayerInfo.profile.AlchemyLevel())
        {
            mName.text = Localization.instance.Get(mFormulaInfo.FormulaName);
            mProficiency.color = Color.red;
            mLock.enabled = true;
        }
        else
        {
            mName.text = Localization.instance.Get(mFormulaInfo.FormulaName)
                + "(" + SingletonProvider<DataCenter>.Instance.GetFormulaProductMax(mId)+ ")";
            mProficiency.color = new Color32(190, 190, 190, 255);
            mLock.enabled = false;
        }
    }

    /// <summary>
    /// 点击选中配方按钮事件
    /// </summary>
    /// <param name="go"></param>
    public void OnButtonSelectClick(GameObject go)
    {
        Debug.Log("OnButtonSelectClick");
        ShowHighLight();
        FormulaDetailController formulaDetailController = FormulaDetailController.Instance();
        formulaDetailController.Initiate(mId);
        formulaDetailController.ExpressData();
        FormulasListController.Instance().JumpToFormalaID = (int)mId;
    }
    private void ShowHighLight()
    {
        // Every sibling row, this one included, is reset to a fully transparent pad before this
        // row's pad is tinted, so only one row stays highlighted.
        SingleFormulaController[] controllers = transform.parent.GetComponentsInChildren<SingleFormulaController>();

        foreach (SingleFormulaController itemcontroller in controllers)
        {
            
            itemcontroller.m_spPad.color = new Color(1f, 1f, 1f, 0f);
        }
        m_spPad.color = new Color(0.16f, 0.5f, 0.9f, 0.58f);
    }
}

public class SingletonProvider<T> where T : new()
{
    public SingletonProvider() { }

    public static T Instance
    {
        get { return SingletonCreator.instance; }
    }

    private class SingletonCreator
    {
        /// <summary>
        /// The nested class's static constructor runs on the first access to Instance, so T is
        /// built once and only when needed, and the runtime's type initialization keeps that
        /// creation to a single thread.
        /// </summary>
        static SingletonCreator() { instance = new T(); }
        internal static readonly T instance;
    }
}
