/*
 * Controller for the ladder record menu: lists the messages in the friend list with no detail
 * buttons, shows a no-activity label when there are none, and unloads the menu on back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class UIMenuPVPLadderRecord : MenuRootController
{
    public UIFriendList m_friendList;

    public UILabel m_lbNoActivity;
    public void Initialize(List<FriendMessageInfo> messageInfos)
    {
        m_friendList.SetFriends(messageInfos.ToArray(), E_FriendDetailButtons.None);

        m_lbNoActivity.enabled = messageInfos.Count < 1;
    }

    private void OnBack()
    {
        Unload();
    }
}
