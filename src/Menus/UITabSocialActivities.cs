/*
 * Friend activity tab: Initialize requests the first page of leave messages. The reply shows them
 * with a greet button, resets the scroll position and shows the empty label when nothing remains.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好友界面：好友动态(留言、炼金协助)
/// </summary>
public class UITabSocialActivities : MonoBehaviour
{
    public UITabPage m_tabPage;
    public UIFriendList m_friendList;
    public UILabel m_lbNoActivity;

    public void Initialize()
    {
        SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
        requestData.Add("nPage", 0);
        requestData.Add("nType", 0);
        MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.requestLeaveMessage", requestData, E_SignalType.OnLeaveMessageList, OnLeaveMessageList);
    }

    private void OnLeaveMessageList(SimpleJson.JsonObject data)
    {
        if (ErrorCodeExtension.StandardErrorHandler(data))
            return;

        FriendMessageResp resp = data.ToString().FromJSonString<FriendMessageResp>();
        List<FriendMessageInfo> messages = new List<FriendMessageInfo>();
        // 发消息的人已不存在的不显示
        messages.AddRange(resp.leaveMsg.FindAll(x => x.friend != null && x.friend.nConfigID != 0));

        m_friendList.SetFriends(messages.ToArray(), E_FriendDetailButtons.Greet);
        m_friendList.ResetPosition();
        // The label depends on the filtered count, so a reply holding only messages from missing
        // senders still shows it.
        m_lbNoActivity.enabled = messages.Count < 1;
    }
}
