/*
 * Opens the PVP chip screen in two steps. Show asks the server for the local player's chips and
 * score. The reply handler stores them on the local player, then displays the menu and initializes
 * its controller. The controller reads the data only from that shared player record, so the menu
 * appears only after a reply that passes the error check and parses.
 */
using System;
using CodeTitans.JSon;
using SimpleJson;
using UnityEngine;

public class MenuPVP : MenuBase<MenuPVP>
{
    public UIMenuPVP m_meunCtrl;
	
    public static bool OpenMenu(string param)
    {
        Singleton<MenuPVP>.ins.Show();
        return true;
    }
	
    public void Show()
    {
        JsonObject req = new JsonObject();
        req.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.id);
        MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.getChipsInfo", req, E_SignalType.OnGetChipsInfo, OnGetChipsInfo);
    }
	
    private void OnGetChipsInfo(JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }
        RespGetChipsInfo resp = null;
        try
        {
            resp = data.ToString().FromJSonString<RespGetChipsInfo>();
        }
        catch (Exception e)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_InvalidChipData"));
            Debug.LogError(e);
            return;
        }
        // Clearing before AddRange makes the list mirror the reply instead of appending to earlier
        // entries.
        Singleton<PlayerInfoManager>.ins.LocalPlayer.chipList.Clear();
        Singleton<PlayerInfoManager>.ins.LocalPlayer.chipList.AddRange(resp.chips);
        Singleton<PlayerInfoManager>.ins.LocalPlayer.PVPScore = resp.nScore;
        Show(true);
        m_meunCtrl = Controller as UIMenuPVP;
        m_meunCtrl.Initialize();
    }
}
