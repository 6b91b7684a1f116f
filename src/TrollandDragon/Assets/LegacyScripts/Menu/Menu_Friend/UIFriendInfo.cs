/*
 * Friend entry widget that fills only the labels, textures and sprites that are assigned from a
 * FriendInfo and skips the rest, so one script can drive differently built rows and panels. The
 * message overload fills the friend fields first, then the message type, text and age. The stored
 * friend and button set are reused when the maid is clicked to open the detail menu.
 */
using UnityEngine;

public class UIFriendInfo : MonoBehaviour
{
    public UILabel m_lbName;

    public UILabel m_lbLevel;

    public UILabel m_lbFriendPoint;

    public UITexture m_texMaid;

    public UILabel m_lbMaidLevel;

    public UISprite m_sprElement;

    public UIGrid m_starGrid;

    public UIMaidAttributes m_maidAttributes;

    public UILabel m_lbFriendCount;

    public UILabel m_lbLastLogin;

    // Alchemy
    public UIWidget m_wdtAlchemy;

    // FriendMessage
    public UILabel m_lbMessageType;
    public UILabel m_lbMessage;
    public UILabel m_lbMessageDate;

    // MenuFriendDetail
    public UITexture m_texMaid512;
    public UILabel m_lbPKWin;
    public UILabel m_lbPKLose;

    public UISprite m_spSelect;

    public FriendInfo m_friendInfo;

    // Menu Friend Detail
    public E_FriendDetailButtons m_buttons;

    /// <summary>
    /// Base friendship points differ for friends and strangers. A friendPointScale other than 1
    /// appends a yellow multiplier.
    /// </summary>
    public void SetFriendInfo(FriendInfo friendInfo, E_FriendDetailButtons buttons, int friendPointScale = 1)
    {
        m_friendInfo = friendInfo;
        m_buttons = buttons;
        if (m_lbName != null)
        {
            m_lbName.text = m_friendInfo.sName;
        }
        if (m_lbLevel != null)
        {
            m_lbLevel.text = "Lv " + m_friendInfo.nLv;
        }
        if (m_lbFriendPoint != null)
        {
            m_lbFriendPoint.text = Localization.instance.Get("pam_friendship_point") + " " + (m_friendInfo.bFriend ? StaticConfigure.ins.playerAttr.friendPoint : StaticConfigure.ins.playerAttr.strangerPoint);
            if (friendPointScale != 1)
            {
                // The bracketed codes are UILabel colour markup that tint the multiplier yellow.
                m_lbFriendPoint.text += "[FFFF00] x " + friendPointScale + "[-]";
            }
        }
        if (m_texMaid != null)
        {
            UIMaidIcon128.SetTexture(m_texMaid, m_friendInfo.CachedMaid.SpriteName);
        }
        if (m_lbMaidLevel != null)
        {
            m_lbMaidLevel.text = "Lv " + m_friendInfo.nCaptainLv;
        }
        if (m_sprElement != null)
        {
            m_sprElement.spriteName = MaidExtension.GetNatureSpriteName(m_friendInfo.CachedMaid.CachedConf.Nature);
            m_sprElement.MakePixelPerfect();
        }
        if (m_starGrid != null)
        {
            UIMaidDetails.SetMaidStar(m_starGrid, m_friendInfo.CachedMaid.CachedConf.rarity, m_friendInfo.CachedMaid.CachedConf.canSoulCombine);
        }
        if (m_maidAttributes != null)
        {
            m_maidAttributes.SetMaid(m_friendInfo.CachedMaid);
        }
        if (m_lbFriendCount != null)
        {
            m_lbFriendCount.text = string.Format(
                Localization.instance.Get("FRND_FriendCount"),
                m_friendInfo.nFriendCount,
                StaticConfigureExtension.Find<PlayerLevelConfigure>(StaticConfigure.ins.playerLevels, x => x.level == Mathf.Clamp(m_friendInfo.nLv, 1, PlayerInfo.MaxLevel)).maxFriend);
        }
        if (m_lbLastLogin != null)
        {
            // The last login is a server timestamp converted with CPPTime2DateTime and shown as
            // the time elapsed until now.
            var ago = ServerTime.Now - ServerTime.CPPTime2DateTime((int)m_friendInfo.nLastLogin);
            m_lbLastLogin.text = string.Format(
                Localization.instance.Get("FRND_LastLogin"),
                ago.LocalizedShortStringAgo());
        }
        if (m_wdtAlchemy != null)
        {
            // The alchemy marker shows for any non-zero alchemy state.
            m_wdtAlchemy.enabled = m_friendInfo.alchemyState != 0;
        }
        if (m_texMaid512 != null)
        {
            UIMaidIcon512.SetTexture(m_texMaid512, m_friendInfo.CachedMaid.SpriteName);
        }
        if (m_lbPKWin != null)
        {
            m_lbPKWin.text = m_friendInfo.nPKWin.ToString();
        }
        if (m_lbPKLose != null)
        {
            m_lbPKLose.text = m_friendInfo.nPKLose.ToString();
        }
        // Every fill clears the selection highlight.
        SetSelection(false);
    }

    public void SetFriendInfo(FriendMessageInfo messageInfo, E_FriendDetailButtons buttons)
    {
        SetFriendInfo(messageInfo.friend, buttons);
        if (m_lbMessageType != null)
        {
            // nType 0 is labelled as a message; any other type is labelled as an alchemy assist.
            m_lbMessageType.text = messageInfo.nType == 0 ? Localization.instance.Get("FRND_Message") : Localization.instance.Get("FRND_AlchemyAssist");
        }
        if (m_lbMessage != null)
        {
            // Only type 1 treats words as a localization key; other types show the text as it is.
            m_lbMessage.text = messageInfo.nType == 1 ? Localization.instance.Get(messageInfo.words) : messageInfo.words;
        }
        if (m_lbMessageDate != null)
        {
            m_lbMessageDate.text = (ServerTime.Now - ServerTime.CPPTime2DateTime(messageInfo.nTime)).LocalizedShortStringAgo();
        }
    }

    public void SetSelection(bool flag)
    {
        if (m_spSelect != null)
        {
            m_spSelect.enabled = flag;
        }
    }

    /// <summary>
    /// Opens the friend detail menu with the friend and buttons from the last SetFriendInfo call.
    /// </summary>
    private void OnMaidClicked(GameObject go)
    {
        Singleton<MenuFriendDetail>.ins.Show(m_friendInfo, m_buttons);
    }
}
