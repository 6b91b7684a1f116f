/*
 * Shows the player's friends from a static cache that lives across screens and is refetched only
 * when older than 30 seconds. Initialize either requests the list or redraws from the cache; the
 * reply replaces the cache and stamps the time. Clicking a row moves a shared action button group
 * under that row, and each redraw first moves it back to its root.
 */
using UnityEngine;

using System.Collections.Generic;

public class UITabFriendList : MonoBehaviour
{
	public UITabPage m_tabPage;
	public UIFriendList m_friendList;
	public UILabel m_lbNoFriend;
	public Transform m_buttonRootTrans;
	public Transform m_buttonGroupTrans;
	public Transform m_assistButtonTrans;
	private UIFriendInfo m_curFriendInfo;

	/// <summary>
	/// Shared by every instance; entries with nConfigID 0 are filtered out when filled from the
	/// server.
	/// </summary>
	public static List<FriendInfo>	s_friendInfos = new List<FriendInfo>();
	public static System.DateTime	s_lastUpdateTime = ServerTime.CPP_TIME_0;
	private static System.TimeSpan	s_updateInterval = System.TimeSpan.FromSeconds(30);
	public static bool s_initialized
	{
		// True while the last fetch is at most 30 seconds old; e.g. fetched 31 seconds ago gives
		// false and Initialize asks the server again.
		get { return ServerTime.Now - s_lastUpdateTime <= s_updateInterval; }
	}

	public void Initialize()
	{
		if (!s_initialized)
		{
			SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
			requestData.Add("nPage", 0);
			MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.requestFriendList", requestData, E_SignalType.OnFriend, OnFriendResp);
		}
		else
		{
			UpdateMenu(true);
		}
	}

	public void AcceptNewFriend(FriendInfo newFriend)
	{
		// Skips null and any player already cached by nDBID; the view is not redrawn here.
		if (newFriend == null)
			return;
		if (s_friendInfos.Exists(x => x.nDBID == newFriend.nDBID))
			return;
		s_friendInfos.Add(newFriend);
	}

	public void DeleteFriend(FriendInfo friendDeleted)
	{
		// Removal is by reference, so it must be the same object that is in the cache.
		s_friendInfos.Remove(friendDeleted);
		UpdateMenu(false);
	}

	private void UpdateMenu(bool resetListPos)
	{
		SetButtonGroupParent(m_buttonRootTrans);
		m_friendList.SetFriends(s_friendInfos.ToArray(), E_FriendDetailButtons.Delete | E_FriendDetailButtons.Alchemy | E_FriendDetailButtons.Greet);
		if(resetListPos)
			m_friendList.ResetPosition();
		m_lbNoFriend.enabled = s_friendInfos.Count < 1;
	}

	private void OnFriendResp(SimpleJson.JsonObject data)
	{
		if (ErrorCodeExtension.StandardErrorHandler(data))
			return;
		FriendResponse resp = data.ToString().FromJSonString<FriendResponse>();
		s_friendInfos.Clear();
		s_friendInfos.AddRange(resp.friends.FindAll(x => x.nConfigID != 0));
		s_lastUpdateTime = ServerTime.Now;
		UpdateMenu(true);
	}

	private void OnAlchemyAssist(GameObject go)
	{
		UIMenuFriendDetail.AlchemyAssist(m_curFriendInfo.m_friendInfo.nDBID);
	}

	private void OnDeleteFriend(GameObject go)
	{
		UIMenuFriendDetail.DeleteFriend(m_curFriendInfo.m_friendInfo.nDBID, () => {
			s_friendInfos.Remove(m_curFriendInfo.m_friendInfo);
			UpdateMenu(false);
		});
	}

	private void SetButtonGroupParent(Transform parentTrans)
	{
		m_buttonGroupTrans.parent = parentTrans;
		m_buttonGroupTrans.localPosition = Vector3.zero;
	}

	private void OnFriendClicked(GameObject obj)
	{
		m_curFriendInfo = obj.GetComponent<UIFriendInfo>();
		SetButtonGroupParent(m_curFriendInfo.transform);
		// The alchemy button shows only for a nonzero alchemyState.
		m_assistButtonTrans.gameObject.SetActive(m_curFriendInfo.m_friendInfo.alchemyState != 0);
	}

	private void OnGreetAll(GameObject obj)
	{
		Singleton<MenuInputBox>.ins.Show(string.Empty, string.Empty, 30, OnGreetAllOK);
	}

	private void OnGreetAllOK(string message)
	{
		if (string.IsNullOrEmpty(message))
			return;
		Debug.LogWarning(message);
	}
}
