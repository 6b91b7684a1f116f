/*
 * Draws one alchemy pot and runs its countdown and speed-up flow. Initiate binds the view to a pot
 * id and index, caches the pot, player and formula data, and sets up the electricity and two
 * breath frame animations. ExpressData then hides the widgets and shows one set for Idle, Complete
 * or running. While the pot runs, a one-second MyTimer ticks OnTimedEvent to update the countdown,
 * progress and finish cost, and at zero it stops the pot through DataCenter. A two-second MyTimer
 * restarts the breath animations. Finish-now goes through a confirm box to OnSpeedUpAlcheSure,
 * which either grants the product locally or sends a speed-up request.
 */
using UnityEngine;
using Extension;

public class AlchemyPotViewController : BasePanelController
{
    #region 私有成员

    /// <summary>
    /// 单例实例
    /// </summary>
    private static AlchemyPotViewController mInstance;

    /// <summary>
    /// 关联的丹炉配置信息
    /// </summary>
    private AlchemyPotInfo mAlchemyPotInfo;

    /// <summary>
    /// 当前炼金配方
    /// </summary>
    private FormulaConfigure mFormulaInfo;

    /// <summary>
    /// 关联的丹炉配置Id
    /// </summary>
    private int mPotId;

    #endregion

    #region 公开成员

    /// <summary>
    /// 计时时间显示框
    /// </summary>
    public GameObject mAlchemyTime;

    /// <summary>
    /// 计时时间显示
    /// </summary>
    public UILabel mLabelAlchemyTime;

    /// <summary>
    /// 完成按钮
    /// </summary>
    public UIButton mBtnFinishNow;

    /// <summary>
    /// 底部的暗色渐变
    /// </summary>
    public UISprite mItemCover;

    /// <summary>
    /// 花朵效果
    /// </summary>
    public TweenRotation mFinishEffect;

    /// <summary>
    /// 配方显示
    /// </summary>
    public UILabel mFormulaName;

    /// <summary>
    /// 配方头像
    /// </summary>
    public UITexture mFormulaPhoto;

    /// <summary>
    /// 中间产物图片
    /// </summary>
    public UISprite m_spIntermediatePhoto;

    /// <summary>
    /// 所需友好度
    /// </summary>
    public UILabel mLabelNeedFriendshipPoint;

    /// <summary>
    /// 状态文本
    /// </summary>
    public UILabel mLabelState;

    /// <summary>
    /// 状态框
    /// </summary>
    public GameObject mState;

    /// <summary>
    /// 成功率文本
    /// </summary>
    public UILabel mLabelSuccessRate;

    /// <summary>
    /// 成功率框
    /// </summary>
    public GameObject mSuccessRate;

    /// <summary>
    /// 剩余时间
    /// </summary>
    private System.TimeSpan mTimeLeft;

    /// <summary>
    /// 丹炉的索引（全局索引，跨丹炉类型）
    /// </summary>
    private int mAlchemyPotIndex;

    /// <summary>
    /// 计时器
    /// </summary>
    private MyTimer mTimer;

    /// <summary>
    /// 丹炉时间显示标题
    /// </summary>
    private string mAlchemyTimeTitle;

    /// <summary>
    /// 计刷新友好度时间
    /// </summary>
    private int mRefreshFriendshipPointTime;

    /// <summary>
    /// 丹炉进度框
    /// </summary>
    public GameObject mProgress;

    /// <summary>
    /// 丹炉进度文本
    /// </summary>
    public UILabel mLabelProgress;

    /// <summary>
    /// 丹炉进度
    /// </summary>
    public UISprite mSpriteProgress;

    /// <summary>
    /// 立即完成
    /// </summary>
    public UIButton mButtonFinishRightNow;

    /// <summary>
    /// 玩家信息
    /// </summary>
    private PlayerInfo mPlayerInfo;

    /// <summary>
    /// 技能详情按钮
    /// </summary>
    public UIButton mSkillDetailButton;

    private int mNeedFriendshipPoint;

    private int mNeedGold;

    public GameObject mElectricityEffect;

    private MyTimer mBreathTimer;

    public DefaultFrameAnim mElectricityAnim;

    public DefaultFrameAnim mBreathAnim1;

    public DefaultFrameAnim mBreathAnim2;

    public GameObject mBreath;

    #endregion

    #region 私有成员

    private AudioSource m_alchemyLightAudioSource = null;

    #endregion
    #region 公开方法

    /// <summary>
    /// 获取本类的实例
    /// </summary>
    /// <returns>本类的实例</returns>
    public static AlchemyPotViewController Instance()
    {
        // Returns the instance whose Awake ran last, or null before any Awake has run.
        return mInstance;
    }

    #endregion


    #region 属性

    public FormulaConfigure FormulaInfo
    {
        get { return mFormulaInfo; }
    }
    #endregion

    #region 私有方法

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Each new instance overwrites the static reference. mCachedTrans is set here because
        // BreathTimeRun searches under it.
        mInstance = this;
        mCachedTrans = transform;
    }

    // Use this for initialization
    void Start()
    {
        
        // Finish-now opens the confirm box; skill detail shows this pot's members.
        UIEventListener.Get(mButtonFinishRightNow.gameObject).onClick += OnFinishRightNowButtonClick;
        UIEventListener.Get(mSkillDetailButton.gameObject).onClick += OnSkillDetailButtonClick;
    }

    void OnDisable()
    {
        // Stops the pot sound started by ExpressData when the view is disabled, if one is held.
        if (m_alchemyLightAudioSource != null)
        {
            MonoSingleton<AudioManager>.ins.StopSFX(m_alchemyLightAudioSource);
        }
    }
    /// <summary>
    /// Takes the pot id first and the index second. mFormulaInfo is replaced only when the pot has
    /// a formula id other than 0; otherwise it keeps its previous value, which is null on first
    /// use. ExpressData's Complete and running branches rely on it being set.
    /// </summary>
    public void Initiate(int pot_id, int pot_index)
    {
        mPotId = pot_id;
        mAlchemyPotIndex = pot_index;

        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;

        mAlchemyPotInfo = dataCenter.GetAlchemyPotInfoFromId(mPotId);
        mPlayerInfo = dataCenter.PlayerInfo;

        //配方信息
        if (mAlchemyPotInfo.currentFormulation != 0)
        {
            mFormulaInfo = dataCenter.GetFormulaFromId(mAlchemyPotInfo.currentFormulation);
        }
        //剩余时间
        mTimeLeft = new System.TimeSpan(0, 0, mAlchemyPotInfo.GetLeftTime());

        string[] FrameNames = new string[]{
              "a0001",
              "a0002",
              "a0003",
              "a0004",

         };
        // Electricity uses four frames and no offset or rotation arrays. The two breath animations
        // below share the same 13 frame names, each gets its own 13 offsets, and only the second
        // gets a rotation array.
        mElectricityAnim.Initiate(FrameNames, 0.2f, true, null, null);
        FrameNames = new string[]{
               "W0001",
               "W0002",
               "W0003",
               "W0006",
               "W0007",
               "W0008",
               "W0009",
               "W0010",
               "W0011",
               "W0012",
               "W0013",
               "W0014",
               "W0015"

          };

        Vector2[] offsets = new Vector2[] {
                 new Vector2(-145, 39),
                 new Vector2(-148, 41),
                 new Vector2(-149, 43),
                 new Vector2(-150, 44),
                 new Vector2( -148 ,44),
                 new Vector2( -149 ,42),
                 new Vector2( -152 ,42),
                 new Vector2( -148 ,44),
                 new Vector2( -150 ,43),
                 new Vector2( -151 ,44),
                 new Vector2( -152 ,46),
                 new Vector2( -149 ,45),
                 new Vector2( -148 ,42)
          };
        // Both breath animations take 0.03 and false. OnBreathTimeEvent later calls Play on each
        // one that is not already playing.
        mBreathAnim1.Initiate(FrameNames, 0.03f, false, offsets, null);
        FrameNames = new string[]{
             "W0001",
             "W0002",
             "W0003",
             "W0006",
             "W0007",
             "W0008",
             "W0009",
             "W0010",
             "W0011",
             "W0012",
             "W0013",
             "W0014",
             "W0015"

          };
         offsets = new Vector2[] { 
            new Vector2( -134 ,172),
            new Vector2( -140 ,171),
            new Vector2( -138 ,167),
            new Vector2( -139 ,171),
            new Vector2( -138 ,168),
            new Vector2( -146 ,164),
            new Vector2( -140 ,164),
            new Vector2( -143 ,164),
            new Vector2( -145 ,165),
            new Vector2( -151 ,163),
            new Vector2( -145 ,161),
            new Vector2( -149 ,165),
            new Vector2( -147 ,163)

          };
        float[] rotations = new float[] { 
             33,
             34,
             36,
             36,
             32,
             32,
             40,
             51,
             48,
             46,
             37,
             45,
             44,
             44,
            44
          };
        mBreathAnim2.Initiate(FrameNames, 0.03f, false, offsets, rotations);
    }


    /// <summary>
    /// 隐藏丹炉中的所有可视部件
    /// </summary>
    public void HideAllWidgets()
    {
        // Hides every child returned by GetChilds except PotPhoto and BreathTimer, so ExpressData
        // can switch on just the widgets of the current state. BreathTimer is the child
        // BreathTimeRun takes its MyTimer from.
        foreach (GameObject child in transform.gameObject.transform.GetChilds())
        {
            if (child.name != "PotPhoto" && child.name!="BreathTimer")
            {
                child.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示数据
    /// </summary>
    public void ExpressData()
    {

        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;

        // Every redraw starts from hidden widgets, so a widget from the previous state stays
        // visible only if the new branch turns it on again.
        HideAllWidgets();

        // Idle without a formula shows only the idle label and the skill button. Idle with a
        // formula shows a preview with the full duration from GetAlchemyPotDuration instead of a
        // countdown, plus the success rate.
        if (mAlchemyPotInfo.PotState == AlchemyPotState.Idle)
        {
            mElectricityEffect.SetActive(false);
            if (mAlchemyPotInfo.currentFormulation == 0)
            {
                mState.SetActive(true);
                mLabelState.text = Localization.instance.Get("pam_pot_idle");
                Vector3 pos = mState.transform.localPosition;
                // The state label sits at y -116 in both the Idle and Complete layouts.
                pos.y = -116;
                mState.transform.localPosition = pos;
                mSkillDetailButton.gameObject.SetActive(true);
            }
            else
            {
                mFormulaName.gameObject.SetActive(true);
                m_spIntermediatePhoto.gameObject.SetActive(true);
                mItemCover.gameObject.SetActive(true);
                mAlchemyTime.SetActive(true);
                mSuccessRate.SetActive(true);

                mFormulaName.text = Localization.instance.Get(mFormulaInfo.FormulaName);
                if (mFormulaInfo.FormulaType == FORMULA_TYPE.MAID_CARD)
                {
                    UIMaidIcon128.SetTexture(mFormulaPhoto, mFormulaInfo.SpriteName);
                }
                else
                {
                    UIItemIcon96.SetTexture(mFormulaPhoto, mFormulaInfo.SpriteName);
                }
                int totalSeconds = dataCenter.GetAlchemyPotDuration(mAlchemyPotIndex);
                System.TimeSpan time_span = new System.TimeSpan(0, 0, totalSeconds);
                Vector3 timepos = mAlchemyTime.transform.localPosition;
                // The idle preview puts the time box at x -90; the running layout moves it back to
                // x 0.
                timepos.x = -90;
                mAlchemyTime.transform.localPosition = timepos;
                mLabelAlchemyTime.text = time_span.ToString();
                // The time text is green for any VIP level above 0 and white otherwise; the
                // running branch uses the same rule.
                if (dataCenter.GetPlayerVIPLevel() > 0)
                {
                    mLabelAlchemyTime.color = Color.green;
                }
                else
                {
                    mLabelAlchemyTime.color = Color.white;
                }
                mLabelSuccessRate.text = dataCenter.GetAlchemyPotSuccess(mAlchemyPotIndex) + "%";
                mSkillDetailButton.gameObject.SetActive(true);
            }

            // The `mTimer &&` test uses Unity's object check, so a timer never created or already
            // destroyed is skipped. Both the Idle and Complete branches stop both timers and the
            // pot sound.
            if (mTimer && mTimer.IsRun())
            {
                mTimer.StopRun();
            }
            if (mBreathTimer && mBreathTimer.IsRun())
            {
                mBreathTimer.StopRun();
            }
            if (m_alchemyLightAudioSource != null)
            {
                MonoSingleton<AudioManager>.ins.StopSFX(m_alchemyLightAudioSource);
            }
        }
        else if (mAlchemyPotInfo.Complete)
        {
            // Complete shows the product name and picture with the flower effect and the completed
            // label, without time or progress.
            mFormulaName.gameObject.SetActive(true);
            mFormulaPhoto.gameObject.SetActive(true);
            mFinishEffect.gameObject.SetActive(true);
            mState.SetActive(true);
            Vector3 pos = mState.transform.localPosition;
            pos.y = -116;
            mState.transform.localPosition = pos;
            //image
            mFormulaName.text = Localization.instance.Get(mFormulaInfo.FormulaName);
            if (mFormulaInfo.FormulaType == FORMULA_TYPE.MAID_CARD)
            {
                UIMaidIcon128.SetTexture(mFormulaPhoto, mFormulaInfo.SpriteName);
            }
            else
            {
                UIItemIcon96.SetTexture(mFormulaPhoto, mFormulaInfo.SpriteName);
            }
            mLabelState.text = Localization.instance.Get("pam_have_complete");

            mSkillDetailButton.gameObject.SetActive(true);
            if (mTimer && mTimer.IsRun())
            {
                mTimer.StopRun();
            }
            if (mBreathTimer && mBreathTimer.IsRun())
            {
                mBreathTimer.StopRun();
            }
            mElectricityEffect.SetActive(false);
            if (m_alchemyLightAudioSource != null)
            {
                MonoSingleton<AudioManager>.ins.StopSFX(m_alchemyLightAudioSource);
            }
        }
        else
        {
            mFormulaName.gameObject.SetActive(true);
            m_spIntermediatePhoto.gameObject.SetActive(true);
            mItemCover.gameObject.SetActive(true);
            mAlchemyTime.SetActive(true);
            
            Vector3 pos = mAlchemyTime.transform.localPosition;
            pos.x = 0;
            mAlchemyTime.transform.localPosition = pos;
            mBtnFinishNow.gameObject.SetActive(true);
            mLabelNeedFriendshipPoint.gameObject.SetActive(true);
            mProgress.SetActive(true);
            mBreath.SetActive(true);

            mFormulaName.text = Localization.instance.Get(mFormulaInfo.FormulaName);
            if (mFormulaInfo.FormulaType == FORMULA_TYPE.MAID_CARD)
            {
                UIMaidIcon128.SetTexture(mFormulaPhoto, mFormulaInfo.SpriteName);
            }
            else
            {
                UIItemIcon96.SetTexture(mFormulaPhoto, mFormulaInfo.SpriteName);
            }
            
            mLabelAlchemyTime.text = mTimeLeft.ToString();
            if (dataCenter.GetPlayerVIPLevel() > 0)
            {
                mLabelAlchemyTime.color = Color.green;
            }
            else
            {
                mLabelAlchemyTime.color = Color.white;
            }
            // Computes the cost of finishing now in both currencies. The button is disabled only
            // when both costs exceed what the player holds; if either can be paid, it stays
            // enabled. Example: FP cost 30 with 10 FP and gold cost 50 with 100 gold leaves it
            // enabled. OnTimedEvent repeats this check every sixth tick.
            int needFriendshipPoint = mAlchemyPotInfo.GetFriendshipPointFinishAlchemy();
            int needGold = mAlchemyPotInfo.GetGoldFinishAlchemy();
            string value;
            if (needFriendshipPoint > mPlayerInfo.profile.FP && needGold > mPlayerInfo.profile.gold)
            {
                value = "[FF0000]";
                mButtonFinishRightNow.isEnabled = false;
            }
            else
            {
                value = "[FFFFFF]";
                mButtonFinishRightNow.isEnabled = true;
            }
            mNeedFriendshipPoint = needFriendshipPoint;
            mNeedGold = needGold;
            mLabelNeedFriendshipPoint.text = "";
            //进度条
            float percent = ((float)mAlchemyPotInfo.GetLeftTime() / (float)SingletonProvider<DataCenter>.Instance.GetAlchemyPotDuration(mAlchemyPotIndex));
            // percent is the remaining share of the pot's duration, clamped to 0..1. The bar fill
            // shows the remaining share, while the label shows the elapsed share. Example: 150 s
            // left of 600 gives percent 0.25, fill 0.25 and label "75%".
            percent = Mathf.Clamp(percent, 0, 1);

            mLabelProgress.text = ((int)((1 - percent) * 100) + "%");
            mSpriteProgress.fillAmount = percent;


            // Each timer is created on the first running redraw and only restarted afterwards, so
            // its handler is registered once.
            if (mTimer == null)
            {
                TimeRun();
            }
            else
            {
                if (!mTimer.IsRun())
                {
                    mTimer.StartRun();
                }
            }
            
            
            mElectricityEffect.SetActive(true);
            // mElectricityEffect must carry a DefaultFrameAnim, which is played on every running
            // redraw.
            DefaultFrameAnim anim=mElectricityEffect.GetComponent<DefaultFrameAnim>();
            anim.Play();
            if (mBreathTimer == null)
            {
                BreathTimeRun();
            }
            else
            {
                if (!mBreathTimer.IsRun())
                {
                    mBreathTimer.StartRun();
                }
            }
            // The sound is started only when no AudioSource is held, so repeated redraws don't
            // start it again.
            if (m_alchemyLightAudioSource == null)
            {
                m_alchemyLightAudioSource = MonoSingleton<AudioManager>.ins.PlaySFX("SFX_Alchemylight", 0.0f, null, true);
            }
        }
    }


    /// <summary>
    /// 初始化倒计时
    /// </summary>
    private void TimeRun()
    {
        // Uses the MyTimer on this same GameObject, set to call OnTimedEvent with 1.0 as its
        // interval argument.
        mTimer = gameObject.GetComponent<MyTimer>();
        mTimer.Initiate(1.0f, OnTimedEvent);
        mTimer.StartRun();
    }
    /// <summary>
    /// 初始化倒计时
    /// </summary>
    private void BreathTimeRun()
    {
        // FindChild looks for the child named BreathTimer under mCachedTrans, which Awake sets.
        mBreathTimer = mCachedTrans.FindChild("BreathTimer").GetComponent<MyTimer>();
        mBreathTimer.Initiate(2.0f, OnBreathTimeEvent);
        mBreathTimer.StartRun();
    }
    /// <summary>
    /// 定时触发事件
    /// </summary>
    public void OnTimedEvent()
    {
        // The countdown is read again from the pot on each tick instead of being decremented from
        // mTimeLeft, then shown one second lower. Example: GetLeftTime returns 61, so leftSeconds
        // is 60 and the label shows 00:01:00.
        mTimeLeft = System.TimeSpan.FromSeconds(mAlchemyPotInfo.GetLeftTime());
        int leftSeconds = (int)mTimeLeft.TotalSeconds;
        leftSeconds -= 1;

        mTimeLeft = System.TimeSpan.FromSeconds(leftSeconds);
        mLabelAlchemyTime.text = mTimeLeft.ToString();

        int total = (int)mTimeLeft.TotalSeconds;
        // Same progress formula as ExpressData, applied to the reduced count.
        float percent = ((float)total / (float)SingletonProvider<DataCenter>.Instance.GetAlchemyPotDuration(mAlchemyPotIndex));
        percent = Mathf.Clamp(percent, 0, 1);
        mLabelProgress.text = ((int)((1 - percent) * 100) + "%");
        mSpriteProgress.fillAmount = percent;
        //每隔6s刷新一次友好度

        mRefreshFriendshipPointTime+=1;
        
        // mRefreshFriendshipPointTime counts ticks. On every sixth tick it resets to 0, and the
        // finish cost and button state are evaluated again.
        if (mRefreshFriendshipPointTime == 6)
        {
            mRefreshFriendshipPointTime = 0;
            int needFriendshipPoint = mAlchemyPotInfo.GetFriendshipPointFinishAlchemy();
            int needGold = mAlchemyPotInfo.GetGoldFinishAlchemy();
            string value;
            if (needFriendshipPoint > mPlayerInfo.profile.FP && needGold > mPlayerInfo.profile.gold)
            {
                value = "[FF0000]";
                mButtonFinishRightNow.isEnabled = false;
            }
            else
            {
                value = "[FFFFFF]";
                mButtonFinishRightNow.isEnabled = true;
            }
            mNeedFriendshipPoint = needFriendshipPoint;
            mNeedGold = needGold;
            mLabelNeedFriendshipPoint.text = "";
        }

        //倒计时结束时重新刷新
        if (leftSeconds <= 0)
        {
            // At zero or below, the timer stops first, so no further tick runs during the
            // hand-off. DataCenter then stops the pot, and the main panel refreshes and switches
            // to this pot index.
            mTimer.StopRun();
            DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
            //改变状态为空闲,获取道具并发送到服务器
            dataCenter.AutoStopAlchemy(mPotId);
            //刷新炼金术士界面
            MainPanelController.Instance().RefreshData();
            MainPanelController.Instance().ChangeFurnace(mAlchemyPotIndex);
            return;
        }

    }
    /// <summary>
    /// 定时触发事件
    /// </summary>

    void OnBreathTimeEvent()
    {
        // Restarts each breath animation that has finished. One still playing is left alone, so a
        // tick never restarts a run in progress.
        if (!mBreathAnim1.IsPlay())
        {
            mBreathAnim1.Play();
        }
        if (!mBreathAnim2.IsPlay())
        {
            mBreathAnim2.Play();
        }
    }
    /// <summary>
    /// 立即完成按钮响应
    /// </summary>
    private void OnFinishRightNowButtonClick(GameObject go)
    {
        // The confirm box gets the local player's gold and FP plus the pot info, and passes the
        // chosen currency to OnSpeedUpAlcheSure.
        MonoSingleton<AudioManager>.ins.PlaySFX("SFX_AlchemySpeedup", 0, null, false);
        // Show alchemy finish confirm panel.
        Singleton<AlchemyFinishRightNowBox>.ins.Show(
                Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.gold,
                Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.FP,
                mAlchemyPotInfo, OnSpeedUpAlcheSure);
    }


    /// <summary>
    /// 发送信息至服务器
    /// </summary>
    /// <param name="useGold">是否使用金币</param>
    public void RequestFinishRightNow(bool useGold)
    {
        // Sends only when the connection is not Local. The cost sent is the gold or FP cost
        // computed at this moment, with type 4 for gold and 5 for FP. The reply goes to
        // MainPanelController.OnGetProductComp.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            //发送消息
            SimpleJson.JsonObject object_msg = new SimpleJson.JsonObject();
            object_msg.Add("potId", mPotId);
            object_msg.Add("cost", useGold ? mAlchemyPotInfo.GetGoldFinishAlchemy() : mAlchemyPotInfo.GetFriendshipPointFinishAlchemy());
            object_msg.Add("type", useGold ? 4 : 5);

            MonoSingleton<WWWConnect>.ins.Request("area.alchemyHandler.speedUpAlchemy",
                object_msg, E_SignalType.OnPlayerChange, MainPanelController.Instance().OnGetProductComp);
			
        }
    }

    /// <summary>
    /// 技能详情按钮
    /// </summary>
    private void OnSkillDetailButtonClick(GameObject go)
    {
        // If the current pot formation is empty, a no-maid message is shown and nothing else
        // happens. Otherwise the skill panel gets this pot's members from the current formation.
        if (MainPanelController.Instance().CurrentPotFormation.Length == 0)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("pam_no_maid")
                , string.Empty, UIWidget.Pivot.Center, null);
            return;
        }

        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
        MetallurgePanelManager.Instance().ShowSkillDetailPanel(dataCenter.GetSinglePotMembers(MainPanelController.Instance().CurrentFormation, mAlchemyPotIndex));
    }

    private void OnSpeedUpAlcheSure(bool useGold)
    {
        E_ConnectionState state = MonoSingleton<WWWConnect>.ins.State;
        // RecordBeforeResult is called first on both paths. Local mode and the tutorial grant the
        // product in DataCenter for MainPanelController's current pot id, refresh, and show a
        // success result. Every other case sends the server request with the chosen currency.
        MainPanelController.Instance().RecordBeforeResult();
        if (state == E_ConnectionState.Local || Singleton<TutorialManager>.ins.IsInTutorial)
        {
            //广播
            DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;
            //获取成品
            dataCenter.GetProduct(MainPanelController.Instance().CurrentAlchemyPotId);

            MainPanelController.Instance().RefreshData();//获取成品之后的公共刷新数据
            MetallurgePanelManager.Instance().ShowAlchemyResultPanel(AlchemyResult.Success, 40, 1);
        }
        else
        {
            //发送消息至服务器
            RequestFinishRightNow(useGold);
        }
    }
    #endregion
}
