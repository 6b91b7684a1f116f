/*
 * Provides an in-game debug console. Unity's immediate-mode GUI draws it while GameDefine's
 * SHOW_CHEAT flag is on, and each typed line becomes a method call on this component. Apply splits
 * the line on spaces, lowercases the first word and uses SendMessage to call the method of that
 * name, passing all words as a string array with index 0 holding the command name. Many commands
 * build an "opcommand" text and send it through WWWConnect to the gm.gmHandler.cheatcode route.
 * Some change local player data directly when the connection is in Local mode. Up to three recent
 * entries are kept in a queue that Start loads from PlayerPrefs and OnApplicationQuit writes back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;

/// <summary>
/// Apply sends to this component's own gameObject, so any other component on that object with a
/// method of the same name would also receive the command.
/// </summary>
public class Cheat : MonoSingleton<Cheat> {
	#region Fields

	/// <summary>
	/// Prefix of the PlayerPrefs keys for saved history. The slot index is appended, so the keys
	/// run from PREF_KEY+0 to PREF_KEY+2.
	/// </summary>
	private const string PREF_KEY = "CHEAT_HISTROY";
	
	/// <summary>
	/// Maximum number of entries in m_history. Once this many are held, Apply evicts the oldest
	/// before adding a new one.
	/// </summary>
	private const int HISTORY_COUNT = 3;
	
	/// <summary>
	/// True while the input row is drawn; false shows only the "Cheat" button. Apply resets it, so
	/// the panel closes after every command.
	/// </summary>
	private bool m_isShown = false;
	
	/// <summary>
	/// Public so other code can open the quality list. The list is only drawn while the panel is
	/// shown, and it takes precedence over the web view sliders.
	/// </summary>
	public bool m_showQualityUI = false;
	
	/// <summary>
	/// Toggled by the adjustwebview command. Apply closes the panel after that command, so the
	/// margin sliders appear the next time the panel is opened.
	/// </summary>
	private bool m_showWebViewUI = false;
	
	/// <summary>
	/// Contents of the text field. Clicking a history button copies that entry here.
	/// </summary>
	private string m_cheatCode = string.Empty;
	
	/// <summary>
	/// Recent commands, oldest first. It holds at most HISTORY_COUNT distinct strings.
	/// </summary>
	private Queue<string> m_history = new Queue<string>();
	
	/// <summary>
	/// Objects hidden by setactive. GameObject.Find cannot locate inactive objects, so setactive
	/// can only find them again through this list.
	/// </summary>
	private List<GameObject> m_inactiveGOs = new List<GameObject>();

	#endregion

	#region mono

	public bool IsShown { 
		get{
			return m_isShown;
		}
	}
	
	/// <summary>
	/// Loads saved history in slot order, so the oldest entry written by OnApplicationQuit is
	/// enqueued first. Missing or empty slots are skipped, so gaps between slots do not matter.
	/// </summary>
	void Start()
	{
		for ( int i = 0; i < HISTORY_COUNT; ++ i ) {	
			// get cache cheat code
			string code = PlayerPrefs.GetString( PREF_KEY + i, null );

			// filter null
			if ( code == null || code.Length == 0 ) {
				continue;
			}

			// cache to queue
			m_history.Enqueue( code );
		}
	}
	
	void OnGUI()
	{
		// Returns before BeginGroup, so the BeginGroup and EndGroup pair below stays balanced on
		// every GUI pass.
		if (!Singleton<GameDefine>.ins.SHOW_CHEAT)
			return;
		
		// The group starts below the top of the screen by the larger of 80 pixels or a ninth of
		// the screen height. A 1080-pixel screen gives 120; a 640-pixel screen gives 80, because
		// 640/9 is only 71.
		GUI.BeginGroup(new Rect(0f, (float) Mathf.Max(80, Screen.height/9), (float) Screen.width, (float) Screen.height));
		// Shared row height of a twentieth of the screen height, for example 54 pixels at 1080.
		// Integer division drops any remainder.
		GUILayoutOption height = GUILayout.Height((float) (Screen.height/20));

		if (!m_isShown)
		{
			if (GUILayout.Button("Cheat", new GUILayoutOption[] {height}))
			{
				// The panel then draws in this same pass, because the next check reads the updated
				// flag.
				m_isShown = !m_isShown;
			}
		}

		if (m_isShown)
		{
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			m_cheatCode = GUILayout.TextField(m_cheatCode, new GUILayoutOption[] {GUILayout.MinWidth(200f), height});
			if (GUILayout.Button("Enter", new GUILayoutOption[] {height}))
			{
				Apply(m_cheatCode);
			}
			// In the editor, pressing Return also submits the line. Outside the editor, the Enter
			// button is the only way to submit.
			if (Application.isEditor && Event.current.isKey && Event.current.keyCode == KeyCode.Return)
			{
				Apply(m_cheatCode);
			}
			// Takes a snapshot of the queue, so the buttons list entries oldest first without
			// changing the queue.
			string[] cacheArray = m_history.ToArray();
			if (cacheArray.Length > 0)
			{
				// The separator is drawn only when at least one history entry exists.
				GUILayout.Label(" | ", new GUILayoutOption[] {height});
			}
			foreach (string cache in cacheArray)
			{
				if (string.IsNullOrEmpty(cache)) {
					continue;
				}
				if (GUILayout.Button(cache, new GUILayoutOption[] {height}))
				{
					// Clicking a history entry only fills the text field. Enter is still needed to
					// run it.
					m_cheatCode = cache;
				}
			}
			GUILayout.EndHorizontal();

			// The quality list and the web view sliders are exclusive; the quality list wins when
			// both flags are set.
			if (m_showQualityUI)
			{
				DrawQualitySettingGUI();
			}
			else if (m_showWebViewUI)
			{
				DrawWebViewUI();
			}
		}
		GUI.EndGroup();
	}

	#endregion

	#region private

	/// <summary>
	/// Records the code in history, then dispatches it. A code already in history is neither added
	/// again nor moved, so the order reflects first use. With [a, b, c] held, applying d gives [b,
	/// c, d], and applying b leaves the queue unchanged.
	/// </summary>
	public void Apply( string code )
	{
		if (!m_history.Contains(code))
		{
			if (m_history.Count == HISTORY_COUNT)
			{
				m_history.Dequeue();
			}
			m_history.Enqueue(code);
		}
		// Splitting on single spaces keeps empty words: "additem  5" with two spaces gives
		// ["additem", "", "5"], so the handler sees an empty first argument. Only the command name
		// is lowercased; arguments keep their case, and history keeps the text exactly as typed.
		string[] strArray = code.Split(new char[] {' '});
		strArray[0] = strArray[0].ToLower();
		// SendMessage calls a method of this name, passing the word array, on every component of
		// this GameObject, private methods included. DontRequireReceiver makes an unknown command
		// do nothing instead of logging an error.
		gameObject.SendMessage(strArray[0], strArray, SendMessageOptions.DontRequireReceiver);
		// Closes the panel after every command, including unknown ones.
		m_isShown = false;
	}
	
	/// <summary>
	/// Writes the queue to slots 0 upward in dequeue order, so Start reloads it oldest first.
	/// Writing empties the queue.
	/// </summary>
	void OnApplicationQuit()
	{
		int i = 0;
		while (m_history.Count != 0)
		{
			PlayerPrefs.SetString(PREF_KEY + i, m_history.Dequeue());
			i++;
		}
	}
	
	/// <summary>
	/// Draws one button per quality level. The button's index is the level passed to
	/// SetQualityLevel, with expensive changes applied, and choosing a level hides the list.
	/// </summary>
	private void DrawQualitySettingGUI()
	{
		string[] qualityNames = QualitySettings.names;
		GUILayout.BeginVertical();
		for ( int i = 0; i < qualityNames.Length; ++ i ) {
			if ( GUILayout.Button( qualityNames[i] ) ) {
				QualitySettings.SetQualityLevel( i, true );
				m_showQualityUI = false;
			}
		}
		GUILayout.EndVertical();
	}
	
	/// <summary>
	/// Command handler that shows or hides the web view margin sliders.
	/// </summary>
	private void adjustwebview( string[] contents )
	{
		m_showWebViewUI = !m_showWebViewUI;
	}
	
	/// <summary>
	/// Edits WebViewManager's static margins live. Left and right range from -480 to 480, top and
	/// bottom from -320 to 320, and the values are written back on every GUI pass.
	/// </summary>
	private void DrawWebViewUI()
	{
		WebViewManager.mgleft = HorizontalSlider( "Left", WebViewManager.mgleft, -480f, 480f);
		WebViewManager.mgright = HorizontalSlider( "Right", WebViewManager.mgright, -480f, 480f);
		WebViewManager.mgtop = HorizontalSlider( "Top", WebViewManager.mgtop, -320f, 320f);
		WebViewManager.mgbottom = HorizontalSlider( "Bottom", WebViewManager.mgbottom, -320f, 320f);
	}

	/// <summary>
	/// Draws a label, a slider and a two-decimal readout in one row, then returns the slider's
	/// current value; 12.3456 reads as "12.35". The caller must store the returned value or the
	/// change is lost.
	/// </summary>
	private float HorizontalSlider( string label, float value, float leftValue, float rightValue )
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label( label );
		value = GUILayout.HorizontalSlider( value, leftValue, rightValue );
		GUILayout.Label( value.ToString("0.00") );
		GUILayout.EndHorizontal();
		return value;
	}

	#endregion

	#region command

	public void quality( string[] content )
	{
	}

	/// <summary>
	/// Acts only in the startup state. It switches login into local mode, unloads the login menu,
	/// then moves to the lobby state.
	/// </summary>
	public void localmode( string[] content )
	{
		if ( MonoSingleton<GameStateManager>.ins.CurState is GS_Startup ) {
			MenuLogin.EnterLocalMode();
			Singleton<MenuLogin>.ins.Unload();
			MonoSingleton<GameStateManager>.ins.ChangeToState( typeof(GS_Lobby) );
		}
	}

	public void relogin( string[] content )
	{
		GameMain.ReLogin();
	}

	/// <summary>
	/// Only takes effect in the startup state; other states ignore the command silently. In the
	/// startup state, a missing argument logs the usage text.
	/// </summary>
	void setgate( string[] content )
	{
		if ( MonoSingleton<GameStateManager>.ins.CurState is GS_Startup ) {
			if ( content.Length < 2 ) {
				CKDebug.Log( "usage: setgate GATE_IP");
				return;
			}
			Singleton<GameDefine>.ins.GATE_IP = content[1];
			CKDebug.Log(string.Format("gate ip has been set as {0}", content[1]));
		}
	}

	/// <summary>
	/// Coroutine that waits 0.1 seconds, then calls WWWConnect's Disconnect.
	/// </summary>
	IEnumerator discon()
	{
		yield return new WaitForSeconds(0.1f);
		// disconnect
		MonoSingleton<WWWConnect>.ins.Disconnect();
	}

	/// <summary>
	/// Starts discon instead of disconnecting directly, so the disconnect happens about 0.1 seconds
	/// later.
	/// </summary>
	public void netoff( string[] content )
    {
	    StartCoroutine( discon() );
	}

	/// <summary>
	/// Parses the argument as an int and logs ServerTime.CPPTime2DateTime's result as
	/// year.month.day hours:minutes:seconds. Non-numeric or out-of-range input logs the usage text.
	/// </summary>
	public void gettime( string[] content )
	{
		if ( content.Length < 2 ) {
			CKDebug.Log( "usage: gettime UNIX_TIME");
			return;
		}
		int unixTime = 0;
		if ( !int.TryParse( content[1], out unixTime ) ) {
			CKDebug.Log( "usage: gettime UNIX_TIME");
			return;
		}
		CKDebug.Log ( ServerTime.CPPTime2DateTime( unixTime ).ToString( "yyyy.MM.dd HH:mm:ss" ) );
	}

	public void gotogacha( string[] content )
	{
		if ( MonoSingleton<GameStateManager>.ins.CurState is GS_Lobby ) {
			Singleton<MenuGacha>.ins.Show( true );
		}
	}
	
	public void heartbeat( string[] content )
	{
		// Flips the static heartbeat flag and logs its new state, so running the command twice
		// restores the original setting.
		Pomelo.DotNetClient.HeartBeatService.s_enableHeartBeat = !Pomelo.DotNetClient.HeartBeatService.s_enableHeartBeat;
		CKDebug.Log("Heart beat " + (Pomelo.DotNetClient.HeartBeatService.s_enableHeartBeat ? "ON" : "OFF"));
	}
	
	/// <summary>
	/// Sets the static ACK timeout from a float argument. A missing or unparsable value is ignored
	/// without a message; resptimeout below works the same way for RESP_TIME_OUT.
	/// </summary>
	public void acktimeout( string[] content )
	{
		if ( content.Length < 2 ) {
			return;
		}
		float value = 0.0f;
		if ( !float.TryParse( content[1], out value ) ) {
			return;
		}
		WWWConnect.ACK_TIME_OUT = value;
	}
	
	public void resptimeout( string[] content )
	{
		if ( content.Length < 2 ) {
			return;
		}
		float value = 0.0f;
		if ( !float.TryParse( content[1], out value ) ) {
			return;
		}
		WWWConnect.RESP_TIME_OUT = value;
	}

	/// <summary>
	/// Toggles an object by name. An active match is hidden and remembered; otherwise the
	/// remembered list is searched by name, and the first match is shown again and forgotten. Names
	/// must match exactly, including case, because arguments are not lowercased.
	/// </summary>
	public void setactive( string[] content )
	{
		if ( content.Length < 2 ) {
			return;
		}

		GameObject go = GameObject.Find( content[1] );
		if ( go != null ) {
			go.SetActive( false );
			m_inactiveGOs.Add( go );
		}
		else {
			go = m_inactiveGOs.Find( delegate( GameObject x ) { return x.name == content[1]; } );
			if ( go != null ) {
				go.SetActive( true );
				m_inactiveGOs.Remove( go );
			}
		}
	}

	/// <summary>
	/// Sets the localization language to the argument exactly as typed, and only when Localization
	/// is active.
	/// </summary>
	public void language( string[] content )
	{
		if ( content.Length < 2 ) {
			return;
		}

		if (!Localization.isActive)
			return;

		Localization.instance.currentLanguage = content[1];
	}

	public void showplayer( string[] content )
	{
		// Registers the player info manager with CKDebug under the name "LocalPlayer"; showsignal
		// registers the signal slot map the same way.
		CKDebug.AddInfo( Singleton<PlayerInfoManager>.ins, "LocalPlayer" );
	}

	public void showsignal( string[] content )
	{
		CKDebug.AddMap( "Signal", Singleton<SignalSlot>.ins );
	}

    /// <summary>
    /// 全体に報酬を加算
    /// </summary>
    /// <param name="content"></param>
    public void addrewardtoall(string[] content)
    {
        // Needs three arguments. The command name and exactly three words are forwarded as the
        // opcommand, and any extra words are dropped.
        if (content.Length < 4)
        {
            Debug.Log("[addrewardtoall] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1] + " " + content[2] + " " + content[3]);
        // This route is shared by every GM command below: gm.gmHandler.cheatcode with signal type
        // OnGM and no callback.
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    /// <summary>
    /// オマスマ報酬を加算
    /// </summary>
    /// <param name="content"></param>
    public void addbillextra(string[] content)
    {
        // Forwards the command name and one argument, so "addactivity 5" sends the opcommand
        // "addactivity 5". The activity, PVP score and monthly commands below use the same
        // two-word form.
        if (content.Length < 2)
        {
            Debug.Log("[addbillextra] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    /// <summary>
    /// 活動イベントを加算
    /// </summary>
    /// <param name="content"></param>
    public void addactivity(string[] content)
    {
        if (content.Length < 2)
        {
            Debug.Log("[addactivity] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    /// <summary>
    /// 活動イベントを削除
    /// </summary>
    /// <param name="content"></param>
    public void removeactivity(string[] content)
    {
        if (content.Length < 2)
        {
            Debug.Log("[removeactivity] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    /// <summary>
    /// 活動イベントを起動
    /// </summary>
    /// <param name="content"></param>
    public void startactivity(string[] content)
    {
        if (content.Length < 2)
        {
            Debug.Log("[startactivity] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    /// <summary>
    /// PVP報酬を加算
    /// </summary>
    /// <param name="content"></param>
    public void addpvpscore(string[] content)
    {
        if (content.Length < 2)
        {
            Debug.Log("[addpvpscore] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    /// <summary>
    /// 活動イベントを止める
    /// </summary>
    /// <param name="content"></param>
    public void stopactivity(string[] content)
    {
        if (content.Length < 2)
        {
            Debug.Log("[stopactivity] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    /// <summary>
    /// Sends a fixed rank request with nRank 1, nID 38 and nType 0; any arguments are ignored.
    /// </summary>
    public void gettoprank(string[] content)
    {
        JsonObject _params = new JsonObject();
        _params.Add("nRank", 1);
        _params.Add("nID", 38);
        _params.Add("nType", 0);
        MonoSingleton<WWWConnect>.ins.Request("rank.rankHandler.getTopRank", _params, E_SignalType.OnPlayerRank, null);
    }

    /// <summary>
    /// Queries activity state with a fixed nID of 100; any arguments are ignored.
    /// </summary>
    public void getactivitystate(string[] content)
    {
        JsonObject _params = new JsonObject();
        _params.Add("nID", 100);
        MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getActivityState", _params, E_SignalType.OnActivity, null);
    }

    /// <summary>
    /// Accepts one or two arguments. Words after the second argument are not forwarded.
    /// </summary>
    public void addreward( string[] content )
    {
        if ( content.Length < 2 ) {
            Debug.Log("[addreward] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        if (content.Length >= 3) {
            _params.Add("opcommand", content[0] + " " + content[1] + " " + content[2]);
        } else {
            _params.Add("opcommand", content[0] + " " + content[1] );
        }
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    public void buymonthly(string[] content)
    {
        if (content.Length < 2)
        {
            Debug.Log("[buymonthly] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    /// <summary>
    /// Requires seven arguments and forwards exactly those after the command name. Because words
    /// are split on spaces, no single argument can contain a space.
    /// </summary>
    public void addmail(string[] content)
    {
        if (content.Length < 8)
        {
            Debug.Log("[addmail] error ");
            return;
        }
        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1] + " " + content[2] + " " + content[3] + " " + content[4] + " " + content[5] + " " + content[6] + " " + content[7]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    public void addfriend(string[] content)
    {
        int intValue = 0;

        // The id must parse as an int, but the original text is forwarded: "addfriend 007" sends
        // "addfriend 007", not 7. addfriendrequest and addmaidnpc follow the same rule.
        if (content.Length < 2 || !int.TryParse(content[1], out intValue))
        {
            Debug.Log("[addfriend] error of id");
            return;
        }

        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    public void addfriendrequest(string[] content)
    {
        int intValue = 0;

        if (content.Length < 2 || !int.TryParse(content[1], out intValue))
        {
            Debug.Log("[addFriendRequest] error of id");
            return;
        }

        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1] );
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    public void addmaidnpc(string[] content)
    {
        int intValue = 0;

        if (content.Length < 2 || !int.TryParse(content[1], out intValue))
        {
            Debug.Log("[addmaidnpc] error of id");
            return;
        }

        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    public void addchip(string[] content)
    {
        int intValue = 0;

        // Requires two arguments. Only the first is checked as an int; the second is forwarded
        // unchecked.
        if (content.Length < 3 || !int.TryParse(content[1], out intValue))
        {
            Debug.Log("[addChip] error of id");
            return;
        }

        JsonObject _params = new JsonObject();
        _params.Add("opcommand", content[0] + " " + content[1] + " " + content[2]);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
    }

    /// <summary>
    /// Requests a friend rank list for a fixed id and ignores arguments. getplayerpkrank below
    /// sends the same id to a different route.
    /// </summary>
    public void ranktest( string[] content )
    {
        JsonObject _params = new JsonObject();
        int nTestRankUid = 32698;
        _params.Add("nID", nTestRankUid);
        MonoSingleton<WWWConnect>.ins.Request("rank.rankHandler.getFriendRankList", _params, E_SignalType.OnFriend, null);
    }

    public void getplayerpkrank( string[] content )
    {
        JsonObject _params = new JsonObject();
        int nTestRankUid = 32698;
        _params.Add("nID", nTestRankUid);
        MonoSingleton<WWWConnect>.ins.Request("rank.rankHandler.getPlayerPKRank", _params, E_SignalType.OnFriend, null);
    }

    /// <summary>
    /// Requests a rank list with a fixed nRank of 100; any arguments are ignored.
    /// </summary>
    public void getrank( string[] content )
    {
        JsonObject _params = new JsonObject();
        int nRank = 100;
        _params.Add("nRank", nRank);
        MonoSingleton<WWWConnect>.ins.Request("rank.rankHandler.getRank", _params, E_SignalType.OnFriend, null);
    }

    public void gettsukkomi( string[] content )
    {
        JsonObject _params = new JsonObject();
        int nTListID = 0;
        // Needs an integer id, which is sent as nID to gm.gmHandler.getTsukkomi.
        if (content.Length < 2 || !int.TryParse(content[1], out nTListID))
        {
            CKDebug.Log("usage: gettsukkomi CONFIGURE_ID");
            return;
        }
        _params.Add("nID", nTListID);
        MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.getTsukkomi", _params, E_SignalType.OnFriend, null);
    }

	public void addmaid( string[] content )
	{
        int configID = 0;
        if (content.Length < 2 || !int.TryParse(content[1], out configID))
        {
            CKDebug.Log ( "usage: addmaid CONFIGURE_ID" );
            return;
        }

        // Checks the id against the static maid table before anything else, so an unknown id is
        // rejected in both modes.
        if (!StaticConfigureExtension.Exists<MaidConfigure>(StaticConfigure.ins.maids, delegate(MaidConfigure x)
        {
            return x.id == configID;
        }))
        {
            CKDebug.Log ( "ERROR: invalid CONFIGURE_ID" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
            // In Local mode, the new maid takes an id one above the largest existing id: ids 3 and
            // 7 give 8, and an empty list gives 1.
            long maxId = 0;
            foreach (MaidInfo maid in Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList)
            {
                if (maid.id > maxId)
                {
                    maxId = maid.id;
                }
            }
            Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Add(new MaidInfo { id = maxId+1, configid = configID });
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", content[0] + " " + content[1]);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
	}

    public void additem( string[] content )
    {
        int configID = 0;
        int count = 1;
        if (content.Length < 2 || !int.TryParse(content[1], out configID))
        {
            CKDebug.Log ( "usage: additem CONFIGURE_ID [COUNT]" );
            return;
        }

        // Checks the id against the static item table, matching on ItemId, before any count
        // handling.
        if (!StaticConfigureExtension.Exists<ItemConfigure>(StaticConfigure.ins.items, delegate(ItemConfigure x)
        {
            return x.ItemId == configID;
        }))
        {
            CKDebug.Log( "ERROR: invalid CONFIGURE_ID" );
            return;
        }

        // A count argument is clamped to 1..100. Unparsable text makes TryParse set 0, which
        // clamps to 1, and without the argument the count stays 1.
        if (content.Length >= 3) {
            int.TryParse(content[2], out count);
            count = Mathf.Clamp(count, 1, 100);
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
            // In Local mode, the amount of an existing item is set to the count rather than
            // increased by it.
            ItemInfo info = Singleton<PlayerInfoManager>.ins.LocalPlayer.itemList.Find(delegate(ItemInfo x) { return x.configid == configID; });
            if (info == null)
            {
                Singleton<PlayerInfoManager>.ins.LocalPlayer.itemList.Add(new ItemInfo { configid = configID, amount = count });
            }
            else
            {
                info.amount = count;
            }
        }
        else
        {
            JsonObject _params = new JsonObject();
            // The parsed values are sent, not the typed text: "additem 0012 500" sends "additem 12
            // 100".
            _params.Add("opcommand", content[0] + " " + configID + " " + count);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void getmaidexp( string[] content )
    {
        int rarity = 1;
        int lv = 1;

        if ( content.Length < 3 || !int.TryParse( content[1], out rarity ) || !int.TryParse( content[2], out lv ) ) {
            CKDebug.Log( "usage: getmaidexp RARITY LEVEL" );
            return;
        }

        // Only logs the exp that MaidInfo.GetExpByLevel returns and changes nothing. getmaidlv
        // below is the reverse lookup.
        CKDebug.Log( string.Concat("rarity:", rarity, " level:", lv, " exp:", MaidInfo.GetExpByLevel(rarity, lv) ) );
    }

    private void getmaidlv( string[] content )
    {
        int rarity = 1;
        int exp = 1;

        if ( content.Length < 3 || !int.TryParse( content[1], out rarity ) || !int.TryParse( content[2], out exp ) ) {
            CKDebug.Log( "usage: getmaidlv RARITY EXP" );
            return;
        }

        CKDebug.Log( string.Concat("rarity:", rarity, " exp:", exp, " level:", MaidInfo.GetLevelByExp(rarity, exp)) );
    }

    private void setlevelmax( string[] content )
    {
        int maidID = 0;
        int sgCount = 1;

        if ( content.Length < 3 || !int.TryParse( content[1], out maidID ) || !int.TryParse( content[2], out sgCount ) ) {
            CKDebug.Log( "usage: setlevelmax MAID_ID SG_COUNT" );
            return;
        }

        // The maid is looked up in the local player's list in both modes, so an id the client does
        // not hold is rejected before any request.
        MaidInfo maidInfo = Singleton<PlayerInfoManager>.ins.LocalPlayer.maidList.Find( delegate( MaidInfo x ) { return x.id == maidID; } );
        if ( maidInfo == null ) {
            CKDebug.Log( "ERROR: invalid MAID_ID" );
            return;
        }

        // Clamps to the range 0..soulGivenCount from the maid's configuration; 9 with a limit of 4
        // becomes 4.
        sgCount = Mathf.Clamp( sgCount, 0, maidInfo.CachedConf.soulGivenCount );

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
            // SGCount is assigned before CurMaxLevel is read. Exp is then set to the value for
            // that level and the maid's rarity.
            maidInfo.SGCount = sgCount;
            maidInfo.lv = maidInfo.CurMaxLevel;
            maidInfo.exp = MaidInfo.GetExpByLevel( maidInfo.CachedConf.rarity, maidInfo.lv );
        }
        else
        {
            JsonObject _params = new JsonObject();
            // The server command is spelled setLevelMax here, not in the lowercase console form.
            _params.Add("opcommand", "setLevelMax " + maidID + " " + sgCount);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void gacha( string[] content )
    {
        int hunterID = 0;
        if ( content.Length < 2 || !int.TryParse( content[1], out hunterID ) ) {
            CKDebug.Log( "usage: gacha HUNTER_ID" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            // Sends the parsed id, so "+5" or "05" both go to the server as 5.
            _params.Add("opcommand", "gacha " + hunterID);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void buy( string[] content )
    {
        int goodsID = 0;
        if ( content.Length < 2 || !int.TryParse( content[1], out goodsID ) ) {
            CKDebug.Log( "usage: buy GOODS_ID" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "buy " + goodsID);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void finishpot( string[] content )
    {
        int potID = 0;
        if ( content.Length < 2 || !int.TryParse( content[1], out potID ) ) {
            CKDebug.Log( "usage: finishpot POT_ID" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "finishpot " + potID);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void tsukkomi( string[] content )
    {
        if( content.Length < 2 ) {
            CKDebug.Log( "usage: finishpot POT_ID" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            string Msg = content[1];
            JsonObject _params = new JsonObject();
            // Only the first word after the command is sent, because Apply splits the line on
            // spaces.
            _params.Add("opcommand", "tsukkomi " + Msg);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    /// <summary>
    /// addmoney, addgold, addrealgold, addfp and addticket share this shape: an int amount, sent as
    /// the command name plus the amount when not in Local mode.
    /// </summary>
    private void addmoney( string[] content )
    {
        int amount = 0;
        if ( content.Length < 2 || !int.TryParse( content[1], out amount ) ) {
            CKDebug.Log( "usage: addmoney AMOUNT" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "addmoney " + amount);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void addgold( string[] content )
    {
        int amount = 0;
        if ( content.Length < 2 || !int.TryParse( content[1], out amount ) ) {
            CKDebug.Log( "usage: addgold AMOUNT" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "addgold " + amount);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void addrealgold( string[] content )
    {
        int amount = 0;
        if ( content.Length < 2 || !int.TryParse( content[1], out amount ) ) {
            CKDebug.Log( "usage: addrealgold AMOUNT" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "addrealgold " + amount);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void addfp( string[] content )
    {
        int amount = 0;
        if ( content.Length < 2 || !int.TryParse( content[1], out amount ) ) {
            CKDebug.Log( "usage: addfp AMOUNT" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "addfp " + amount);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }
	
    private void addticket( string[] content )
    {
        int amount = 0;
        if ( content.Length < 2 || !int.TryParse( content[1], out amount ) ) {
            CKDebug.Log( "usage: addticket AMOUNT" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "addticket " + amount);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void setlevel( string[] content )
    {
        int level = 0;
        int length = content.Length;
        if ( length < 2 || !int.TryParse( content[1], out level ) ) {
            CKDebug.Log( "usage: setlevel LEVEL" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
            // In Local mode, sets the profile level and the exp that PlayerInfo.GetExpByLevel
            // returns for it.
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.lv = level;
            Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.exp = PlayerInfo.GetExpByLevel( level );
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "setlevel " + level);
            // An optional trailing pair targets another uid. For "setlevel 30 uid 42", the length
            // is 4 and content[2] is "uid", so uid "42" is added. For plain "setlevel 30",
            // content[0] is compared and no uid is added.
            if (content[length - 2] == "uid") {
                _params.Add("uid", content[length - 1]);
            }
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void setalchemylevel( string[] content )
    {
        CKDebug.Log( "usage: setachemylevel LEVEL" );
        int level = 0;
        if ( content.Length < 2 || !int.TryParse( content[1], out level ) ) {
            CKDebug.Log( "usage: setachemylevel LEVEL" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            // The server command is spelled setAlchemyLevel here.
            _params.Add("opcommand", "setAlchemyLevel " + level);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void clearmoney( string[] content )
    {
        if ( content.Length < 1 ) {
            CKDebug.Log( "usage: clearmoney" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            // clearmoney, restore, clearflag and clearcd ignore any arguments and send only their
            // own name when not in Local mode.
            _params.Add("opcommand", "clearmoney");
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void restore( string[] content )
    {
        if ( content.Length < 1 ) {
            CKDebug.Log( "usage: restore" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "restore");
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void clearflag( string[] content )
    {
        if ( content.Length < 1 ) {
            CKDebug.Log( "usage: clearflag" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "clearflag");
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void clearcd( string[] content )
    {
        if ( content.Length < 1 ) {
            CKDebug.Log( "usage: clearcd" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "clearcd");
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void settower( string[] content )
    {
        int level = 0;
        int type = 0;
        int area = 0;
        // Arguments are area, level and type, in that order.
        if ( content.Length < 4 ||
            !int.TryParse( content[1], out area ) ||
            !int.TryParse( content[2], out level ) ||
            !int.TryParse( content[3], out type ) ) {
            CKDebug.Log( "usage: settower LEVEL STATE" );
            return;
        }

        // Level must be 1..30 and type 1..6. Area is only checked to be an int.
        if( level < 1 || level > 30 || type < 1 || type > 6 ) {
            CKDebug.Log( "settower : out of range" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("opcommand", "settower " + area + " " + level + " " + type);
            MonoSingleton<WWWConnect>.ins.Request("gm.gmHandler.cheatcode", _params, E_SignalType.OnGM, null);
        }
    }

    private void cleartowertips( string[] content )
    {
	    // With no argument, both tower tip preferences are reset to 0. Argument 1 resets TipsQBNo
	    // only, and argument 2 resets TipsQBYes only.
	    if(content.Length<2)
		{
    	    PlayerPrefs.SetInt("TipsQBYes",0);
    	    PlayerPrefs.SetInt("TipsQBNo",0);
		}
		else
		{
			// int.Parse throws on non-numeric input. Numbers other than 1 and 2 change nothing.
			int meno = int.Parse(content[1]);
			if(meno==1)
			{
				PlayerPrefs.SetInt("TipsQBNo",0);
			}
			else if(meno==2)
			{
				PlayerPrefs.SetInt("TipsQBYes",0);
			}
		}
    }

	/// <summary>
	/// Response callback for getposts and requesttemptoken; it only logs.
	/// </summary>
	private void OnShowPosts(JsonObject response)
	{
		Debug.Log("Test");
	}

    private void getposts( string[] content )
    {
        if ( content.Length < 1 ) {
            CKDebug.Log( "usage: getposts" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            // Sends the local player's uid, with OnShowPosts as the response callback.
            _params.Add("uid", Singleton<PlayerInfoManager>.ins.LocalPlayer.uid);
            MonoSingleton<WWWConnect>.ins.Request("connector.entryHandler.getPosts", _params, E_SignalType.OnPosts, OnShowPosts);
        }
    }

    private void requesttemptoken( string[] content )
    {
        if ( content.Length < 1 ) {
            CKDebug.Log( "usage: requesttemptoken" );
            return;
        }

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
        }
        else
        {
            JsonObject _params = new JsonObject();
            _params.Add("uid", Singleton<PlayerInfoManager>.ins.LocalPlayer.uid);
            // Uses the same uid, signal type and callback as getposts, but a different route.
            MonoSingleton<WWWConnect>.ins.Request("connector.mobageHandler.requestTempToken", _params, E_SignalType.OnPosts, OnShowPosts);
        }
    }

	private void showmaidid( string[] content )
	{
		// Flips a static display flag on UIMaidInfo; running the command again flips it back.
		UIMaidInfo.s_showMaidID = !UIMaidInfo.s_showMaidID;
	}

	private void bgmvolume( string[] content )
	{
		float value = 0;
		// Parses a float and passes it straight to AudioManager. sfxvolume and voxvolume do the
		// same for their channels.
		if ( content.Length < 2 || !float.TryParse( content[1], out value ) ) {
			CKDebug.Log( "usage: bgmvolume VOLUME[0,1]" );
			return;
		}
		MonoSingleton<AudioManager>.ins.SetBGMVolume( value );
	}

	private void sfxvolume( string[] content )
	{
		float value = 0;
		if ( content.Length < 2 || !float.TryParse( content[1], out value ) ) {
			CKDebug.Log( "usage: sfxvolume VOLUME[0,1]" );
			return;
		}
		MonoSingleton<AudioManager>.ins.SetSFXVolume( value );
	}

	private void voxvolume( string[] content )
	{
		float value = 0;
		if ( content.Length < 2 || !float.TryParse( content[1], out value ) ) {
			CKDebug.Log( "usage: voxvolume VOLUME[0,1]" );
			return;
		}
		MonoSingleton<AudioManager>.ins.SetVOXVolume( value );
	}
	
	private void openmenu( string[] content )
	{
		if ( content.Length < 2 ) {
			CKDebug.Log( "usage: openmenu MENU_NAME" );
			return;
		}
		// Opens a menu by name through MenuManager's static OpenMenu. The name keeps the case it
		// was typed in.
		MenuManager.OpenMenu( content[1] );
	}

	private void closeall( string[] content )
	{
		MonoSingleton<MenuManager>.ins.UnloadAllMenus();
	}

	private void maidcol( string[] content )
	{
		Singleton<MenuMaidCollection>.ins.Show();
	}

	private void collectall( string[] content )
	{
		// collectall and buttonlock below each flip a static flag, so running the same command
		// again undoes it.
		MaidColNode.s_collectAll = !MaidColNode.s_collectAll;
	}

	private void buttonlock( string[] content )
	{
		UIButtonLock.s_unlockAll = !UIButtonLock.s_unlockAll;
	}

	private void tutorial( string[] content )
	{
		// Deletes the beginnerguidestate preference, then switches to the tutorial state from
		// whatever state is current.
		PlayerPrefs.DeleteKey("beginnerguidestate");
		MonoSingleton<GameStateManager>.ins.ChangeToState( typeof( GS_Tutorial ) );
	}

	private void skiptutorial( string[] content )
	{
		// Acts only during the tutorial state. It moves to the lobby at once, and outside Local
		// mode it also sends guideCompleted = 1 to the server.
		if ( MonoSingleton<GameStateManager>.ins.CurState is GS_Tutorial ) {
			MonoSingleton<GameStateManager>.ins.ChangeToState( typeof(GS_Lobby) );
			
			if ( MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local ) {	
				JsonObject _params = new JsonObject();
				_params.Add( "guideCompleted", 1 );
				MonoSingleton<WWWConnect>.ins.Request( "gm.gmHandler.setGuideCompleted", _params, E_SignalType.OnPlayerChange, null );
			}
		}
	}

    private void domission(string[] content)
    {
        Debug.Log("domission");
        // content[1] is parsed before the mode check, so a missing or non-numeric id throws even
        // in Local mode. dobranch below behaves the same way.
        int nMissionId = int.Parse(content[1]);
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            JsonObject _params = new JsonObject();
            _params.Add("missionId", nMissionId);
            MonoSingleton<WWWConnect>.ins.Request("area.missionHandler.setMissionInfo", _params, E_SignalType.OnSetMissionInfo, null);
        }
    }

    private void getnofityflag(string[] content)
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
                JsonObject _params = new JsonObject();
                // Sends an empty parameter object.
                MonoSingleton<WWWConnect>.ins.Request("area.mailHandler.getNotifyFlag", _params, E_SignalType.OnNotifyFlag, null);
        }
    }

    private void dobranch(string[] content)
    {
        Debug.Log("dobranch");
        int branchId = int.Parse(content[1]);
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            JsonObject _params = new JsonObject();
            _params.Add("branchId", branchId);
            MonoSingleton<WWWConnect>.ins.Request("area.missionHandler.setOneBranchInfo", _params, E_SignalType.OnSetBranchInfo, null);
        }
    }

    private void closewebview(string[] content)
    {
        // Deactivates the web view only when it is currently visible.
        if (MonoSingleton<WebViewManager>.ins.IsVisibilityWebView())
        {
            MonoSingleton<WebViewManager>.ins.DeactivateWebView();
        }
    }

    private void login(string[] content)
    {
        // Requires the login menu to be shown and exactly two arguments, which are passed in order
        // to OnConnect. Any other argument count does nothing.
        if( Singleton<MenuLogin>.ins.IsShown && content.Length == 3){
            Singleton<MenuLogin>.ins.m_menuCtrl.OnConnect(content[1], content[2]);
        }
    }

    private void buyitem(string[] content)
    {
        // content[1] is read without a length check, so running the command with no argument
        // throws.
        string itemID = content[1];
        bool tryparse = false;
        int nIDValue = 0;
        tryparse = int.TryParse(itemID, out nIDValue);
        // A transaction is created only when the id parses and the MOBAGE flag is set.
        if (tryparse && Singleton<GameDefine>.ins.MOBAGE)
        {
            MobageClient.Instance.CreateTransaction(nIDValue, null);
        }
    }

    private void opentransaction(string[] content)
    {
        // Calls MobageClient directly, without the MOBAGE check that buyitem uses;
        // closetransaction does the same.
        MobageClient.Instance.openTransaction();
    }

    private void closetransaction(string[] content)
    {
        MobageClient.Instance.closeTransaction();
    }

    private void resetalchemyformation(string[] content)
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            JsonObject _params = new JsonObject();
            // A new long array is zero-filled, so twelve zeros are sent as the formation.
            _params.Add("alchemyformation", new long[12]);
            MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.adjustAlchemyInfo", _params, E_SignalType.OnUpdateAlchemyFormation, OnUpdateAlchemyFormationComp);
        }
    }

    private void OnUpdateAlchemyFormationComp(JsonObject response)
    {
        // Returns early when StandardErrorHandler returns true for the response.
        if (ErrorCodeExtension.StandardErrorHandler(response, null)) {
            return;
        }

        RespUpdateAlchemyFormation resp = SerializerExtension.FromJSonString<RespUpdateAlchemyFormation>(response.ToString());
        DataCenter kData = SingletonProvider<DataCenter>.Instance;

        // The reply is stored in the profile only if it holds exactly twelve entries, matching the
        // twelve sent.
        if (resp != null && resp.alchemyformation != null && resp.alchemyformation.Length == 12) {
            kData.PlayerInfo.profile.alchemyformation = resp.alchemyformation;
        }
    }

    private void getbalancebutton(string[] content)
    {
        // Requests the balance button only when the MOBAGE flag is set.
        if (Singleton<GameDefine>.ins.MOBAGE) {
            MobageClient.Instance.getBalanceButton();
        }
    }

	private void destroy( string[] content )
	{
		if ( content.Length < 2 ) {
			CKDebug.Log( "usage: destroy GAMEOBJECT_NAME" );
			return;
		}
		// GameObject.Find only sees active objects, so an object that is already hidden reports
		// not found.
		GameObject go = GameObject.Find( content[1] );
		if ( go == null ) {
			CKDebug.Log( "GameObject not found: " + content[1] );
			return;
		}
		// Only deactivates the object. It is not added to m_inactiveGOs, so setactive cannot find
		// it again.
		go.SetActive( false );
		CKDebug.Log( "GameObject has been destroyed: " + content[1] );
	}

	private void fps( string[] content )
	{
		Singleton<GameDefine>.ins.SHOW_FPS = !Singleton<GameDefine>.ins.SHOW_FPS;

		// SHOW_CKDEBUG is set to the new SHOW_FPS value, so both are on or off together.
		Singleton<GameDefine>.ins.SHOW_CKDEBUG = Singleton<GameDefine>.ins.SHOW_FPS;
	}

	private void bundle( string[] content )
	{
		// Logs the bundle server root path as a warning so it stands out in the log.
		CKDebug.LogWarning( CKResMgr.BUNDLE_SERVER_PATH_ROOT );
	}

	private void confversion( string[] content )
	{
		CKDebug.LogWarning( "Configure " + StaticConfigure.ins.version );
		// Logs the static configure version, and the current bundle info version or "null" when no
		// bundle info is loaded.
		CKDebug.LogWarning( "BundleInfo " + ( MonoSingleton<CKResMgr>.ins.CurBundleInfo != null ? MonoSingleton<CKResMgr>.ins.CurBundleInfo.version.ToString() : "null" ) );
	}

	private void reagion( string[] content )
	{
		// Logs StaticConfigure.APP_REAGION as a warning.
		CKDebug.LogWarning( "reagion_CN_TW: " + StaticConfigure.APP_REAGION );
	}

	#endregion
}
