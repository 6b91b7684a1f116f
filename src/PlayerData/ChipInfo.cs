/*
 * Owned fragment count for one PVP maid configuration, with the configuration row looked up lazily
 * by configid.
 */
using System;
using CodeTitans.JSon;
using UnityEngine;

/// <summary>
/// 玩家拥有的PVP女仆碎片 (PVPMaid.xls 的一行 + 数量)
/// </summary>
[JSonSerializable]
public class ChipInfo
{
    [JSonMember]
    public int configid;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int amount;

    //本地属性
    private PVPMaidConfigure m_cachedConf = null;

    // 缓存配置表信息
    public PVPMaidConfigure CachedConf
    {
        get
        {
            if (m_cachedConf == null)
            {
                // A failed lookup leaves the cache null, so each later access searches again and
                // logs the error again.
                m_cachedConf = StaticConfigure.ins.pvpMaidConf.Find(x => x.id == configid);
                if (m_cachedConf == null) Debug.LogError("Chip not found: " + configid);
            }
            return m_cachedConf;
        }
    }

    // 玩家等级未达到解锁等级时锁定
    public bool IsLocked(int playerLevel)
    {
        return playerLevel < CachedConf.unlockLv;
    }
}
