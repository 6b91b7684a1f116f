/*
 * Connects the game to its server through a Pomelo client, and also sends signed analytics events
 * over plain HTTP. A login runs as one coroutine: connect to the gate, ask it for a connector
 * address and check versions, connect to that connector, register push handlers, then send an
 * entry request whose stage code picks login, registration or failure. Later requests run as
 * coroutine objects whose finished property polls for acks, responses and timeouts. Pushed
 * messages are put into a locked queue from the client's callback and drained in LateUpdate, which
 * also syncs server time. The shared client lives in the nested PC singleton and is replaced by a
 * new instance on each connect.
 */
using Pomelo.DotNetClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using SimpleJson;
using Mobage.Unity;
using System.Linq;

// WWW is open channel for communicating with the radical server.
public class WWWConnect : MonoSingleton<WWWConnect>
{
    /// <summary>
    /// Holds the PomeloClient shared by the whole class; CR_Connect replaces it on every connect,
    /// and State, Disconnect, the request objects and handler registration all read it from here.
    /// </summary>
    private class PC : Singleton<PC>
    {
        public PomeloClient pc;
    }

    /// <summary>
    /// Pairs a push handler with the message that triggered it, so CommonRequestAction can queue
    /// both and DispatchCallbackData can run them later.
    /// </summary>
    class ActionDataPair
    {
        public Action<JsonObject> m_action;
        public JsonObject m_data;

        public ActionDataPair()
        {
        }

        public ActionDataPair(Action<JsonObject> action, JsonObject data)
        {
            m_action = action;
            m_data = data;
        }
    }

    /// <summary>
    /// ConnectCoroutine clears this before each connect so that RegisterRequestHandlers binds the
    /// handlers to the newly created client instead of returning early.
    /// </summary>
    private bool m_isCallbacksRegistered = false;
    /// <summary>
    /// Maps a push route, matched against a message's _r value, to the WWWCallback method bound to
    /// it; it is locked because CommonRequestAction reads it from the client callback.
    /// </summary>
    private Dictionary<string, Action<JsonObject>> m_callbackDict = new Dictionary<string, Action<JsonObject>>();
    /// <summary>
    /// Holds messages waiting for the main thread; CommonRequestAction fills it, LateUpdate drains
    /// it once per frame, and both sides take its lock.
    /// </summary>
    private Queue<ActionDataPair> m_callbackQueue = new Queue<ActionDataPair>();
    private string m_userID;
    private string m_password;
    private bool m_isLocalMode = false;
    /// <summary>
    /// ConnectCoroutine sets this from the stage code in the entry reply.
    /// </summary>
    private E_PlayerStage m_stage = E_PlayerStage.Lobby;

    // for cloud analytics
    string DMPHost { get { return Singleton<GameDefine>.ins.DMP_HOST; } }
    /// <summary>
    /// Sent as the app_id parameter, so it is part of the signed base string.
    /// </summary>
    int MobageAppId = 0;
    /// <summary>
    /// HMAC key for the analytics signature; its UTF-8 bytes are what HmacSha1Sign keys the hash
    /// with.
    /// </summary>
    string DMPKey = "YOUR_DMP_KEY&";
    string DMPPath = "/action";
    /// <summary>
    /// Used both as the app_ver analytics parameter and as the clientVersion sent at login; its
    /// first two dot-separated parts must match the gate's version or login fails.
    /// </summary>
    string APP_VER = "1.7.0";
    /// <summary>
    /// Prefix of the a_usr analytics field; ConnectCoroutine overwrites it with the gate's dmpenv
    /// value after a successful gate query.
    /// </summary>
    string DMPServerId = "twcb";

    /// <summary>
    /// Bundles both arguments because the string-named StartCoroutine overload accepts only one
    /// parameter object.
    /// </summary>
    class WWWAndCallback
    {
        public WWW www;
        public Action<WWW> onGet;
    }

    /// <summary>
    /// Seconds of real time, measured with Time.realtimeSinceStartup, allowed for a connect or an
    /// ack before the coroutine objects give up.
    /// </summary>
    public static float ACK_TIME_OUT = 10.0f;

    /// <summary>
    /// Seconds allowed for CR_Request's pushed response; it counts from the same start time as the
    /// ack, so it only adds time if it is larger than ACK_TIME_OUT.
    /// </summary>
    public static float RESP_TIME_OUT = 20.0f;
    /// <summary>
    /// Seeds the nonce generator by OR-ing the low and high 32 bits of the current tick count, each
    /// cast to int.
    /// </summary>
    static System.Random DMPRandom = new System.Random((int)(DateTime.Now.Ticks & 0xFFFFFFFF) | (int)(DateTime.Now.Ticks >> 32));
    /// <summary>
    /// Matches lower-case percent escapes such as %2f so GetDMPUrl can turn them into %2F;
    /// upper-case escapes do not match and are left alone.
    /// </summary>
    public static Regex REG_URL_ENCODING = new Regex("%[a-f0-9]{2}");

    /// <summary>
    /// Local mode takes priority; otherwise the state is Online only when a client exists and
    /// reports itself not closed.
    /// </summary>
    public E_ConnectionState State
    {
        get
        {
            try
            {
                return m_isLocalMode ? E_ConnectionState.Local : (Singleton<PC>.ins.pc != null && !Singleton<PC>.ins.pc.Closed() ? E_ConnectionState.Online : E_ConnectionState.Offline);
            }
            catch
            {
                // Any exception thrown while reading the client is treated as no connection.
                return m_isLocalMode ? E_ConnectionState.Local : E_ConnectionState.Offline;
            }
        }
    }

    public E_PlayerStage Stage
    {
        get { return m_stage; }
    }

    /// <summary>
    /// Local mode is switched on only while the game is in its startup state; calls from any other
    /// state do nothing.
    /// </summary>
    public void EnterLocalMode()
    {
        if (MonoSingleton<GameStateManager>.ins.CurState is GS_Startup)
        {
            m_isLocalMode = true;
        }
    }

    // for get
    public void HTTPGet(WWW _www, Action<WWW> _onGet)
    {
        // The coroutine is started by method name, so it receives its two values through one
        // WWWAndCallback object.
        StartCoroutine("WaitForHTTPGet", new WWWAndCallback() { www = _www, onGet = _onGet });
    }

    // for post
    public void HTTPPost(string url, byte[] data, Hashtable headers, Action<WWW> onPost)
    {
        // Posts the body and headers with WWW; the callback runs once the request ends, whether or
        // not it failed.
        WWW www = new WWW(url, data, headers);
        StartCoroutine(WaitForRequest(www, onPost));
    }

    void OnHTTPPost(WWW www)
    {
        // Only logs the outcome: a null error is shown as 200, otherwise the error text is
        // printed.
        Debug.Log("OnHTTPPost code : " + (www.error == null ? "200" : www.error));
    }

    IEnumerator WaitForRequest(WWW www, Action<WWW> reqCallback)
    {
        yield return www;
        if(!www.isDone || www.error != null)
        {
            if(reqCallback != null)
            {
                reqCallback(www);
            }
            yield break;
        }
        if (reqCallback != null)
        {
            reqCallback(www);
        }
    }

    //----------------------------------------------
    IEnumerator WaitForHTTPGet(WWWAndCallback wac)
    {
        // Yielding the WWW waits until the request completes; the callback then receives it
        // whether or not it has an error.
        yield return wac.www;

        if (wac.onGet != null)
        {
            wac.onGet(wac.www);
        }
    }

    /// <summary>
    /// Returns the Base64 HMAC-SHA1 of the UTF-8 text under the UTF-8 key. Writing through a
    /// CryptoStream into Stream.Null feeds the hash without keeping any output, and Close runs the
    /// final transform so Hash can be read. The 20-byte digest always encodes to 28 Base64
    /// characters.
    /// </summary>
    public static string HmacSha1Sign(string text, string key)
    {
        System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("UTF-8");
        byte[] dataBuffer = encoding.GetBytes(text);
        byte[] keyBuffer = encoding.GetBytes(key);

        HMACSHA1 hmacsha1 = new HMACSHA1(keyBuffer);
        CryptoStream cs = new CryptoStream(Stream.Null, hmacsha1, CryptoStreamMode.Write);
        cs.Write(dataBuffer, 0, dataBuffer.Length);
        cs.Close();
        return Convert.ToBase64String(hmacsha1.Hash);
    }

    /// <summary>
    /// Builds an analytics URL with an OAuth-style signature. The parameters are joined in
    /// alphabetical order and escaped as one string, then put after the escaped method and the
    /// escaped endpoint. The percent escapes are made upper-case and the result is signed with
    /// HMAC-SHA1 under DMPKey. The signature is appended as sign to the same parameters, with log_t
    /// moved to the front of the query string.
    /// </summary>
    string GetDMPUrl()
    {
        // A fresh nonce for each URL means two events built in the same second still have
        // different signed strings.
        int random = DMPRandom.Next();
        TimeSpan ts = ServerTime.Now - new DateTime(1970, 1, 1);
        // Seconds since the epoch from ServerTime.Now, minus 28800 (eight hours). Example: a
        // ServerTime.Now of 1970-01-02 08:00:00 gives 115200 total seconds and a timestamp of
        // 86400, which is used for both log_t and oauth_timestamp.
        long timestamp = (long)ts.TotalSeconds - 28800L; //for UTC+8 timezone.

        string log_t = "log_t=" + timestamp;
        string app_id = "app_id=" + MobageAppId;
        string app_ver = "app_ver=" + APP_VER;
        // The OS type enum is sent as its integer value.
        string device_id = "device_id=" + (int)SingletonProvider<Global>.Instance.GetDeviceOSType();
        string mobage_uid = "mobage_uid=" + SingletonProvider<Global>.Instance.GetMobageUserInfo().m_userId;
        string oauth_nonce = "oauth_nonce=" + random;
        string oauth_timestamp = "oauth_timestamp=" + timestamp;

        //sort the parameters in alphabetical order
        string[] parameters = { app_id, app_ver, device_id, log_t, mobage_uid, oauth_nonce, oauth_timestamp };
        // The signature covers exactly this order, so the array above must stay sorted by
        // parameter name when a field is added.
        string doubleEncoded = string.Join("&", parameters);
        // double url-encoded
        string encoded = WWW.EscapeURL(doubleEncoded);
        // The joined parameters are escaped as a whole, so their & and = signs end up as %26 and
        // %3D in the signed string. The URI is escaped the same way, so the only bare separators
        // left are the two & signs that join the method, the URI and the parameters.
        string uri = WWW.EscapeURL("http://" + DMPHost + DMPPath);
        string method = WWW.EscapeURL("POST");
        // base string (HTTP-Method + Request-URI + Request-Parameters)
        string src = method + "&" + uri + "&" + encoded;
        // percent escapes to upper-case
        src = REG_URL_ENCODING.Replace(src, m => m.Value.ToUpperInvariant());
        // sign it
        string sign = "sign=" + HmacSha1Sign(src, DMPKey);

        //signed parameters
        string[] parameters_sign = { log_t, app_id, app_ver, device_id, mobage_uid, oauth_nonce, oauth_timestamp, sign };
        // The query order differs from the signed order because log_t comes first; the sign value
        // is appended exactly as HmacSha1Sign returned it.
        string joinString = string.Join("&", parameters_sign);

        //complete url
        string url = "http://" + DMPHost + DMPPath + "?" + joinString;

        Debug.Log("GetDMPUrl URL = " + url);
        return url;
    }

    /// <summary>
    /// Posts a tutorial-skip event: a JSON body with the user tag, a fixed event type, and a target
    /// naming type@section_id plus skip=true. step and extra are added only when they are zero or
    /// greater, so the -1 defaults leave them out; for example, step 3 with extra -1 sends step but
    /// no extra.
    /// </summary>
    public void LogDMPTutorialSkipAction(string type, int section_id, int step = -1, int extra = -1)
    {
        string url = GetDMPUrl();
        JsonObject a_ctx = new JsonObject();
        // The user tag is DMPServerId@uid, or DMPServerId@0 when no local player is loaded.
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer != null)
        {
            a_ctx["a_usr"] = DMPServerId + "@" + Singleton<PlayerInfoManager>.ins.LocalPlayer.uid;
        }
        else
        {
            a_ctx["a_usr"] = DMPServerId + "@" + 0;
        }
        a_ctx["a_typ"] = "Dmp101003";
        JsonObject a_tar = new JsonObject();
        a_tar["obj"] = type + "@" + section_id;
        if (step >= 0)
        {
            a_tar["step"] = step;
        }
        if (extra >= 0)
        {
            a_tar["extra"] = extra;
        }
        
        // This flag is the only difference from LogDMPTutorialCompleteAction, which sends win
        // instead under the same event type.
        a_tar["skip"] = true;
        a_ctx["a_tar"] = a_tar;

        string str_data = a_ctx.ToString();
        byte[] data = Encoding.UTF8.GetBytes(str_data);
        Hashtable headers = new Hashtable();
        headers["Content-Type"] = "text/plain;charset=utf-8";
        Debug.Log("LogDMPTutorialSkipAction str_data = " + str_data);
        // The request is not awaited by the caller: OnHTTPPost only logs the result and nothing is
        // retried.
        HTTPPost(url, data, headers, OnHTTPPost);
    }

    /// <summary>
    /// Sends the same body as the skip event but marked win=true; step and extra are left out when
    /// they are negative.
    /// </summary>
    public void LogDMPTutorialCompleteAction(string type, int section_id, int step = -1, int extra = -1)
    {
        string url = GetDMPUrl();
        JsonObject a_ctx = new JsonObject();
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer != null)
        {
            a_ctx["a_usr"] = DMPServerId + "@" + Singleton<PlayerInfoManager>.ins.LocalPlayer.uid;
        }
        else
        {
            a_ctx["a_usr"] = DMPServerId + "@" + 0;
        }
        a_ctx["a_typ"] = "Dmp101003";
        JsonObject a_tar = new JsonObject();
        a_tar["obj"] = type + "@" + section_id;
        if (step >= 0)
        {
            a_tar["step"] = step;
        }
        if (extra >= 0)
        {
            a_tar["extra"] = extra;
        }
        a_tar["win"] = true;
        a_ctx["a_tar"] = a_tar;

        string str_data = a_ctx.ToString();
        byte[] data = Encoding.UTF8.GetBytes(str_data);
        Hashtable headers = new Hashtable();
        headers["Content-Type"] = "text/plain;charset=utf-8";
        Debug.Log("LogDMPTutorialCompleteAction str_data = " + str_data);
        HTTPPost(url, data, headers, OnHTTPPost);
    }

    /// <summary>
    /// Sends a button-click event whose target is Ck:Button@button_id, with #sub_id added when
    /// sub_id is given; for example, button shop with sub_id 2 gives Ck:Button@shop#2. No skip or
    /// win flag is set.
    /// </summary>
    public void LogDMPButtonClicked(string button_id, string sub_id = null, int step = -1, int extra = -1)
    {
        string url = GetDMPUrl();
        JsonObject a_ctx = new JsonObject();
        if (Singleton<PlayerInfoManager>.ins.LocalPlayer != null)
        {
            a_ctx["a_usr"] = DMPServerId + "@" + Singleton<PlayerInfoManager>.ins.LocalPlayer.uid;
        }
        else
        {
            a_ctx["a_usr"] = DMPServerId + "@" + 0;
        }
        a_ctx["a_typ"] = "CkButtonClicked";

        string obj = "Ck:Button@" + button_id;
        if(sub_id != null)
        {
            obj = obj + "#" + sub_id;
        }
        JsonObject a_tar = new JsonObject();
        a_tar["obj"] = obj;
        if (step >= 0)
        {
            a_tar["step"] = step;
        }
        if (extra >= 0)
        {
            a_tar["extra"] = extra;
        }
        a_ctx["a_tar"] = a_tar;

        string str_data = a_ctx.ToString();
        byte[] data = Encoding.UTF8.GetBytes(str_data);
        Hashtable headers = new Hashtable();
        headers["Content-Type"] = "text/plain;charset=utf-8";
        Debug.Log("LogDMPButtonClicked str_data = " + str_data);
        HTTPPost(url, data, headers, OnHTTPPost);
    }

    //-- commands ---------------------

    //离开 MonoBehaviourX::Update(), 通知 Singleton<T>::ins 进行 DispatchCallbackData
    private void DispatchCallbackData()
    {
        // Drains the queue one item at a time and holds the lock only while dequeuing, so the
        // client callback can keep adding items while handlers run; items added during dispatch
        // are handled in the same pass.
        while (true)
        {
            ActionDataPair data;
            lock (m_callbackQueue)
            {
                if (m_callbackQueue.Count == 0)
                {
                    break;
                }
                data = m_callbackQueue.Dequeue();
            }
            // Entries with no handler are dequeued and dropped.
            if (data != null && data.m_action != null)
            {
                if (data.m_data != null)
                {
                    // Debug
                    if (data.m_data.IsError())
                    {
                        Debug.LogWarning("Error: " + data.m_data.ToString());
                    }

                    // Time.
                    object t_val;
                    // A _t value in any pushed message resyncs ServerTime before the handler runs;
                    // a value that cannot be converted to int is logged and ignored.
                    if (data.m_data.TryGetValue("_t", out t_val))
                    {
                        try
                        {
                            int seconds = Convert.ToInt32(t_val);
                            MonoSingleton<ServerTime>.ins.SyncTime(seconds);
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("Sync server time error: " + e.ToString());
                        }
                    }
                }

                // The handler runs even when the message carries an error.
                data.m_action(data.m_data);
            }
        }
    }

    void LateUpdate()
    {
        // Runs dispatch on the main thread once per frame, after every Update, so handlers can
        // work with Unity objects.
        DispatchCallbackData();
    }

    //-------------------------------------------------------------------
    //关闭
    public void Disconnect()
    {
        // Disconnects only a client that exists and has finished init; any exception is logged and
        // not rethrown.
        try
        {
            if (Singleton<PC>.ins.pc != null && Singleton<PC>.ins.pc.bInit)
            {
                Debug.Log("Disconnect network handler");
                Singleton<PC>.ins.pc.disconnect();
            }
        }
        catch (Exception)
        {
            Debug.LogError("WWWConnect_DisconnectException");
        }
    }

    // 连接操作
    private string _currentUserName = string.Empty;
    /// <summary>
    /// The credentials are kept so RequestCoroutine can rerun ConnectCoroutine with the last login
    /// when the connection has dropped.
    /// </summary>
    private string _currentUserPassword = string.Empty;
    /// <summary>
    /// Connector address returned by the gate; while it is empty the gate has not been queried,
    /// which makes ConnectCoroutine start with the gate.
    /// </summary>
    private string _host = string.Empty;
    private int _port;

    //连接
    public void Connect(string userName, string password, Action<JsonObject> onLogIn, Action<JsonObject> onRegister, Action<string, bool> onFail)
    {
        // Null credentials become empty strings, which ConnectCoroutine rejects at once with
        // onFail("ErrorUserIDOrName", true).
        _currentUserName = userName ?? string.Empty;
        _currentUserPassword = password ?? string.Empty;
        StartCoroutine(RadicalRoutine.Run(ConnectCoroutine(onLogIn, onRegister, onFail)));
    }

    //请求
    public void Request(string route, JsonObject msg, E_SignalType signal, Action<JsonObject> action = null)
    {
        // Sends a request and waits for both its ack and the pushed response on signal; action
        // receives the response, or null on failure.
        StartCoroutine(RadicalRoutine.Run(RequestCoroutine(route, msg, signal, action)));
    }

    //请求 Ack
    public void RequestAck(string route, JsonObject msg, Action<JsonObject> action)
    {
        // Sends a request that needs only an ack; action receives the ack data, or null on timeout
        // or when sending fails.
        StartCoroutine(RadicalRoutine.Run(RequestAckCoroutine(route, msg, action)));
    }

    /// <summary>
    /// Runs the whole login. Each step waits on a coroutine object that fills the shared
    /// connectResult, and fails with a step-specific onFail string when the result is unsuccessful,
    /// the data is missing or the reply is an error. Every exit except the three accepted stage
    /// codes calls onFail when it is not null. The second onFail argument is true only for empty
    /// credentials and for a version mismatch.
    /// </summary>
    private IEnumerator ConnectCoroutine(Action<JsonObject> onLogIn, Action<JsonObject> onRegister, Action<string, bool> onFail)
    {
        if (string.IsNullOrEmpty(_currentUserName) || string.IsNullOrEmpty(_currentUserPassword))
        {
            if (onFail != null)
            {
                onFail("ErrorUserIDOrName", true);
            }
            yield break;
        }
        // Drops any previous client and waits two seconds of scaled game time before connecting
        // again.
        Disconnect();

        yield return new WaitForSeconds(2f);

        ConnectResult connectResult = new ConnectResult();
        // Resetting the flag and the route map lets RegisterRequestHandlers rebuild both for the
        // client created below.
        m_isCallbacksRegistered = false;
        lock (m_callbackDict)
        {
            m_callbackDict.Clear();
        }

        //Init connection.
        JsonObject userMsg = new JsonObject();

        // 1) 第一次是否已经链接成功
        bool isFirstConnect = string.IsNullOrEmpty(_host);
        // Only the first login goes through the gate; once _host is cached, later calls connect
        // straight to the connector.
        if (isFirstConnect)
        {
            Debug.LogWarning(">>>FirstConnect<<<");
            // This connect replaces the shared client with one pointed at the gate.
            yield return new CR_Connect(Singleton<GameDefine>.ins.GATE_IP, Singleton<GameDefine>.ins.GATE_PORT, connectResult);
            if (!connectResult.result)
            {
                if (onFail != null)
                {
                    onFail("FirstConnect_ResultIsNull", false); // GateErrorMessage_1
                }
                yield break;
            }
            if (connectResult.data == null)
            {
                if (onFail != null)
                {
                    onFail("FirstConnect_ReturnDataIsNull", false); // GateErrorMessage_2
                }
                yield break;
            }
            if (connectResult.data.IsError())
            {
                if (onFail != null)
                {
                    onFail("FirstConnect_ERR_" + connectResult.data.GetErrorCode(), false);
                }

                yield break;
            }
        }

        userMsg["name"] = _currentUserName.ToString();
        userMsg["pwd"] = _currentUserPassword.ToString();
        userMsg["clientVersion"] = this.APP_VER;

        // 2) 请求GateServer
        if (isFirstConnect)
        {
            Debug.LogWarning(">>>FirstQueryconnector<<<");
            // The last argument disconnects the gate client from inside its ack callback, before
            // the connector connection below creates a new client.
            yield return new CR_RequestAck("gate.gateHandler.queryconnector", userMsg, connectResult, null, () => Disconnect());
            if (!connectResult.result)
            {
                if (onFail != null)
                {
                    onFail("QueryConnector_ResultIsNull", false); // GateErrorMessage_3
                }
                yield break;
            }
            if (connectResult.data == null)
            {
                if (onFail != null)
                {
                    onFail("QueryConnector_ReturnDataIsNull", false); // GateErrorMessage_4
                }
                yield break;
            }
            if (connectResult.data.IsError())
            {
                if (onFail != null)
                {
                    onFail("QueryConnector_ERR_" + connectResult.data.GetErrorCode(), false); // GateErrorMessage_5
                }
                yield break;
            }

            string serverVersion;
            try
            {
                // A missing or non-string version ends the login.
                serverVersion = (string)connectResult.data["version"];
            }
            catch (Exception)
            {
                if (onFail != null)
                {
                    onFail("QueryConnector_DoNotHaveVersionValue", false); // GateErrorMessage_6
                }
                yield break;
            }
            // Only the first two dot-separated parts are compared. Example: server 1.7.3 against
            // APP_VER 1.7.0 passes, while 1.8.0 fails with the flag set to true; a version with no
            // dot also fails.
            string[] serverVersions = serverVersion.Split('.');
            string[] bundleVersions = this.APP_VER.Split('.');
            if (serverVersions.Length < 2 || bundleVersions.Length < 2 || serverVersions[0] != bundleVersions[0]
                || serverVersions[1] != bundleVersions[1])
            {
                if (onFail != null)
                {
                    // GateErrorMessage_7
                    onFail("QueryConnector_VersionNotMatched", true);
                }
                yield break;
            }

            int timeoffset;
            try
            {
                // Host, port, time offset and dmpenv are read together, and any missing or
                // unconvertible value fails the login.
                _host = (string)connectResult.data["host"];
                _port = Convert.ToInt32(connectResult.data["port"]);
                timeoffset = Convert.ToInt32(connectResult.data["timeoffset"]);
                DMPServerId = (string)connectResult.data["dmpenv"];
            }
            catch (Exception)
            {
                if (onFail != null)
                {
                    onFail("QueryConnector_DoNotHaveHPTDValue", false); // GateErrorMessage_8
                }
                yield break;
            }
            // The offset is applied only after every value has been read successfully.
            ServerTime.SetTimeOffset(timeoffset);
            Debug.Log(">>> Ack " + connectResult.data);
        }

        // 3) 链接ConnectorServer
        Debug.LogWarning(">>>Reconnect<<<");
        // Runs on every login: on the first pass with the address the gate just returned, later
        // with the cached one.
        yield return new CR_Connect(_host, _port, connectResult);
        if (!connectResult.result)
        {
            if (onFail != null)
            {
                onFail("Reconnect_ResultIsNull", false); // GateErrorMessage_9
            }
            yield break;
        }
        if (connectResult.data == null)
        {
            if (onFail != null)
            {
                onFail("Reconnect_ReturnDataIsNull", false); // GateErrorMessage_10
            }
            yield break;
        }
        if (connectResult.data.IsError())
        {
            if (onFail != null)
            {
                onFail("Reconnect_ERR_" + connectResult.data.GetErrorCode(), false); // GateErrorMessage_11
            }
            yield break;
        }
        // Handlers are attached only after the connector connection succeeds, because they bind to
        // the client that CR_Connect has just created.
        RegisterRequestHandlers();

        // 4) 链接服务器
        string guid = PlayerPrefs.GetString("GUID", string.Empty);
        // The device identifier is saved once in PlayerPrefs and reused, so later runs send the
        // stored guid.
        if (string.IsNullOrEmpty(guid))
        {
            guid = SystemInfo.deviceUniqueIdentifier;
            PlayerPrefs.SetString("GUID", guid);
        }

        userMsg["guid"] = guid;

        Debug.LogWarning(">>>ConnectorEntry<<<");

        // The entry request reuses userMsg, which now holds name, pwd, clientVersion and guid.
        yield return new CR_RequestAck("connector.entryHandler.entry", userMsg, connectResult, null, null);

        if (!connectResult.result)
        {
            if (onFail != null)
            {
                onFail("QueryPlayer_ResultIsNull", false); // GateErrorMessage_12
            }
            yield break;
        }
        if (connectResult.data == null)
        {
            if (onFail != null)
            {
                onFail("QueryPlayer_ReturnDataIsNull", false); // GateErrorMessage_13
            }
            yield break;
        }
        if (connectResult.data.IsError())
        {
            if (onFail != null)
            {
                onFail("QueryPlayer_ERR_" + connectResult.data.GetErrorCode(), false);
            }

            yield break;
        }

        int nextStage;
        try
        {
            // The reply's _s value picks the next stage; a missing or unconvertible value ends the
            // login.
            nextStage = Convert.ToInt32(connectResult.data["_s"]);
        }
        catch (Exception)
        {
            if (onFail != null)
            {
                onFail("QueryPlayer_DoHaveNextStageValue", false); // GateErrorMessage_14
            }
            yield break;
        }
        // 7004 sets the Lobby stage and fetches player info, whose pushed response reaches onLogIn
        // through CR_Request.
        if (nextStage == 7004)
        {
            // 这就是登录流程了
            m_stage = E_PlayerStage.Lobby;

            // uid is sent as 0; the other two fields are a 1-or-0 flag from Global and the OS enum
            // as an integer.
            JsonObject message = new JsonObject { { "uid", 0 }, { "frommobage", (SingletonProvider<Global>.Instance.m_loginNameIsMobageId ? 1 : 0) }, { "ostype", (int)SingletonProvider<Global>.Instance.GetDeviceOSType() } };

            yield return new CR_Request("area.playerHandler.getPlayerInfo", message,
                E_SignalType.OnPlayer, onLogIn);
        }
        else if (nextStage == 7002)
        {
            // 7002 sets the CreatePlayer stage and passes the entry reply itself to onRegister
            // without another request.
            m_stage = E_PlayerStage.CreatePlayer;
            if (onRegister != null)
            {
                onRegister(connectResult.data);
            }
        }
        else if (nextStage == 7009)
        {
            // 7009 fetches player info like the login case, but sets GuideNotCompleted and gives
            // the response to onRegister.
            m_stage = E_PlayerStage.GuideNotCompleted;

            JsonObject message = new JsonObject { { "uid", 0 }, { "frommobage", (SingletonProvider<Global>.Instance.m_loginNameIsMobageId ? 1 : 0) }, { "ostype", (int)SingletonProvider<Global>.Instance.GetDeviceOSType() } };

            yield return new CR_Request("area.playerHandler.getPlayerInfo", message,
                E_SignalType.OnPlayer, onRegister);
        }
        else if (onFail != null)
        {
            // Any other stage code fails the login.
            onFail("QueryPlayer_InvalidNextStageValue", false); // GateErrorMessage_15
        }
    }

    /// <summary>
    /// Shows the connecting overlay, reconnects first when offline, then sends the request and
    /// hides the overlay once CR_Request finishes.
    /// </summary>
    private IEnumerator RequestCoroutine(string route, JsonObject msg, E_SignalType signal, Action<JsonObject> action)
    {
        MenuConnecting.ins.Show();
        // 连接
        if (State == E_ConnectionState.Offline)
        {
            Debug.Log("Try to reconnet server");
            bool isdone = false;
            int result = 0;
            // The three callbacks turn ConnectCoroutine's outcome into a number: 1 from the login
            // callback, 2 from registration, 3 from failure.
            System.Action<JsonObject> onlogin = (JsonObject x) =>
            {
                isdone = true;
                result = 1;
            };
            System.Action<JsonObject> onregister = (JsonObject x) =>
            {
                isdone = true;
                result = 2;
            };

            Action<string, bool> onfailed = (string resultString, bool needRestart) =>
            {
                isdone = true;
                result = 3;
            };
            StartCoroutine(RadicalRoutine.Run(ConnectCoroutine(onlogin, onregister, onfailed)));
            // Polls once per frame until one of the three callbacks has run.
            while (!isdone)
            {
                yield return null;
            }
            // Anything other than a login, including a registration result, cancels the request
            // and gives action null.
            if (result != 1)
            {
                MenuConnecting.ins.Hide();
                if (action != null)
                {
                    action(null);
                }
                yield break;
            }
        }

        // 请求处理
        Debug.Log("Request Messsage");
        // Runs with the reconnected or existing client; the overlay is hidden only after it
        // finishes.
        yield return new CR_Request(route, msg, signal, action);
        MenuConnecting.ins.Hide();
    }

    /// <summary>
    /// Unlike RequestCoroutine this never reconnects: when offline it only waits one frame before
    /// sending.
    /// </summary>
    private IEnumerator RequestAckCoroutine(string route, JsonObject msg, Action<JsonObject> action)
    {
        MenuConnecting.ins.Show();
        if (State == E_ConnectionState.Offline)
        {
            yield return null; // Skip frame.
        }

        Debug.Log("Request Ack Message");
        ConnectResult connectResult = new ConnectResult();
        // The local connectResult is used only by CR_RequestAck; the result reaches the caller
        // through action.
        yield return new CR_RequestAck(route, msg, connectResult, action, null);
        MenuConnecting.ins.Hide();
    }

    //注册请求处理函数
    private void RegisterRequestHandlers()
    {
        // Registration runs once per client, because ConnectCoroutine clears the flag before each
        // new connection.
        if (m_isCallbacksRegistered)
        {
            return;
        }

        m_isCallbacksRegistered = true;
        Type callbackType = typeof(WWWCallback);
        // GetMethods returns only public methods, so only public WWWCallback methods can become
        // handlers.
        MethodInfo[] methods = callbackType.GetMethods();

        foreach (MethodInfo method in methods)
        {
            object[] attrs = method.GetCustomAttributes(typeof(RequestHandlerAttribute), false);
            // A method needs exactly one RequestHandlerAttribute, looked up without inheritance.
            if (attrs == null || attrs.Length != 1)
            {
                continue;
            }
            RequestHandlerAttribute attr = attrs[0] as RequestHandlerAttribute;
            lock (m_callbackDict)
            {
                // Binds the method to the WWWCallback instance. With throwOnBindFailure false, a
                // method whose signature does not fit Action<JsonObject> is stored as null. Add
                // throws if two methods share a route.
                m_callbackDict.Add(attr.m_route, Delegate.CreateDelegate(typeof(Action<JsonObject>), MonoSingleton<WWWCallback>.ins, method, false) as Action<JsonObject>);
            }
            try
            {
                // Every route is attached to the same CommonRequestAction; a failure to attach is
                // ignored silently, so that route stays in the map but receives no pushes.
                Singleton<PC>.ins.pc.on(attr.m_route, CommonRequestAction);
            }
            catch
            {
            }
        }
    }

    //公用请求处理
    private void CommonRequestAction(JsonObject data)
    {
        // Runs in the client's callback, so it only looks up the handler and queues it; the
        // handler itself runs later in DispatchCallbackData on the main thread.
        try
        {
            Debug.Log("<<<Response: " + data);
            object r_val;
            bool shouldDrop = true;

            // The route comes from the message's own _r field, not from the route it arrived on.
            // Example: a message whose _r names an unregistered route is dropped even if it
            // arrived on a registered one.
            if (data.TryGetValue("_r", out r_val))
            {
                string ret = Convert.ToString(r_val);
                Action<JsonObject> action = null;
                bool found;
                lock (m_callbackDict)
                {
                    found = m_callbackDict.TryGetValue(ret, out action);
                }
                // A route that is found with a null handler counts as handled but queues nothing,
                // so no warning is logged.
                if (found)
                {
                    shouldDrop = false;
                    if (action != null)
                    {
                        lock (m_callbackQueue)
                        {
                            m_callbackQueue.Enqueue(new ActionDataPair(action, data));
                        }
                    }
                }
            }

            // Messages without _r, or with an unknown route, are logged and dropped.
            if (shouldDrop)
            {
                Debug.LogWarning("Response is discarded.");
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.ToString());
        }
    }

    //==================================================================
    // 连接

    /// <summary>
    /// 通讯协程类
    /// </summary>
    private class CR_Connect : CoroutineReturn
    {
        private readonly string m_host;
        private readonly int m_port;
        private readonly ConnectResult m_result;
        /// <summary>
        /// The start time is real time, so pausing or scaling game time does not stretch the
        /// timeout.
        /// </summary>
        private readonly float m_startTime;

        private bool m_isDone;

        /// <summary>
        /// Starts connecting at once: a new PomeloClient replaces the shared one. A false return
        /// from init or connect, or any exception, records failure and marks the object done
        /// immediately.
        /// </summary>
        public CR_Connect(string host, int port, ConnectResult result)
        {
            this.m_host = host;
            this.m_port = port;
            this.m_result = result;

            this.m_startTime = Time.realtimeSinceStartup;
            this.m_isDone = false;

            try
            {
                Singleton<PC>.ins.pc = new PomeloClient();
                if (!Singleton<PC>.ins.pc.init(m_host, this.m_port))
                {
                    m_result.Set(false, null);
                    this.m_isDone = true;
                    return;
                }

                Debug.Log(string.Format(">>>[Co]{0}:\n connect to {1}:{2}", this.GetType(), this.m_host, this.m_port));

                // OnConnected fills the result later, when the client reports that it has
                // connected.
                if (!Singleton<PC>.ins.pc.connect(null, OnConnected))
                {
                    m_result.Set(false, null);
                    this.m_isDone = true;
                    return;
                }
            }
            catch
            {
                m_result.Set(false, null);
                this.m_isDone = true;
            }
        }

        public override bool finished
        {
            get
            {
                // The timeout is checked first and records failure. Example: with ACK_TIME_OUT at
                // 10, a poll 10.5 s after construction ends the wait as failed if OnConnected has
                // not fired.
                float time = Time.realtimeSinceStartup - this.m_startTime;
                if (time > ACK_TIME_OUT)
                {
                    Debug.LogWarning("Ack time out: connect");
                    this.m_result.Set(false, null);
                    return true;
                }
                return this.m_isDone;
            }
            set { base.finished = value; }
        }

        private void OnConnected(JsonObject data)
        {
            Debug.Log(string.Format("<[Co]{0}:\n OnConnected {1}", this.GetType(), data));
            this.m_result.Set(true, data);
            this.m_isDone = true;
        }
    }

    /// <summary>
    /// 请求协程类
    /// </summary>
    private class CR_Request : CoroutineReturn
    {
        /// <summary>
        /// Receives the pushed response, or null on any failure.
        /// </summary>
        private readonly Action<JsonObject> m_action;
        private readonly string m_route;
        private readonly E_SignalType m_signal;
        private readonly float m_startTime;

        /// <summary>
        /// Set by OnAck and OnResp; whichever of the two arrives second moves the state to Done.
        /// </summary>
        private bool m_ack;
        private JsonObject m_ackData;
        private bool m_resp;
        private JsonObject m_respData;
        private E_State m_state;

        /// <summary>
        /// Sends the request and subscribes to the signal in one step; if either throws, the state
        /// becomes SendReqError and the next finished poll reports the failure.
        /// </summary>
        public CR_Request(string route, JsonObject msg, E_SignalType signal, Action<JsonObject> action)
        {
            this.m_route = route;
            this.m_signal = signal;
            this.m_action = action;
            this.m_startTime = Time.realtimeSinceStartup;
            this.m_ack = false;
            this.m_resp = false;
            this.m_state = E_State.Initialized;

            try
            {
                Debug.Log(string.Format(">>>[Co]{0}:\n OnAck {1}:{2}", this.GetType(), route, msg));
                Singleton<PC>.ins.pc.request(route, msg, OnAck);
                Singleton<SignalSlot>.ins.Register(m_signal, OnResp, true);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
                this.m_state = E_State.SendReqError;
            }
        }

        public override bool finished
        {
            get
            {
                // Once the state has left Initialized, this poll does the final handling and
                // returns true; the timeout checks below run only while still waiting.
                if (this.m_state != E_State.Initialized)
                {
                    switch (this.m_state)
                    {
                        // Every failure disconnects the shared client, removes the signal
                        // subscription and gives the caller null.
                        case E_State.SendReqError:
                        case E_State.AckTimeout:
                        case E_State.RespTimeout:
                            MonoSingleton<WWWConnect>.ins.Disconnect();
                            Singleton<SignalSlot>.ins.Unregister(m_signal, OnResp);
                            if (this.m_action != null)
                            {
                                this.m_action(null);
                            }
                            break;
                        // On success the ack is inspected before the response is delivered.
                        case E_State.Done:
                            if (this.m_ackData != null)
                            {
                                // Sync time.
                                int sec = this.m_ackData.TryGetInt("_t", -1);
                                // A missing _t yields -1, which skips the sync.
                                if (sec != -1)
                                {
                                    MonoSingleton<ServerTime>.ins.SyncTime(sec);
                                }
                                // Game hint.
                                {
                                    // The _n flags default to 0 when absent and are passed to
                                    // GameHintManager on every ack that arrives.
                                    uint flag = this.m_ackData.TryGetUInt("_n", 0);
                                    MonoSingleton<GameHintManager>.ins.SetFlag(flag);
                                }
                                // Special code.
                                int errorCode = this.m_ackData.GetErrorCode();
                                // Error 503 on an ack received during the startup state is
                                // rewritten to 200, so the error check below lets the response
                                // through.
                                if (errorCode == 503)
                                {
                                    // Login first ack.
                                    if (MonoSingleton<GameStateManager>.ins.CurState is GS_Startup)
                                    {
                                        this.m_ackData["_c"] = 200;// NO_ERROR
                                    }
                                }

                                // Check error.
                                if (this.m_ackData.IsError())
                                {
                                    // An ack error disconnects and shows a localized message keyed
                                    // ERR_<code>, falling back to ERR_Session, whose confirm
                                    // button logs in again; the caller's action is not called on
                                    // this path.
                                    Debug.LogWarning("Ack fatal error.");
                                    MonoSingleton<WWWConnect>.ins.Disconnect();
                                    Singleton<SignalSlot>.ins.Unregister(m_signal, OnResp);
                                    Singleton<MenuMessageBox>.ins.Show(
                                        Localization.instance.TryGet("ERR_" + m_ackData.GetErrorCode(), "ERR_Session"),
                                        string.Empty, UIWidget.Pivot.Center, () => GameMain.ReLogin(), 10, E_ModalLayer.System);

                                    break;
                                }
                            }
                            if(this.m_action != null)
                            {
                                // The caller gets the pushed response, not the ack.
                                this.m_action(this.m_respData);
                            }
                            break;
                    }
                    return true;
                }

                float time = Time.realtimeSinceStartup - this.m_startTime;
                // The ack deadline is checked before the response deadline, and both count from
                // the same start. Example: an ack at 2 s with no response gives RespTimeout on the
                // first poll after 20 s; no ack by 10 s gives AckTimeout.
                if (!this.m_ack && time > ACK_TIME_OUT)
                {
                    Debug.LogWarning("Ack time out: " + m_route);
                    this.m_state = E_State.AckTimeout;
                }
                else if (!this.m_resp && time > RESP_TIME_OUT)
                {
                    Debug.LogWarning("Resp time out: " + m_route);
                    this.m_state = E_State.RespTimeout;
                }
                // Returning false here even after a timeout lets the next poll run the failure
                // handling above.
                return false;
            }

            set { base.finished = value; }
        }

        private void OnAck(JsonObject data)
        {
            Debug.Log(string.Format("<[Co]{0}:\n OnAck {1}", this.GetType(), data));
            this.m_ack = true;
            this.m_ackData = data;
            if (this.m_resp)
            {
                this.m_state = E_State.Done;
            }
        }

        /// <summary>
        /// A payload that is not a JsonObject becomes null response data.
        /// </summary>
        private void OnResp(object obj)
        {
            this.m_resp = true;
            this.m_respData = obj as JsonObject;
            if (this.m_ack)
            {
                this.m_state = E_State.Done;
            }
        }

        /// <summary>
        /// Initialized means still waiting; every other value is final and is handled on the next
        /// finished poll.
        /// </summary>
        private enum E_State
        {
            Initialized,
            SendReqError,
            AckTimeout,
            RespTimeout,
            Done,
        }
    }

    /// <summary>
    /// 请求Ack协程类
    /// </summary>
    private class CR_RequestAck : CoroutineReturn
    {
        private readonly Action<JsonObject> m_action;
        /// <summary>
        /// Runs inside the ack callback itself, before any polling; ConnectCoroutine uses it to
        /// disconnect the gate client.
        /// </summary>
        private readonly Action m_actionInSubthread;
        private readonly ConnectResult m_result;
        private readonly string m_route;
        private readonly float m_startTime;

        private bool m_isDone;

        /// <summary>
        /// Sends a request that needs only an ack; an exception while sending records failure and
        /// marks the object done at once.
        /// </summary>
        public CR_RequestAck(string route, JsonObject msg, ConnectResult result, Action<JsonObject> action, Action actionInSubthread)
        {
            this.m_route = route;
            this.m_result = result;
            this.m_action = action;
            this.m_actionInSubthread = actionInSubthread;
            this.m_startTime = Time.realtimeSinceStartup;
            this.m_isDone = false;

            try
            {
                // Messages that carry pwd are logged as <hidden> so the password is not written to
                // the log.
                object logMsg = (msg != null && msg.ContainsKey("pwd")) ? (object)"<hidden>" : msg;
                Debug.Log(string.Format(">>>[Co]{0}:\n request {1}:{2}", this.GetType(), route, logMsg));
                Singleton<PC>.ins.pc.request(route, msg, OnRequestAck);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
                m_result.Set(false, null);
                this.m_isDone = true;
            }
        }

        public override bool finished
        {
            get
            {
                // A timeout records failure and gives the action null. Example: with ACK_TIME_OUT
                // at 10, no ack by a poll at 11 s ends the wait.
                float time = Time.realtimeSinceStartup - this.m_startTime;
                if (time > ACK_TIME_OUT)
                {
                    Debug.LogWarning("Ack time out: " + this.m_route);
                    this.m_result.Set(false, null);
                    if (this.m_action != null)
                    {
                        this.m_action(null);
                    }
                    return true;
                }
                // m_action runs here, in the polling coroutine, not in OnRequestAck; after a send
                // failure it receives the null data stored by the constructor.
                if (this.m_isDone)
                {
                    // Callback in the main thread.
                    if (this.m_action != null)
                    {
                        this.m_action(this.m_result.data);
                    }
                }
                return this.m_isDone;
            }
            set { base.finished = value; }
        }

        private void OnRequestAck(JsonObject data)
        {
            Debug.Log(string.Format("<[Co]{0}:\n request {1}:{2}", this.GetType(), this.m_route, data));
            // The reply is stored as a success even when it carries an error, so callers check
            // IsError on the data.
            this.m_result.Set(true, data);
            this.m_isDone = true;
            if (m_actionInSubthread != null)
            {
                m_actionInSubthread();
            }
        }
    }

    /// <summary>
    /// Result holder shared between a coroutine object and its caller: the object writes it and
    /// ConnectCoroutine reads it after the yield. One instance is reused across all login steps,
    /// and each step overwrites it.
    /// </summary>
    private class ConnectResult
    {
        public JsonObject data;
        public bool result;

        public ConnectResult()
        {
        }

        /// <summary>
        /// Always replaces both fields, so a failure also clears data left by an earlier step.
        /// </summary>
        public void Set(bool _result, JsonObject _data)
        {
            this.result = _result;
            this.data = _data;
        }
    }
}
