/*
 * Opens the ladder record menu in two steps. Show requests page 0 of type-2 leave messages from
 * the server. The reply handler then filters those messages, shows the menu, and passes the list
 * to the menu's controller. The menu appears only after a reply without errors.
 */
using AssemblyCSharp;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;
public class MenuPVPLadderRecord : MenuBase<MenuPVPLadderRecord>
{
    public UIMenuPVPLadderRecord m_menuCtrl;

    public void Show()
    {
        JsonObject obj = new JsonObject();
        obj.Add("nPage", 0);
        obj.Add("nType", 2);
        MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.requestLeaveMessage", obj, E_SignalType.OnLeaveMessageList, OnLeaveMessageList);
    }

    private void OnLeaveMessageList(JsonObject data)
    {
        if (data.StandardErrorHandler())
            return;

        FriendMessageResp fmr = SerializerExtension.FromJSonString<FriendMessageResp>(data.ToString());

        List<FriendMessageInfo> message_info = new List<FriendMessageInfo>();
        // 如果发过来的消息是空消息，则不显示这部分消息
        message_info.AddRange(StaticConfigureExtension.FindAll<FriendMessageInfo>(fmr.leaveMsg, (x)=>
        {
            // Here an empty message means one with no friend, or with a friend whose nConfigID is
            // 0.
            return x.friend != null && x.friend.nConfigID != 0;
        }));


        base.Show(true);
        // Controller is read only after base.Show, which comes before Initialize.
        m_menuCtrl = Controller as UIMenuPVPLadderRecord;
        m_menuCtrl.Initialize(message_info);

    }

	
}
