/// <summary>
/// Collection list node whose collected state is forced true by s_collectAll, and is otherwise
/// asked of the player profile for the collection menu's current form.
/// </summary>
public class MaidColNode : CKListNode
{
    public static bool s_collectAll = false;

    public bool m_isCollected
    {
        get
        {
            if (s_collectAll)
            {
                return true;
            }


            return Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.IsCollected(m_maidInfo.CachedConf, Singleton<MenuMaidCollection>.ins.m_menuCtrl.CurForm);
        }
    }

    public MaidInfo m_maidInfo;
    public bool m_isSelected;
}
