using UnityEngine;

/// <summary>
/// Reports the player's milestones that the knock-knock missions count: starting the game, changing the
/// battle spell once, clearing a dungeon once, getting a 5-star maid.
/// </summary>
public static class ExecuteKnockKnockMission
{
    public static void KnockStartGame()
    {
        Report("StartGame");
    }

    public static void ModifyOnceBarrage()
    {
        Report("ModifyOnceBarrage");
    }

    public static void FinishOncePurgatory()
    {
        Report("FinishOncePurgatory");
    }

    public static void Get5StarMaid()
    {
        Report("Get5StarMaid");
    }

    private static void Report(string mission)
    {
        Debug.Log("KnockKnockMission: " + mission);
    }
}
