/*
 * Search tab: the button sends the trimmed name to the server, and the reply replaces the results,
 * which are listed with an apply button.
 */
using UnityEngine;

/// <summary>
/// 好友界面：按名字搜索玩家并申请好友
/// </summary>
public class UITabSearchFriend : MonoBehaviour
{
    public UITabPage m_tabPage;
    public UIInput m_input;
    public UIFriendList m_friendList;
    public UILabel m_lbNoResult;

    private FriendInfo[] m_results = new FriendInfo[0];

    public void Initialize()
    {
        m_input.text = string.Empty;
        m_results = new FriendInfo[0];
        UpdateMenu();
        // Hidden after the reset, so the empty message appears only after a search has returned
        // nothing.
        m_lbNoResult.enabled = false;
    }

    private void OnSearchFriend(GameObject go)
    {
        string name = m_input.text.Trim();
        // Names made only of spaces are also rejected, since the text is trimmed first.
        if (string.IsNullOrEmpty(name))
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("FRND_InputIsEmpty"));
            return;
        }

        SimpleJson.JsonObject requestData = new SimpleJson.JsonObject();
        requestData.Add("sName", name);
        MonoSingleton<WWWConnect>.ins.Request("area.friendHandler.searchFriend", requestData, E_SignalType.OnFriend, OnSearchResp);
    }

    private void OnSearchResp(SimpleJson.JsonObject data)
    {
        if (ErrorCodeExtension.StandardErrorHandler(data))
            return;
        FriendResponse resp = data.ToString().FromJSonString<FriendResponse>();
        // Results with nConfigID 0 are left out.
        m_results = resp.friends.FindAll(x => x.nConfigID != 0);
        UpdateMenu();
        m_lbNoResult.enabled = m_results.Length < 1;
    }

    private void UpdateMenu()
    {
        m_friendList.SetFriends(m_results, E_FriendDetailButtons.Apply);
        m_friendList.ResetPosition();
    }
}
