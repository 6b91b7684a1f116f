/*
 * Friend request tab: Initialize asks the server for the first page of requests, and the reply
 * replaces the shared list and redraws it. Accept and reject each remove one entry and redraw
 * without resetting the scroll position.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好友界面：好友申请列表(接受/拒绝)
/// </summary>
public class UITabRequestList : MonoBehaviour
{
    public UITabPage m_tabPage;
    public UIFriendList m_friendList;
    public UILabel m_lbNoRequest;

    /// <summary>
    /// Static, so the list is shared by every instance and keeps its contents while the menu is
    /// closed.
    /// </summary>
    public static List<FriendInfo> s_requestInfos = new List<FriendInfo>();

    public void Initialize()
    {
        SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
        requestData.Add("nPage", 0);
        MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.requestFriendRequestList", requestData, E_SignalType.OnFriend, OnRequestListResp);
    }

    // 接受了申请：从申请列表移到好友列表
    public void AcceptFriendRequest(FriendInfo friendInfo)
    {
        s_requestInfos.Remove(friendInfo);
        // The accepted friend is passed to the friend list tab only while that menu is shown.
        if (Singleton<MenuFriendList>.ins.IsShown)
        {
            Singleton<MenuFriendList>.ins.m_menuCtrl.m_tabFriendList.AcceptNewFriend(friendInfo);
        }
        UpdateMenu(false);
    }

    // 拒绝了申请：从申请列表移除
    public void RejectFriendRequest(FriendInfo friendInfo)
    {
        s_requestInfos.Remove(friendInfo);
        UpdateMenu(false);
    }

    private void OnRequestListResp(SimpleJson.JsonObject data)
    {
        if (ErrorCodeExtension.StandardErrorHandler(data))
            return;
        FriendResponse resp = data.ToString().FromJSonString<FriendResponse>();
        s_requestInfos.Clear();
        // Entries with nConfigID 0 are dropped before display.
        s_requestInfos.AddRange(resp.friends.FindAll(x => x.nConfigID != 0));
        UpdateMenu(true);
    }

    private void UpdateMenu(bool resetListPos)
    {
        m_friendList.SetFriends(s_requestInfos.ToArray(), E_FriendDetailButtons.Accept | E_FriendDetailButtons.Reject);
        if (resetListPos)
            m_friendList.ResetPosition();
        // The empty label shows only when no request is left.
        m_lbNoRequest.enabled = s_requestInfos.Count < 1;
    }
}
