/// <summary>
/// Tutorial ids as ints, for the calls that take an int.
/// </summary>
public static class TuID
{
    public const int CreateRole = (int)Tutorial.CreateRole;
}
