/*
 * Drives the login screen. Start fills a hidden label, registers the login states with a
 * TranscationManager and arouses StateInit, and from then on player input moves the flow. A
 * background click leaves StateInit toward SDK credentials or the login form, or recovers from a
 * state whose name contains Failed. The login button is accepted only in StateLoginUIAfterInit; it
 * saves credentials or a content URL and starts bundle verification. The server wheel and
 * OnServerChanged keep the SELECTED_SERVER preference in step with the address set on
 * MobageClient.
 */
using Assets.Scripts.FSM;
using Assets.Scripts.Menu.MenuLoginUI.States;
using SimpleJson;
using MobageUnity.UIFramework;
using G = UnityEngine.GameObject;

public class UIMenuLogin : MenuRootController
{
    public G StartLoginUI;
    public G m_bottomBar;
    public UIAnimController m_fadeinAnim;
    public UIInput m_inPassword;
    public UIInput m_inUserName;
    public UILabel m_lbHidden;
    public UILabel m_lbServerName;
    public UILabel m_lbVersion;
    public UITabPage m_tabServerList;
    public UITabPage m_tabUsrPwd;
    public G MaskLayout;

    /// <summary>
    /// Owns the main state sequence; the click handlers read its CurrentState to decide whether a
    /// click means anything.
    /// </summary>
    private readonly TranscationManager _transcationManager = new TranscationManager();

    /// <summary>
    /// Debug overlay, drawn only when SHOW_CHEAT is set: it shows the type, the current state with
    /// its namespace prefix removed, and the manager's DebugString.
    /// </summary>
    private void OnGUI()
    {
        if (Singleton<GameDefine>.ins.SHOW_CHEAT)
        {
            var style = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.label)
            {
                normal = { textColor = UnityEngine.Color.red },
                fontSize = 20
            };

            UnityEngine.GUI.Label(new UnityEngine.Rect(10, 60, 1000, 30), string.Format("{0} >>> {1} [LOG:{2}]",
                GetType(),
                _transcationManager.CurrentState != null? _transcationManager.CurrentState.ToString().Replace("Assets.Scripts.Menu.MenuLoginUI.States.", string.Empty) : string.Empty,
                _transcationManager.DebugString), style);
        }
    }

    private void Start()
    {
        MaskLayout.SetActive(false);
        m_lbHidden.lineWidth = 960;
        m_lbHidden.text = string.Empty;
        // Appends three localized strings per index, eighteen in all; for i = 1 the keys are
        // PVPMAID_STONE1_DESC, maidP_1001 and maidP_2001.
        for (var i = 1; i <= 6; ++i)
        {
            m_lbHidden.text += Localization.instance.Get("PVPMAID_STONE" + i + "_DESC");
            m_lbHidden.text += Localization.instance.Get("maidP_100" + i);
            m_lbHidden.text += Localization.instance.Get("maidP_200" + i);
        }

        // All states are registered before the first Arouse, which enters StateInit.
        _transcationManager.Init(this);
        _transcationManager.Register(typeof(StateInit));
        _transcationManager.Register(typeof(StateGetMobageCredential));
        _transcationManager.Register(typeof(StateInitServerList));
        _transcationManager.Register(typeof(StateLoginUIAfterInit));

        _transcationManager.Register(typeof(StateVerifyBundleFile));
        _transcationManager.Register(typeof(StateVerifyConfigureFile));

        _transcationManager.Register(typeof(StateDownloadBundleData));
        _transcationManager.Register(typeof(StateDownloadConfigureData));
        _transcationManager.Register(typeof(StateDownloadAdditionalLocalization));

        _transcationManager.Register(typeof(StateConnectToGameServerWithUserID));
        _transcationManager.Register(typeof(StateGetFPEX));
        _transcationManager.Register(typeof(StateGetLoginInfo));        
        _transcationManager.Register(typeof(StateGoToTutorial));
        _transcationManager.Register(typeof(StateGoToLobby));

        _transcationManager.Arouse(typeof(StateInit));
    }
    
    void Update()
    {
        // Set every frame from IsInInit, so the mask covers the screen while the SDK is still
        // initializing.
        MaskLayout.SetActive(MobageClient.Instance.IsInInit);
    }

    public void OnSelectServer()
    {
        // The wheel preselects the saved server's name, or nothing when the saved id matches no
        // server.
        var id = UnityEngine.PlayerPrefs.GetString("SELECTED_SERVER");
        var serverInfo = MobageClient.Instance.GetServerInfoFromId(id);
        Singleton<MenuPopupWheel>.ins.Show(MobageClient.Instance.ServersName, serverInfo != null ? serverInfo.name : string.Empty, OnServerChanged);
    }


    public void OnServerChanged(string serverName)
    {
        // An unknown name is ignored, and the label and saved id change only when setting the
        // address succeeds, so a failed switch leaves both as they were.
        var serverInfo = MobageClient.Instance.GetServerInfoFromName(serverName);
        if (serverInfo != null)
        {
            var id = serverInfo.id;

            if (MobageClient.Instance.SetIPAndPortFromServersList(id))
            {
                m_lbServerName.text = serverInfo.name;
                UnityEngine.PlayerPrefs.SetString("SELECTED_SERVER", serverInfo.id);
            }

        }
    }

    public void OnConnect(string name, string password)
    {
        UnityEngine.PlayerPrefs.SetString("CK_USER_NAME", name);
        UnityEngine.PlayerPrefs.SetString("CK_USER_PW", password);

        // Runs the connect state on a separate manager, which leaves _transcationManager and its
        // current state untouched.
        var manager = new TranscationManager();
        manager.Init(this);
        manager.Register(typeof(StateConnectToGameServerWithUserID));
        manager.Arouse(typeof(StateConnectToGameServerWithUserID));
    }

    public void OnClickBackground()
    {
        // On the start screen with the SDK, a finished init goes on to credentials and an init
        // still running ignores the click. A failed init shows the failure text with Quit as its
        // action. Without the SDK, the click opens the form directly.
        if (_transcationManager.CurrentState == typeof(StateInit))
        {
            if (Singleton<GameDefine>.ins.MOBAGE)
            {
                if (MobageClient.Instance.IsInitSDKCompleted) //init sdk success
                {
                    _transcationManager.Arouse(typeof(StateGetMobageCredential));
                }
                else
                {
                    if (MobageClient.Instance.IsInInit)
                    {
                        return;
                    }

                    Singleton<MenuMessageBox>.ins.Show(MobageClient.Instance.InitSDKFailedString, string.Empty, UIWidget.Pivot.Center, UnityEngine.Application.Quit, 0, E_ModalLayer.System);
                }
            }
            else
            {
                _transcationManager.Arouse(typeof(StateLoginUIAfterInit));
            }
            return;
        }

        // Recovers from any state whose type name contains Failed. It returns to the form when the
        // SDK is connected or not used, and otherwise retries getting credentials.
        if (_transcationManager.CurrentState.ToString().Contains("Failed"))
        {
            if (Singleton<GameDefine>.ins.MOBAGE)
            {
                _transcationManager.Arouse(MobageClient.Instance.IsConnectSDKCompleted ? typeof(StateLoginUIAfterInit) : typeof(StateGetMobageCredential));
            }
            else
            {
                _transcationManager.Arouse(typeof(StateLoginUIAfterInit));
            }
        }
    }

    public void OnClickLoginButton()
    {
        // Clicks in any other state are ignored.
        if (_transcationManager.CurrentState == typeof(StateLoginUIAfterInit))
        {
            if (!Singleton<GameDefine>.ins.MOBAGE)
            {
                m_tabUsrPwd.isChecked = false;
                UnityEngine.PlayerPrefs.SetString("CK_USER_NAME",m_inUserName.text.Trim());
                // An empty password field is saved as 1234; otherwise the trimmed text is saved.
                UnityEngine.PlayerPrefs.SetString("CK_USER_PW", string.IsNullOrEmpty(m_inPassword.text) ? "1234" : m_inPassword.text.Trim());
            }
            else
            {
                if (!string.IsNullOrEmpty(MobageClient.Instance.ContentURL))
                {
                    // A non-empty ContentURL replaces the first bundle server root before
                    // verification starts.
                    Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST[0] = MobageClient.Instance.ContentURL;
                }
                m_tabServerList.isChecked = false;
            }
            _transcationManager.Arouse(typeof(StateVerifyBundleFile));
        }
    }
}
