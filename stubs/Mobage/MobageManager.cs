// Stand-in for the Mobage SDK's Android activity setup (MobageManager.InitActivity): there is no activity here.
public static class MobageManager
{
    public static void InitActivity()
    {
    }
}
