using UnityEngine;

/// <summary>
/// The game's settings: which servers it talks to, and the debug switches. The fields can be set at run time
/// (the debug console sets GATE_IP; MobageClient sets GATE_IP/GATE_PORT from the server list).
/// </summary>
public class GameDefine : Singleton<GameDefine>
{
    /// <summary>Whether sign-in and billing go through the Mobage SDK.</summary>
    public bool MOBAGE = false;

    public bool SHOW_CHEAT = false;
    public bool SHOW_FPS = false;
    public bool SHOW_CKDEBUG = false;

    /// <summary>The gate server (Pomelo) that hands out the connector.</summary>
    public string GATE_IP = "127.0.0.1";
    public int GATE_PORT = 3014;

    /// <summary>The Mobage auth server (Pomelo).</summary>
    public string AUTH_IP = "127.0.0.1";
    public int AUTH_PORT = 3014;

    /// <summary>The bundle servers: a folder of this machine read through file://.</summary>
    public string[] BUNDLE_SERVER_PATH_ROOT_LIST = new string[]
    {
        "file://" + Application.dataPath + "/BundleServer/",
    };
}
