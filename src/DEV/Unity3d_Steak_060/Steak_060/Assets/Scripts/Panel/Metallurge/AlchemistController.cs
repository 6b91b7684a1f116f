/*
 * Shows one maid assigned to an alchemy pot in the main panel's formation and lets the player
 * remove her. Initiate looks up the maid, and the pot by its index, in DataCenter. ExpressData
 * fills in the name, stars, photo, level and nature sprite. Clicking the widget while the pot is
 * idle hides the info and shows the unload button. Clicking that button clears the maid's slot in
 * MainPanelController's current formation, destroys this widget, marks the formation as changed
 * and redraws the panel.
 */
using Extension;

using UnityEngine;
using System.Collections.Generic;
public class AlchemistController : MonoBehaviour
{
    MaidInfo mAlchemistData;

    //  used to display name
    public UILabel mName;

    //  used to display photo
    public UITexture mPhoto;

    //  used to display level
    public UILabel mLevel;

    PlayerInfo mPlayerInfo;
    
    AlchemyPotInfo[] mAlchemyPotsInfo;
    AlchemyPotInfo mAlchemyPotInfo;

    List<GameObject> mWidgets;
    public GameObject mUnload;
    Transform mCachedTrans;//  cached transform
    long mId;
    int mAlchemyPotIndex;

    //------显示星级
    public Transform mStarGrid;
    GameObject mStarPrefab;

    public GameObject mGoMaidInfo;
    //property sprite
    //  maid property sprite
    public UISprite mSpriteMaidProperty;
    public UITexture m_ComboIcon;// display the combo icon

    void Awake()
    {
        mStarPrefab = Resources.Load("Prefabs/Metallurge/star", typeof(GameObject)) as GameObject;
        if (mStarPrefab == null)
        {
            string w_msg = "load star prefab error";
            Singleton<MenuMessageBox>.ins.Show(w_msg, string.Empty, UIWidget.Pivot.Center, null);
            Debug.LogError(w_msg);
        }
    }

    // use this for initialization
    void Start()
    {
        //  add buttonclick event
        UIEventListener.Get(gameObject).onClick = OnButtonClick;
    }

    public void Initiate(long maid_id, int pot_index)
    {
        DataCenter dc = SingletonProvider<DataCenter>.Instance;
        mPlayerInfo = dc.PlayerInfo;
        mAlchemyPotsInfo = dc.AlchemyPotsInfo;

        this.mId = maid_id;

        MaidInfo[] maids = mPlayerInfo.maids;
        mAlchemistData = dc.GetMaidInfoFromId(maid_id, maids);
        // pot_index must be a valid index into AlchemyPotsInfo; OnButtonClick reads this pot's
        // PotState to decide whether unloading is allowed.
        this.mAlchemyPotInfo = mAlchemyPotsInfo[pot_index];

        mUnload.SetActive(false);
    }

    public void ExpressData()
    {
        mName.text = mAlchemistData.CachedConf.FullName;

        UIMaidDetails.SetMaidStar(mStarGrid.GetComponent<UIGrid>(),
            mAlchemistData.CachedConf.rarity, mAlchemistData.CachedConf.canSoulCombine, mStarPrefab.transform);

        UIMaidIcon128.SetTexture(mPhoto, mAlchemistData.SpriteName);

        mLevel.text = "Lv : " + mAlchemistData.lv.ToString();

        // property
        mSpriteMaidProperty.spriteName = mAlchemistData.CachedConf.Nature.GetNatureSpriteName();
        // MakePixelPerfect can shift the sprite, so its position is saved first and put back
        // afterwards, keeping only the size change.
        Vector3 pos = mSpriteMaidProperty.transform.localPosition;
        //  修复了素质图片
        mSpriteMaidProperty.MakePixelPerfect();
        mSpriteMaidProperty.transform.localPosition = pos;
    }

    public void SetComboIcon(string combo_icon)
    {
        UIComboIcon72.SetTexture(m_ComboIcon, combo_icon);
    }

    //------事件处理区----------
    //  buttonclick event
    private void OnButtonClick(GameObject go)
    {
        // Only an idle pot lets its maid be unloaded; a click in any other state does nothing.
        if (mAlchemyPotInfo.PotState == AlchemyPotState.Idle)
        {
            ReadyUnLoad();
        }
    }

    //button unload click
    //  卸载该女仆
    private void OnUnloadButtonClick(GameObject go)
    {
        // Searches the current formation for this maid's id. The first match is set to 0, this
        // widget is destroyed at once and mIsChangedFormation is raised. When nothing matches,
        // only an error is logged. ExpressData redraws the panel in both cases.
        long[] formation = MainPanelController.Instance().CurrentFormation;
        bool flag = false;
        for (int i = 0; i < formation.Length; i++)
        {
            long formation_id = formation[i];
            if (formation_id == mId)
            {
                formation[i] = 0;
                DestroyImmediate(gameObject);
                flag = true;
                MainPanelController.Instance().mIsChangedFormation = true;
                break;
            }
        }
        if (!flag)
        {
            string msg = "can not find this maid in formation members";
            Debug.LogError(msg);
        }
        MainPanelController.Instance().ExpressData();
    }

    //  准备卸载信息
    void ReadyUnLoad()
    {
        // The hide list is built once and holds only the info block; any other widget that should
        // hide when the unload button shows belongs in this list.
        if (mWidgets == null)
        {
            mWidgets = new List<GameObject>();
            mWidgets.Add(mGoMaidInfo);
        }

        for (int i = 0; i < mWidgets.Count; i++)
        {
            GameObject widget = mWidgets[i];
            widget.SetActive(false);
        }

        mUnload.SetActive(true);
        UIEventListener.Get(mUnload).onClick += OnUnloadButtonClick;
    }
}
