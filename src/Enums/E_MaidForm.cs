/// <summary>
/// A maid's form, the index of her picture (MaidConfigure.GetSpriteName): a new maid is in the normal form (0, no
/// voice), evolving raises it (the result screens show an evolution when the form grows).
/// </summary>
public enum E_MaidForm
{
    Normal = 0,
    Evolved = 1,
    Completed = 2,
}
