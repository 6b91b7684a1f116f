/// <summary>
/// How the player takes on an assist boss (area.socbossHandler.attack, "nType"):
/// an attack paid with SP or with an item, a charge paid with SP or with an item.
/// </summary>
public enum LootType
{
    InstanceMaid,
    InstanceItem,
    CharityMaid,
    CharityItem,
}
