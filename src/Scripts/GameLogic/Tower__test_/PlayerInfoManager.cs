/*
 * Holds the local player's shared state in a single Singleton instance: the player record, the
 * mission, branch and tower engines, and assist, PVP, guard and detail data. The three engines and
 * AssistBossData are created along with the manager and have no setters, so every caller works on
 * the same instances. LocalPlayer, AssistInfo and PlayerDetails stay null until something assigns
 * them.
 */
using UnityEngine;
using CodeTitans.JSon;
using ProtoBuf;

public class PlayerInfoManager : Singleton<PlayerInfoManager>
{
    private PlayerInfo m_localPlayer;
    private CMissionEngine m_missionEngine = new CMissionEngine();
    private CBranchEngine m_branchEngine = new CBranchEngine();
    private CTowerEngine m_towerEngine = new CTowerEngine();

    private AssistBossData m_assistBossData = new AssistBossData();

    private FriendInfo m_assistInfo;

    private PVPInfo m_pvpInfo = new PVPInfo();
    private GuardInfo m_guardInfo = new GuardInfo();
    private PlayerDetails m_playerDetails;

    /// <summary>
    /// Null until assigned. CTowerEngine.GetTowerNewTips tests it for null before it reads the
    /// profile.
    /// </summary>
    public PlayerInfo LocalPlayer
    {
        get { return m_localPlayer; }
        set { m_localPlayer = value; }
    }

    public CMissionEngine MissionEngine
    {
        get { return m_missionEngine; }
    }

    public CBranchEngine BranchEngine
    {
        get { return m_branchEngine; }
    }

    public CTowerEngine TowerEngine
    {
        get { return m_towerEngine; }
    }

    public AssistBossData AssistBossData
    {
        get { return m_assistBossData; }
    }

    public FriendInfo AssistInfo
    {
        get { return m_assistInfo; }
        set { m_assistInfo = value; }
    }

    public PVPInfo PVPInfo
    {
        get { return m_pvpInfo; }
        set { m_pvpInfo = value; }
    }

    public GuardInfo GuardInfo
    {
        get { return m_guardInfo; }
        set { m_guardInfo = value; }
    }

    public PlayerDetails PlayerDetails
    {
        get { return m_playerDetails; }
        set { m_playerDetails = value; }
    }
}
