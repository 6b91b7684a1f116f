/// <summary>
/// A maid's form, the index of her picture (MaidConfigure.GetSpriteName) and of her collection entry
/// (UIMenuMaidCollection: beast, orc, human): she is born in the normal form and grows to the completed (human) one.
/// </summary>
public enum E_MaidForm
{
    Normal = 0,
    Evolved = 1,
    Completed = 2,
}
