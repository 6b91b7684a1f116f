/*
 * Confirmation box for finishing an alchemy pot at once, paid in either gold or friendship points.
 * The MenuBase wrapper shows the menu and passes the player's balances, the pot and a callback to
 * its UIAlchemyFinishRightNowBox controller, which redraws the prices every second. Either pay
 * button hides the box, and the callback then receives true for gold or false for points. If the
 * balance is below the price outside the tutorial, only an error message appears instead.
 */
using UnityEngine;

/// <summary>
/// Class : AlchemyFinishRightNowBox
/// Description : 煉金完成立即完成提示框类
/// </summary>
public class AlchemyFinishRightNowBox : MenuBase<AlchemyFinishRightNowBox>
{
    public UIAlchemyFinishRightNowBox m_menuCtrl = null;

    public override bool IsFullScreen
    {
        get
        {
            return false;
        }
    }

    public void Show(int myGold, int myPoint, AlchemyPotInfo alchemyPotInfo, 
        System.Action<bool> OnCostGold)
    {
        base.Show(true);
        // With "as", m_menuCtrl is null unless this menu's controller is a
        // UIAlchemyFinishRightNowBox.
        m_menuCtrl = this.Controller as UIAlchemyFinishRightNowBox;
        m_menuCtrl.Initiate(myGold, myPoint, alchemyPotInfo, OnCostGold);
    }
}

public class UIAlchemyFinishRightNowBox : MenuRootController
{
    public UILabel mLabelTitle = null;
    public UILabel mLabelContent = null;

    private System.Action<bool> m_OnCostGold = null;

    private int mMyGold;
    private int mMyPoint;
    private AlchemyPotInfo mAlchemyPotInfo;

    public void Initiate(int myGold, int myPoint, AlchemyPotInfo alchemyPotInfo, System.Action<bool> OnCostGold)
    {
        mMyGold = myGold;
        mMyPoint = myPoint;
        mAlchemyPotInfo = alchemyPotInfo;
        mLabelTitle.text = string.Empty;
        m_OnCostGold = OnCostGold;
        // Repaints at once and then every second, so the prices shown follow whatever the pot's
        // cost getters return over time; the balances stay the values passed in.
        InvokeRepeating("RepaintContent", 0, 1);
    }

    void RepaintContent()
    {
        mLabelContent.text = string.Format(Localization.instance.Get("pam_finish_confirm_title"), mMyGold, mMyPoint)
        + "\n\n" +string.Format(Localization.instance.Get("pam_finish_confirm_content"), mAlchemyPotInfo.GetGoldFinishAlchemy(), mAlchemyPotInfo.GetFriendshipPointFinishAlchemy());
    }

    void OnButtonGoldClick()
    {
        Hide();
        // During the tutorial the balance check is skipped, and the callback runs even when the
        // player cannot afford the price.
        if (mMyGold < mAlchemyPotInfo.GetGoldFinishAlchemy() && !Singleton<TutorialManager>.ins.IsInTutorial)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("pam_finish_confirm_error_gold"),
                string.Empty, UIWidget.Pivot.Center, null);
            return;
        }
        if (m_OnCostGold != null)
        {
            m_OnCostGold(true);
        }
    }

    void OnButtonPointClick()
    {
        Hide();
        if (mMyPoint < mAlchemyPotInfo.GetFriendshipPointFinishAlchemy() && !Singleton<TutorialManager>.ins.IsInTutorial)
        {
            Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("pam_finish_confirm_error_point"),
                string.Empty, UIWidget.Pivot.Center, null);
            return;
        }
        if (m_OnCostGold != null)
        {
            m_OnCostGold(false);
        }
    }

    void OnButtonCloseClick()
    {
        Hide();
        // Closing destroys the object, which also ends the repeating repaint; the callback is not
        // invoked.
        Destroy(gameObject);
    }
}
