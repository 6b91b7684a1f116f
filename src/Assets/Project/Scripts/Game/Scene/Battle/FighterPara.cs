/// <summary>
/// Holds a single integer seat value for a fighter.
/// </summary>
public class FighterPara
{
    public int seat;
}
