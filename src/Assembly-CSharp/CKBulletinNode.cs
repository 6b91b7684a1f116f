/// <summary>
/// List node holding one bulletin and whether it is selected.
/// </summary>
public class CKBulletinNode : CKListNode {
    public CKBulletin m_info;

    public bool m_isSelected;
}
