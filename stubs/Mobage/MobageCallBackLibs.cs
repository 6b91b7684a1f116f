// Stand-in for the Mobage SDK's callback holders: static classes whose nested delegate types
// the game constructs from its own methods and passes to the SDK calls
// (MobagePlatform.addLoginListener, MobageAuth.authorizeToken, MobagePeople.getCurrentUser,
// MobageBankDebit).

public static class AddLoginCallBackLib
{
    public delegate void onLoginComplete(string userId);
    public delegate void onLoginRequired();
    public delegate void onCancel();
    public delegate void onError(MobageError error);
}

public static class AuthCallBackLib
{
    public delegate void OnSuccess(string verifier);
    public delegate void OnError(MobageError error);
}

public static class PeopleUserCallBackLib
{
    public delegate void OnSuccess(MobageUser user);
    public delegate void OnError(MobageError error);
}

public static class BankTranDlgCmpCallBackLib
{
    public delegate void OnSuccess(MobageTransaction transaction);
    public delegate void OnError(MobageError error);
    public delegate void OnCancel();
}
