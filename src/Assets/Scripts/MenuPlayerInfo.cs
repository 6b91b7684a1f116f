/*
 * Opens the player-info menu only once the data it shows is ready. When online, player details are
 * fetched if none are cached, then the friend list is fetched if the friend tab has not
 * initialized; each server callback chains to the next step and finally to the private OpenMenu.
 * In local mode empty details are created and the menu opens at once. The spell-editor flag is
 * kept in a field so it survives these asynchronous callbacks until Initialize runs.
 */
using UnityEngine;

public class MenuPlayerInfo : MenuBase<MenuPlayerInfo>
{
	public UIMenuPlayerInfo m_menuCtrl;
	private bool m_openSpellEditor;

	public static bool OpenMenu(string param)
	{
		Singleton<MenuPlayerInfo>.ins.Show(true, false);
		return true;
	}

	public void Show(bool isModal = true, bool openSpellEditor = false)
	{
		// Stored before any request so that OnGetPlayerDetails or OnFriendResp can pass it on when
		// OpenMenu finally runs.
		m_openSpellEditor = openSpellEditor;
		
		if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
		{
			if(null == Singleton<PlayerInfoManager>.ins.PlayerDetails)
			{
				SimpleJson.JsonObject jsonRequest = new SimpleJson.JsonObject();
				jsonRequest.Add("playerid", Singleton<PlayerInfoManager>.ins.LocalPlayer.uid);
				MonoSingleton<WWWConnect>.ins.Request("area.playerHandler.getPlayerDetails", jsonRequest, E_SignalType.OnPlayerDetails, OnGetPlayerDetails);
			}
			else
			{
				OpenMenu();
			}
		}
		else
		{
			Singleton<PlayerInfoManager>.ins.PlayerDetails = new PlayerDetails();
			OpenMenu();
		}
	}

	private void OnGetPlayerDetails(SimpleJson.JsonObject data)
	{
		// On an error the chain stops here and the menu is never shown.
		if(data.StandardErrorHandler())
		{
			return;
		}
		
		Singleton<PlayerInfoManager>.ins.PlayerDetails = data.ToString().FromJSonString<PlayerDetails>();

		if(!UITabFriendList.s_initialized)
		{
			SimpleJson.JsonObject jsonRequest = new SimpleJson.JsonObject();
			jsonRequest.Add("nPage", 0);
			MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.requestFriendList", jsonRequest, E_SignalType.OnFriend, OnFriendResp);
		}
		else
		{
			OpenMenu();
		}
	}

	void OnFriendResp(SimpleJson.JsonObject data)
	{
		if(data.StandardErrorHandler())
		{
			return;
		}

		FriendResponse rsp = data.ToString().FromJSonString<FriendResponse>();
		UITabFriendList.s_friendInfos.Clear();
		// Entries whose nConfigID is 0 are dropped before caching.
		UITabFriendList.s_friendInfos.AddRange(rsp.friends.FindAll(x => x.nConfigID != 0));
		UITabFriendList.s_lastUpdateTime = ServerTime.Now;

		OpenMenu();
	}

	private void OpenMenu()
	{
		base.Show(true);
		m_menuCtrl = Controller as UIMenuPlayerInfo;
		m_menuCtrl.Initialize(m_openSpellEditor);
	}
}
