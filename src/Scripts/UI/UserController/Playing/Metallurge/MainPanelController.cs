/*
 * Drives the main alchemy-pot panel: it holds a 12-slot formation array (three pots of four slots
 * each), draws the member rows and action buttons for the selected pot, and sends pot actions
 * either to the local DataCenter or to the server. Initiate seeds the formation from DataCenter
 * once, and ExpressData rebuilds the whole view from it. RefreshData runs the two in that order
 * after every data change. The sure and cancel buttons pick their action from the pot's state and
 * formula, using the same branches that ExpressData uses to label them. Server replies come back
 * through the On...Comp callbacks, which update DataCenter and then refresh. AutoFormation fills
 * the formation greedily from combos and carriage points, and RecordBeforeResult takes the item
 * snapshot that OnGetProductComp compares against to judge an extraction.
 */
using UnityEngine;
using System.Collections.Generic;
using Extension;

public class MainPanelController : BasePanelController
{
    #region fields
    /// <summary>
    /// Set in Awake and returned by Instance(). The last panel to wake overwrites it.
    /// </summary>
    private static MainPanelController mInstance = null;
    /// <summary>
    /// Vertical spacing between member rows, in local units. Rows start at mAlchemistBeginYValue
    /// and step down by this amount: -67, -175, -283, -391 for four rows.
    /// </summary>
    private const int mDistanceBetweenAlchemist = 108;
    private const int mAlchemistBeginYValue = -67;
    /// <summary>
    /// Slots per pot. Initiate, OnButtonSaveClick, GetCurrentCPEliminateCurrentPot and
    /// AutoFormation use the literal 4 as the pot stride rather than this field, so the two have to
    /// agree.
    /// </summary>
    private int mAlchemistsCount = 4;
    /// <summary>
    /// Number of pots. It sizes mCurrentFormation together with mAlchemistsCount, giving 12 slots.
    /// </summary>
    private int mFurnaceCount = 3;
    /// <summary>
    /// Item count ceiling used in OnGetProductComp. An item already at this count that shows no
    /// increase after extraction is reported as having reached the limit.
    /// </summary>
    private const int m_itemCountLimit = 99;
    // alchemy pot
    private AlchemyPotInfo[] mAlchemyPotsInfo;
    // alchemist
    private GameObject mAlchemistPrefab;
    private GameObject mAlchemistAddPrefab;
    private Transform mAlchemistsViewTrans;
    /// <summary>
    /// Index of the selected pot, used to index mAlchemyPotsInfo and the formation. ChangeFurnace
    /// sets it and mCurrentAlchemyPotId to the same value.
    /// </summary>
    private int mCurrentAlchemyPot = 0;
    /// <summary>
    /// Pot id passed to DataCenter and to the server requests. It is kept equal to
    /// mCurrentAlchemyPot by ChangeFurnace.
    /// </summary>
    private int mCurrentAlchemyPotId = 0;
    /// <summary>
    /// Cached by ExpressData. RequestStartAlchemy and RecordBeforeResult read it, so ExpressData
    /// must have run at least once before either is used.
    /// </summary>
    private AlchemyPotInfo mCurrentAlchemyPotInfo;

    public UIButton mButtonFormation;
    public UIButton mButtonSure;
    public UIButton mButtonCancel;
    public UILabel mLabelCost;

    public UILabel mProficiencyLevel;
    public UILabel mProficiencyExp;

    public UISprite m_SpProficiencyLevel;
    public UILabel m_LbProficiencyLevel;

    private PlayerInfo mPlayerInfo;

    public GameObject mAlchemyPotView;

    public UISprite mIconSureButton;
    public UILabel mSureButtonName;

    public UILabel mLabelNoAlchemist;
    /// <summary>
    /// Working formation of 12 member ids, where pot p owns indices p*4 to p*4+3 and 0 marks an
    /// empty slot. It is edited locally and only committed to DataCenter or the server by
    /// OnButtonSaveClick.
    /// </summary>
    private long[] mCurrentFormation;
    public UIImageButton mButtonSave;
    public UILabel mPanelTitle;
    public UISprite mSpritePotSerialNumber;

    /// <summary>
    /// These four values are captured by RecordBeforeResult just before an extraction, so the
    /// result display can compare the state before and after.
    /// </summary>
    private long mFormulaBeforeResult;
    private int mAlchemyLevelBeforeResult;
    private int mAlchemyExpBeforeResult;
    private int mNextAlchemyLevelNeedExpBeforeResult;
    /// <summary>
    /// The selected pot's members as returned by GetSinglePotMembers during the last ExpressData.
    /// Its length decides how many member rows and empty rows are drawn.
    /// </summary>
    private long[] mCurrentPotFormation;
    /// <summary>
    /// Maps item configid to amount as it stood before an extraction. OnGetProductComp subtracts
    /// these values from the new amounts to get the change.
    /// </summary>
    private Dictionary<int, int> mRecordItemsCount;
    /// <summary>
    /// The last empty-slot row created by ExpressData, which is the lowest one on screen. If the
    /// pot is full, no empty rows are made and this keeps its previous value.
    /// </summary>
    private AlchemistControllerAdd mAlchemistControllerAddLast;
    /// <summary>
    /// Set true by AutoFormation and cleared after a successful save, whether the save is local or
    /// confirmed by the server.
    /// </summary>
    public bool mIsChangedFormation = false;

    #endregion fields

    #region properties
    public static MainPanelController Instance()
    {
        return mInstance;
    }

    public int AlchemistsCount
    {
        get { return mAlchemistsCount; }
    }

    public int CurrentAlchemyPot
    {
        get { return mCurrentAlchemyPot; }
    }

    public int CurrentAlchemyPotId
    {
        get { return mCurrentAlchemyPotId; }
    }

    public AlchemyPotInfo CurrentAlchemyPotInfo
    {
        get { return mCurrentAlchemyPotInfo; }
    }

    public int FurnaceCount
    {
        get { return mFurnaceCount; }
    }

    public PlayerInfo PlayerInfo
    {
        get { return mPlayerInfo; }
    }

    public long[] CurrentFormation
    {
        get { return mCurrentFormation; }
        set { mCurrentFormation = value; }
    }

    public long FormulaBeforeResult
    {
        get { return mFormulaBeforeResult; }
        set { mFormulaBeforeResult = value; }
    }

    public int AlchemyLevelBeforeResult
    {
        get { return mAlchemyLevelBeforeResult; }
        set { mAlchemyLevelBeforeResult = value; }
    }

    public int AlchemyExpBeforeResult
    {
        get { return mAlchemyExpBeforeResult; }
        set { mAlchemyExpBeforeResult = value; }
    }

    public int NextAlchemyLevelNeedExpBeforeResult
    {
        get { return mNextAlchemyLevelNeedExpBeforeResult; }
        set { mNextAlchemyLevelNeedExpBeforeResult = value; }
    }

    public long[] CurrentPotFormation
    {
        get { return mCurrentPotFormation; }
    }

    public AlchemistControllerAdd AlchemistControllerAddLast
    {
        get { return mAlchemistControllerAddLast; }
    }
    #endregion properties

    #region methods
    public void Initiate()
    {
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
		mPlayerInfo = dataCenter.PlayerInfo;
        // The pot array is shared with DataCenter, and the rest of the class indexes it by pot
        // index 0 to 2.
        mAlchemyPotsInfo = dataCenter.AlchemyPotsInfo;

        // Runs only while the formation is unset. Later calls from RefreshData keep the locally
        // edited formation instead of reloading it from the pots.
        if (mCurrentFormation == null)
        {
            mCurrentFormation = new long[mAlchemistsCount * mFurnaceCount];

            AlchemyPotInfo alchemyPotInfo;
            long[] pot_member_ids;
            // Each pot's memberIds is copied into its four-slot block at offset pot*4. CopyTo
            // throws if a pot holds more ids than fit in the 12-slot array from that offset.
            alchemyPotInfo = mAlchemyPotsInfo[0];
            pot_member_ids = alchemyPotInfo.memberIds;
            pot_member_ids.CopyTo(mCurrentFormation, 0);

            alchemyPotInfo = mAlchemyPotsInfo[1];
            pot_member_ids = alchemyPotInfo.memberIds;
            pot_member_ids.CopyTo(mCurrentFormation, 4);

            alchemyPotInfo = mAlchemyPotsInfo[2];
            pot_member_ids = alchemyPotInfo.memberIds;
            pot_member_ids.CopyTo(mCurrentFormation, 8);
        }
    }

    void Awake()
    {
        // Registers this panel as the instance returned by Instance(), which other controllers and
        // this class's own callbacks use.
        mInstance = this;

        mCachedTrans = transform;

        // Member rows are parented under the "Alchemists" child. If it is missing, the error is
        // shown and logged but Awake continues, and ExpressData will then fail on the null
        // transform.
        mAlchemistsViewTrans = this.gameObject.transform.FindChild("Alchemists");
        if (mAlchemistsViewTrans == null)
        {
            var error = "find alchomists view transform error";
            Singleton<MenuMessageBox>.ins.Show(error, string.Empty);
            Debug.LogError(error);
        }

        // Row prefabs are loaded once here and cloned by CreateAlchemist and CreateAlchemistAdd
        // each time the view is redrawn.
        mAlchemistPrefab = Resources.Load("Prefabs/Metallurge/Alchemist") as GameObject;
        if (mAlchemistPrefab == null)
        {
            var error = "load alchemist prefab error";
            Singleton<MenuMessageBox>.ins.Show(error, string.Empty);
            Debug.LogError(error);
        }

        mAlchemistAddPrefab = Resources.Load("Prefabs/Metallurge/AlchemistAdd") as GameObject;
        if (mAlchemistAddPrefab == null)
        {
            var error = "load alchemist add prefab error";
            Singleton<MenuMessageBox>.ins.Show(error, string.Empty);
            Debug.LogError(error);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Button handlers are wired in Start rather than Awake. Each assignment replaces any
        // earlier onClick delegate on that listener.
        UIEventListener.Get(mButtonFormation.gameObject).onClick = OnButtonFormationClick;
        UIEventListener.Get(mButtonSure.gameObject).onClick = OnButtonSureClick;
        UIEventListener.Get(mButtonCancel.gameObject).onClick = OnButtonCancelClick;
        UIEventListener.Get(mButtonSave.gameObject).onClick = OnButtonSaveClick;
    }
	
    void OnEnable()
    {
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("MainPanelController OnApplicationPause");
    }

	public void ExpressData()
	{
        // Title and pot icon are chosen by pot index. An index outside 0 to 2 leaves the previous
        // title and icon in place.
        if (mCurrentAlchemyPot == 0)
        {
            mPanelTitle.text = Localization.instance.Get("pam_pot1_name");
            mSpritePotSerialNumber.spriteName = "icon_alchemy1";
        }
        else if (mCurrentAlchemyPot == 1)
        {
            mPanelTitle.text = Localization.instance.Get("pam_pot2_name");
            mSpritePotSerialNumber.spriteName = "icon_alchemy2";
        }
        else if (mCurrentAlchemyPot == 2)
        {
            mPanelTitle.text = Localization.instance.Get("pam_pot3_name");
            mSpritePotSerialNumber.spriteName = "icon_alchemy3";
        }

        mProficiencyLevel.text = string.Format(Localization.instance.Get("pam_alchemy_level"), "[00FF00]" + mPlayerInfo.profile.AlchemyLevel() + "[-]");
        m_LbProficiencyLevel.text = mPlayerInfo.profile.AlchemyLevel().ToString();
        mProficiencyExp.text = mPlayerInfo.profile.GetAexp() + "/" + mPlayerInfo.profile.NextAlchemyLevelExp();
        // Fill ratio of experience toward the next level. For example, 30 of 120 gives 0.25. The
        // float casts keep integer division from truncating it to 0.
        m_SpProficiencyLevel.fillAmount = (float)mPlayerInfo.profile.GetAexp() / (float)mPlayerInfo.profile.NextAlchemyLevelExp();


        // Refreshes the lock state of the pot selector buttons before the panel body is rebuilt.
        FurnaceButtonListController.Instance().UpdateButtonLock();

        // destroy everything of alchemies:
        foreach (var childTrans in mAlchemistsViewTrans.GetChilds())
        {
            // Every row from the previous draw is removed so rows are not stacked on redraw. Only
            // the "HeadView" child is kept. Unity's Destroy takes effect at the end of the frame,
            // so old rows still exist while the new ones are created.
            if (childTrans.name != "HeadView")
            {
                Destroy(childTrans.gameObject);
            }
        }

        // get current pot:
        AlchemyPotInfo currentPotInfo = mAlchemyPotsInfo[mCurrentAlchemyPot];
        // Cached so that the start request and RecordBeforeResult use the pot currently on screen.
        mCurrentAlchemyPotInfo = currentPotInfo;

        // create alchemyist:
        long[] memberIds = SingletonProvider<DataCenter>.Instance.GetSinglePotMembers(mCurrentFormation, mCurrentAlchemyPot);
        // The selected pot's members are taken from the local formation, not from DataCenter's pot
        // data, so unsaved edits are what gets drawn.
        mCurrentPotFormation = memberIds;

        // Combos are evaluated across all members of this pot, and each row then asks which of
        // those combos it belongs to, so it can show that combo's icon.
        var comboSkills = SingletonProvider<DataCenter>.Instance.TriggerCombos(mCurrentPotFormation);

        float yValue = mAlchemistBeginYValue;
        for (int i = 0; i < memberIds.Length; ++i)
        {
            long memberId = memberIds[i];
            // Rows are stacked top-down from -67 in steps of 108. With two members, the member
            // rows sit at -67 and -175 and the empty rows at -283 and -391.
            AlchemistController alchemist = CreateAlchemist(mAlchemistsViewTrans, yValue);
            alchemist.Initiate(memberId, mCurrentAlchemyPot);
            alchemist.ExpressData();

            var comboSkill = SingletonProvider<DataCenter>.Instance.TriggerCombo(memberId, comboSkills);
            if (comboSkill != null)
            {
                alchemist.SetComboIcon(comboSkill.icon);
            }

            yValue -= mDistanceBetweenAlchemist;
        }

        // The cost shown covers the whole formation across all three pots, measured against the
        // player's CP.
        mLabelCost.text = "Cost : " + GetCurrentCP() + " / " + SingletonProvider<DataCenter>.Instance.PlayerInfo.CPColored;

        // create empty alchemyist:
        for (int i = 0; i < mAlchemistsCount - memberIds.Length; ++i)
        {
            // Fills the remaining slots up to four with add-member rows. For two members this loop
            // runs twice. Each new row overwrites mAlchemistControllerAddLast.
            AlchemistControllerAdd alchemist = CreateAlchemistAdd(mAlchemistsViewTrans, yValue);
            mAlchemistControllerAddLast = alchemist;
            alchemist.Initiate(mCurrentAlchemyPot, mCurrentAlchemyPotId);
            alchemist.ExpressData();
            yValue -= mDistanceBetweenAlchemist;
        }

        // Alchemy Pot View:
        AlchemyPotViewController alchemyPotView = AlchemyPotViewController.Instance();
        // The pot view is told the pot id and index so it can show this pot's formula and
        // progress.
        alchemyPotView.Initiate(mCurrentAlchemyPotId, mCurrentAlchemyPot);
        alchemyPotView.ExpressData();

        // button: formation, surebutton, cancelbutton
        if (currentPotInfo.PotState == AlchemyPotState.Idle)
        {
            // An idle pot with no formula offers the formula list, and one with a formula offers
            // start. OnButtonSureClick repeats this same branching to decide the action, so the
            // two must stay aligned.
            if (currentPotInfo.currentFormulation == 0)
            {
                Debug.Log("formula");
                mIconSureButton.spriteName = "icon_alchemy_list";
                mSureButtonName.text = Localization.instance.Get("pam_alchemy_list");
            }
            else
            {
                Debug.Log("start");
                mIconSureButton.spriteName = "icon_alchemy_start";
                mSureButtonName.text = Localization.instance.Get("pam_alchemy_start");
            }

            mButtonFormation.gameObject.SetActive(true);
            // The save button is hidden on every redraw, and the formation button is only
            // available while the pot is idle.
            mButtonSave.gameObject.SetActive(false);
        }
        else if (currentPotInfo.PotState == AlchemyPotState.Metallurge)
        {
            // A running pot offers collection once it is complete, otherwise stop. Formation
            // editing is disabled while a pot is running.
            if (currentPotInfo.Complete)
            {
                Debug.Log("get");
                mIconSureButton.spriteName = "icon_alchemy_get";
                mSureButtonName.text = Localization.instance.Get("pam_alchemy_get");
            }
            else
            {
                Debug.Log("stop");
                mIconSureButton.spriteName = "icon_alchemy_stop";
                mSureButtonName.text = Localization.instance.Get("pam_alchemy_stop");
            }

            mButtonFormation.gameObject.SetActive(false);
            mButtonSave.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Initiate leaves an existing formation untouched, so this mainly redraws from the current
    /// DataCenter state.
    /// </summary>
    public void RefreshData()
    {
        Initiate();
        ExpressData();
    }

    /// <summary>
    /// The furnace index serves as both the array index and the pot id, so pot ids are assumed to
    /// be 0, 1 and 2.
    /// </summary>
    public void ChangeFurnace(int furnace_index)
    {
        mCurrentAlchemyPot = furnace_index;
        mCurrentAlchemyPotId = furnace_index;
        ExpressData();
    }

    /// <summary>
    /// Instantiates a member row under parent at the given height. Rotation and scale are reset
    /// after reparenting so the parent's transform does not distort the row. It returns the row's
    /// AlchemistController, or null if the prefab lacks one.
    /// </summary>
    public AlchemistController CreateAlchemist(Transform parent, float y_value)
    {
        GameObject alchemistGameObject = Instantiate(mAlchemistPrefab) as GameObject;
        Transform alchemistTrans = alchemistGameObject.transform;
        alchemistTrans.parent = parent;
        alchemistTrans.localPosition = new Vector3(0f, y_value, 0f);
        alchemistTrans.localRotation = Quaternion.identity;
        alchemistTrans.localScale = Vector3.one;
        
        AlchemistController alchemist = alchemistGameObject.GetComponent<AlchemistController>();
        return alchemist;
    }

    /// <summary>
    /// Same placement as CreateAlchemist, but uses the empty-slot prefab and returns its
    /// AlchemistControllerAdd.
    /// </summary>
    public AlchemistControllerAdd CreateAlchemistAdd(Transform parent, float y_value)
    {
        GameObject alchemistGameObject = Instantiate(mAlchemistAddPrefab) as GameObject;
        Transform alchemistTrans = alchemistGameObject.transform;
        alchemistTrans.parent = parent;
        alchemistTrans.localPosition = new Vector3(0f, y_value, 0f);
        alchemistTrans.localRotation = Quaternion.identity;
        alchemistTrans.localScale = Vector3.one;

        AlchemistControllerAdd alchemist = alchemistGameObject.GetComponent<AlchemistControllerAdd>();
        return alchemist;
    }

    void OnButtonFormationClick(GameObject go)
    {
        // The formation counts as empty only when no slot holds a positive id. An empty formation
        // is filled at once, and a non-empty one is only replaced after the player confirms.
        bool nullTeam = true;
        foreach (var mId in mCurrentFormation)
        {
            if (mId > 0)
            {
                nullTeam = false;
                break;
            }
        }

        if (nullTeam)
        {
            AutoFormation();
        }
        else
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("pam_auto_team_confirm"), string.Empty, OnAutoFormationSure);
        }

        string[] json = new string[]
        {
            @"{""id"": 0, ""configid"": 3020, ""lv"": 35, ""exp"": 0}",
            @"{""id"": 1, ""configid"": 3012, ""lv"": 32, ""exp"": 0}",
            @"{""id"": 2, ""configid"": 3001, ""lv"": 35, ""exp"": 0}",
            @"{""id"": 3, ""configid"": 3014, ""lv"": 30, ""exp"": 0}"
        };
        MaidInfo[] maidInfo = new MaidInfo[json.Length];
        for (int i = 0; i < json.Length; ++i)
        {
            string jsonStr = json[i];
            MaidInfo inf = SerializerExtension.FromJSonString<MaidInfo>(jsonStr);
            maidInfo[i] = inf;
        }
    }

    void SaveTeam(bool isUnload)
    {
        // Stores whether the panel should unload once the save completes. The flag is read after
        // the local save or in OnChangeMembersComp, so it must be set before OnButtonSaveClick
        // runs.
        mIsUnload = isUnload;
        OnButtonSaveClick(null);
    }

    private bool mIsUnload = false;

    void OnButtonSureClick(GameObject go)
    {
        // The action is derived from the pot's state and formula, exactly as ExpressData chose the
        // button's label and icon.
        AlchemyPotInfo currentPotInfo = mAlchemyPotsInfo[mCurrentAlchemyPot];

        string operation = "operation";
        if (currentPotInfo.PotState == AlchemyPotState.Idle)
        {
            if (currentPotInfo.currentFormulation == 0)
            {
                operation = "formula";
            }
            else
            {
                operation = "start";
            }
        }
        else if (currentPotInfo.PotState == AlchemyPotState.Metallurge)
        {
            if (currentPotInfo.Complete)
            {
                operation = "get";
            }
            else
            {
                operation = "stop";
            }
        }

        // Connection state is read once here. Local mode and the tutorial change DataCenter
        // directly, while Online and Offline go through server requests.
        E_ConnectionState state = MonoSingleton<WWWConnect>.ins.State;

        if (operation == "formula")
        {
            MetallurgePanelManager.Instance().ShowPanel(E_Panels.FormulaDetail);
        }
        else if (operation == "start")
        {
            // The formation is saved before starting, so the members used to start match the saved
            // ones. Online, this sends the save request first, and the start request follows in
            // the same click.
            SaveTeam(false);

            // start alchemy
            long[] singlePotMembersId = SingletonProvider<DataCenter>.Instance.GetSinglePotMembers(mCurrentFormation, mCurrentAlchemyPot);
            // Starting needs at least one member in this pot, and enough money for the formula's
            // RequireCurrency as shown by the pot view.
            if (singlePotMembersId.Length > 0)
            {
                DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
                int money = dataCenter.PlayerInfo.profile.money;
                int needMoney = AlchemyPotViewController.Instance().FormulaInfo.RequireCurrency;
                if (money < needMoney)
                {
                    Singleton<MenuMessageBox>.ins.Show("Gold not enough.", string.Empty);
                }
                else
                {
                    // Any other connection state falls through both branches and nothing happens.
                    if ((state == E_ConnectionState.Local) || Singleton<TutorialManager>.ins.IsInTutorial)
                    {
                        dataCenter.StartAlchemy(mCurrentAlchemyPotId);
                        RefreshData();
                    }
                    else if (state == E_ConnectionState.Online || state == E_ConnectionState.Offline)
                    {
                        RequestStartAlchemy();
                    }
                }
            }
            else
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("pam_no_maid"), string.Empty);
            }
        }
        else if (operation == "stop")
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("pam_stop_confirm"), string.Empty, OnStopAlcheSure);

        }
        else if (operation == "get")
        {
            // The before-state has to be recorded before the product is taken. OnGetProductComp,
            // or the local path, compares against that snapshot.
            MonoSingleton<AudioManager>.ins.PlaySFX("SFX_GetItem");
            RecordBeforeResult();

            if (state == E_ConnectionState.Local)
            {
                DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
                // In local mode the product is applied to DataCenter straight away and the view
                // refreshed before a result panel is picked at random.
                dataCenter.GetProduct(mCurrentAlchemyPotId);
                RefreshData();

                int result = Random.Range(0, 2);
                if (result == 0)
                {
                    // mock perfect
                    MetallurgePanelManager.Instance().ShowAlchemyResultPanel(AlchemyResult.Perfect, 1, 2);
                }
                else if (result == 1)
                {
                    // mock success
                    MetallurgePanelManager.Instance().ShowAlchemyResultPanel(AlchemyResult.Success, 1, 1);
                }
                else if (result == 2)
                {
                    // mock fail
                    MetallurgePanelManager.Instance().ShowAlchemyResultPanel(AlchemyResult.Fail, 1, m_itemCountLimit);
                }
            }
            else
            {
                // The online result is judged later in OnGetProductComp, from the server's
                // player-change response.
                RequestGetProduct();
            }
        }
    }

    void OnButtonCancelClick(GameObject go)
    {
        // The cancel button either leaves the panel or, for an idle pot that has a formula,
        // unloads that formula.
        AlchemyPotInfo currentPotInfo = mAlchemyPotsInfo[mCurrentAlchemyPot];

        string operation = "operation";
        if (currentPotInfo.PotState == AlchemyPotState.Idle)
        {
            if (currentPotInfo.currentFormulation == 0)
            {
                operation = "back";
            }
            else
            {
                operation = "cancel";
            }
        }
        else if (currentPotInfo.PotState == AlchemyPotState.Metallurge)
        {
            operation = "back";
        }

        if (operation == "back")
        {
            // Leaving restores the music that was playing before, then saves the formation.
            // SaveTeam(true) unloads the menu once that save succeeds.
            MonoSingleton<AudioManager>.ins.PlayBGM(MetallurgePanelManager.Instance().LastAudio);
            SaveTeam(true);
        }
        else if (operation == "cancel")
        {
            DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
            // Removes the formula locally and redraws, so the sure button reverts to the formula
            // list.
            dataCenter.UnloadFormula(mCurrentAlchemyPotId);
            ExpressData();
        }
    }

    void OnButtonCancelConfirm(bool isOK)
    {
        if (isOK)
        {
            Singleton<MenuMetallurge>.ins.Unload();
        }
    }

    void OnButtonSaveClick(GameObject go)
    {
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        int potIndex = 0;
        // Before saving, each pot whose level gate the player has not passed has its four slots
        // cleared. The gates are level 1, 20 and 30 for pots 0, 1 and 2. At level 25, only pot 2's
        // slots are zeroed.
        if (dataCenter.PlayerInfo.profile.lv < 1)
        {
            for (int i = 0; i < 4; ++i)
            {
                mCurrentFormation[i + potIndex * 4] = 0;
            }
        }

        potIndex = 1;
        if (dataCenter.PlayerInfo.profile.lv < 20)
        {
            for (int i = 0; i < 4; ++i)
            {
                mCurrentFormation[i + potIndex * 4] = 0;
            }
        }

        potIndex = 2;
        if (dataCenter.PlayerInfo.profile.lv < 30)
        {
            for (int i = 0; i < 4; ++i)
            {
                mCurrentFormation[i + potIndex * 4] = 0;
            }
        }

        E_ConnectionState state = MonoSingleton<WWWConnect>.ins.State;
        // Local and tutorial saves commit straight to DataCenter. Otherwise the formation is sent
        // to the server and committed in OnChangeMembersComp.
        if ((state == E_ConnectionState.Local) || Singleton<TutorialManager>.ins.IsInTutorial)
        {
            dataCenter.ResetAlchemyPotMembers(mCurrentFormation);
            RefreshData();
            // Clearing the flag happens only after the save has been committed.
            Instance().mIsChangedFormation = false;

            if (mIsUnload)
            {
                Singleton<MenuMetallurge>.ins.Unload();
            }
        }
        else
        {
            RequestChangeMembers();
        }
    }

    private void RequestChangeMembers()
    {
        // Sends all 12 slots, including zeros and any slots cleared by the level gates.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            SimpleJson.JsonObject json = new SimpleJson.JsonObject();
            json.Add("alchemyformation", mCurrentFormation);
            MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.adjustAlchemyInfo", json, E_SignalType.OnUpdateAlchemyFormation, OnChangeMembersComp);
        }
    }

    void OnChangeMembersComp(SimpleJson.JsonObject response)
    {
        // When the standard handler reports true, the response is dropped. DataCenter, the changed
        // flag and the unload flag are then left untouched.
        if (ErrorCodeExtension.StandardErrorHandler(response, null)) return;
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        // The local formation is what gets committed, not data from the response, so it must not
        // change while the request is pending.
        dataCenter.ResetAlchemyPotMembers(mCurrentFormation);
        Instance().mIsChangedFormation = false;
        RefreshData();

        if (mIsUnload)
        {
            Singleton<MenuMetallurge>.ins.Unload();
        }
    }

    private void RequestStartAlchemy()
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            SimpleJson.JsonObject json = new SimpleJson.JsonObject();
            json.Add("potId", mCurrentAlchemyPotId);
            json.Add("formulationId", mCurrentAlchemyPotInfo.currentFormulation);
            json.Add("memberIds", mCurrentFormation);
            MonoSingleton<WWWConnect>.ins.Request("area.alchemyHandler.startAlchemy", json, E_SignalType.OnPlayerChange, OnStartAlchemyComp);
        }
    }

    void OnStartAlchemyComp(SimpleJson.JsonObject response)
    {
        if (ErrorCodeExtension.StandardErrorHandler(response, null)) return;
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        // The server has accepted the start, so the same DataCenter transition that local mode
        // applies immediately is applied here.
        dataCenter.StartAlchemy(mCurrentAlchemyPotId);
		RefreshData();
    }

    /// <summary>
    /// 终止请求
    /// </summary>
    public void RequestStopAlchemy()
    {
        // Only sends in non-local modes. Local mode stops the pot directly in OnStopAlcheSure.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            SimpleJson.JsonObject json = new SimpleJson.JsonObject();
            json.Add("potId", mCurrentAlchemyPotId);
            MonoSingleton<WWWConnect>.ins.Request("area.alchemyHandler.abortAlchemy", json, E_SignalType.OnPlayerChange, OnStopAlchemyComp);
        }
    }

    /// <summary>
    /// 终止结束回调
    /// </summary>
    /// <param name="response"></param>
    void OnStopAlchemyComp(SimpleJson.JsonObject response)
    {
        if (ErrorCodeExtension.StandardErrorHandler(response, null)) return;
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        // Marks the pot stopped locally once the server has confirmed the abort.
        dataCenter.StopAlchemy(mCurrentAlchemyPotId);
        RefreshData();
    }

    private void RequestGetProduct()
    {
        // Extraction result handling is done by OnGetProductComp. Local mode never calls this.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            SimpleJson.JsonObject json = new SimpleJson.JsonObject();
            json.Add("potId", mCurrentAlchemyPotId);
            MonoSingleton<WWWConnect>.ins.Request("area.alchemyHandler.extractAlchemy", json, E_SignalType.OnPlayerChange, OnGetProductComp);
        }
    }

    public void OnGetProductComp(SimpleJson.JsonObject response)
    {
        // The view is refreshed first, then the response is decoded to judge the result. The
        // formula is looked up from mFormulaBeforeResult because the pot's current formula may
        // already have changed.
        if (ErrorCodeExtension.StandardErrorHandler(response, null)) return;
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        RefreshData();

        bool reachLimit = false;

        RespPlayerChange playerChange = SerializerExtension.FromJSonString<RespPlayerChange>(response.ToString());
        int itemId = 0;
        int itemCountChange = 0;
        AlchemyResult judge = AlchemyResult.None;
        int itemCount = 0;
        FormulaConfigure formulation = dataCenter.GetFormulaFromId(mFormulaBeforeResult);
        if (playerChange.items_mod != null)
        {
            // fail or success
            itemId = playerChange.items_mod[0].configid;
            // items_mod means an item the player already had has changed, and only its first entry
            // is judged. The item is compared against formula fields Material1ID to Material6ID,
            // read by reflection, and the scan stops at the first zero material. If the item
            // matches a material, matched is set to false, which marks a failure that returned
            // materials.
            itemCount = playerChange.items_mod[0].amount;
            bool matched = true;
            for (int i = 1; i < 7; ++i)
            {
                string str = "Material" + i + "ID";
                int materialId = int.Parse(formulation.GetType().GetField(str).GetValue(formulation).ToString());
                if (materialId == 0)
                {
                    break;
                }
                else if (itemId == materialId)
                {
                    matched = false;
                    break;
                }
            }
            if (!matched)
            {
                judge = AlchemyResult.Fail;

                // The change is measured against the snapshot from RecordBeforeResult. For
                // example, 97 before and 99 now gives a change of 2.
                int originalItemCount = mRecordItemsCount[itemId];
                itemCountChange = itemCount - originalItemCount;

                // A failure where the count sat at the 99 cap with no gain is flagged, so the
                // player is told the item hit its limit.
                if ((originalItemCount == m_itemCountLimit) && (itemCountChange == 0))
                {
                    reachLimit = true;
                }
            }
            else
            {
                int originalItemCount = mRecordItemsCount[itemId];
                itemCountChange = itemCount - originalItemCount;
                // For the formula's main product, a change of 2 or more is Perfect and a change of
                // 1 is Success. No change while already at 99 still counts as Success, with the
                // limit flag set. Any other product that is not a material is judged Perfect.
                if (itemId == formulation.Item1Id)
                {
                    if (itemCountChange > 1)
                    {
                        judge = AlchemyResult.Perfect;
                    }
                    else if (itemCountChange == 1)
                    {
                        judge = AlchemyResult.Success;
                    }
                    else if ((itemCountChange == 0) && (originalItemCount == m_itemCountLimit))
                    {
                        judge = AlchemyResult.Success;
                        reachLimit = true;
                    }
                    else
                    {
                        var error = "judge perfect, great, fail error";
                        Singleton<MenuMessageBox>.ins.Show(error, string.Empty);
                        Debug.LogError(error);
                    }
                }
                else
                {
                    judge = AlchemyResult.Perfect;
                }
            }
        }
        else if (playerChange.items_add != null)
        {
            // first
            itemId = playerChange.items_add[0].configid;
            // items_add means the player did not own the item before, so the whole amount is the
            // change. The judging matches the items_mod branch, but has no limit case because the
            // count started at zero.
            itemCount = playerChange.items_add[0].amount;
            itemCountChange = itemCount;
            bool matched = true;
            for (int i = 1; i < 7; ++i)
            {
                string str = "Material" + i + "ID";
                int materialId = int.Parse(formulation.GetType().GetField(str).GetValue(formulation).ToString());
                if (materialId == 0)
                {
                    break;
                }
                else if (itemId == materialId)
                {
                    matched = false;
                    break;
                }
            }

            if (!matched)
            {
                judge = AlchemyResult.Fail;
            }
            else if (itemId == formulation.Item1Id)
            {
                if (itemCountChange > 1)
                {
                    judge = AlchemyResult.Perfect;
                }
                else if (itemCountChange == 1)
                {
                    judge = AlchemyResult.Success;
                }
                else
                {
                    var error = "judge perfect, great, fail error";
                    Singleton<MenuMessageBox>.ins.Show(error, string.Empty);
                    Debug.LogError(error);
                }
            }
            else
            {
                judge = AlchemyResult.Perfect;
            }
        }
        else if (playerChange.maids_mod != null)
        {
            // Maid rewards skip the result panel and play the maid-received animation with the
            // received config ids.
            int[] maidConfigureId = new int[playerChange.maids_mod.Length];
            for (int i = 0; i < playerChange.maids_mod.Length; ++i)
            {
                maidConfigureId[i] = playerChange.maids_mod[i].configid;
            }
            Singleton<MenuGetMaidAnim>.ins.Show(maidConfigureId);
            return;
        }
        else if (playerChange.maids_add != null)
        {
            int[] maidConfigureId = new int[playerChange.maids_add.Length];
            for (int i = 0; i < playerChange.maids_add.Length; ++i)
            {
                maidConfigureId[i] = playerChange.maids_add[i].configid;
            }
            Singleton<MenuGetMaidAnim>.ins.Show(maidConfigureId);
            return;
        }
        else
        {
            // A response with no item or maid changes is shown raw and ends handling, so no result
            // panel appears.
            Singleton<MenuMessageBox>.ins.Show("response is " + response.ToString(), string.Empty);
            return;
        }

        Debug.Log("CALL >>> ShowAlchemyResultPanel, <param>itemId = " + itemId);
        // Opens the result panel with the judged result, the item and the count change.
        MetallurgePanelManager.Instance().ShowAlchemyResultPanel(judge, itemId, itemCountChange);

        if (reachLimit)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("pam_item_count_reach_limit"), string.Empty);
        }
    }

    public void AutoFormation()
    {
        Debug.Log("AutoFormation");

        // combo members:
        List<long> members1Id = new List<long>();
        // Each list collects member ids for one pot. The pot*Count variables track slots used, so
        // later passes know which pots still have room.
        List<long> members2Id = new List<long>();
        List<long> members3Id = new List<long>();

        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;

        List<MaidInfo> validMaidsList = new List<MaidInfo>();

        // Empty or missing candidates abort with a message and leave the formation unchanged.
        MaidInfo[] alchemyValidMaid = dataCenter.GetValidMaidsUsedAutoFormation();

        if (alchemyValidMaid == null || alchemyValidMaid.Length == 0)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("pam_InvalidMaid"), string.Empty);
            return;
        }

        validMaidsList.AddRange(alchemyValidMaid);

        // Budget starts at the player's CP, less the carriage points of members in running pots,
        // because those members stay where they are.
        int validCP = dataCenter.PlayerInfo.CP;

        // cp eliminate current pot:
        AlchemyPotInfo[] alchemyPots = dataCenter.AlchemyPotsInfo;
        foreach (var alchemyPot in alchemyPots)
        {
            if (alchemyPot.PotState == AlchemyPotState.Metallurge)
            {
                MaidInfo[] maidInfos = dataCenter.GetMaidInfoFromId(alchemyPot.memberIds);
                foreach (var maidInfo in maidInfos)
                {
                    validCP -= maidInfo.CachedConf.carriagePoint;
                }
            }
        }

        Debug.Log("validCP = " + validCP);

        int pot1MemberCount = 0;
        int pot2MemberCount = 0;
        int pot3MemberCount = 0;

        // Combos are found from the whole candidate pool. The combos' member tables are then
        // sorted by size.
        long[] maidIds = new long[alchemyValidMaid.Length];
        for (int i = 0; i < alchemyValidMaid.Length; ++i)
        {
            maidIds[i] = alchemyValidMaid[i].id;
            Debug.Log("maid id is " + maidIds[i]);
        }
        AlchemySkillConfigure[] comboSkills = dataCenter.TriggerCombos(maidIds);
        if (comboSkills != null)
        {
            foreach (var comboSkill in comboSkills)
            {
                Debug.Log("alchemy combo skill id is " + comboSkill.id);
            }
            AlchemyComboSkillMemberConfigure[] alchemyComboSkillMembers = dataCenter.GetComboSkillMemberConfigure(comboSkills);
            List<AlchemyComboSkillMemberConfigure> alchemyComboSkillMembers1 = new List<AlchemyComboSkillMemberConfigure>(); 
            List<AlchemyComboSkillMemberConfigure> alchemyComboSkillMembers2 = new List<AlchemyComboSkillMemberConfigure>(); 
            List<AlchemyComboSkillMemberConfigure> alchemyComboSkillMembers3 = new List<AlchemyComboSkillMemberConfigure>(); 
            // Size comes from the first zero among the fields maid1 to maid4, read by reflection.
            // A zero at maid3 means two members and a zero at maid4 means three. When all four are
            // set, j reaches 5 with maidId left at 0, which means four members. A table whose
            // maid1 or maid2 is zero fits no list and is ignored.
            for (int i = 0; i < alchemyComboSkillMembers.Length; ++i)
            {
                var alchemyComboSkillMember = alchemyComboSkillMembers[i];
                for (int j = 1; j <= 5; ++j)
                {
                    long maidId = 0;
                    if (j <= 4)
                    {
                        string str = "maid" + j;
                        maidId = long.Parse(alchemyComboSkillMember.GetType().GetField(str).GetValue(alchemyComboSkillMember).ToString());
                    }
                    if (maidId == 0)
                    {
                        if (j == 3)
                        {
                            alchemyComboSkillMembers1.Add(alchemyComboSkillMember);
                            Debug.Log("2 member : " + alchemyComboSkillMember.id);
                            break;
                        }
                        else if (j == 4)
                        {
                            alchemyComboSkillMembers2.Add(alchemyComboSkillMember);
                            Debug.Log("3 member : " + alchemyComboSkillMember.id);
                            break;
                        }
                        else if (j == 5)
                        {
                            alchemyComboSkillMembers3.Add(alchemyComboSkillMember);
                            Debug.Log("4 member : " + alchemyComboSkillMember.id);
                            break;
                        }
                    }
                }
            }

            // calculate 4 member first:
            if (alchemyComboSkillMembers3.Count > 0)
            {
                // Four-member combos go first, each into the first empty pot, provided their total
                // CP fits the remaining budget and all four maids are still unassigned. Matching
                // is by configid, and assigned maids are removed from validMaidsList so no maid
                // goes to two pots.
                for (int i = 0; i < alchemyComboSkillMembers3.Count; ++i)
                {
                    int totalCp = 0;
                    var alchemyComboSkillMember = alchemyComboSkillMembers3[i];
                    for (int j = 1; j < 5; ++j)
                    {
                        string str = "maid" + j;
                        long maidId = long.Parse(alchemyComboSkillMember.GetType().GetField(str).GetValue(alchemyComboSkillMember).ToString());
                        // Cost is computed from the full candidate array, not the shrinking list,
                        // so a combo whose maids were already used still gets priced and is then
                        // rejected by the null checks below.
                        MaidInfo maidInfo = StaticConfigureExtension.Find<MaidInfo>(alchemyValidMaid, x => x.configid == maidId);
                        totalCp += maidInfo.CachedConf.carriagePoint;
                    }
                    Debug.Log("alchemy combo skill id is " + alchemyComboSkillMember.id + ", cp = " + totalCp);
                    if (totalCp <= validCP)
                    {
                        Debug.Log("pot1MemberCount = " + pot1MemberCount + ", pot2MemberCount = " + pot2MemberCount + ", pot3MemberCount = " + pot3MemberCount);
                        if (pot1MemberCount == 0)
                        {
                            MaidInfo maid1 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid1);
                            MaidInfo maid2 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid2);
                            MaidInfo maid3 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid3);
                            MaidInfo maid4 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid4);
                            if ((maid1 != null) && (maid2 != null) && (maid3 != null) && (maid4 != null))
                            {
                                members1Id.Add(maid1.id);
                                members1Id.Add(maid2.id);
                                members1Id.Add(maid3.id);
                                members1Id.Add(maid4.id);
                                validMaidsList.Remove(maid1);
                                validMaidsList.Remove(maid2);
                                validMaidsList.Remove(maid3);
                                validMaidsList.Remove(maid4);
                                pot1MemberCount += 4;
                                validCP -= totalCp;
                                Debug.Log("spend cp " + totalCp);
                            }
                        }
                        else if (pot2MemberCount == 0)
                        {
                            MaidInfo maid1 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid1);
                            MaidInfo maid2 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid2);
                            MaidInfo maid3 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid3);
                            MaidInfo maid4 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid4);
                            if ((maid1 != null) && (maid2 != null) && (maid3 != null) && (maid4 != null))
                            {
                                members2Id.Add(maid1.id);
                                members2Id.Add(maid2.id);
                                members2Id.Add(maid3.id);
                                members2Id.Add(maid4.id);
                                validMaidsList.Remove(maid1);
                                validMaidsList.Remove(maid2);
                                validMaidsList.Remove(maid3);
                                validMaidsList.Remove(maid4);
                                pot2MemberCount += 4;
                                validCP -= totalCp;
                                Debug.Log("spend cp " + totalCp);
                            }
                        }
                        else if (pot3MemberCount == 0)
                        {
                            MaidInfo maid1 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid1);
                            MaidInfo maid2 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid2);
                            MaidInfo maid3 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid3);
                            MaidInfo maid4 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid4);
                            if ((maid1 != null) && (maid2 != null) && (maid3 != null) && (maid4 != null))
                            {
                                members3Id.Add(maid1.id);
                                members3Id.Add(maid2.id);
                                members3Id.Add(maid3.id);
                                members3Id.Add(maid4.id);
                                validMaidsList.Remove(maid1);
                                validMaidsList.Remove(maid2);
                                validMaidsList.Remove(maid3);
                                validMaidsList.Remove(maid4);
                                pot3MemberCount += 4;
                                validCP -= totalCp;
                                Debug.Log("spend cp " + totalCp);
                            }
                        }
                    }
                }
            }

            // calculate 3 member first:
            if (alchemyComboSkillMembers2.Count > 0)
            {
                // Three-member combos go into the first pot holding at most one member, so the pot
                // ends up with three or four members.
                for (int i = 0; i < alchemyComboSkillMembers2.Count; ++i)
                {
                    int totalCp = 0;
                    var alchemyComboSkillMember = alchemyComboSkillMembers2[i];
                    Debug.Log("3 member alchemy combo skill id is " + alchemyComboSkillMember.id);
                    for (int j = 1; j < 4; ++j)
                    {
                        string str = "maid" + j;
                        long maidId = long.Parse(alchemyComboSkillMember.GetType().GetField(str).GetValue(alchemyComboSkillMember).ToString());
                        Debug.Log("calculate cp, maid id is " + maidId);
                        MaidInfo maidInfo = StaticConfigureExtension.Find<MaidInfo>(alchemyValidMaid, x => x.configid == maidId);
                        if (maidInfo == null)
                        {
                            var error = "maid not found";
                            Singleton<MenuMessageBox>.ins.Show(error, string.Empty);
                            Debug.LogError(error);
                        }
                        totalCp += maidInfo.CachedConf.carriagePoint;
                    }
                    Debug.Log("alchemy combo skill id is " + alchemyComboSkillMember.id + ", cp = " + totalCp);
                    if (totalCp <= validCP)
                    {
                        Debug.Log("pot1MemberCount = " + pot1MemberCount + ", pot2MemberCount = " + pot2MemberCount + ", pot3MemberCount = " + pot3MemberCount);
                        // Slots are chosen by count alone. A pot that already took a four-member
                        // combo is skipped, because its count is 4.
                        if (pot1MemberCount <= 1)
                        {
                            MaidInfo maid1 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid1);
                            MaidInfo maid2 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid2);
                            MaidInfo maid3 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid3);
                            if ((maid1 != null) && (maid2 != null) && (maid3 != null))
                            {
                                members1Id.Add(maid1.id);
                                members1Id.Add(maid2.id);
                                members1Id.Add(maid3.id);
                                validMaidsList.Remove(maid1);
                                validMaidsList.Remove(maid2);
                                validMaidsList.Remove(maid3);
                                pot1MemberCount += 3;
                                validCP -= totalCp;
                                Debug.Log("spend cp " + totalCp);
                            }
                        }
                        else if (pot2MemberCount <= 1)
                        {
                            MaidInfo maid1 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid1);
                            MaidInfo maid2 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid2);
                            MaidInfo maid3 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid3);
                            if ((maid1 != null) && (maid2 != null) && (maid3 != null))
                            {
                                members2Id.Add(maid1.id);
                                members2Id.Add(maid2.id);
                                members2Id.Add(maid3.id);
                                validMaidsList.Remove(maid1);
                                validMaidsList.Remove(maid2);
                                validMaidsList.Remove(maid3);
                                pot2MemberCount += 3;
                                validCP -= totalCp;
                                Debug.Log("spend cp " + totalCp);
                            }
                        }
                        else if (pot3MemberCount <= 1)
                        {
                            MaidInfo maid1 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid1);
                            MaidInfo maid2 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid2);
                            MaidInfo maid3 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid3);
                            if ((maid1 != null) && (maid2 != null) && (maid3 != null))
                            {
                                members3Id.Add(maid1.id);
                                members3Id.Add(maid2.id);
                                members3Id.Add(maid3.id);
                                validMaidsList.Remove(maid1);
                                validMaidsList.Remove(maid2);
                                validMaidsList.Remove(maid3);
                                pot3MemberCount += 3;
                                validCP -= totalCp;
                                Debug.Log("spend cp " + totalCp);
                            }
                        }
                    }
                }
            }

            // calculate 2 member first:
            if (alchemyComboSkillMembers1.Count > 0)
            {
                // Two-member combos go into the first pot holding at most two members. For
                // example, a pot of 2 becomes 4 and an empty pot becomes 2.
                for (int i = 0; i < alchemyComboSkillMembers1.Count; ++i)
                {
                    int totalCp = 0;
                    var alchemyComboSkillMember = alchemyComboSkillMembers1[i];
                    for (int j = 1; j < 3; ++j)
                    {
                        string str = "maid" + j;
                        long maidId = long.Parse(alchemyComboSkillMember.GetType().GetField(str).GetValue(alchemyComboSkillMember).ToString());
                        MaidInfo maidInfo = StaticConfigureExtension.Find<MaidInfo>(alchemyValidMaid, x => x.configid == maidId);
                        if (maidInfo == null)
                        {
                            var error = "maid not found";
                            Singleton<MenuMessageBox>.ins.Show(error, string.Empty);
                            Debug.LogError(error);
                        }
                        totalCp += maidInfo.CachedConf.carriagePoint;
                    }
                    Debug.Log("alchemy combo skill id is " + alchemyComboSkillMember.id + ", cp = " + totalCp);
                    if (totalCp <= validCP)
                    {
                        Debug.Log("pot1MemberCount = " + pot1MemberCount + ", pot2MemberCount = " + pot2MemberCount + ", pot3MemberCount = " + pot3MemberCount);
                        if (pot1MemberCount <= 2)
                        {
                            MaidInfo maid1 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid1);
                            MaidInfo maid2 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid2);
                            if ((maid1 != null) && (maid2 != null))
                            {
                                members1Id.Add(maid1.id);
                                members1Id.Add(maid2.id);
                                validMaidsList.Remove(maid1);
                                validMaidsList.Remove(maid2);
                                pot1MemberCount += 2;
                                validCP -= totalCp;
                                Debug.Log("spend cp " + totalCp);
                            }
                        }
                        else if (pot2MemberCount <= 2)
                        {
                            MaidInfo maid1 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid1);
                            MaidInfo maid2 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid2);
                            if ((maid1 != null) && (maid2 != null))
                            {
                                members2Id.Add(maid1.id);
                                members2Id.Add(maid2.id);
                                validMaidsList.Remove(maid1);
                                validMaidsList.Remove(maid2);
                                pot2MemberCount += 2;
                                validCP -= totalCp;
                                Debug.Log("spend cp " + totalCp);
                            }
                        }
                        else if (pot3MemberCount <= 2)
                        {
                            MaidInfo maid1 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid1);
                            MaidInfo maid2 = validMaidsList.Find(x => x.configid == alchemyComboSkillMember.maid2);
                            if ((maid1 != null) && (maid2 != null))
                            {
                                members3Id.Add(maid1.id);
                                members3Id.Add(maid2.id);
                                validMaidsList.Remove(maid1);
                                validMaidsList.Remove(maid2);
                                pot3MemberCount += 2;
                                validCP -= totalCp;
                                Debug.Log("spend cp " + totalCp);
                            }
                        }
                    }
                }
            }
        }

        Debug.Log("after combo...........................");
        string maidStr = "valid maid is ";
        for (int i = 0; i < validMaidsList.Count; ++i)
        {
            maidStr += validMaidsList[i].id + ",";
        }
        Debug.Log(maidStr);

        // calculate carriage point:
        if (validMaidsList.Count > 0)
        {
            // Remaining maids are sorted by carriage point, highest first, using a pairwise swap
            // sort.
            for (int i = 0; i < validMaidsList.Count - 1; ++i)
            {
                for (int j = i + 1; j < validMaidsList.Count; ++j)
                {
                    if (validMaidsList[i].CachedConf.carriagePoint < validMaidsList[j].CachedConf.carriagePoint)
                    {
                        MaidInfo maidInfo = validMaidsList[i];
                        validMaidsList[i] = validMaidsList[j];
                        validMaidsList[j] = maidInfo;
                    }
                }
            }
        }
        Debug.Log("after sort accroding to carriage point...........................");
        maidStr = "valid maid is ";
        for (int i = 0; i < validMaidsList.Count; ++i)
        {
            maidStr += validMaidsList[i].id + ",";
        }
        Debug.Log(maidStr);

        // Filling works pot by pot from the head of the sorted list. The head is added if it fits
        // the budget and is removed whether or not it fits. With budget 10 and heads costing 6, 5
        // and 3, the 6 is taken (4 left), the 5 is dropped and the 3 is taken (1 left).
        while ((pot1MemberCount < 4) && (validMaidsList.Count > 0))
        {
            if (validMaidsList[0].CachedConf.carriagePoint <= validCP)
            {
                members1Id.Add(validMaidsList[0].id);
                pot1MemberCount += 1;
                validCP -= validMaidsList[0].CachedConf.carriagePoint;
                Debug.Log("spend cp " + validMaidsList[0].CachedConf.carriagePoint + ", id is " + validMaidsList[0].CachedConf.id);
            }
            validMaidsList.RemoveAt(0);
        }
        Debug.Log("validCP = " + validCP);
        // The second pot draws from what the first pot's loop left over, and the third pot from
        // what remains after that.
        while ((pot2MemberCount < 4) && (validMaidsList.Count > 0))
        {
            if (validMaidsList[0].CachedConf.carriagePoint <= validCP)
            {
                members2Id.Add(validMaidsList[0].id);
                pot2MemberCount += 1;
                validCP -= validMaidsList[0].CachedConf.carriagePoint;
                Debug.Log("spend cp " + validMaidsList[0].CachedConf.carriagePoint + ", id is " + validMaidsList[0].CachedConf.id);
            }
            validMaidsList.RemoveAt(0);
        }
        Debug.Log("validCP = " + validCP);
        while ((pot3MemberCount < 4) && (validMaidsList.Count > 0))
        {
            if (validMaidsList[0].CachedConf.carriagePoint <= validCP)
            {
                members3Id.Add(validMaidsList[0].id);
                Debug.Log("member3 add " + validMaidsList[0].CachedConf.id);
                pot3MemberCount += 1;
                validCP -= validMaidsList[0].CachedConf.carriagePoint;
                Debug.Log("spend cp " + validMaidsList[0].CachedConf.carriagePoint + ", id is " + validMaidsList[0].CachedConf.id);
            }
            validMaidsList.RemoveAt(0);
        }
        Debug.Log("validCP = " + validCP);

        // calculate card value:
        if (validMaidsList.Count > 0)
        {
            // Anything left is sorted by CardAlchemyValue, highest first, and the same pot-by-pot
            // fill is run again under the same budget.
            for (int i = 0; i < validMaidsList.Count - 1; ++i)
            {
                for (int j = i + 1; j < validMaidsList.Count; ++j)
                {
                    if (validMaidsList[i].CardAlchemyValue < validMaidsList[j].CardAlchemyValue)
                    {
                        MaidInfo maidInfo = validMaidsList[i];
                        validMaidsList[i] = validMaidsList[j];
                        validMaidsList[j] = maidInfo;
                    }
                }
            }
        }

        while ((pot1MemberCount < 4) && (validMaidsList.Count > 0))
        {
            if (validMaidsList[0].CachedConf.carriagePoint <= validCP)
            {
                members1Id.Add(validMaidsList[0].id);
                pot1MemberCount += 1;
                validCP -= validMaidsList[0].CachedConf.carriagePoint;
                Debug.Log("spend cp " + validMaidsList[0].CachedConf.carriagePoint + ", id is " + validMaidsList[0].CachedConf.id);
            }
            validMaidsList.RemoveAt(0);
        }
        Debug.Log("validCP = " + validCP);
        while ((pot2MemberCount < 4) && (validMaidsList.Count > 0))
        {
            if (validMaidsList[0].CachedConf.carriagePoint <= validCP)
            {
                members2Id.Add(validMaidsList[0].id);
                pot2MemberCount += 1;
                validCP -= validMaidsList[0].CachedConf.carriagePoint;
                Debug.Log("spend cp " + validMaidsList[0].CachedConf.carriagePoint + ", id is " + validMaidsList[0].CachedConf.id);
            }
            validMaidsList.RemoveAt(0);
        }
        Debug.Log("validCP = " + validCP);
        while ((pot3MemberCount < 4) && (validMaidsList.Count > 0))
        {
            if (validMaidsList[0].CachedConf.carriagePoint <= validCP)
            {
                members3Id.Add(validMaidsList[0].id);
                Debug.Log("member3 add " + validMaidsList[0].CachedConf.id);
                pot3MemberCount += 1;
                validCP -= validMaidsList[0].CachedConf.carriagePoint;
                Debug.Log("spend cp " + validMaidsList[0].CachedConf.carriagePoint + ", id is " + validMaidsList[0].CachedConf.id);
            }
            validMaidsList.RemoveAt(0);
        }
        Debug.Log("validCP = " + validCP);

        string membersId = string.Empty;
        foreach (var id in members3Id)
        {
            membersId += id + ", ";
        }
        Debug.Log("members3Id = " + membersId);

        membersId = string.Empty;
        foreach (long i in mCurrentFormation)
        {
            membersId += i + ", ";
        }
        Debug.Log("membersId = " + membersId);

        int count1 = members1Id.Count;
        int count2 = members2Id.Count;
        int count3 = members3Id.Count;
        // Each list is padded with zeros to four entries, so it fills a whole four-slot block. For
        // example, [a, b] becomes [a, b, 0, 0].
        for (int i = 0; i < 4 - count1; ++i)
        {
            members1Id.Add(0);
        }
        for (int i = 0; i < 4 - count2; ++i)
        {
            members2Id.Add(0);
        }
        for (int i = 0; i < 4 - count3; ++i)
        {
            members3Id.Add(0);
        }
        Global global = SingletonProvider<Global>.Instance;
        bool unlockPot1 = false;
        bool unlockPot2 = false;
        bool unlockPot3 = false;
        // The lists are assigned to idle pots in pot order. The first idle pot gets members1Id,
        // the second members2Id and the third members3Id. Running pots keep their slots. A list is
        // copied only if the player's level meets that pot's ALCHE_POT_n_UNLOCK_LEVEL, read from
        // Global by reflection, but the list is used up even when the pot is locked. With pot 0
        // running, pots 1 and 2 receive members1Id and members2Id, and members3Id is unused.
        for (int i = 0; i < mAlchemyPotsInfo.Length; ++i)
        {
            AlchemyPotInfo pot = mAlchemyPotsInfo[i];
            if (pot.PotState == AlchemyPotState.Idle)
            {
                int lv = dataCenter.PlayerInfo.profile.lv;
                if (!unlockPot1)
                {
                    if (lv >= int.Parse(global.GetType().GetField("ALCHE_POT_" + (i + 1) + "_UNLOCK_LEVEL").GetValue(global).ToString()))
                    {
                        members1Id.CopyTo(mCurrentFormation, i * 4);
                    }
                    unlockPot1 = true;
                }
                else if (!unlockPot2)
                {
                    if (lv >= int.Parse(global.GetType().GetField("ALCHE_POT_" + (i + 1) + "_UNLOCK_LEVEL").GetValue(global).ToString()))
                    {
                        members2Id.CopyTo(mCurrentFormation, i * 4);
                    }
                    unlockPot2 = true;
                }
                else if (!unlockPot3)
                {
                    if (lv >= int.Parse(global.GetType().GetField("ALCHE_POT_" + (i + 1) + "_UNLOCK_LEVEL").GetValue(global).ToString()))
                    {
                        members3Id.CopyTo(mCurrentFormation, i * 4);
                    }
                    unlockPot3 = true;
                }
            }
        }

        membersId = string.Empty;
        foreach (long i in mCurrentFormation)
        {
            membersId += i + ", ";
        }
        Debug.Log("membersId = " + membersId);
        // The new formation is only drawn and flagged as changed here. It stays unsaved until the
        // save button runs.
        ExpressData();
        MainPanelController.Instance().mIsChangedFormation = true;
    }

    /// <summary>
    /// 结果前记录
    /// </summary>
    public void RecordBeforeResult()
    {
        // Captures the formula, alchemy level and experience before the product is taken, so the
        // result display can show what changed.
        mFormulaBeforeResult = mCurrentAlchemyPotInfo.currentFormulation;
        mAlchemyLevelBeforeResult = mPlayerInfo.profile.AlchemyLevel();
        mAlchemyExpBeforeResult = mPlayerInfo.profile.GetAexp();
        mNextAlchemyLevelNeedExpBeforeResult = mPlayerInfo.profile.NextAlchemyLevelExp();

        // The dictionary is reused between extractions and cleared each time. Dictionary.Add
        // throws if ItemsInfo holds two entries with the same configid.
        if (mRecordItemsCount == null) mRecordItemsCount = new Dictionary<int, int>();
        else mRecordItemsCount.Clear();

        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        ItemInfo[] itemInfos = dataCenter.ItemsInfo;
        foreach (var itemInfo in itemInfos)
        {
            mRecordItemsCount.Add(itemInfo.configid, itemInfo.amount);
        }
    }

    /// <summary>
    /// Sums the carriage points of every slot outside the selected pot's block. With pot 1
    /// selected, indices 4 to 7 are skipped. Zero slots add nothing, and each nonzero id is
    /// resolved against the player's maids.
    /// </summary>
    public int GetCurrentCPEliminateCurrentPot()
    {
        int cp = 0;
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        for (int i = 0; i < mCurrentFormation.Length; i++)
        {
            bool skip = false;
            for (int j = 0; j < 4; ++j)
            {
                if (i == (mCurrentAlchemyPot * 4 + j))
                {
                    skip = true;
                    break;
                }
            }

            if (!skip)
            {
                long maidId = mCurrentFormation[i];
                if (maidId != 0)
                {
                    MaidInfo maid = dataCenter.GetMaidInfoFromId(maidId, dataCenter.PlayerInfo.maids);
                    cp += maid.CachedConf.carriagePoint;
                }
            }
        }
        return cp;
    }

    /// <summary>
    /// Total carriage points of every nonzero slot across all pots. Each maid's config id is also
    /// gathered into a comma-separated string for the log.
    /// </summary>
    public int GetCurrentCP()
    {
        int cp = 0;
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        long[] maidAlchemy = dataCenter.GetRidZeroMembers(mCurrentFormation);
        string maidConfigureId = string.Empty;
        for (int i = 0; i < maidAlchemy.Length; ++i)
        {
            long maidId = maidAlchemy[i];
            MaidInfo maid = dataCenter.GetMaidInfoFromId(maidId, dataCenter.PlayerInfo.maids);
            maidConfigureId += (i == (maidAlchemy.Length - 1)) ? maid.CachedConf.id.ToString() : maid.CachedConf.id + ", ";
            cp += maid.CachedConf.carriagePoint;
        }
        Debug.Log("maidConfigureId = " + maidConfigureId);
        return cp;
    }

    void OnStopAlcheSure(bool isStop)
    {
        // Confirmation callback for stop. A declined dialog does nothing.
        if (!isStop) return;

        E_ConnectionState state = MonoSingleton<WWWConnect>.ins.State;
        if ((state == E_ConnectionState.Local))
        {
            // mock the stop
            DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
            MainPanelController mainPanelController = MainPanelController.Instance();
            dataCenter.StopAlchemy(mainPanelController.CurrentAlchemyPotId);
            mainPanelController.RefreshData();
        }
        else
        {
            // Online and offline modes send the abort request, and OnStopAlchemyComp applies the
            // stop once the server replies.
            MainPanelController.Instance().RequestStopAlchemy();
        }
    }

    /// <summary>
    /// Confirmation callback from the formation button. AutoFormation runs only if the player
    /// accepts.
    /// </summary>
    void OnAutoFormationSure(bool isAutoFormation)
    {
        if (isAutoFormation)
        {
            AutoFormation();
        }
    }
    #endregion methods
}
