/*
 * Drives the name-entry and avatar-choice panel used when creating a role. Awake caches the input
 * and error label, sets up the role carousel and loads the blocked-word and special-character
 * lists. Update re-validates the typed name every frame and writes the first problem it finds to
 * the error label. The confirm button only opens the confirmation box while that label is empty.
 * Confirming sends the name and selected avatar index to the server, or creates the role locally
 * in Local connection state, while carousel steps keep m_currentRole and each role's position
 * index turning together.
 */
using UnityEngine;
using Fabric;
using Assets.Scripts.Utils.UI;
using Assets.Scripts.Model.BLHX;
using Assets.Scripts.Model.BLHX.Dynamic;
using Assets.Scripts.Model.BLHX.Static;
using SimpleJson;
using CircleLib.Base;
using Assets.Scripts.Net;
using CircleLib.Pooling;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.BLHX;

public class NameCreater : BasePanelController 
{
    /// <summary>
    /// Longest name Update accepts; OnSubmit cuts to the same 8 characters with its own literal.
    /// </summary>
    private const int m_maxCharCount = 8;

	/// <summary>
	/// Set in Awake and returned by Instance(), so it is null until a panel has woken and is
	/// replaced by each later panel's Awake.
	/// </summary>
	private static NameCreater mInstance;
	private UILabel mLabelNameInput;
	/// <summary>
	/// Selected avatar index, starting at 1 and cycled within 1 to 5 by ChangeCurrentRole; it is
	/// what the create request sends as avatarid.
	/// </summary>
	private int m_currentRole;
    /// <summary>
    /// Static so the static check and replace helpers can use it without a panel; filled by Awake
    /// or lazily by InitIllegalWords.
    /// </summary>
    private static string[] m_illegalWords;
	private string[] m_specialWords;

	private string m_lastAudio;

    private UIInput m_input;
    //错误显示
    private UILabel _errorMessageLabel;
    /// <summary>
    /// Set when OnRandomName produces a name, so OnSubmit can put _randomString back into the input
    /// and then clear the flag.
    /// </summary>
    private bool _randomMode;
    private string _randomString;


	public static NameCreater Instance()
	{
		return mInstance;
	}

	public UILabel LabelNameInput
	{
		get { return mLabelNameInput; }
	}
	public int CurrentRole
	{
		get { return m_currentRole; }
	}

	/// <summary>
	/// Carousel step direction read by OnTweenComplete and ChangePosIndexs; true steps the avatar
	/// index down and the position indexes up.
	/// </summary>
	public bool Direction
	{
		get;
		set;
	}

	void Awake()
	{
		mInstance = this;
		mCachedTrans = transform;
        m_input = mCachedTrans.FindChild("TextfieldView").FindChild("Input").GetComponent<UIInput>();
        _errorMessageLabel = mCachedTrans.FindChild("TextfieldView").FindChild("errorMessage").GetComponent<UILabel>();
        mLabelNameInput = m_input.label;
		m_currentRole = 1;
		RoleFactory.Instance().Init(mCachedTrans);
        var data = string.Empty;
        // The callback may fill data now or later; only what it has set by the check below is
        // used, and otherwise the list is read synchronously from Resources.
        MonoSingleton<CKResMgr>.ins.AsyncLoad("BlockKeyWord", (res) =>
        {
            if (res != null && res.m_obj != null)
                data = (res.m_obj as TextAsset).text;
            else
                data = (Resources.Load("BlockKeyWord") as TextAsset).text;
        });
        if (string.IsNullOrEmpty(data))
        {
            data = (Resources.Load("BlockKeyWord") as TextAsset).text;
        }
        if (!string.IsNullOrEmpty(data))
        {
            // Blocked words are comma separated, and each piece is later matched as a plain
            // substring of the name.
            m_illegalWords = data.Split(',');
        }
        
        data = (Resources.Load("SpecialCharacters") as TextAsset).text;
        m_specialWords = data.Split('a');
        
	}

    /// <summary>
    /// Loads the blocked-word list only while it is still null or empty, by the same
    /// async-then-Resources path as Awake, so the static helpers work before any panel exists.
    /// </summary>
    private static void InitIllegalWords()
    {
        if (m_illegalWords == null || m_illegalWords.Length == 0)
        {
            var data = string.Empty;
            MonoSingleton<CKResMgr>.ins.AsyncLoad("BlockKeyWord", (res) =>
            {
                if (res != null && res.m_obj != null)
                    data = (res.m_obj as TextAsset).text;
                else
                    data = (Resources.Load("BlockKeyWord") as TextAsset).text;
            });
            if (string.IsNullOrEmpty(data))
            {
                data = (Resources.Load("BlockKeyWord") as TextAsset).text;
            }
            if (!string.IsNullOrEmpty(data))
            {
                m_illegalWords = data.Split(',');
            }
        }	
    }

	void Start()
	{
		m_lastAudio = MonoSingleton<AudioManager>.ins.PlayBGM("BGM_StoryGentle");
	}

    /// <summary>
    /// Builds a name from one localized prefix and one localized suffix, whose counts are
    /// themselves localized strings; if either count fails to convert, no name is made and random
    /// mode is left as it was.
    /// </summary>
    private void OnRandomName()
    {
        _randomString = string.Empty;
        int p, s;
        try
        {
            p = System.Convert.ToInt32(Assets.Scripts.FSM.StringExtension.ToLoc("RandomNamePrefix_Count"));
            s = System.Convert.ToInt32(Assets.Scripts.FSM.StringExtension.ToLoc("RandomNameSuffix_Count"));
        }
        catch (System.Exception)
        {
            _randomString = string.Empty;
            return;
        }

        _randomMode = true;
        // Unity's int Random.Range excludes its upper bound, so a count of 5 gives an index from 1
        // to 4.
        p = UnityEngine.Random.Range(1, p);
        s = UnityEngine.Random.Range(1, s);

        // With indices 2 and 3 this looks up RandomNamePrefix_2 and RandomNameSuffix_3 and joins
        // the two texts with nothing between them.
        _randomString = Assets.Scripts.FSM.StringExtension.ToLoc(string.Format("RandomNamePrefix_{0}", p)) + Assets.Scripts.FSM.StringExtension.ToLoc(string.Format("RandomNameSuffix_{0}", s));

        m_input.text = _randomString;
    }

	//UI
	void Update()
	{
        //输入验证
        if (m_input.text.Equals(Localization.instance.Get("pam_input_name")) || (m_input.text.Length <1)){
            // Checks run in this order and stop at the first failure: placeholder or empty text,
            // blocked word, special character, then length over 8.
            _errorMessageLabel.text = Assets.Scripts.FSM.StringExtension.ToLoc("pam_name_no_empty");
            return;
        }
        if (Instance().IsContainsIllegalWords())
        {
            _errorMessageLabel.text = Assets.Scripts.FSM.StringExtension.ToLoc("pam_illegal_word");
            return;
        }
        if (Instance().IsContainsSpecialWords())
        {
            _errorMessageLabel.text = Assets.Scripts.FSM.StringExtension.ToLoc("pam_contain_special_word");
            return;
        }
        if (m_input.text.Length > m_maxCharCount)
        {
            _errorMessageLabel.text = Assets.Scripts.FSM.StringExtension.ToLoc("pam_invalid_length");
            return;
        }
        // An empty label is the signal OnButtonClickSure checks before asking for confirmation.
        _errorMessageLabel.text = string.Empty;
	}

    public void OnSubmit()
    {
        // Restores a pending random name, stores the raw text as the player's name, then trims
        // spaces at both ends and cuts to 8 characters; only the ' ' character is trimmed, not
        // tabs or other whitespace.
        Debug.Log("OnSubmit");
        //没从"随机姓名"中取走结果
        if (_randomMode)
        {
            _randomMode = false;
            m_input.text = _randomString;
        }

        // Set before trimming, so the player name keeps any leading or trailing spaces.
        SingletonProvider<Global>.Instance.mPlayer.name = m_input.text;

        string result = m_input.text;

        // Both stay -1 when no non-space character is found.
        int head = -1;
        int tail = -1;

        char[] cs = result.ToCharArray();
        for (int i = 0; i < cs.Length; i++)
        {
            if (!cs[i].Equals(' '))
            {
                head = i;
                break;
            }
        }
        // Example: "  ab c  " gives head 2 and becomes "ab c  "; the second loop then finds tail 3
        // and leaves "ab c".
        if (head > 0)
        {
            result = result.Substring(head);
        }

        cs = result.ToCharArray();
        for (int i = cs.Length - 1; i >= 0; i--)
        {
            if (!cs[i].Equals(' '))
            {
                tail = i;
                break;
            }
        }
        if (tail >= 0)
        {
            result = result.Substring(0, tail + 1);
        }

        // All-space input leaves both at -1 and ends as an empty string.
        if (head == -1 && tail == -1)
        {
            result = string.Empty;
        }

        if (result.Length > 8)
        {
            result = result.Substring(0, 8);
        }

        m_input.text = result;
    }

	public void ChangeCurrentRole(bool direction)
	{
        // Steps the avatar index around 1 to 5: true goes down with 1 wrapping to 5, false goes up
        // with 5 wrapping to 1.
        if (direction)
        {
            if (m_currentRole == 1)
            {
                m_currentRole = 5;
            }
            else
            {
                m_currentRole--;
            }
        }
        else
        {
            if (m_currentRole == 5)
            {
                m_currentRole = 1;
            }
            else
            {
                m_currentRole++;
            }
        }
	}

	private void OnTweenComplete()
	{
		// The carousel step runs in this order: avatar index, every role's position index,
		// highlight and selection for whoever now sits at position 1, then a role reset.
		ChangeCurrentRole(Direction);
            Instance().ChangePosIndexs();
		LightOrDarks();
		DoCurrentSelect();
		RoleFactory.Instance().ResetRoles();
	}

	//角色左移
	private void OnClickRoleLeft()
	{
        // Only the role at position 1 is dragged, 10 units, after drag is opened on it.
        RoleController[] rcs = GetComponentsInChildren<RoleController>();
        foreach (var rc in rcs)
        {
            if (rc.CurrentPosIndex == 1)
            {
                rc.OpenDrag();
                rc.OnDrag(Vector3.left * 10);
            }
        }
	}
	//角色右移
	private void OnClickRoleRight()
	{
        RoleController[] rcs = GetComponentsInChildren<RoleController>();
        foreach (var rc in rcs)
        {
            if (rc.CurrentPosIndex == 1)
            {
                rc.OpenDrag();
                rc.OnDrag(Vector3.right * 10);
            }
        }
	}
	//改变角色的位置状态
	public void ChangePosIndexs()
	{
		// Turns positions the opposite way to ChangeCurrentRole: with Direction true 5 wraps to 1
		// and the others go up, otherwise 1 wraps to 5 and the others go down.
		foreach (RoleController controller in RoleFactory.Instance().mRoles)
		{
			if (Direction)
			{
				if (controller.CurrentPosIndex == 5)
				{
					controller.CurrentPosIndex = 1;
				}
				else
				{
					controller.CurrentPosIndex++;
				}
			}
			else
			{
				if (controller.CurrentPosIndex == 1)
				{
					controller.CurrentPosIndex = 5;
				}
				else
				{
					controller.CurrentPosIndex--;
				}
			}
		}
	}
	//改变角色明暗
	public void LightOrDarks()
	{
		foreach (RoleController controller in RoleFactory.Instance().mRoles)
		{
			// Only the role at position 1 is lit; every other role is darkened.
			controller.LightOrDark(controller.CurrentPosIndex == 1 ? true : false);
		}
	}
    //判断包涵禁用词
	public bool IsContainsIllegalWords()
    {
        return IsContainsIllegalWords(m_input.text);
    }

    public static bool IsContainsIllegalWords(string pStr)
    {
        // Returns true on the first blocked word found anywhere inside pStr, so a word inside a
        // longer name also matches; if the list is still empty after InitIllegalWords it is read
        // straight from Resources.
        var result = false;
        InitIllegalWords();
        if (m_illegalWords == null || m_illegalWords.Length == 0)
        {
            var data = (Resources.Load("BlockKeyWord") as TextAsset).text;
            m_illegalWords = data.Split(',');
        }
        foreach (var s in m_illegalWords)
        {
            if (pStr.Contains(s))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public static string ReplaceIllegalWords(string pStr)
    {
        // Presence is checked on the original pStr while replacements build up in result, every
        // occurrence becoming "***"; with words ab and cd, "abxcd" becomes "***x***".
        var result = pStr;
        InitIllegalWords();
        if (m_illegalWords == null || m_illegalWords.Length == 0)
        {
            var data = (Resources.Load("BlockKeyWord") as TextAsset).text;
            m_illegalWords = data.Split(',');
        }
        foreach (var s in m_illegalWords)
        {
            if (pStr.Contains(s))
            {
                result = result.Replace(s, "***");
            }
        }
        return result;
    }
	//判断其他特殊字段
	public bool IsContainsSpecialWords()
	{
        var result = false;
        // Each special entry is matched as a substring of the current input, stopping at the first
        // hit.
        foreach (var s in m_specialWords)
        {
            if (m_input.text.Contains(s))
            {
				Debug.Log("str = " + s);
                result = true;
                break;
            }
        }
        return result;
	}
	//创建角色切换的时候所有的按钮为可选状态
	public void DoCurrentSelect()
	{
		foreach (var controller in RoleFactory.Instance().mRoles)
		{
			controller.DoSelect(controller.CurrentPosIndex == 1 ? true : false);
		}
	}

	void OnButtonClickSure(GameObject go)
	{
        // The error label doubles as the validity flag, so any text Update left there blocks the
        // confirmation box.
        if (!string.IsNullOrEmpty(_errorMessageLabel.text)) return;
		Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("pam_create_role_confirm"), string.Empty, OnCreateRoleSure);
	}
    //创角
    private void RequestCreateRole()
    {
        // Online, the name, avatar index, login-source flag and OS type go to the server and
        // OnCreatRoleComp handles the reply; in Local state the role is created in DataCenter and
        // the creation menu is hidden with no reply step.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {

            var request = new JsonObject();
            request.Add("playername", m_input.text);
            request.Add("avatarid", Instance().CurrentRole);
            request.Add("frommobage", SingletonProvider<Global>.Instance.m_loginNameIsMobageId ? 1 : 0);
            request.Add("ostype", (int)SingletonProvider<Global>.Instance.GetDeviceOSType());
            MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.createRole", request, E_SignalType.OnPlayer, OnCreatRoleComp);
        }
        else
        {
            SingletonProvider<DataCenter>.Instance.CreateRole();
            Singleton<MenuRoleCreate>.ins.Hide();
        }
    }

    void OnCreatRoleComp(JsonObject response)
    {
        // An error response stops here, so the role id, menu unload and BGM stop happen only on
        // success.
        if(response.StandardErrorHandler())return;

        var osType = SingletonProvider<Global>.Instance.GetDeviceOSType();
        if (osType == DeviceOSType.Android)
        {
            //创角Tapjoy
            TapjoyManager.DoTapjoy("YOUR_TAPJOY_ANDROID_EVENT_ID");
        }
        else if (osType == DeviceOSType.iOS)
        {
            //创角Tapjoy
            TapjoyManager.DoTapjoy("YOUR_TAPJOY_IOS_EVENT_ID");
        }

        SingletonProvider<Global>.Instance.mSelectRoleId = CurrentRole;
        Singleton<MenuRoleCreate>.ins.Unload();
        MonoSingleton<AudioManager>.ins.StopBGM();
    }
	//创建角色确认
	private void OnCreateRoleSure(bool isCreate)
	{
		if (!isCreate)
		{
			return;
		}
		// The request goes out before mInputName is stored; in Local state the menu is already
		// hidden by the time the name is saved.
		RequestCreateRole();

		//存放用于创建的信息
		SingletonProvider<Global>.Instance.mInputName = m_input.text;
	}
}
