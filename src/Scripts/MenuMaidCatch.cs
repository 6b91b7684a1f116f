/// <summary>
/// Opens the capture menu and passes the card IDs, contract counts and optional battle result to
/// its controller; the constants are the contract item IDs.
/// </summary>
public class MenuMaidCatch : MenuBase<MenuMaidCatch>
{
    public const int SMALL_CONTACT_ID = 40;
    public const int BIG_CONTACT_ID = 41;

    public UIMenuMaidCatch m_menuCtrl;
    
    public void Show(int[] maidCardIDs, int bigContractCount = 0, int smallContractCount = 1, BattleResult battleResult = null)
    {
        Show(true);
        m_menuCtrl = Controller as UIMenuMaidCatch;
        m_menuCtrl.Initialize(maidCardIDs, bigContractCount, smallContractCount, battleResult);
    }
}
