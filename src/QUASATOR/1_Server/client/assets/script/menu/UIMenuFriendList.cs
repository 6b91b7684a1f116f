/*
 * Hosts four tabs (friends, requests, search, social activities), each paired with a highlight
 * sprite numbered 1 to 4 in that order. A tab handler marks its own page checked, lights only its
 * own sprite, and initializes that tab. Initialize opens on the friends tab, while
 * InitializeRequestList sets every page and sprite explicitly to start on requests.
 */
using UnityEngine;

public class UIMenuFriendList : MenuRootController
{
	public UITabFriendList		m_tabFriendList;
	public UITabRequestList		m_tabRequestList;
	public UITabSearchFriend	m_tabSearchFriend;
	public UITabSocialActivities	m_tabSocialActivities;
	public UISprite m_spHighlight1;
	public UISprite m_spHighlight2;
	public UISprite m_spHighlight3;
	public UISprite m_spHighlight4;

	public void Initialize()
	{
		m_tabFriendList.Initialize();
	}

	public void InitializeRequestList()
	{
		m_tabFriendList.m_tabPage.isChecked = false;
		m_tabSearchFriend.m_tabPage.isChecked = false;
		m_tabSocialActivities.m_tabPage.isChecked = false;
		m_tabRequestList.m_tabPage.isChecked = true;
		m_spHighlight1.enabled = false;
		m_spHighlight2.enabled = true;
		m_spHighlight3.enabled = false;
		m_spHighlight4.enabled = false;
		m_tabRequestList.Initialize();
	}

	private void OnFriend()
	{
		// Returning early keeps a re-click on the current tab from initializing it again, which
		// for the friends tab could mean another server request.
		if (m_tabFriendList.m_tabPage.isChecked)
			return;
		m_tabFriendList.m_tabPage.isChecked = true;
		m_spHighlight1.enabled = true;
		m_spHighlight2.enabled = false;
		m_spHighlight3.enabled = false;
		m_spHighlight4.enabled = false;
		m_tabFriendList.Initialize();
	}

	private void OnRequest()
	{
		if (m_tabRequestList.m_tabPage.isChecked)
			return;
		m_tabRequestList.m_tabPage.isChecked = true;
		m_spHighlight1.enabled = false;
		m_spHighlight2.enabled = true;
		m_spHighlight3.enabled = false;
		m_spHighlight4.enabled = false;
		m_tabRequestList.Initialize();
	}

	private void OnSearch()
	{
		if (m_tabSearchFriend.m_tabPage.isChecked)
			return;
		m_tabSearchFriend.m_tabPage.isChecked = true;
		m_spHighlight1.enabled = false;
		m_spHighlight2.enabled = false;
		m_spHighlight3.enabled = true;
		m_spHighlight4.enabled = false;
		m_tabSearchFriend.Initialize();
	}

	private void OnSocialActivities()
	{
		if (m_tabSocialActivities.m_tabPage.isChecked)
			return;
		m_tabSocialActivities.m_tabPage.isChecked = true;
		m_spHighlight1.enabled = false;
		m_spHighlight2.enabled = false;
		m_spHighlight3.enabled = false;
		m_spHighlight4.enabled = true;
		m_tabSocialActivities.Initialize();
	}

	private void OnBack()
	{
		Unload();
	}
}
