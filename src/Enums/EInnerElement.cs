/// <summary>
/// The nature of a battle NPC (BattleNPC nature column): its element.
/// </summary>
public enum EInnerElement
{
    Air = 1,
    Water = 2,
    Earth = 3,
}
