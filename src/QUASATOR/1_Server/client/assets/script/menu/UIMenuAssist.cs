/*
 * Lets the player pick one assist entry from the friends and guests gathered by MenuAssist, sort
 * them, and confirm. Initialize copies both arrays into the list, friends first, then applies the
 * saved sort, which rewrites every row and clears the selection. Clicking a row selects it and
 * enables OK; OK records the choice locally, sends it to the server, and on success closes the
 * picker and enters the stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMenuAssist : MenuRootController
{
	public UIFriendList		m_friendList;
	public UILabel			m_lbSort;
	public GameObject		m_btnOK;
	private UIFriendInfo	m_curFriendInfo;
	private int				m_fpScale;

	/// <summary>
	/// Localization keys offered in the sort wheel; the chosen key is also saved under ASSIST_SORT
	/// and drives the switch in OnSortChanged.
	/// </summary>
	private static string[]		s_sortStrings = {
		"MAID_SortByLevelDesc",
		"MAID_SortByATKDesc",
		"MAID_SortByElement",
	};

	public void Initialize(int fpScale)
	{
		m_curFriendInfo = null;
		m_fpScale = fpScale;
		UIButtonState.AttachTo(m_btnOK).WidgetsEnable(false);
		List<FriendInfo> list = new List<FriendInfo>();
		list.AddRange(Singleton<MenuAssist>.ins.m_friendArray);
		list.AddRange(Singleton<MenuAssist>.ins.m_guestArray);
		m_friendList.SetFriends(list.ToArray(), E_FriendDetailButtons.None);
		// Without a saved choice the attack sort, index 1, applies.
		OnSortChanged(PlayerPrefs.GetString("ASSIST_SORT", s_sortStrings[1]));
	}

	private void OnBack()
	{
		// Clears the world map's OnEnterStage flag before closing without choosing an assist.
		Singleton<MenuWorldMap>.ins.m_menuWorldMap.OnEnterStage = false;
		Unload();
	}

	private void OnClickFirstFriend()
	{
		OnFriendClicked(m_friendList.m_uiFriendInfoList[0].gameObject);
	}

	private void OnFriendClicked(GameObject go)
	{
		UIFriendInfo uiFriendInfo = go.GetComponent<UIFriendInfo>();
		if (uiFriendInfo == m_curFriendInfo)
			return;
		if (m_curFriendInfo != null)
			m_curFriendInfo.SetSelection(false);
		m_curFriendInfo = uiFriendInfo;
		m_curFriendInfo.SetSelection(true);
		UIButtonState.AttachTo(m_btnOK).WidgetsEnable(true);
	}

	private void OnOK()
	{
		if (m_curFriendInfo == null)
			return;
		FriendInfo friendInfo = m_curFriendInfo.m_friendInfo;
		// The choice is stored before the server answers.
		Singleton<PlayerInfoManager>.ins.AssistInfo = friendInfo;
		SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
		SimpleJson.JsonObject assistInfo = new SimpleJson.JsonObject();
		assistInfo.Add("nDBID", friendInfo.nDBID);
		assistInfo.Add("nLv", friendInfo.nLv);
		assistInfo.Add("nPKWin", friendInfo.nPKWin);
		assistInfo.Add("nPKLose", friendInfo.nPKLose);
		assistInfo.Add("nConfigID", friendInfo.nConfigID);
		assistInfo.Add("nCaptainLv", friendInfo.nCaptainLv);
		assistInfo.Add("bFriend", friendInfo.bFriend);
		assistInfo.Add("nSCCount", friendInfo.nSCCount);
		assistInfo.Add("nForm", friendInfo.nForm);
		requestData.Add("assistInfo", assistInfo);
		MonoSingleton<WWWConnect>.ins.Request("area.pveHandler.setAssist", requestData, E_SignalType.OnSetAssist, OnSetAssistLog);
	}

	private void OnSetAssistLog(SimpleJson.JsonObject data)
	{
		if (ErrorCodeExtension.StandardErrorHandler(data))
			return;
		Unload();
		Singleton<MenuWorldMap>.ins.m_menuWorldMap.enterStage();
	}

	private void OnSort(GameObject go)
	{
		Singleton<MenuPopupWheel>.ins.Show(s_sortStrings, PlayerPrefs.GetString("ASSIST_SORT", s_sortStrings[1]), OnSortChanged);
	}

	private void OnSortChanged(string sort)
	{
		switch (sort)
		{
		case "MAID_SortByLevelDesc":
			// Every case puts a higher FriendVal first; e.g. FriendVal 1 against 0 gives 0 - 1 =
			// -1, so the first sorts earlier. Ties here go to the higher captain level.
			m_friendList.m_friendInfoList.Sort((x, y) => (y.FriendVal != x.FriendVal ? y.FriendVal - x.FriendVal : (y.nCaptainLv - x.nCaptainLv)));
			break;
		case "MAID_SortByATKDesc":
			m_friendList.m_friendInfoList.Sort((x, y) => (y.FriendVal != x.FriendVal ? y.FriendVal - x.FriendVal : (y.CachedMaid.CardAttack - x.CachedMaid.CardAttack)));
			break;
		case "MAID_SortByElement":
			// Ties here sort ascending by element, unlike the other two descending keys.
			m_friendList.m_friendInfoList.Sort((x, y) => (y.FriendVal != x.FriendVal ? y.FriendVal - x.FriendVal : ((int)x.CachedMaid.CachedConf.nature - (int)y.CachedMaid.CachedConf.nature)));
			break;
		default:
			break;
		}
		// Row i gets the i-th sorted entry, so the rows must not outnumber the entries.
		int i = 0;
		foreach (UIFriendInfo uiFridnInfo in m_friendList.m_uiFriendInfoList)
		{
			uiFridnInfo.SetFriendInfo(m_friendList.m_friendInfoList[i], E_FriendDetailButtons.None, m_fpScale);
			++i;
		}
		// The rows now show different entries, so the old selection is dropped.
		UIButtonState.AttachTo(m_btnOK).WidgetsEnable(false);
		m_curFriendInfo = null;
		PlayerPrefs.SetString("ASSIST_SORT", sort);
		m_lbSort.text = Localization.instance.Get(sort);
	} 
}
