/// <summary>
/// The alchemy panel as the int ShowPanel takes.
/// </summary>
public static class METALLURGE_PANEL
{
    public const int ALCHEMY = (int)E_FacilityType.MAIN;
}
