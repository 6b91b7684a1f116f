/// <summary>
/// 女仆编成菜单(前排、连携、道具)
/// </summary>
public class MenuMaidFormation : MenuBase<MenuMaidFormation>
{
    public UIMenuMaidFormation m_menuCtrl;

    public void Show(E_FormationCategory category)
    {
        // The non-tutorial path passes a null tutorial player and forwards the category unchanged.
        Show(null, category);
    }

    // 新手引导(前排、连携)：探索编成，引导用的玩家数据优先(没有时是本地玩家)
    public void ShowTutorial()
    {
        // If mTutorialPlayer is null, this call is identical to Show(E_FormationCategory.Explore).
        Show(SingletonProvider<DataCenter>.Instance.mTutorialPlayer, E_FormationCategory.Explore);
    }

    // 新手引导(道具)：同样的探索编成，引导随后解锁道具页签
    public void ShowTutorial2()
    {
        // This delegates to ShowTutorial without change, so both tutorial entry points open the
        // same Explore formation.
        ShowTutorial();
    }

    private void Show(PlayerInfo tutorialPlayer, E_FormationCategory category)
    {
        // The menu is shown first and then its Controller is cast. A failed cast leaves m_menuCtrl
        // null, and the Initialize call below then throws.
        Show(true);
        m_menuCtrl = Controller as UIMenuMaidFormation;
        m_menuCtrl.Initialize(tutorialPlayer, category);
    }
}
