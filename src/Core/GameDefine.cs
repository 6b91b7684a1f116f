using System.IO;
using UnityEngine;

/// <summary>
/// The game's settings: which servers it talks to, and the debug switches. The fields can be set at run time
/// (the debug console sets GATE_IP; MobageClient sets GATE_IP/GATE_PORT from the server list).
/// </summary>
public class GameDefine : Singleton<GameDefine>
{
    /// <summary>Whether sign-in and billing go through the Mobage SDK (on where the MOBAGE environment variable is 1).</summary>
    public bool MOBAGE = System.Environment.GetEnvironmentVariable("MOBAGE") == "1";

    public bool SHOW_CHEAT = false;
    public bool SHOW_FPS = false;
    public bool SHOW_CKDEBUG = false;

    /// <summary>The gate server (Pomelo) that hands out the connector.</summary>
    public string GATE_IP = "127.0.0.1";
    public int GATE_PORT = ServerPort;

    /// <summary>The Mobage auth server (Pomelo).</summary>
    public string AUTH_IP = "127.0.0.1";
    public int AUTH_PORT = ServerPort;

    /// <summary>The analytics (DMP) server, host:port: the stand-in game server answers it.</summary>
    public string DMP_HOST = "127.0.0.1:" + ServerPort;

    /// <summary>The port of the servers on this machine: GAME_SERVER_PORT in the environment, else 3014.</summary>
    public static int ServerPort
    {
        get
        {
            int port;
            return int.TryParse(System.Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port) ? port : 3014;
        }
    }

    /// <summary>The bundle servers: the checkout's BundleServer folder, read through file://.</summary>
    public string[] BUNDLE_SERVER_PATH_ROOT_LIST = new string[]
    {
        "file://" + FindBundleServerFolder() + "/",
    };

    /// <summary>
    /// The BundleServer folder of the checkout the program runs from (the nearest one above it).
    /// </summary>
    public static string FindBundleServerFolder()
    {
        for (DirectoryInfo dir = new DirectoryInfo(Application.dataPath); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "BundleServer");
            if (Directory.Exists(candidate))
            {
                return candidate;
            }
        }
        return Path.Combine(Application.dataPath, "BundleServer");
    }
}
