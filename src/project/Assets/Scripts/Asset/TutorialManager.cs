/*
 * Creates and tracks tutorial behaviours. TutorialManager keeps four lazily built tables that map
 * Tutorial ids to MonoBehaviour types. Its start and recall methods create the behaviour through
 * MonoUtil.CreateBehaviour and then set m_isRecall and the end callbacks on it. Each behaviour
 * marks the manager as in a tutorial in Awake and picks GuideProcess or RecallProcess in Start.
 * Its OnTutorialEnd override clears that mark and decides what progress to record, which callback
 * to fire and whether to destroy itself. Finished client tutorials are recorded per player in
 * PlayerPrefs, so StartInClient will not run one again for that player.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeTitans.JSon;
using ProtoBuf;
using SimpleJson;

public class TutorialManager : Singleton<TutorialManager>
{
    public const int MAID1 = 2006;
    public const int MAID2 = 1019;
    public const int MAID3 = 2013;
    public const int MAID4 = 3005;
    public const int MAID5 = 3016;
    public const int MAID6 = 3009;
    public const int MAID_MAT = 102;

    private bool m_isInTutorial = false;
    private string m_curTutorialName = string.Empty;
    public bool IsInTutorial { get { return m_isInTutorial; } }
    /// <summary>
    /// The name is stored as given even when flag is false; CurTutorialName hides it while no
    /// tutorial runs.
    /// </summary>
    public void SetTutorialState(bool flag, string tutorialName = "") 
    { 
        m_isInTutorial = flag;
        m_curTutorialName = tutorialName;
    }
    public string CurTutorialName { get { return IsInTutorial ? m_curTutorialName : string.Empty; } }
    public class TutorialNode
    {
        public int m_id; // 与Tutorial的枚举顺序保持一致
        public Type m_type;
    }

    // 战前教程
    public TutorialNode[] m_tutorialsBeforeMission;
    /// <summary>
    /// Built on first access and reused; StartBeforeMission indexes it by position, not by id.
    /// </summary>
    public TutorialNode[] TutorialsBeforeMission
    {
        get
        {
            if (m_tutorialsBeforeMission == null)
            {
                m_tutorialsBeforeMission = new TutorialNode[]
                {
                    new TutorialNode { m_id = (int)Tutorial.Gacha, 
                        m_type = typeof(BGB2_Gacha) },
                    new TutorialNode { m_id = (int)Tutorial.Shop, 
                        m_type = typeof(BGB2_Shop) },
                    new TutorialNode { m_id = (int)Tutorial.Formation,
                        m_type = typeof(BGB2_Formation) },
                    new TutorialNode { m_id = (int)Tutorial.Carriage,
                        m_type = typeof(BGB2_Carriage) }
                };
            }
            return m_tutorialsBeforeMission;
        }
    }
    
    // 战中教程
    public TutorialNode[] m_tutorialsInMission;
    /// <summary>
    /// Searched by id in StartInMission, so every id passed there needs an entry here.
    /// </summary>
    public TutorialNode[] TutorialsInMission
    {
        get
        {
            if (m_tutorialsInMission == null)
            {
                m_tutorialsInMission = new TutorialNode[]
                {
                    new TutorialNode { m_id = (int)Tutorial.Alchemy,
                        m_type = typeof(BGB2_Alchemy) },
                    new TutorialNode { m_id = (int)Tutorial.BattleItem,
                        m_type = typeof(BGB2_BattleItem) },
                    
                    // 新增的引导，注意顺序
                    new TutorialNode { m_id = (int)Tutorial.MaidTrigger4,
                        m_type = typeof(BGBM_Origin) },
                };
            }
            return m_tutorialsInMission;
        }
    }

    // 闯关后的功能教程
    public TutorialNode[] m_tutorialsInClient;
    /// <summary>
    /// The table for StartInClient; an id not listed here cannot be started.
    /// </summary>
    public TutorialNode[] TutorialsInClient
    {
        get
        {
            if (m_tutorialsInClient == null)
            {
                m_tutorialsInClient = new TutorialNode[]
                {
                    new TutorialNode { m_id = (int)Tutorial.SoulGive,
                        m_type = typeof(BGBC_SoulGive) },
                        
                    new TutorialNode { m_id = (int)Tutorial.SoulCombine,
                        m_type = typeof(BGBC_SoulCombine) },
                        
                    new TutorialNode { m_id = (int)Tutorial.PVP,
                        m_type = typeof(BGBC_PVP) },
                        
                    new TutorialNode { m_id = (int)Tutorial.Temple,
                        m_type = typeof(BGBC_Temple) },
                        
                    new TutorialNode { m_id = (int)Tutorial.Activity,
                        m_type = typeof(BGBC_Activity) },
                        
                    new TutorialNode { m_id = (int)Tutorial.Sweep,
                        m_type = typeof(BGBC_Sweep) },
                        
                    new TutorialNode { m_id = (int)Tutorial.Tower,
                        m_type = typeof(BGBC_Tower) },
                        
                    new TutorialNode { m_id = (int)Tutorial.TowerQB,
                        m_type = typeof(BGBC_TowerQB) },
                        
                    new TutorialNode { m_id = (int)Tutorial.CollectAndEnhance,
                        m_type = typeof(BGBC_CollectAndEnhance) },
                        
                    new TutorialNode { m_id = (int)Tutorial.LeadToGacha,
                        m_type = typeof(BGBC_LeadToGacha) }
                };
            }
            return m_tutorialsInClient;
        }
    }

    // 首次闯关后的完整教程(可回顾)
    public TutorialNode[] m_tutorialsToRecall;
    /// <summary>
    /// Used by RecallTutorial; it repeats the four before-mission entries after the opening
    /// tutorials.
    /// </summary>
    public TutorialNode[] TutorialsToRecall
    {
        get
        {
            if (m_tutorialsToRecall == null)
            {
                m_tutorialsToRecall = new TutorialNode[]
                {
                    new TutorialNode { m_id = (int)Tutorial.CreateRole, m_type = typeof(BGB_CreateRole) },
                    new TutorialNode { m_id = (int)Tutorial.GameTarget, m_type = typeof(BGB_GameTarget) },
                    new TutorialNode { m_id = (int)Tutorial.GetNewMaids, m_type = typeof(BGB_GetNewMaids) },
                    new TutorialNode { m_id = (int)Tutorial.BattleAndStrengthen, m_type = typeof(BGB2_BattleAndStrengthen) },
                    
                    new TutorialNode { m_id = (int)Tutorial.Gacha, m_type = typeof(BGB2_Gacha) },
                    new TutorialNode { m_id = (int)Tutorial.Shop, m_type = typeof(BGB2_Shop) },
                    new TutorialNode { m_id = (int)Tutorial.Formation, m_type = typeof(BGB2_Formation) },
                    new TutorialNode { m_id = (int)Tutorial.Carriage, m_type = typeof(BGB2_Carriage) }
                };
            }
            return m_tutorialsToRecall;
        }
    }



    /// <summary>
    /// tutorialIndex is an array position in 0..3, and the cast yields null if the created type is
    /// not a TutorialBeforeMission.
    /// </summary>
    public TutorialBeforeMission StartBeforeMission(int tutorialIndex)
    {
        var mask = MonoUtil.CreateBehaviour(TutorialsBeforeMission[tutorialIndex].m_type) as TutorialBeforeMission;
        return mask;
    }
    /// <summary>
    /// The id must be in TutorialsInMission, or tutorialNode is null and creation fails. m_onEnd is
    /// set after creation and Start reads the flags, so they must be set before Start runs.
    /// </summary>
    public TutorialInMission StartInMission(int tutorialID, Action onEnd)
    {
        var tutorialNode = StaticConfigureExtension.Find<TutorialNode>(TutorialsInMission, x => x.m_id == tutorialID);
        var mask = MonoUtil.CreateBehaviour(tutorialNode.m_type) as TutorialInMission;
        mask.m_onEnd = onEnd;
        return mask;
    }
    public TutorialInMission RecallInMission(int tutorialID, Action onEnd)
    {
        // With m_isRecall set, the base Start runs RecallProcess, which ends the tutorial at once
        // unless the subclass overrides it.
        var mask = StartInMission(tutorialID, onEnd);
        mask.m_isRecall = true;
        return mask;
    }

    public TutorialBehaviour RecallTutorial(int tutorialID, Action onEnd = null)
    {
        // Creates any tutorial from the recall table in recall mode; onEnd may stay null, and the
        // end handlers check for that.
        var tutorialNode = StaticConfigureExtension.Find<TutorialNode>(TutorialsToRecall, x => x.m_id == tutorialID);
        var mask = MonoUtil.CreateBehaviour(tutorialNode.m_type) as TutorialBehaviour;
        mask.m_isRecall = true;
        mask.m_onEnd = onEnd;
        return mask;   
    }

    #region 闯关后的教程
    // the client tutorials that the world map triggers
    public enum TriggerClientTutorialID
    {
        /// <summary>
        /// Values equal the matching Tutorial ids, so an int cast gives the id that StartInClient
        /// expects.
        /// </summary>
        ClosedActivity = (int)Tutorial.Activity,
        FirstKillGoblin = (int)Tutorial.Sweep,
    }

    /// <summary>
    /// The stored record of finished client tutorials; only playerID and tutorials are serialized.
    /// </summary>
    [JSonSerializable]
    class ClientTutorialState
    {
        [JSonMember]
        public long playerID;

        public List<int> tutorialsList = new List<int>();
        [JSonMember]
        public int[] tutorials {
            // The getter copies the list and the setter replaces its contents, so deserialization
            // refills tutorialsList.
            get
            {
                return tutorialsList.ToArray();
            }
            set
            {
                tutorialsList.Clear();
                tutorialsList.AddRange(value);
            }
        }
    }

    ClientTutorialState clientState;
    ClientTutorialState ClientState
    {
        get
        {
            // Loaded lazily from PlayerPrefs. Unreadable JSON or a record saved for another player
            // id gives a fresh empty record for the local player. Once built it is kept, and the
            // player id is not checked again.
            if (clientState == null)
            {
                string jsonString = UnityEngine.PlayerPrefs.GetString("CLIENT_TUTORIAL", string.Empty);
                if (!string.IsNullOrEmpty(jsonString))
                {
                    try
                    {
                        clientState = jsonString.FromJSonString<ClientTutorialState>();
                    }
                    catch
                    {
                        clientState = null;
                    }

                    if (clientState != null)
                    {
                        if (clientState.playerID != Singleton<PlayerInfoManager>.ins.LocalPlayer.id)
                            clientState = null;
                    }
                }

                if (clientState == null)
                    clientState = new ClientTutorialState() { playerID = Singleton<PlayerInfoManager>.ins.LocalPlayer.id };
            }
            return clientState;
        }
    }

    public TutorialInClient StartInClient(int tutorialID)
    {
        // An already finished id returns null, so callers must allow for no tutorial being
        // created.
        if (ClientState.tutorialsList.Exists(x => x == tutorialID))
            return null;

        var tutorialNode = StaticConfigureExtension.Find<TutorialNode>(TutorialsInClient, x => x.m_id == tutorialID);
        var mask = MonoUtil.CreateBehaviour(tutorialNode.m_type) as TutorialInClient;
        mask.m_id = tutorialID;
        // Completion calls FinishClientTutorial with this id, which records it.
        mask.m_onEndWithID = FinishClientTutorial;
        return mask;
    }

    void FinishClientTutorial(int tutorialID)
    {
        // Duplicates are not filtered here; the check in StartInClient keeps an id from starting
        // again. The whole record is then rewritten under the same key.
        ClientState.tutorialsList.Add(tutorialID);
        UnityEngine.PlayerPrefs.SetString("CLIENT_TUTORIAL", ClientState.ToJSonString());
    }
    #endregion

}


public abstract class TutorialBehaviour : MonoBehaviour
{
    public bool m_isRecall = false;
    public Action m_onEnd = null;

    protected abstract IEnumerator GuideProcess();

    protected virtual void Awake()
    {
        // Marks the tutorial as running, under the concrete class name.
        Singleton<TutorialManager>.ins.SetTutorialState(true, GetType().Name);
    }

    protected virtual void Start()
    {
        // Chooses the coroutine from m_isRecall, which must be set before Start runs.
        if (m_isRecall)
        {
            StartCoroutine(RecallProcess());
        }
        else
        {
            StartCoroutine(GuideProcess());
        }
    }

    protected virtual void OnTutorialEnd()
    {
        // Both paths clear the tutorial state and call m_onEnd. Only recall destroys the object,
        // while a normal run moves BeginnerGuideManager to its next state.
        if (m_isRecall)
        {
            // 回忆教程
            Singleton<TutorialManager>.ins.SetTutorialState(false);
            if (m_onEnd != null)
                m_onEnd();
            Destroy(gameObject);
        }
        else
        {
            Singleton<TutorialManager>.ins.SetTutorialState(false);
            // 调到下一个状态
            BeginnerGuideManager.Instance().NextState();

            if (m_onEnd != null)
                m_onEnd();
        }
    }

    protected virtual IEnumerator RecallProcess()
    {
        // The default recall shows nothing and ends immediately.
        OnTutorialEnd();
        yield break;
    }

}

public abstract class TutorialBeforeMission : TutorialBehaviour
{
    protected override void OnTutorialEnd()
    {
        // Recall ends as in the base class. A normal run instead increments profile.tutorialIndex,
        // shows MenuTutorial and destroys the object. Unless the connection state is Local, it
        // also sends guideFlag to the server.
        if (m_isRecall)
        {
            // 回忆教程
            Singleton<TutorialManager>.ins.SetTutorialState(false);
            if (m_onEnd != null)
                m_onEnd();
            Destroy(gameObject);
        }
        else
        {
            // 战前教程
            Singleton<TutorialManager>.ins.SetTutorialState(false);
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tutorialIndex += 1;
            Singleton<MenuTutorial>.ins.Show();

            Destroy(gameObject);

            if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
            {
                JsonObject args = new JsonObject();
                args.Add("guideFlag", Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.guideFlag);
                MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.setGuideFlag", args,
                    E_SignalType.OnPlayerChange, OnSetGuideFlag);
            }
        }
    }


    protected virtual void OnSetGuideFlag(JsonObject data)
    {
        // The base reply handler only runs the standard error check; subclasses may override it.
        if (data.StandardErrorHandler() == true)
        {
            return;
        }


    }
}

public abstract class TutorialInMission : TutorialBehaviour
{
    protected override void OnTutorialEnd()
    {
        // Ends the same way for guide and recall runs: no progress is recorded, only m_onEnd fires
        // before the object is destroyed.
        Singleton<TutorialManager>.ins.SetTutorialState(false);
        if (m_onEnd != null)
            m_onEnd();
        Destroy(gameObject);
    }
}


public abstract class TutorialInClient : TutorialBehaviour
{
    public int m_id;
    public Action<int> m_onEndWithID; // 次要委托，供回忆的内部调用

    protected override void OnTutorialEnd()
    {
        // Fires m_onEndWithID with m_id in place of m_onEnd, so an m_onEnd set on this type is not
        // called here.
        Singleton<TutorialManager>.ins.SetTutorialState(false);
        if (m_onEndWithID != null)
            m_onEndWithID(m_id);
        Destroy(gameObject);
    }
}
