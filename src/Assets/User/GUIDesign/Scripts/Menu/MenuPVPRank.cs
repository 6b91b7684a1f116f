/*
 * Opens the PVP rank menu by requesting the top rank list for the local player. When a reply
 * without errors arrives, it shows the menu and initializes the menu's controller with the parsed
 * response. In the local connection state no request is sent and the menu is not shown.
 */
using AssemblyCSharp;
using UnityEngine;
using SimpleJson;
public class MenuPVPRank : MenuBase<MenuPVPRank>
{
    public UIMenuPVPRank m_menuCtrl;

    public void Show()
    {
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            PlayerInfo player_info = Singleton<PlayerInfoManager>.ins.LocalPlayer;
            JsonObject obj = new JsonObject();
            obj.Add("nRank", 1);
            obj.Add("nID", player_info.id);
            obj.Add("nType", 10);
            MonoSingleton<WWWConnect>.ins.Request("rank.rankHandler.getTopRank", obj, E_SignalType.OnPlayerRank, OnRequestGetTopRankComp);
        }


    }

	
	private void OnRequestGetTopRankComp(JsonObject data)
	{
		if (data.StandardErrorHandler())
		{
			return;
		}
		
		Debug.Log("request get top rank response is " + data);
		
		RespPlayerRank resp = SerializerExtension.FromJSonString<RespPlayerRank>(data.ToString());

		base.Show(true);
		// Rank rows and item cells reach m_menuCtrl through this singleton, so they depend on this
		// assignment having run.
		m_menuCtrl = this.Controller as UIMenuPVPRank;
		m_menuCtrl.Initialize(resp);
	}
	
}
