/// <summary>
/// A yes/no column of the configure tables.
/// </summary>
public enum E_BinaryChoice
{
    False = 0,
    True = 1,
}
