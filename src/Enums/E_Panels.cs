/// <summary>
/// The formula panel as the int ShowPanel takes.
/// </summary>
public static class E_Panels
{
    public const int FormulaDetail = (int)E_FacilityType.FORMULA;
}
