/*
 * Opens the order event menu only after the event's order list comes back from the server. The
 * event id is stored, a getOrderEvent request is sent, and the reply is parsed into
 * g_orderEventInfo before the UI controller is shown and initialized. In local connection mode a
 * message box appears instead and no request is sent.
 */
using System;
using SimpleJson;

/// <summary>
/// 订单活动菜单(提交道具换取奖励)
/// </summary>
public class MenuOrder : MenuBase<MenuOrder>
{
    public UIMenuOrder m_menuCtrl;

    // 当前订单活动的订单列表(服务器下发)
    public OrderEventInfo g_orderEventInfo;

    // 当前订单活动的ID
    public int m_orderActivityId;

    public void Show(Action onClose, int orderActivityId)
    {
        // The id is stored even when the local-mode check below returns early.
        m_orderActivityId = orderActivityId;

        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_LocalModeNotSupported"));
            return;
        }

        // 先取得订单列表，再打开界面
        JsonObject param = new JsonObject();
        param.Add("eventId", orderActivityId);
        MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getOrderEvent", param, E_SignalType.OnOrderEvent, (data) =>
        {
            // On an error reply the menu stays closed and g_orderEventInfo keeps its previous
            // value.
            if (data.StandardErrorHandler())
            {
                return;
            }
            g_orderEventInfo = data.ToString().FromJSonString<OrderEventInfo>();

            Show(true);
            m_menuCtrl = Controller as UIMenuOrder;
            m_menuCtrl.Initialize(onClose);
        });
    }
}
