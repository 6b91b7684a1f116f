/*
 * Opens this menu after a mission check and, when the connection is online or offline, after a
 * server request. OpenMenu blocks with a message while the current mission id is 14 or lower. Show
 * displays the menu at once for local play or during the tutorial; otherwise it sends
 * getAlchemyInfo and shows the menu in the reply callback.
 */
using UnityEngine;

using SimpleJson;

public class MenuMetallurge : MenuBase<MenuMetallurge>
{
    public static bool OpenMenu(string param)
    {
        var missionEngine = Singleton<PlayerInfoManager>.ins.MissionEngine;
        // A missing mission engine skips the check. The message text uses mission 14's section
        // name and condition level.
        if (missionEngine != null && missionEngine.GetMissionId() <= 14)
        {
            var infoMission = StaticConfigure.ins.missions.Find(x => x.id == 14);
            Singleton<MenuMessageBox>.ins.Show(string.Format(Localization.instance.Get("LOBBY_LockHintMission"), Localization.instance.Get(infoMission.sectionName), infoMission.condition_level));
            return false;
        }

        Singleton<MenuMetallurge>.ins.Show();
        return true;
    }

    public void Show()
    {
        var state = MonoSingleton<WWWConnect>.ins.State;
        // Any other connection state shows nothing.
        if (state == E_ConnectionState.Local || Singleton<TutorialManager>.ins.IsInTutorial)
        {
            Show(true);
        }
        else if (state == E_ConnectionState.Online || state == E_ConnectionState.Offline)
        {
            RequestGetAlchemyInfo();
        }
    }

    void RequestGetAlchemyInfo()
    {
        var state = MonoSingleton<WWWConnect>.ins.State;
        if (state == E_ConnectionState.Local)
        {
            return;
        }

        // 0.背包界面显示锻造铁匠显示红点，让玩家进行点击。
        // 1.发送请求“area.alchemyHandler.getAlchemyInfo”，将potId字段设置为0，0代表每日可炼制的勇者卡，获得勇者墙列表。
        var obj = new JsonObject();
        obj.Add("potId", 0);
        MonoSingleton<WWWConnect>.ins.Request("area.alchemyHandler.getAlchemyInfo", obj, E_SignalType.OnPlayerChange,
                                              OnGetAlchemyInfoComp);
    }

    void OnGetAlchemyInfoComp(JsonObject response)
    {
        if (response.StandardErrorHandler())
        {
            return;
        }

        // 2.收到返回报文后，打开界面
        Show(true);
    }
}
