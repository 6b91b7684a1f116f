/*
 * Fills the PVP rank grid with one UIFriendInfoUsedPVPRank row per friend, ranks rows by their
 * array position, and can scroll the list to a given row. A null array counts as empty.
 */
using AssemblyCSharp;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;

public class UIFriendListUsedPVPRank : MonoBehaviour 
{
    public UIGrid m_playerGrid;

    public Transform m_prototype;

    public UIDraggablePanel m_draggablePanel;

    public List<UIFriendInfoUsedPVPRank> m_uiFriendInfoList = new List<UIFriendInfoUsedPVPRank>();

    public List<FriendInfo> m_friendInfoList = new List<FriendInfo>();

	public void SetFriends(FriendInfo[] friends)
	{
		m_uiFriendInfoList.Clear();
		m_friendInfoList.Clear();
		
		int n_friends = friends != null ? friends.Length : 0;
		
        Transform transPlayerInfos = m_playerGrid.transform;
        MonoUtil.SetChildCount(transPlayerInfos, m_prototype, n_friends);

        for (int i = 0; i < n_friends; ++i)
        {
            Transform transPlayerInfo = transPlayerInfos.GetChild(i);
            transPlayerInfo.gameObject.SetActive(true);

            UIFriendInfoUsedPVPRank uiPlayerInfo = transPlayerInfo.GetComponent<UIFriendInfoUsedPVPRank>();
            m_uiFriendInfoList.Add(uiPlayerInfo);

            FriendInfo friendInfo = friends[i];

            // A null entry keeps its row active and listed in m_uiFriendInfoList but gets no data
            // or rank, so the two lists then differ in length.
            if (friendInfo == null)
            {
                continue;
            }
            m_friendInfoList.Add(friendInfo);
            uiPlayerInfo.SetFriendInfo(friendInfo);
            // Rank is position plus one, so index 10 gets 11, a value SetRank handles specially.
            uiPlayerInfo.SetRank(i + 1);
        }

        m_playerGrid.repositionNow = true;
    }

    public void JumpToIndex(int index)
    {
        // Turns a row index into a 0..1 scroll fraction over the rows; e.g. index 5 with 11 rows
        // gives 5 / 10 = 0.5, and indexes past the last row clamp to 1.
        float amount = Mathf.Clamp01((float)index / (float)(m_uiFriendInfoList.Count - 1));

        StartCoroutine(JumpToIndexNextFrame(amount));
    }

    private IEnumerator JumpToIndexNextFrame(float amount)
    {
        // Waits one frame before scrolling, so the reposition flagged in SetFriends can happen
        // first.
        yield return null;

        m_draggablePanel.SetDragAmount(0.0f, amount, false, false);
    }
}
