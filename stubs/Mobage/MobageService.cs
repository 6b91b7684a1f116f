// Stand-in for the Mobage SDK's service calls (MobageService): the bank UI, where a user would
// buy Mobage coins, and the coin balance. No coins can be bought here: the bank UI closes at
// once (its callback is called from the call), and getBalance answers "0" (the balance as a
// decimal string), unless a test set another with MobageBilling.SetBalanceForTest.

using System;
using System.Globalization;

public static class MobageService
{
    public static void showBankUI(Action onDismiss)
    {
        MobageLog.Write("showBankUI: no bank here, closed");
        if (onDismiss != null)
        {
            onDismiss();
        }
    }

    public static void getBalance(Action<string> onSuccess, Action<MobageError> onError)
    {
        if (MobageSession.CurrentUser == null)
        {
            if (onError != null)
            {
                onError(MobageSession.NotSignedIn());
            }
            return;
        }
        if (onSuccess != null)
        {
            onSuccess(MobageBilling.Balance.ToString(CultureInfo.InvariantCulture));
        }
    }
}
