using System;

/// <summary>
/// The one instance of a plain class, made on first use (menus, managers, settings).
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T s_instance;

    public static T ins
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new T();
            }
            return s_instance;
        }
    }

    public static T GetInstance()
    {
        return ins;
    }

    public static bool HasInstance
    {
        get { return s_instance != null; }
    }

    /// <summary>
    /// Drops the instance; the next use makes a new one.
    /// </summary>
    public static void ResetInstance()
    {
        s_instance = null;
    }
}
