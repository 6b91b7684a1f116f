/// <summary>
/// The tutorials, numbered as TutorialManager.TutorialNode.m_id, the clients' StartInClient ids and the tutorials
/// table's ids are (the guide's chapters open MenuMissionStart.Show(1) to Show(4)).
/// </summary>
public enum Tutorial
{
    CreateRole = 1,
    GameTarget = 2,
    GetNewMaids = 3,
    BattleAndStrengthen = 4,
    Gacha = 5,
    Shop = 6,
    Formation = 7,
    Carriage = 8,
    Alchemy = 9,
    BattleItem = 10,
    MaidTrigger4 = 11,
    SoulGive = 17,
    SoulCombine = 18,
    PVP = 19,
    Temple = 20,
    Activity = 21,
    Sweep = 22,
    Tower = 23,
    TowerQB = 24,
    CollectAndEnhance = 25,
    LeadToGacha = 26,
}
