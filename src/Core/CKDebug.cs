using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game debug log: lines and watched objects, shown on screen when GameDefine.SHOW_CKDEBUG is on
/// (FPS draws them), and written to the log.
/// </summary>
public static class CKDebug
{
    private const int MAX_LINES = 20;
    private static readonly List<string> s_lines = new List<string>();
    private static readonly Dictionary<string, object> s_infos = new Dictionary<string, object>();

    public static void Log(object message)
    {
        Debug.Log(message);
        AddLine(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
        AddLine(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
        AddLine(message);
    }

    /// <summary>
    /// Watches an object: its text is shown under the name.
    /// </summary>
    public static void AddInfo(object obj, string name)
    {
        lock (s_lines)
        {
            s_infos[name] = obj;
        }
    }

    public static void AddMap(string name, object obj)
    {
        AddInfo(obj, name);
    }

    /// <summary>
    /// What the debug view shows: the watched objects, then the last lines.
    /// </summary>
    public static List<string> Lines
    {
        get
        {
            lock (s_lines)
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, object> kv in s_infos)
                {
                    lines.Add(kv.Key + ": " + (kv.Value == null ? "null" : kv.Value.ToString()));
                }
                lines.AddRange(s_lines);
                return lines;
            }
        }
    }

    private static void AddLine(object message)
    {
        lock (s_lines)
        {
            s_lines.Add(message == null ? "null" : message.ToString());
            if (s_lines.Count > MAX_LINES)
            {
                s_lines.RemoveAt(0);
            }
        }
    }
}
