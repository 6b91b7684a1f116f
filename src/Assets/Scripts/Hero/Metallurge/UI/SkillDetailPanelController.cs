/*
 * Panel listing the alchemy skills of the maids assigned to one alchemy pot, plus the combos those
 * maids trigger together. Initiate stores the maid ids, expected to be at most four. ExpressData
 * rebuilds both grids from scratch: it clears the old entries, adds one skill row per maid and one
 * combo row per combo from DataCenter.TriggerCombos, and shows a placeholder label when a list is
 * empty. The page button cycles the pot index through 0 to 2, skipping pots whose furnace button
 * is locked, and reloads that pot's maids from DataCenter.
 */
using Extension;
using UnityEngine;

/// <summary>
/// 冶金炉刷新类
/// </summary>
public class SkillDetailPanelController : BasePanelController
{
    private static SkillDetailPanelController mInstance = null;

    // 维信息
    private long[] mMaidsId = null;

    // 信息元素父元素
    public Transform mSkillsInfoParent = null;
    public Transform mCombosInfoParent = null;

    // 信息元素预制物
    private GameObject mSkillsInfoPrefab = null;
    private GameObject mCombosInfoPrefab = null;

    // 按钮
    public UIButton mBtnBack = null;
    // label
    public UILabel mLabelNoMaidSkill = null;
    public UILabel mLabelNoMaidCombo = null;
    // icon
    public UISprite mSpriteAlchemyPotIndex = null;
    public UILabel mLabelTitle = null;

    public UIButton mButtonPage = null;

    private int mPageIndex;

    public static SkillDetailPanelController Instance()
    {
        return mInstance;
    }

    void Awake()
    {
        // Set in Awake, so once the panel has been created, ShowSkillDetailPanel finds it through
        // Instance() instead of cloning another.
        mInstance = this;
        mSkillsInfoPrefab = Resources.Load("Prefabs/Metallurge/MaidRoleSkill") as GameObject;
        if (mSkillsInfoPrefab == null)
        {
            Debug.LogError("load maids skill information prefab error");
        }
        mCombosInfoPrefab = Resources.Load("Prefabs/Metallurge/MaidComboDetail") as GameObject;
        if (mCombosInfoPrefab == null)
        {
            Debug.LogError("load maids combo information prefab error");
        }
    }

    void Start()
    {
        UIEventListener.Get(mBtnBack.gameObject).onClick += OnButtonBackClick;
        UIEventListener.Get(mButtonPage.gameObject).onClick += OnButtonPageClick;
        // The page starts on the pot MainPanelController reports as current, read once in Start.
        mPageIndex = MainPanelController.Instance().CurrentAlchemyPot;
        // The page button appears only when the second furnace is unlocked.
        mButtonPage.gameObject.SetActive(!FurnaceButtonListController.Instance().mFurnace2ButtonLockFlag);
    }

    /// <summary>
    /// Initiate the specified maidsId.
    /// </summary>
    /// <param name="maidsId">Maids identifier.</param>
    public void Initiate(long[] maidsId)
    {
        // More than four ids is reported but not rejected; the array is still stored and rendered
        // in full.
        if (maidsId.Length > 4)
        {
            string content = "maids count out of range";
            Singleton<MenuMessageBox>.ins.Show(content, string.Empty, UIWidget.Pivot.Center, null);
            Debug.LogError(content);
        }
        mMaidsId = maidsId;
    }

	/// <summary>
	/// 生成
	/// </summary>
    public void ExpressData()
    {
        // An index outside 0 to 2 leaves the icon and title unchanged.
        if (mPageIndex == 0)
        {
            mSpriteAlchemyPotIndex.spriteName = "icon_alchemy1";      
            mLabelTitle.text = Localization.instance.Get("pam_pot1_name");
        }
        else if (mPageIndex == 1)
        {
            mSpriteAlchemyPotIndex.spriteName = "icon_alchemy2";    
            mLabelTitle.text = Localization.instance.Get("pam_pot2_name");
        }
        else if (mPageIndex == 2)
        {
            mSpriteAlchemyPotIndex.spriteName = "icon_alchemy3";    
            mLabelTitle.text = Localization.instance.Get("pam_pot3_name");
        }

        //generate skill information

        //first destroy old object:
        GameObject[] oldMaidRoleSkill_list = mSkillsInfoParent.GetChilds();
        for(int i = 0; i < oldMaidRoleSkill_list.Length; i++)
        {
            // DestroyImmediate removes the old rows now, so only the new rows are under the grid
            // when it is repositioned below.
            GameObject.DestroyImmediate(oldMaidRoleSkill_list[i]);
        }

        for (int i = 0; i < mMaidsId.Length; i++)
        {
            GameObject makeRoleSkill = Instantiate(mSkillsInfoPrefab) as GameObject;
            Transform maidRoleSkillTrans = makeRoleSkill.transform;
            maidRoleSkillTrans.parent = mSkillsInfoParent;
            maidRoleSkillTrans.localPosition = Vector3.zero;
            maidRoleSkillTrans.localRotation = Quaternion.identity;
            maidRoleSkillTrans.localScale = Vector3.one;

            MaidRoleSkillController maidRoleSkillController = makeRoleSkill.GetComponent<MaidRoleSkillController>();
            maidRoleSkillController.Initiate(mMaidsId[i]);

            maidRoleSkillController.ExpressData();
        }

        UIGrid grid = mSkillsInfoParent.GetComponent<UIGrid>();
        // repositionNow makes the UIGrid lay out its children again, here the rows just added.
        grid.repositionNow = true;

        if (mMaidsId.Length > 0)
        {
            mLabelNoMaidSkill.gameObject.SetActive(false);
        }
        else
        {
            mLabelNoMaidSkill.gameObject.SetActive(true);
        }

        //generate combo information
        //first destroy old object:

        GameObject[] oldMaidCombo_list = mCombosInfoParent.GetChilds();
        for (int i = 0; i < oldMaidCombo_list.Length; i++)
        {
            GameObject.Destroy(oldMaidCombo_list[i]);
        }

        // Combos are worked out from the whole set of maid ids, and each returned configure's id
        // drives one row.
        AlchemySkillConfigure[] combos = SingletonProvider<DataCenter>.Instance.TriggerCombos(mMaidsId);
        for (int i = 0; i < combos.Length; i++)
        {
            GameObject makeCombo = Instantiate(mCombosInfoPrefab) as GameObject;
            Transform maidComboTrans = makeCombo.transform;
            maidComboTrans.parent = mCombosInfoParent;
            maidComboTrans.localPosition = Vector3.zero;
            maidComboTrans.localRotation = Quaternion.identity;
            maidComboTrans.localScale = Vector3.one;

            MaidComboController maidComboController = makeCombo.GetComponent<MaidComboController>();
            maidComboController.Initiate(combos[i].id);

            maidComboController.ExpressData();
        }

        UIGrid gridcombo = mCombosInfoParent.GetComponent<UIGrid>();
        gridcombo.repositionNow = true;

        if (combos.Length > 0)
        {
            mLabelNoMaidCombo.gameObject.SetActive(false);
        }
        else
        {
            mLabelNoMaidCombo.gameObject.SetActive(true);
        }
    }

    private void OnButtonBackClick(GameObject go)
    {
        MetallurgePanelManager.Instance().HideSkillDetailPanel();
    }

    /// <summary>
    /// Raises the button page click event.
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnButtonPageClick(GameObject go)
    {
        // Cycles 0, 1, 2, 0. Example: on page 0 with furnace 2 locked, the index becomes 1, the
        // lock check matches, and the recursive call moves it on to 2.
        mPageIndex++;
        if (mPageIndex > 2)
        {
            mPageIndex = 0;
        }
        if (mPageIndex == 0 && FurnaceButtonListController.Instance().mFurnace1ButtonLockFlag
            || mPageIndex == 1 && FurnaceButtonListController.Instance().mFurnace2ButtonLockFlag
            || mPageIndex == 2 && FurnaceButtonListController.Instance().mFurnace3ButtonLockFlag)
        {
            // After the recursive call returns, this call also runs Initiate and ExpressData with
            // the same final index, so the panel is built twice.
            OnButtonPageClick(null);
        }

        DataCenter mDataCenter = SingletonProvider<DataCenter>.Instance;

        // The maids for the new pot come from the formation MainPanelController reports as
        // current.
        Initiate(mDataCenter.GetSinglePotMembers(MainPanelController.Instance().CurrentFormation, mPageIndex, true));

        ExpressData();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
