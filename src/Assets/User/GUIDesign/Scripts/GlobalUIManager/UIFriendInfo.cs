/*
 * Shows one row of the PVP rank list: name, maid icon, score and a rank label, with separate
 * highlight styling for ranks 1, 2 and 3. A worship click sends m_friendInfo's database ID, so
 * SetFriendInfo must have run with a non-null friend first. Before sending the worship request,
 * the row records the local player's money. When the reply arrives, it compares the returned money
 * with the recorded amount to report the gain, then hides the worship button.
 */
using UnityEngine;

public class UIFriendInfoUsedPVPRank : MonoBehaviour
{
	public UILabel m_lbName;
    
	public UITexture m_texMaid;
	
	public UIButton m_btnWorship;

    public UILabel m_labRank;

    public UILabel m_labScore;

    public UISprite m_spTopThreeBg;

    public UITexture m_texTopThreeIcon;

    public UISprite m_spTopThreeIconBG;

    public FriendInfo m_friendInfo;

	/// <summary>
	/// Money recorded just before the worship request; the reply's money minus this value is the
	/// reward reported.
	/// </summary>
	public int m_moneyBeforeWorship;
    
	public void SetFriendInfo(FriendInfo friend_info)
	{
		// A null friend leaves the row showing whatever it showed before.
		if (friend_info == null)
        {
            return;
        }

        m_friendInfo = friend_info;
		
		m_lbName.text = friend_info.sName;
		
		// CachedMaid must be non-null here.
		UIMaidIcon128.SetTexture(m_texMaid, friend_info.CachedMaid.SpriteName);

        m_labScore.text = string.Format(Localization.instance.Get("PVPLadder_Score"), friend_info.nValueX);
	}

    public void SetRank(int relative_rank)
    {
        // Relative rank 11 takes its number from the rank menu's stored response instead of the
        // row position; e.g. with a stored rank of 57, the label reads the localized rank text
        // followed by ":57".
        if (relative_rank == 11)
        {
            m_labRank.text = Localization.instance.Get("PVPLadder_Rank") + ":" + Singleton<MenuPVPRank>.ins.m_menuCtrl.m_resp.rank;
        }
        else
        {
            m_labRank.text = Localization.instance.Get("PVPLadder_Rank") + ":" + relative_rank;
        }

        // Only rank 1 shows the worship button. Ranks 1 to 3 each turn on the highlight
        // background, rank icon and frame with their own colour, texture and sprite. Other ranks
        // leave these widgets as they are.
        if (relative_rank == 1)
        {
            m_btnWorship.gameObject.SetActive(true);
            
            m_spTopThreeBg.gameObject.SetActive(true);
            m_spTopThreeBg.color = new Color32(225, 229, 82, 255);
            
            m_texTopThreeIcon.gameObject.SetActive(true);
            // Loaded from a Resources path; the "as" cast yields null if the asset is not a
            // Texture.
            Texture texTopThreeIconFirst = Resources.Load("PVPRankTopThreeIcon/FirstNumIcon") as Texture;
            m_texTopThreeIcon.mainTexture = texTopThreeIconFirst;
            
            m_spTopThreeIconBG.gameObject.SetActive(true);
            m_spTopThreeIconBG.spriteName = "frame_rank1";
            
            
        }
        else if (relative_rank == 2)
        {
            m_spTopThreeBg.gameObject.SetActive(true);
            m_spTopThreeBg.color = new Color32(255, 255, 255, 255);
            
            m_texTopThreeIcon.gameObject.SetActive(true);
            Texture texTopThreeIconSecond = Resources.Load("PVPRankTopThreeIcon/SecondNumIcon") as Texture;
            m_texTopThreeIcon.mainTexture = texTopThreeIconSecond;
            
            m_spTopThreeIconBG.gameObject.SetActive(true);
            m_spTopThreeIconBG.spriteName = "frame_rank2";
            
        }
        else if (relative_rank == 3)
        {
            m_spTopThreeBg.gameObject.SetActive(true);
            m_spTopThreeBg.color = new Color32(181, 217, 253, 255);
            
            m_texTopThreeIcon.gameObject.SetActive(true);
            Texture texTopThreeIconThird = Resources.Load("PVPRankTopThreeIcon/ThirdNumIcon") as Texture;
            m_texTopThreeIcon.mainTexture = texTopThreeIconThird;
            
            m_spTopThreeIconBG.gameObject.SetActive(true);
            m_spTopThreeIconBG.spriteName = "frame_rank3";
        }
        
    }

    private void OnButtonClickWorship(GameObject go)
    {
 
        m_moneyBeforeWorship = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.money;

        // In the local connection state nothing is sent, so no reply comes back and the button
        // stays shown.
        if (MonoSingleton<WWWConnect>.ins.State != E_ConnectionState.Local)
        {
            SimpleJson.JsonObject obj = new SimpleJson.JsonObject();
            obj.Add("nID", m_friendInfo.nDBID);
            MonoSingleton<WWWConnect>.ins.Request("area.pvpHandler.worship", obj, E_SignalType.OnPlayerChange, OnRequestWorshipComp);
        }
    }

    private void OnRequestWorshipComp(SimpleJson.JsonObject data)
    {
        // On an error reply the handler returns early and the worship button stays shown.
        if (data.StandardErrorHandler())
        {
            return;
        }

        Debug.Log("request worship response is " + data);

        RespPlayerChange resp = SerializerExtension.FromJSonString<RespPlayerChange>(data.ToString());

        // Example: 1200 recorded and 1500 in the reply gives 300 in the success message; a zero or
        // negative difference shows no message, but the button is still hidden.
        int money_delta = resp.profile.money - m_moneyBeforeWorship;

        if (money_delta > 0)
        {
            Singleton<MenuMessageBox>.ins.Show(
                                      string.Format(Localization.instance.Get("PVPLadder_WorshipSuccess"), money_delta));
        }

        m_btnWorship.gameObject.SetActive(false);
    }
}
