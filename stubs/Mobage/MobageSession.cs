// Stand-in for the Mobage SDK's signed-in session (internal to the stand-in).
// The local user is named by the environment variable MOBAGE_USER (default "player1");
// the user id is a 9-digit number derived from that name (FNV-1a hash), so the same name
// always gives the same id and the game can parse it as an int (StateInitServerList does).
// Sign-in happens when the game first listens for the login (MobagePlatform.addLoginListener)
// and lasts for the life of the process.

using System;
using System.Globalization;
using System.Text;

internal static class MobageSession
{
    internal const string UserSettingName = "MOBAGE_USER";
    internal const string DefaultUserName = "player1";

    private static MobageUser _currentUser;

    internal static bool IsSignedIn
    {
        get { return _currentUser != null; }
    }

    internal static MobageUser CurrentUser
    {
        get { return _currentUser; }
    }

    internal static MobageUser SignIn()
    {
        if (_currentUser == null)
        {
            string name = Environment.GetEnvironmentVariable(UserSettingName);
            if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
            {
                name = DefaultUserName;
            }
            name = name.Trim();
            _currentUser = new MobageUser
            {
                id = UserIdFor(name),
                displayName = name
            };
            MobageLog.Write("signed in as " + _currentUser.displayName + " (id " + _currentUser.id + ")");
        }
        return _currentUser;
    }

    internal static string UserIdFor(string name)
    {
        uint hash = Fnv1a(name);
        return (100000000u + hash % 900000000u).ToString(CultureInfo.InvariantCulture);
    }

    internal static uint Fnv1a(string text)
    {
        uint hash = 2166136261u;
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        for (int i = 0; i < bytes.Length; i++)
        {
            hash ^= bytes[i];
            hash = unchecked(hash * 16777619u);
        }
        return hash;
    }

    internal static MobageError NotSignedIn()
    {
        return new MobageError(401, "not logged in to Mobage");
    }
}

internal static class MobageLog
{
    internal static void Write(string message)
    {
        Console.WriteLine("[Mobage] " + message);
    }
}
