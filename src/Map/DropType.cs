/// <summary>
/// The kind of a stage's drop or bonus. 1 to 4 (maid, gold, item, PVP chip) the world map reads as
/// plain numbers, as EDropItemType numbers them; the kinds it names follow.
/// </summary>
public enum DropType
{
    Coin = 5,   // 马车币
    Fp = 6,     // 友情点
    Gacha = 7,  // 扭蛋券
    BuyAp = 8,  // AP
    Bp = 9,     // BP
}
