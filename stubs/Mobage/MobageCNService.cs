// Stand-in for the Mobage China SDK's menubar service (MobageCNService): the floating Mobage
// menubar's position and visibility. The stand-in draws no menubar; it logs what was asked.

public static class MobageCNService
{
    public static void setMenubarPosition(string position)
    {
        MobageLog.Write("menubar position " + position);
    }

    public static void setMenubarVisibility(string visible)
    {
        MobageLog.Write("menubar visible " + visible);
    }
}
