/// <summary>
/// Ranking types (the nType of rank.rankHandler requests, the PINFO_RankType texts).
/// </summary>
public enum ERankingCategory
{
    Tower = 13,
    Nightmare = 14,
}
