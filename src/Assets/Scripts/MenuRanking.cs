/*
 * Opens either the ladder menus or the ranking menu, depending on the parameter. When online, Show
 * requests the top-rank list for the stored rank type, and OnTopRank builds the menu from the
 * response. In local mode the menu is built at once with no response data. The rank type is kept
 * in a field so the callback can use it.
 */
using UnityEngine;

public class MenuRanking : MenuBase<MenuRanking>
{
	public UIMenuRanking m_menuCtrl;
	private int m_rankType;

	public static bool OpenMenu(string param)
	{
		switch(param)
		{
			case "Ladder":
				Singleton<MenuPVP>.ins.Show();
				Singleton<MenuPVPRank>.ins.Show();
				break;

			// Any parameter other than "Ladder", including null, opens the ranking menu with rank
			// type 12.
			default:
				Singleton<MenuRanking>.ins.Show(12);
				break;
		}
		return true;
	}

	public void Show(int rankType)
	{
		m_rankType = rankType;
		if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
		{
			PlayerInfo player = Singleton<PlayerInfoManager>.ins.LocalPlayer;
			SimpleJson.JsonObject jsonRequest = new SimpleJson.JsonObject();
			jsonRequest.Add("nRank", 1);
			jsonRequest.Add("nID",   player.id);
			jsonRequest.Add("nType", m_rankType);
			MonoSingleton<WWWConnect>.ins.Request("rank.rankHandler.getTopRank", jsonRequest, E_SignalType.OnPlayerRank, OnTopRank);
		}
		else
		{
			base.Show(true);
			m_menuCtrl = Controller as UIMenuRanking;
			m_menuCtrl.Initialize(null, m_rankType);
		}
	}

	void OnPlayerRank(SimpleJson.JsonObject data)
	{
		if(data.StandardErrorHandler())
		{
			return;
		}

		RespPlayerRank resp = data.ToString().FromJSonString<RespPlayerRank>();
		
		base.Show(true);
		m_menuCtrl = Controller as UIMenuRanking;
		m_menuCtrl.Initialize(resp, m_rankType);
	}

	void OnTopRank(SimpleJson.JsonObject data)
	{
		if(data.StandardErrorHandler())
		{
			return;
		}

		RespPlayerRank resp = data.ToString().FromJSonString<RespPlayerRank>();

		base.Show(true);
		m_menuCtrl = Controller as UIMenuRanking;
		m_menuCtrl.InitializeNoRefreshList(resp, m_rankType);
	}
}
