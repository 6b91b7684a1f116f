// Stand-in for the Mobage SDK's people API (MobagePeople.getCurrentUser): answers, from the
// call, with the signed-in user's id and display name (the requested field list does not
// change what the stand-in knows), or an error when nobody is signed in.

using System.Collections.Generic;

public static class MobagePeople
{
    public static void getCurrentUser(List<string> fields, PeopleUserCallBackLib.OnSuccess onSuccess, PeopleUserCallBackLib.OnError onError)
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
        if (onSuccess != null)
        {
            onSuccess(new MobageUser { id = user.id, displayName = user.displayName });
        }
    }
}
