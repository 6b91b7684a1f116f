/*
 * Fetches the assist candidates from the server, splits them into friends and guests, and opens
 * the assist picker, which reads both arrays back from this singleton. If the reply holds no
 * usable entry, the stage is entered directly instead. A second overload opens the picker with
 * arrays supplied by the caller.
 */
using UnityEngine;

public class MenuAssist : MenuBase<MenuAssist>
{
	public UIMenuAssist		m_menuCtrl;
	public FriendInfo[]		m_friendArray = new FriendInfo[0];
	public FriendInfo[]		m_guestArray = new FriendInfo[0];
	private int				m_fpScale;

	public MenuAssist()
	{
	}

	public void Show(int fpScale = 1)
	{
		// Local mode makes no request, so nothing opens.
		if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
			return;
		m_fpScale = fpScale;
		SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
		requestData.Add("nPage", 0);
		MonoSingleton<WWWConnect>.ins.Request("area.pveHandler.assistBattle", requestData, E_SignalType.OnAssistBattle, OnAssist);
	}

	private void OnAssist(SimpleJson.JsonObject data)
	{
		if (ErrorCodeExtension.StandardErrorHandler(data))
			return;
		FriendResponse resp = data.ToString().FromJSonString<FriendResponse>();
		// Entries with nConfigID 0 are dropped from both arrays.
		m_friendArray = resp.friends.FindAll(x => x.nConfigID != 0 && x.bFriend);
		m_guestArray = resp.friends.FindAll(x => x.nConfigID != 0 && !x.bFriend);
		if (m_friendArray.Length + m_guestArray.Length > 0)
		{
			base.Show(true);
			m_menuCtrl = Controller as UIMenuAssist;
			m_menuCtrl.Initialize(m_fpScale);
		}
		else
		{
			Singleton<MenuWorldMap>.ins.m_menuWorldMap.enterStage();
		}
	}

	public void Show(FriendInfo[] friendArray, FriendInfo[] guestArray)
	{
		m_friendArray = friendArray;
		m_guestArray = guestArray;
		base.Show(true);
		m_menuCtrl = Controller as UIMenuAssist;
		m_menuCtrl.Initialize(1);
	}
}
