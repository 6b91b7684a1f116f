/// <summary>
/// The page the world map shows (UIMenuWorldMap.CurrType): the same numbers as ExploreType.
/// </summary>
public enum E_WorldMapType
{
    Activity = 4,
}
