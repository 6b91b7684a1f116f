/*
 * Runs branches as ordered lists of EntityData dialog and battle steps. EnterBranchMenu and
 * FinishMissionHandler request branch info, and OnBranchInfo stores it for HaveBranchToRun.
 * StartOneBranch does one of two things. It either asks the server to start a branch, whose reply
 * OnStartOneBranch turns into the entity list, or, for a finished branch, builds a dialog-only
 * recall list from config and plays it without the server. Each started entity ends through a
 * static handler that calls FinishEntityHandler on the engine held by PlayerInfoManager, which
 * reports the finished index and then either moves on at once or waits for OnFinishBranchEntity.
 * m_entityDataArray, m_entityDataIndex and the two wait flags are the state shared across these
 * callbacks.
 */
using ProtoBuf;
using CodeTitans.JSon;
using System.Collections;
using System.Diagnostics;
using SimpleJson;
using UnityEngine;

public class CBranchEngine
{
    /// <summary>
    /// Per-branch flags indexed by branch id and sized to the configured branch count;
    /// HaveBranchToRun sets 1 for finished branches and leaves 0 otherwise.
    /// </summary>
    private int[] m_branch2run;
    private BranchInfo[] m_branchInfoArray;
    /// <summary>
    /// Branch id sent with each finishBranchEntity request; StartOneBranch sets it before choosing
    /// its path.
    /// </summary>
    private int m_currentBranchId;
    private EntityData[] m_entityDataArray;
    /// <summary>
    /// Position in m_entityDataArray of the entity now running; the finish handlers read it before
    /// they advance it.
    /// </summary>
    private int m_entityDataIndex = 0;
    /// <summary>
    /// Set when an entity starts and cleared when FinishEntityHandler accepts its end, so a second
    /// finish call for the same entity only logs an error.
    /// </summary>
    private bool m_wait4callback;
    /// <summary>
    /// True while the next entity must come from the server's OnFinishBranchEntity reply rather
    /// than from a local advance.
    /// </summary>
    private bool m_wait4server;
    private int m_dialogFail;
    /// <summary>
    /// Copied from the server's start reply and passed as the assist to each PVE battle.
    /// </summary>
    private int m_buddy;

    /// <summary>
    /// Read once when the type is initialised, so StaticConfigure must already be loaded before
    /// CBranchEngine is first used.
    /// </summary>
    static private int AllBranchNum = StaticConfigure.ins.branchs.Length;

    public CBranchEngine()
    {
        // Stays null until OnBranchInfo or SetBranchInfo fills it, and HaveBranchToRun reads it.
        m_branchInfoArray = null;
        m_branch2run = new int[AllBranchNum];

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {

        }
    }

    /// <summary>
    /// Returns false when the branch has no config. Otherwise it needs the key item, checked only
    /// when condition_item is positive. It also needs each maid with a positive id in MaidIDs, in
    /// the form at the same index of MaidForms. With no key item and no positive maid ids the
    /// result is true. MaidForms must be at least as long as MaidIDs.
    /// </summary>
    public bool CanOneBranchRun(int branch_id)
    {
        bool retVal = true;

        var branchCfg = StaticConfigureExtension.Find<BranchConfigure>(StaticConfigure.ins.branchs, x => x.id == branch_id);
        if (branchCfg == null)
        {
            UnityEngine.Debug.LogError("CBranchEngine.CanOneBranchRun branch has no data  id : " + branch_id);
            return false;
        }
        int branch_need_key_item_id = branchCfg.condition_item;

        if (branch_need_key_item_id > 0)
        {
            retVal = Singleton<PlayerInfoManager>.ins.MissionEngine.CheckHaveItem(branch_need_key_item_id);
        }

        if (retVal)
        {
            int[] maidIdList = branchCfg.MaidIDs;
            int[] maidFormList = branchCfg.MaidForms;

            for (int i = 0; i < maidIdList.Length; ++i)
            {
                if (maidIdList[i] > 0)
                {
                    retVal = Singleton<PlayerInfoManager>.ins.MissionEngine.CheckGotMaidWithForm(maidIdList[i], maidFormList[i]);
                    if (!retVal)
                    {
                        // The first missing maid decides the result, and later entries are not
                        // checked.
                        break;
                    }
                }
            }
        }

        return retVal;
    }

    // 查询当前副本需要状态验证  加载人物资源  是否有小图标条件需要提示  UI功能开放条件提示  有没有副本可以做
    public bool HaveBranchToRun()
    {
        bool retVal = false;

        // Reset on every call because the array is reused, and a branch that is no longer finished
        // must not keep an old flag.
        for (int i = 0; i < AllBranchNum; ++i)
        {
            m_branch2run[i] = 0;
        }

        // 每次都查询一下状态   因为在其他界面可能有状态更新的情况发生
        for (int i = 0; i < m_branchInfoArray.Length; ++i)
        {
            BranchInfo branchInfo = m_branchInfoArray[i];
            // A branch already under way, in neither Init nor MissionFinish, counts as something
            // to run at once.
            if (branchInfo.state != (int)E_MissionState.State_MissionFinish && branchInfo.state != (int)E_MissionState.State_Init)
            {
                return true;
            }
            if (branchInfo.state == (int)E_MissionState.State_MissionFinish)
            {
                // branchid is used as an index, so it must lie in 0..AllBranchNum-1.
                m_branch2run[branchInfo.branchid] = 1;
            }
        }

        // The array index is passed as the branch id. For example, with three configured branches
        // and branch 1 finished, only ids 0 and 2 are checked with CanOneBranchRun.
        for (int i = 0; i < AllBranchNum; ++i)
        {
            if (m_branch2run[i] == 0 && CanOneBranchRun(i))
            {
                return true;
            }
        }

        return retVal;
    }

    // 进入副本界面  直接从数据库把数据查询回来
    public void EnterBranchMenu()
    {
        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            UnityEngine.Debug.Log("CBranchEngine.EnterBranchMenu");

            // 请求副本信息
            JsonObject args = new JsonObject();
            // The reply goes to OnBranchInfo, which stores the list and opens the branch menu.
            MonoSingleton<WWWConnect>.ins.Request("area.missionHandler.getBranchInfo", args,
                                                  E_SignalType.OnBranchInfo, OnBranchInfo);
        }
    }

    // 查询副本信息回掉
    private void OnBranchInfo(JsonObject data)
    {
        UnityEngine.Debug.Log("CBranchEngine.OnBranchInfo");

        // On an error reply the earlier branch info is kept and the menu is not updated.
        if (data.StandardErrorHandler() == true)
        {
            return;
        }

        BranchInfoArray infoArray = data.ToString().FromJSonString<BranchInfoArray>();
        m_branchInfoArray = infoArray.branchInfoArray;
        Singleton<MenuMission>.ins.m_menuCtrl.OnGotoBranch(m_branchInfoArray);
    }

    // 设置副本信息 仅用于本地调试游戏流程
    public void SetBranchInfo(BranchInfo[] branch_info)
    {
        // Replaces the branch info without any server request.
        m_branchInfoArray = branch_info;
    }

    // 开始副本
    public void StartOneBranch(int branch_id, int state)
    {
        UnityEngine.Debug.Log("CBranchEngine.OnStartOneBranch branch_id : " + branch_id + " ,state : " + state);

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            // Stored before either path so that later finishBranchEntity requests name this
            // branch.
            m_currentBranchId = branch_id;

            // A finished branch is replayed locally as a recall: its dialogs are rebuilt from
            // config starting at index 0 and no start request is sent. The config must yield at
            // least one dialog, since element 0 is read at once.
            if (state == (int)E_MissionState.State_MissionFinish)
            {
                BranchConfigure branchConfigure = StaticConfigureExtension.Find<BranchConfigure>(StaticConfigure.ins.branchs, x => x.id == branch_id);
                m_entityDataIndex = 0;
                m_entityDataArray = CreateBranchRecallEntityList(branchConfigure);
                EntityData entityData = m_entityDataArray[m_entityDataIndex];
                StartRecallEntity(entityData);
            }
            else
            {
                // 副本开始请求
                JsonObject args = new JsonObject();
                args.Add("branchId", branch_id);
                args.Add("state", state);

                // The reply goes to OnStartOneBranch, which installs the server's entity list.
                MonoSingleton<WWWConnect>.ins.Request("area.missionHandler.startOneBranch", args,
                                                      E_SignalType.OnStartOneBranch, OnStartOneBranch);
            }
        }
    }

    private void StartEntity(EntityData entityData)
    {
        // Armed before the switch, so for a type other than dialog or battle nothing is shown but
        // the flag is still set.
        m_wait4callback = true;

        switch ((E_EntityType)entityData.type)
        {
            case E_EntityType.Type_Dialog:
                {
                    UnityEngine.Debug.Log("StartEntity.Type_Dialog dialog = " + entityData.value);
                    // The dialog end reaches FinishEntityHandler; battles end through
                    // StaticFinishBattleHandler instead.
                    SingletonProvider<PlotDialogue>.Instance.Show(entityData.value, Singleton<PlayerInfoManager>.ins.BranchEngine.FinishEntityHandler);
                }
                break;
            case E_EntityType.Type_Battle:
                {
                    UnityEngine.Debug.Log("StartEntity.Type_Battle boss = " + entityData.boss + " ,buddy = " + m_buddy);
                    BattleProxy.StartPVEBattle(entityData.boss, StaticFinishBattleHandler, E_BattleAssistType.NPC, m_buddy);
                }
                break;
        }
    }

    // 开始副本回调
    private void OnStartOneBranch(JsonObject data)
    {
        UnityEngine.Debug.Log("CBranchEngine.OnStartOneBranch");

        if (data.StandardErrorHandler() == true)
        {
            return;
        }

        EntityDataStruct entityDataStruct = data.ToString().FromJSonString<EntityDataStruct>();

        // Replaces any earlier list and restarts at index 0, so the reply must hold at least one
        // entity.
        m_entityDataArray = entityDataStruct.entityDataArray;
        m_dialogFail = entityDataStruct.dialogFail;
        m_buddy = entityDataStruct.buddy;

        m_entityDataIndex = 0;
        EntityData entityData = m_entityDataArray[m_entityDataIndex];
        StartEntity(entityData);
    }

    // 回合任务的回掉定义在这里   因为这里才有副本的状态数据  副本节点结束的回掉(回合任务为小节点) 在这里没有进行托管 需要直接调用
    public static void StaticFinishEntityHandler()
    {
        UnityEngine.Debug.Log("CBranchEngine.StaticFinishEntityHandler");
        // Goes through the engine held by PlayerInfoManager, so it reaches the running branch only
        // if that instance is the one that started it.
        Singleton<PlayerInfoManager>.ins.BranchEngine.FinishEntityHandler();
    }

    // 战斗成功回调
    public static void StaticFinishBattleHandler(BattleLog battleLog)
    {
        UnityEngine.Debug.Log("CBranchEngine.StaticFinishBattleHandler");
        // The battle log is not inspected; every call finishes the current entity whatever the
        // outcome.
        Singleton<PlayerInfoManager>.ins.BranchEngine.FinishEntityHandler();
    }

    // 回合任务的回掉定义在这里   因为这里才有副本的状态数据  副本节点结束的回掉(回合任务为小节点)
    private void FinishEntityHandler()
    {
        // Ends the current entity: reports it to the server, then either starts the next entity
        // itself or leaves that to OnFinishBranchEntity. Only a dialog that is not the last entity
        // and whose state is not State_MissionFinish - 1 advances locally. Battles, the last
        // entity and that final dialog wait for the server. Example: with entities [dialog,
        // dialog, battle], finishing index 0 starts index 1 at once, while finishing index 2 waits
        // for the reply.
        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            UnityEngine.Debug.Log("CBranchEngine.FinishEntityHandler");

            if (m_wait4callback)
            {
                m_wait4callback = false;
                m_wait4server = true;

                // 通知服务器 
                JsonObject args = new JsonObject();
                args.Add("branchId", m_currentBranchId);
                // The index is added before any increment, so the server is told which entity just
                // finished.
                args.Add("arrayIndex", m_entityDataIndex);
                MonoSingleton<WWWConnect>.ins.Request("area.missionHandler.finishBranchEntity", args,
                                                      E_SignalType.OnFinishBranchEntity, OnFinishBranchEntity);

                // 这样设置是因为只有下一个结点是回合任务的时候  等不及服务器通知就要直接进入任务
                EntityData entityData = m_entityDataArray[m_entityDataIndex];
                switch ((E_EntityType)entityData.type)
                {
                    case E_EntityType.Type_Dialog:
                        {
                            if (entityData.state == (int)E_MissionState.State_MissionFinish - 1 || m_entityDataIndex >= (m_entityDataArray.Length - 1))
                            {

                            }
                            else
                            {
                                m_wait4server = false;
                            }
                        }
                        break;
                }

                if (!m_wait4server)
                {
                    m_entityDataIndex++;

                    // Stops the local advance from running past the end of the list.
                    if (m_entityDataIndex >= m_entityDataArray.Length)
                    {
                        UnityEngine.Debug.LogError("FinishStateHandler data error");
                        return;
                    }

                    EntityData entityDataFinish = m_entityDataArray[m_entityDataIndex];
                    StartEntity(entityDataFinish);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("FinishStateHandler wait4callback or entityArrayindex error");
                return;
            }
        }
    }

    // 通知服务器副本有改变回掉
    private void OnFinishBranchEntity(JsonObject data)
    {
        UnityEngine.Debug.Log("CBranchEngine.OnFinishBranchEntity");

        if (data.StandardErrorHandler() == true)
        {
            return;
        }

        FinishEntity finishEntity = data.ToString().FromJSonString<FinishEntity>();

        UnityEngine.Debug.Log(string.Format("OnFinishBranchEntity action = {0}", finishEntity.action));

        // The server decides what follows. NextEntity advances one step and starts it. The two
        // mission actions show the result menu, whose close calls StaticFinishMissionHandler.
        // AutoNextEntity leaves the index unchanged.
        switch ((E_EntityFinishAction)finishEntity.action)
        {
            case E_EntityFinishAction.Action_AutoNextEntity:
                break;
            case E_EntityFinishAction.Action_NextEntity:
                // Relies on the server sending NextEntity only while another entity remains in the
                // list.
                ++m_entityDataIndex;

                EntityData entityData = m_entityDataArray[m_entityDataIndex];
                StartEntity(entityData);
                break;
            case E_EntityFinishAction.Action_MissionFinished:
                // A finished mission shows the reply's result data, while a failed one uses the
                // overload without data.
                Singleton<MenuMissionResult>.ins.Show(finishEntity, StaticFinishMissionHandler);
                break;
            case E_EntityFinishAction.Action_MissionFailed:
                Singleton<MenuMissionResult>.ins.Show(StaticFinishMissionHandler);
                break;
        }
    }

    // 副本结束回调  比回合任务多了最后改变状态的逆转网络通讯
    private static void StaticFinishMissionHandler()
    {
        UnityEngine.Debug.Log("CBranchEngine.StaticFinishMissionHandler");
        Singleton<PlayerInfoManager>.ins.BranchEngine.FinishMissionHandler();
    }

    // 副本结束处理
    private void FinishMissionHandler()
    {
        // Refreshes branch info after the result menu closes, so the menu and HaveBranchToRun see
        // the new state.
        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            // 请求副本信息
            JsonObject args = new JsonObject();
            MonoSingleton<WWWConnect>.ins.Request("area.missionHandler.getBranchInfo", args,
                                                  E_SignalType.OnBranchInfo, OnBranchInfo);
        }
    }

    // 副本结束回调  比回合任务多了最后改变状态的逆转网络通讯
    private static void StaticFailedMissionHandler()
    {
        UnityEngine.Debug.Log("CBranchEngine.StaticFailedMissionHandler");
        Singleton<PlayerInfoManager>.ins.BranchEngine.FailedMissionHandler();
    }

    // 副本结束处理
    private void FailedMissionHandler()
    {
        // 请求副本信息
        JsonObject args = new JsonObject();
        // Same refresh as FinishMissionHandler, but sent whatever the connection state.
        MonoSingleton<WWWConnect>.ins.Request("area.missionHandler.getBranchInfo", args,
                                              E_SignalType.OnBranchInfo, OnBranchInfo);
    }

    /*************************************************************************************/
    // 因为单机模式下读入的是关卡编辑工具生成的XML数据，是不涉及状态信息的
    // 所以在单机模式下，需要根据当前副本的state值推断执行的EntityData实体数据
    // 新的剧情系统为了方便剧情的配置(通过引导表来说明哪些剧情应该出现)
    // 之前是用剧情最后一小段的Entity来标识的，现在一个剧情都会有对应的Entity
    // 也就是说，现在应该先找到在State以后出现的Entity并作为Entity列表的第一个Entity
    // 原理：添加引导模块的剧情Entity
    public System.Collections.ArrayList CreateBranchDialogEntityList(BranchConfigure branchConfigure, int currentState)
    {
        // Adds one dialog entity for each state from currentState through State_MissionFinish - 1
        // inclusive whose config dialog id is non-zero, keeping state order. For example, dialog
        // ids 7, 0, 9 for three states in range give two entries, with values 7 and 9 and their
        // states. The untyped list holds only EntityData.
        ArrayList entityList = new ArrayList();

        for (int i = currentState; i <= (int)E_MissionState.State_MissionFinish - 1; ++i)
        {
            int dialogID = branchConfigure.GetDialogIdByIndex(i);

            if (dialogID != 0)
            {
                EntityData entityData = new EntityData();
                entityData.state = i;
                entityData.type = (int)E_EntityType.Type_Dialog;
                entityData.value = dialogID;
                entityList.Add(entityData);
            }
        }

        return entityList;
    }

    /*================== 回顾副本剧情数据处理 =======================*/
    public EntityData[] CreateBranchRecallEntityList(BranchConfigure branchConfigure)
    {
        // Starts at State_DialogStart so every dialog of the branch is included, then copies the
        // list into a typed array.
        ArrayList entityList = CreateBranchDialogEntityList(branchConfigure, (int)E_MissionState.State_DialogStart);
        EntityData[] entityDataArray = new EntityData[entityList.Count];

        for (int i = 0; i < entityList.Count; i++)
        {
            entityDataArray[i] = (EntityData)entityList[i];
        }

        return entityDataArray;
    }

    private void StartRecallEntity(EntityData entityData)
    {
        // Like StartEntity but handles only dialogs, and their end goes to
        // FinishRecallEntityHandler, so no server request is made.
        m_wait4callback = true;

        switch ((E_EntityType)entityData.type)
        {
            case E_EntityType.Type_Dialog:
                {
                    UnityEngine.Debug.Log("CBranchEngine.StartRecallEntity.Type_Dialog dialog = " + entityData.value);
                    SingletonProvider<PlotDialogue>.Instance.Show(entityData.value, Singleton<PlayerInfoManager>.ins.BranchEngine.FinishRecallEntityHandler);
                }
                break;
        }
    }

    /// <summary>
    /// 回顾副本结束回调
    /// </summary>
    private void FinishRecallEntityHandler()
    {
        // Advances while a next entity exists. With three entities, finishing 0 and 1 starts 1 and
        // 2, and finishing 2 ends the recall. m_wait4callback is left set afterwards.
        if (m_entityDataIndex < (m_entityDataArray.Length - 1))
        {
            m_entityDataIndex++;

            EntityData entityData = m_entityDataArray[m_entityDataIndex];
            StartRecallEntity(entityData);
        }
        else
        {
            UnityEngine.Debug.Log("CBranchEngine.FinishRecallEntityHandler : recall one branch end");
        }
    }
}
/// <summary>
/// Matches the getBranchInfo reply; the field starts as an empty array rather than null.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class BranchInfoArray
{
    [ProtoMember(1)]
    [JSonMember(SuppressThrowWhenMissing = true)]
    public BranchInfo[] branchInfoArray = new BranchInfo[0];
}

/// <summary>
/// Holds one branch's id and its state as an int, as sent by the server; State is the enum view
/// over the same int.
/// </summary>
[System.Serializable]
[JSonSerializable]
[ProtoContract]
public class BranchInfo
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    [ProtoMember(1)]
    public int branchid;

    [JSonMember(SuppressThrowWhenMissing = true)]
    [ProtoMember(2)]
    public int state;

    public E_MissionState State
    {
        get
        {
            return (E_MissionState)state;
        }
        set
        {
            // Writes back into the serialized int, so state stays the only stored value.
            state = (int)value;
        }
    }

    private BranchConfigure m_cachedConf;

    public BranchConfigure CachedConf
    {
        get
        {
            // A null lookup result is not cached, so a branch with no config is searched again on
            // every access.
            if (m_cachedConf == null)
            {
                m_cachedConf = StaticConfigureExtension.Find<BranchConfigure>(StaticConfigure.ins.branchs, x => x.id == branchid);
            }
            return m_cachedConf;
        }
    }
}
