/*
 * Shows one player's profile with a chosen subset of action buttons, and exposes the actions as
 * static helpers that other screens can call with just a player id. Each helper sends one request
 * and shows a localized message only when the standard error handler lets the reply through;
 * delete first asks for confirmation and greet first asks for text. The instance handlers wrap the
 * helpers, and on success close this screen and update the matching tab of the friend list when
 * that screen is shown.
 */
using UnityEngine;

public class UIMenuFriendDetail : MenuRootController
{
	public UILabel		m_lbName;
	public UILabel		m_lbLevel;
	public UILabel		m_lbPKWin;
	public UILabel		m_lbPKLose;
	public UITexture	m_texMaid;
	public GameObject	m_btnDelete;
	public GameObject	m_btnAlchemy;
	public GameObject	m_btnReject;
	public GameObject	m_btnAccept;
	public GameObject	m_btnApply;
	public GameObject	m_btnGreet;
	public UILabel	m_lbSignature;
	private FriendInfo	m_friendInfo;

	/// <summary>
	/// buttons is a flag set; each button is active when its bit is present, e.g. Delete | Greet
	/// shows just those two.
	/// </summary>
	public void Initialize(FriendInfo friendInfo, E_FriendDetailButtons buttons)
	{
		m_friendInfo = friendInfo;
		m_lbName.text = m_friendInfo.sName;
		m_lbLevel.text = "Lv " + m_friendInfo.nLv;
		m_lbPKWin.text = m_friendInfo.nPKWin.ToString();
		m_lbPKLose.text = m_friendInfo.nPKLose.ToString();
		UIMaidIcon512.SetTexture(m_texMaid, m_friendInfo.CachedMaid.SpriteName);
		m_lbSignature.text = friendInfo.Signature;
		m_btnDelete.SetActive((buttons & E_FriendDetailButtons.Delete) != 0);
		// Alchemy also needs a nonzero alchemyState on the friend.
		m_btnAlchemy.SetActive((buttons & E_FriendDetailButtons.Alchemy) != 0 && m_friendInfo.alchemyState != 0);
		m_btnReject.SetActive((buttons & E_FriendDetailButtons.Reject) != 0);
		m_btnAccept.SetActive((buttons & E_FriendDetailButtons.Accept) != 0);
		m_btnApply.SetActive((buttons & E_FriendDetailButtons.Apply) != 0);
		m_btnGreet.SetActive((buttons & E_FriendDetailButtons.Greet) != 0);
	}

	private void OnBack()
	{
		Unload();
	}

	private void OnGreet(GameObject go)
	{
		GreetFriend(m_friendInfo.nDBID);
	}

	public static void GreetFriend(long playerID)
	{
		// An empty or null message shows a warning and sends nothing.
		Singleton<MenuInputBox>.ins.Show(string.Empty, string.Empty, 30, (message) => {
			if (string.IsNullOrEmpty(message))
			{
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_InputIsEmpty"));
				return;
			}
				
			SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
			requestData.Add("nTarget", playerID);
			requestData.Add("nType", 0);
			requestData.Add("words", message);
			MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.leaveMessage", requestData, E_SignalType.OnLeaveMessage, (data) => {
				if (ErrorCodeExtension.StandardErrorHandler(data))
					return;
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_LeaveMessageOK"));
			});
		});
	}

	private void OnDelete(GameObject go)
	{
		DeleteFriend(m_friendInfo.nDBID, () => {
			// Closes this screen, then removes the same FriendInfo object from the friend list tab
			// if that screen is open.
			Unload();
			if (Singleton<MenuFriendList>.ins.IsShown)
				Singleton<MenuFriendList>.ins.m_menuCtrl.m_tabFriendList.DeleteFriend(m_friendInfo);
		});
	}

	public static void DeleteFriend(long playerID, System.Action onSuccess)
	{
		// The request is sent only when the confirmation returns true.
		Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_DeleteConfirm"), string.Empty, (flag) => {
			if (!flag)
				return;
			SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
			requestData.Add("nRemoveID", playerID);
			MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.friendRemove", requestData, E_SignalType.OnFriend, (data) => {
				if (ErrorCodeExtension.StandardErrorHandler(data))
					return;
				Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_DeleteOK"));
				// onSuccess may be null; it runs only after a reply that passes the error handler.
				if (onSuccess != null)
					onSuccess();
			});
		});
	}

	private void OnAlchemy(GameObject go)
	{
		AlchemyAssist(m_friendInfo.nDBID);
	}

	/// <summary>
	/// Asks the server to assist this player's alchemy and reports success in a message box; there
	/// is no callback.
	/// </summary>
	public static void AlchemyAssist(long playerID)
	{
		SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
		requestData.Add("nTargetID", playerID);
		MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.assistAlchemy", requestData, E_SignalType.OnSetAssistAlchemy, (data) => {
			if (ErrorCodeExtension.StandardErrorHandler(data))
				return;
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_AssistOK"));
		});
	}

	private void OnReject(GameObject go)
	{
		// On success the request list tab is told of the rejection when the friend list screen is
		// shown.
		RejectFriendRequest(m_friendInfo.nDBID, () => {
			Unload();
			if (Singleton<MenuFriendList>.ins.IsShown)
				Singleton<MenuFriendList>.ins.m_menuCtrl.m_tabRequestList.RejectFriendRequest(m_friendInfo);
		});
	}

	public static void RejectFriendRequest(long playerID, System.Action onSuccess)
	{
		SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
		requestData.Add("nTargetID", playerID);
		requestData.Add("nResult", (int)E_FriendResult.Reject);
		// Reject and accept share this endpoint and differ only in nResult.
		MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.friendAddAnswer", requestData, E_SignalType.OnFriend, (data) => {
			if (ErrorCodeExtension.StandardErrorHandler(data))
				return;
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_RejectOK"));
			if (onSuccess != null)
				onSuccess();
		});
	}

	private void OnAccept(GameObject go)
	{
		// On success the request list tab is given the accepted FriendInfo when the friend list
		// screen is shown.
		AcceptFriendRequest(m_friendInfo.nDBID, () => {
			Unload();
			if (Singleton<MenuFriendList>.ins.IsShown)
				Singleton<MenuFriendList>.ins.m_menuCtrl.m_tabRequestList.AcceptFriendRequest(m_friendInfo);
		});
	}

	public static void AcceptFriendRequest(long playerID, System.Action onSuccess)
	{
		SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
		requestData.Add("nTargetID", playerID);
		requestData.Add("nResult", (int)E_FriendResult.Accept);
		MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.friendAddAnswer", requestData, E_SignalType.OnFriend, (data) => {
			if (ErrorCodeExtension.StandardErrorHandler(data))
				return;
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_AcceptOK"));
			if (onSuccess != null)
				onSuccess();
		});
	}

	private void OnApply(GameObject go)
	{
		SendFriendRequest(m_friendInfo.nDBID);
	}

	/// <summary>
	/// Sends a friend request; unlike delete, it asks for no confirmation and takes no success
	/// callback.
	/// </summary>
	public static void SendFriendRequest(long playerID)
	{
		SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
		requestData.Add("nTargetID", playerID);
		MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.friendRequest", requestData, E_SignalType.OnFriend, (data) => {
			if (ErrorCodeExtension.StandardErrorHandler(data))
				return;
			Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_ApplyOK"));
		});
	}
}
