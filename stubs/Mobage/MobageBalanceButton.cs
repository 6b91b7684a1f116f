// Stand-in for the Mobage SDK's balance button (a native overlay showing the coin balance):
// the stand-in draws nothing, it only keeps whether the button is shown and where.

using UnityEngine;

public static class MobageBalanceButton
{
    private static Rect _frame;

    public static bool BalanceButtonStatus { get; private set; }

    public static void initWithFrame(Rect frame)
    {
        _frame = frame;
        BalanceButtonStatus = true;
        MobageLog.Write("balance button shown at " + _frame + " (balance " + MobageBilling.Balance + ")");
    }

    public static void DismissWithFrame()
    {
        BalanceButtonStatus = false;
        MobageLog.Write("balance button dismissed");
    }
}
