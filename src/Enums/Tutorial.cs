/// <summary>
/// The tutorials, numbered as TutorialManager.TutorialNode.m_id and the clients' StartInClient ids are.
/// </summary>
public enum Tutorial
{
    CreateRole = 0,
    GameTarget = 1,
    GetNewMaids = 2,
    BattleAndStrengthen = 3,
    Gacha = 4,
    Shop = 5,
    Formation = 6,
    Carriage = 7,
    Alchemy = 8,
    BattleItem = 9,
    MaidTrigger4 = 10,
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
