/// <summary>
/// The rarity of a maid (MaidConfigure.rarity).
/// </summary>
public enum E_MaidRarity
{
    Noraml = 1,
}
