/*
 * Fetches broadcast messages from the server and hands them to the UIMenuBusyText controller for
 * display. Show always sends the request, while Refresh sends it only while the menu is shown. The
 * response callback shows the menu on the top layer and calls Initialize only when the list holds
 * at least one message.
 */
using UnityEngine;

using SimpleJson;

public class MenuBusyText : MenuBase<MenuBusyText>
{
    public UIMenuBusyText m_menuCtrl;
    public override bool IsFullScreen
    {
        get { return false; }
    }

    public void Show()
    {
        RequestGetBroadcast();
    }

    public void Refresh()
    {
        if (IsShown)
        {
            RequestGetBroadcast();
        }
    }

    void RequestGetBroadcast()
    {
        var state = MonoSingleton<WWWConnect>.ins.State;
        // Nothing is requested while offline, so the display stays as it was.
        if (state == E_ConnectionState.Offline)
        {
            return;
        }
        var obj = new JsonObject();
        obj.Add("uid", 123);
        Debug.Log("request get broadcast");
        MonoSingleton<WWWConnect>.ins.RequestAck("connector.entryHandler.getBroadcast", obj, OnRequestGetBroadcastComp);
    }

    void OnRequestGetBroadcastComp(JsonObject response)
    {
        Debug.Log("request get broadcast response is " + response);
        // Error responses end here and leave the display unchanged.
        if (response.StandardErrorHandler())
        {
            return;
        }
        RespGetBroadcast get_broadcast_response = response.ToString().FromJSonString<RespGetBroadcast>();
        RequestGetBroadcastResp[] busy_texts = get_broadcast_response.content;
        // 没有消息时，不显示
        if ((busy_texts == null) || busy_texts.Length == 0)
        {
            return;
        }
        // 这个layer是否设置为Top比较好，值得讨论一下，我个人认为：
        // 1.播报要有紧迫性
        // 2.如果是Top，在回主菜单，maidcard等Menu上也是Top，影响非Battle菜单的体验
        SetLayer(E_ModalLayer.Top);
        Show(false);
        m_menuCtrl = Controller as UIMenuBusyText;
        m_menuCtrl.Initialize(busy_texts);
    }
}
