/*
 * Keeps a game-wide clock. Before the first SyncTime it reports the device's DateTime.Now.
 * Afterwards it reports the server time it was given plus the real seconds elapsed since then,
 * refreshed every half second. Static helpers convert between that second count and DateTime,
 * applying a shared offset.
 */
using System;
using UnityEngine;

public class ServerTime : MonoSingleton<ServerTime>
{
    /// <summary>
    /// The offset is subtracted in CPPTime2DateTime and added back in DateTime2CPPTime, so the two
    /// conversions invert each other apart from truncation. With offset 3600, cppTime 3600 becomes
    /// 1970-01-01 00:00:00.
    /// </summary>
    static int SERVER_TIME_OFFSET = 0;
    public static DateTime CPP_TIME_0 = new DateTime(1970, 1, 1, 0, 0, 0);
    DateTime m_now;
    float m_syncTimeStamp = 0;
    DateTime m_syncDateTime;
    bool m_isSynced = false;

    public static DateTime Now
    {
        get
        {
            // m_now only advances on UpdateTime ticks, so after syncing, Now can lag real time by
            // up to half a second.
            return ins.m_isSynced ?
                ins.m_now :
                DateTime.Now;
        }
    }

    protected override void OnAwake()
    {
        m_now = DateTime.Now;
        m_syncTimeStamp = Time.realtimeSinceStartup;
        m_syncDateTime = m_now;
    }

    void Start()
    {
        // The random initial delay of 0–0.5 s staggers the first tick, and the immediate
        // UpdateTime call fills m_now at once.
        InvokeRepeating("UpdateTime",
            0.5f * UnityEngine.Random.value,
            0.5f);
        UpdateTime();
    }
    
    void UpdateTime()
    {
        float elapsed = Time.realtimeSinceStartup - m_syncTimeStamp;
        m_now = m_syncDateTime.AddSeconds(elapsed);
    }

    /// <summary>
    /// Resets the anchor pair (realtime stamp plus DateTime) that UpdateTime measures elapsed
    /// seconds from.
    /// </summary>
    public void SyncTime(int cppTime)
    {
        m_now = CPPTime2DateTime(cppTime);

        m_syncTimeStamp = Time.realtimeSinceStartup;
        m_syncDateTime = m_now;
        m_isSynced = true;
    }

    public static void SetTimeOffset(int timeOffset)
    {
        SERVER_TIME_OFFSET = timeOffset;
    }

    public static DateTime CPPTime2DateTime(int cppTime)
    {
        return CPP_TIME_0.AddSeconds(cppTime - SERVER_TIME_OFFSET);
    }

    public static int DateTime2CPPTime(DateTime dt)
    {
        return (int)(dt - CPP_TIME_0).TotalSeconds + SERVER_TIME_OFFSET;
    }
}
