/// <summary>
/// The kind of an item an alchemy formula can give (FormulaConfigure.ItemNType).
/// </summary>
public enum ITEM_TYPE
{
}
