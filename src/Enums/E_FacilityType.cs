/// <summary>
/// The panels of the alchemy facility (MetallurgePanelManager.ShowPanel).
/// </summary>
public enum E_FacilityType
{
    MAIN = 0,
    FORMULA = 1,
}
