/// <summary>
/// The kind of a level on the world map: the StageType column of the scene table
/// (GameStageData.GetStageType / GetLevelCount count 1, 4, 5 and 6 as the story map's levels).
/// </summary>
public enum ExploreType
{
    NormalType = 1,     // 主线
    ActivityType = 4,   // 活动
    MarketType = 5,     // 集市
    SPVPType = 6,       // 神殿 PVP
}
