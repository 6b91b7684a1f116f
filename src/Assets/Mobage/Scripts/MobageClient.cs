/*
 * Runs the SDK login, server connection and purchase flows through one MonoBehaviour that survives
 * scene loads. Awake registers the flow's state types with a TranscationManager. Init, SetupSDK,
 * ConnectSDK and CreateTransaction each check paired in-progress and completed flags, then arouse
 * a starting state. The Set...Completed and Set...Failed methods flip those flags, and the flags
 * gate the next step: login must complete before a connect, and a connect must complete before a
 * purchase. Server lists and the chosen gate address are kept here, while per-flow data lives in
 * MobageClientDataBetweenStates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Pomelo.DotNetClient;
using SimpleJson;
using Assets.Scripts.Mobage.States;
using Assets.Scripts.FSM;

public class MobageClient : MonoBehaviour
{
	public GUISkin customSkin;

    /// <summary>
    /// Owns the state machine; each flow method below starts its work by arousing one of the state
    /// types registered in Awake.
    /// </summary>
    private readonly TranscationManager _transcationManager = new TranscationManager();

    public string UserId
    {
        get;
        private set;
    }

    public string UserName
    {
        get;
        private set;
    }

    public bool IsInitSDKCompleted
    {
        get;
        private set;
    }

    /// <summary>
    /// True from SetupSDK until SetInitSDKCompletedFlag, SetInitSDKFailed or ClearInDoingStatusFlag
    /// clears it; while it is set, SetupSDK returns at once.
    /// </summary>
    public bool IsInInit
    {
        get;
        private set;
    }

    /// <summary>
    /// Holds the last login error text; Awake seeds it with a default, so it is non-empty even if
    /// no failure is ever reported.
    /// </summary>
    public string InitSDKFailedString
    {
        get;
        private set;
    }

    /// <summary>
	/// This function should always be called in State SDK login callback.
	/// 如果返回异常，这里务必处理成功信号IsInitSDKCompleted（瞬间信号），保证能继续其他业务。
	/// 重连时依赖此信号的业务，不再处理此信号，防止重复处理；
	/// </summary>
	public void SetInitSDKCompletedFlag()
    {
        // Marks login as done and clears the in-progress flag, which unblocks ConnectSDK; it also
        // records in Global that the login name is the SDK id.
        IsInitSDKCompleted = true;
        IsInInit = false;
        SingletonProvider<Global>.Instance.m_loginNameIsMobageId = true;
    }

    /// <summary>
	/// This function should always be called in State SDK login callback.
	/// </summary>
	public void SetInitSDKFailed(string errorString)
    {
        // Keeps IsInitSDKCompleted false so ConnectSDK stays blocked, and clears IsInInit so
        // SetupSDK can be retried.
        InitSDKFailedString = errorString;
        IsInitSDKCompleted = false;
        IsInInit = false;
    }

    public IList<ServerInfo> ServersInfo
    {
        get;
        private set;
    }

    public IList<string> ServersName
    {
        get;
        private set;
    }

    /// <summary>
    /// Gates CreateTransaction; Init, SetupSDK and ConnectSDK clear it, and only
    /// SetConnectSDKCompletedFlag sets it.
    /// </summary>
    public bool IsConnectSDKCompleted
    {
        get;
        private set;
    }

    public bool IsInConnect
    {
        get;
        private set;
    }

    public void SetUserID(string id)
    {
        UserId = id;
    }

    public void SetUserNameAndID(string name, string id)
    {
        UserName = name;
        UserId = id;
    }

    public void SetServersInfo(IList<ServerInfo> infos)
    {
        ServersInfo = infos;
    }

    public void SetServersName(IList<string> infos)
    {
        ServersName = infos;
    }

    /// <summary>
    /// Scans the whole list without stopping, so when ids are duplicated the last match wins; a
    /// null or empty list gives null.
    /// </summary>
    public ServerInfo GetServerInfoFromId(string id)
    {
        ServerInfo info = null;
        if (ServersInfo != null && ServersInfo.Count > 0)
        {
            foreach (ServerInfo i in ServersInfo)
            {
                if (i.id == id)
                {
                    info = i;
                }
            }
        }
        return info;
    }

    /// <summary>
    /// Uses the same full scan by name, returning the last matching entry or null.
    /// </summary>
    public ServerInfo GetServerInfoFromName(string name)
    {
        ServerInfo info = null;
        if (ServersInfo != null && ServersInfo.Count > 0)
        {
            foreach (ServerInfo i in ServersInfo)
            {
                if (i.name == name)
                {
                    info = i;
                }
            }
        }
        return info;
    }

    /// <summary>
    /// Returns the last entry whose status is 1, or null when no entry has that status; list order
    /// therefore decides which server counts as latest.
    /// </summary>
    public ServerInfo GetLatestServerInfo()
    {
        ServerInfo latest_server = null;
        if (ServersInfo != null && ServersInfo.Count > 0)
        {
            foreach (ServerInfo i in ServersInfo)
            {
                if (i.status == 1)
                {
                    latest_server = i;
                }
            }
        }
        return latest_server;
    }

    /// <summary>
	/// Call the method when select the other server in ServerInfo.
	/// Get GATE_IP, GATE_PORT from  server list and set Singleton<GameDefine>.
	/// </summary>
	public bool SetIPAndPortFromServersList(string serverID)
    {
        // Every entry with this id overwrites GATE_IP and ContentURL, so the last duplicate wins.
        // GATE_PORT changes only when the port string parses as an int; for example, "abc" keeps
        // the previous port. Returns false for a null list or an empty id.
        bool isFind = false;
        if (ServersInfo != null && !string.IsNullOrEmpty(serverID))
        {
            foreach (ServerInfo i in ServersInfo)
            {
                if (i.id == serverID)
                {
                    Singleton<GameDefine>.ins.GATE_IP = i.ip;
                    int port;
                    if (int.TryParse(i.port, out port))
                    {
                        Singleton<GameDefine>.ins.GATE_PORT = port;
                    }

                    ContentURL = i.content_url;

                    isFind = true;
                }
            }
        }
        return isFind;
    }

    /// <summary>
	/// This function should always be called in State Connection callback.
	/// </summary>
	public void SetConnectSDKCompletedFlag()
    {
        // Hides the connecting menu before raising the flag, so the UI is cleared when the
        // connection flow reports success.
        Singleton<MenuConnecting>.ins.Hide();
        IsConnectSDKCompleted = true;
        IsInConnect = false;
    }

    public bool IsTransactionCompleted
    {
        get;
        private set;
    }

    /// <summary>
    /// Private in-progress flag for purchases; while it is true, CreateTransaction and SetupSDK
    /// return without acting.
    /// </summary>
    private bool IsDoingTransaction
    {
        get;
        set;
    }

    /// <summary>
    /// Hides the connecting menu and marks the purchase as done, which lets openTransaction and
    /// closeTransaction run.
    /// </summary>
    public void SetCurrentTransactionCompleted()
    {
        Singleton<MenuConnecting>.ins.Hide();
        IsTransactionCompleted = true;
        IsDoingTransaction = false;
    }

    /// <summary>
    /// Filled from the chosen server entry by SetIPAndPortFromServersList.
    /// </summary>
    public string ContentURL { get; private set; }

	#region Mobage.Client.Singleton
	public static MobageClient Instance {
		get;
		private set;
	}
    #endregion

	/// <summary>
	/// Debug overlay, shown only when SHOW_CHEAT is on. For init, connect and transaction, each
	/// pair prints the completed flag and then its in-progress flag. These are followed by the
	/// current state's type name with its namespace prefix removed, and by the manager's debug
	/// text.
	/// </summary>
	private void OnGUI()
	{
        if (Singleton<GameDefine>.ins.SHOW_CHEAT)
        {
            GUIStyle headerStyle = new GUIStyle(GUI.skin.label)
            {
                normal = {
								  textColor = Color.red
							 },

                fontSize = 20
            };

            GUI.Label(new Rect(10, 30, 1000, 30),
                      string.Format(
                          "{0}[I:{1}({2}) & C:{3}({4}) & T:{5}({6})] >>> {7} [LOG:{8}]",
                          GetType(), IsInitSDKCompleted, IsInInit, IsConnectSDKCompleted, IsInConnect, IsTransactionCompleted, IsDoingTransaction,
                          _transcationManager.CurrentState != null ? _transcationManager.CurrentState.ToString().Replace("Assets.Scripts.Mobage.States.", string.Empty) : string.Empty,
                          _transcationManager.DebugString),
                      headerStyle);
        }
    }

	private void Awake()
	{
		// Keeps a single instance across scene loads: a second copy destroys its own GameObject
		// before registering anything.
		if(Instance != null) {
			DestroyImmediate(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		Instance = this;

        // Default error text, used when the login flow ends without a failure message.
        InitSDKFailedString = GetType() + "_NOLoginCallbackFromSDK";

        // The manager gets this client before any state is registered; every type that a flow
        // method arouses later (StateInit, StateLogin, StateConnect, StateCreateTransaction)
        // appears in this list.
        _transcationManager.Init(this);
        _transcationManager.Register(typeof(StateInit));
        _transcationManager.Register(typeof(StateLogin));
        _transcationManager.Register(typeof(StateLoginFailed));
        _transcationManager.Register(typeof(StateLoginCompleted));
        _transcationManager.Register(typeof(StateGetUserInfo));
        _transcationManager.Register(typeof(StateGetUserInfoFailed));
        _transcationManager.Register(typeof(StateGetUserInfoCompleted));
        _transcationManager.Register(typeof(StateEndInitMobageSDK));
        _transcationManager.Register(typeof(StateConnect));
        _transcationManager.Register(typeof(StateConnectFailed));
        _transcationManager.Register(typeof(StateConnectCompleted));
        _transcationManager.Register(typeof(StateRequestTemporaryCredential));
        _transcationManager.Register(typeof(StateRequestTemporaryCredentialFailed));
        _transcationManager.Register(typeof(StateRequestTemporaryCredentialCompleted));
        _transcationManager.Register(typeof(StateAuthorizeToken));
        _transcationManager.Register(typeof(StateAuthorizeTokenFailed));
        _transcationManager.Register(typeof(StateAuthorizeTokenCompleted));
        _transcationManager.Register(typeof(StateRequestTokenCredential));
        _transcationManager.Register(typeof(StateRequestTokenCredentialFailed));
        _transcationManager.Register(typeof(StateRequestTokenCredentialCompleted));
        _transcationManager.Register(typeof(StateEndConnectMobageSDK));
        _transcationManager.Register(typeof(StateCreateTransaction));
        _transcationManager.Register(typeof(StateCreateTransactionCompleted));
        _transcationManager.Register(typeof(StateCreateTransactionFailed));
        _transcationManager.Register(typeof(StateContinueTransaction));
        _transcationManager.Register(typeof(StateContinueTransactionCompleted));
        _transcationManager.Register(typeof(StateContinueTransactionFailed));
        _transcationManager.Register(typeof(StateRequestTransaction));
        _transcationManager.Register(typeof(StateRequestTransactionCompleted));
        _transcationManager.Register(typeof(StateRequestTransactionFailed));
        _transcationManager.Register(typeof(StateEndMobageSDKTransaction));
	}

    /// <summary>
    /// Resets shared flow data, in-progress flags, connect and transaction results and server
    /// lists, then arouses StateInit; IsInitSDKCompleted is left unchanged.
    /// </summary>
    public void Init()
    {
        MobageClientDataBetweenStates.Instance.Init();

        ClearInDoingStatusFlag();

        IsConnectSDKCompleted = false;
        IsTransactionCompleted = false;

        ServersInfo = null;
        ServersName = null;

        _transcationManager.Arouse(typeof(StateInit));
    }

	/// <summary>
	/// Refuses to start while any flow is running. Otherwise it clears the init and connect results
	/// before arousing StateLogin, so a new login also invalidates an earlier connection.
	/// </summary>
	public void SetupSDK()
	{
        if (IsDoingTransaction || IsInConnect || IsInInit)
        {
            return;
        }

        IsInitSDKCompleted = false;
        IsConnectSDKCompleted = false;
        IsInInit = true;

        _transcationManager.Arouse(typeof(StateLogin));
	}

	/// <summary>
	/// Ignored while a connect is already running, or before login has completed.
	/// </summary>
	public void ConnectSDK()
	{
        if (IsInConnect)
        {
            return;
        }
        if (!IsInitSDKCompleted)
        {
            return;
        }

        IsConnectSDKCompleted = false;
        IsInConnect = true;

        _transcationManager.Arouse(typeof(StateConnect));
    }

    /// <summary>
    /// Starts a purchase only when none is running, the connection has completed and itemID exists
    /// in the configured purchase items. An unknown id logs an error and leaves every flag
    /// unchanged.
    /// </summary>
    public void CreateTransaction(int itemID, Action action = null)
	{
        if (IsDoingTransaction)
        {
            return;
        }

        if (!IsConnectSDKCompleted)
        {
            return;
        }

        ItemInPurcaseConfigure itemInPurcase = StaticConfigure.ins.itemsInPurcase.Find(x => x.id == itemID);
        if (itemInPurcase == null)
        {
            Debug.LogError("StaticConfigure.ins.itemsInPurcase is Null");
            return;
        }

        IsDoingTransaction = true;
        IsTransactionCompleted = false;

        // Clears the previous transaction id, string and callback before the new item id and
        // action are stored, so no stale data reaches the new flow.
        MobageClientDataBetweenStates.Instance.ResetTransaction();
        MobageClientDataBetweenStates.Instance.CurrentTransactionItemID = itemID;
        MobageClientDataBetweenStates.Instance.TransactionFinishedAction = action;

        _transcationManager.Arouse(typeof(StateCreateTransaction));
    }

    /// <summary>
    /// Acts only after a purchase has completed, using the transaction id kept in the shared data;
    /// both callbacks only print the result.
    /// </summary>
    public void closeTransaction()
    {
        if (!IsTransactionCompleted)
        {
            return;
        }

        MobageBankDebit.closeTransaction(MobageClientDataBetweenStates.Instance.CurrentTransactionID, delegate(MobageTransaction success) {
            print("openTransaction>CallbackOfSuccess:" + success.ToString());
        }, delegate(MobageError error) {
            print("openTransaction>CallbackOfFailed:" + error.description);
        });
    }

    public void showBankUI()
	{
		MobageService.showBankUI(() => { print("MobageService.showBankUI finished"); });
    }

	/// <summary>
	/// Uses the same guard and transaction id as closeTransaction; its callbacks also only print.
	/// </summary>
	public void openTransaction()
	{
        if (!IsTransactionCompleted)
        {
            return;
        }

        MobageBankDebit.openTransaction(MobageClientDataBetweenStates.Instance.CurrentTransactionID, delegate(MobageTransaction success) {
            print("openTransaction>CallbackOfSuccess:" + success.ToString());
        }, delegate(MobageError error) {
            print("openTransaction>CallbackOfFailed:" + error.description);
        });
    }

    /// <summary>
    /// Toggles the balance button: dismisses it when it is shown, otherwise creates it at a fixed
    /// rectangle.
    /// </summary>
    public void getBalanceButton()
    {
        if (MobageBalanceButton.BalanceButtonStatus)
        {
            MobageBalanceButton.DismissWithFrame();
        }
        else
        {
            MobageBalanceButton.initWithFrame(new Rect(0, 200, 300, 150));
        }
    }

    public void setMenubarHidden()
    {
        // The SDK call takes visibility as the strings FALSE or TRUE rather than as a bool.
        MobageCNService.setMenubarVisibility("FALSE");
    }

    public void setMenubarShown()
    {
        MobageCNService.setMenubarVisibility("TRUE");
    }

    /// <summary>
    /// Clears only the in-progress flags and leaves the completed ones, so results already reached
    /// stay valid.
    /// </summary>
    public void ClearInDoingStatusFlag()
    {
        IsInInit = false;
        IsInConnect = false;
        IsDoingTransaction = false;
    }
}
