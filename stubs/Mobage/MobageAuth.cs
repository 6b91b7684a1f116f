// Stand-in for the Mobage SDK's OAuth step (MobageAuth.authorizeToken): the signed-in user
// authorizes the temporary token the game got from its server, and the SDK answers with the
// verifier the game then trades for a token credential.
// The verifier is "<userId>-<8 hex digits of FNV-1a(userId + "|" + token)>", so a server can
// read the user id before the first '-' and check the rest against the token it issued.

using System.Globalization;

public static class MobageAuth
{
    public static void authorizeToken(string token, AuthCallBackLib.OnSuccess onSuccess, AuthCallBackLib.OnError onError)
    {
        MobageUser user = MobageSession.CurrentUser;
        if (user == null)
        {
            if (onError != null)
            {
                onError(MobageSession.NotSignedIn());
            }
            return;
        }
        if (string.IsNullOrEmpty(token))
        {
            if (onError != null)
            {
                onError(new MobageError(400, "oauth_token is empty"));
            }
            return;
        }

        string verifier = user.id + "-" + MobageSession.Fnv1a(user.id + "|" + token).ToString("x8", CultureInfo.InvariantCulture);
        if (onSuccess != null)
        {
            onSuccess(verifier);
        }
    }
}
