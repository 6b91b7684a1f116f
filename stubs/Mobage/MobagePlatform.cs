// Stand-in for the Mobage SDK's platform entry (MobagePlatform): the game registers its login
// listener and its dashboard listener here. The stand-in signs in the local user (see
// MobageSession) and reports the login to the listener at once, from the call, with the
// user id, as the SDK reports a completed login. There is no dashboard here, so the dashboard
// listener is never called.

using System;

public static class MobagePlatform
{
    public static void addLoginListener(AddLoginCallBackLib.onLoginComplete onLoginComplete,
                                        AddLoginCallBackLib.onLoginRequired onLoginRequired,
                                        AddLoginCallBackLib.onCancel onCancel,
                                        AddLoginCallBackLib.onError onError)
    {
        MobageUser user = MobageSession.SignIn();
        if (onLoginComplete != null)
        {
            onLoginComplete(user.id);
        }
    }

    public static void addDashBoardListener(Action onDashBoardClosed)
    {
        // No dashboard is ever shown by the stand-in: nothing to report.
    }
}
