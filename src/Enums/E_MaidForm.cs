/// <summary>
/// A maid's form, the index of her picture (MaidConfigure.GetSpriteName): the first set is the completed form.
/// </summary>
public enum E_MaidForm
{
    Completed = 0,
    Evolved = 1,
    Normal = 2,
}
