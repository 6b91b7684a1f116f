/// <summary>
/// Menu entry type for role creation; it adds nothing to MenuBase.
/// </summary>
public class MenuRoleCreate : MenuBase<MenuRoleCreate>
{
}
