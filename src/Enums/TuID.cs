/// <summary>
/// Tutorial ids as ints, for the calls that take an int.
/// </summary>
public static class TuID
{
    // after the beginner guide, a player who has not had the first tutorial before a mission (tutorialIndex 0)
    // is led to it by the client tutorial that opens MenuTutorial (BGBC_LeadToGacha)
    public const int CreateRole = (int)Tutorial.LeadToGacha;
}
