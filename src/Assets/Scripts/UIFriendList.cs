/*
 * Fills a grid with one UIFriendInfo row per friend or per friend message, sizing the grid's
 * children from a prototype. Two parallel lists keep each row's component and its FriendInfo at
 * the same index. ResetPosition springs the list back to the local position captured in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFriendList : MonoBehaviour
{
	public UIGrid m_friendGrid;

	public Transform m_prototype;

	public List<UIFriendInfo> m_uiFriendInfoList = new List<UIFriendInfo>();

	public List<FriendInfo> m_friendInfoList = new List<FriendInfo>();

	private Vector3 m_localPos;

	private void Awake()
	{
		this.m_localPos = base.transform.localPosition;
	}

	public void SetFriends(FriendInfo[] friends, E_FriendDetailButtons buttons)
	{
		this.m_uiFriendInfoList.Clear();
		this.m_friendInfoList.Clear();
		// A null array counts as zero entries, so the grid is sized to 0.
		int num = (friends != null) ? friends.Length : 0;
		Transform transform = this.m_friendGrid.transform;
		MonoUtil.SetChildCount(transform, this.m_prototype, num);
		for (int i = 0; i < num; i++)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive(true);
			UIFriendInfo component = child.GetComponent<UIFriendInfo>();
			this.m_uiFriendInfoList.Add(component);
			FriendInfo friendInfo = friends[i];
			this.m_friendInfoList.Add(friendInfo);
			component.SetFriendInfo(friendInfo, buttons, 1);
		}
		// Asks the NGUI grid to lay out the rows again.
		this.m_friendGrid.repositionNow = true;
	}

	public void SetFriends(FriendMessageInfo[] messages, E_FriendDetailButtons buttons)
	{
		this.m_uiFriendInfoList.Clear();
		this.m_friendInfoList.Clear();
		int num = (messages != null) ? messages.Length : 0;
		Transform transform = this.m_friendGrid.transform;
		MonoUtil.SetChildCount(transform, this.m_prototype, num);
		for (int i = 0; i < num; i++)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive(true);
			UIFriendInfo component = child.GetComponent<UIFriendInfo>();
			this.m_uiFriendInfoList.Add(component);
			FriendMessageInfo friendMessageInfo = messages[i];
			// Stores the message's friend, so m_friendInfoList holds FriendInfo in both overloads.
			this.m_friendInfoList.Add(friendMessageInfo.friend);
			component.SetFriendInfo(friendMessageInfo, buttons);
		}
		this.m_friendGrid.repositionNow = true;
	}

	public void ResetPosition()
	{
		// Returns to the position saved in Awake, with spring strength 1000.
		SpringPanel.Begin(base.gameObject, this.m_localPos, 1000f);
	}
}
