/*
 * Owned amount of one item configuration, with its configuration row cached on first access.
 */
using System;
using CodeTitans.JSon;
using UnityEngine;

/// <summary>
/// 玩家拥有的道具 (item.xls 的一行 + 数量)
/// </summary>
[JSonSerializable]
public class ItemInfo
{
    [JSonMember]
    public int configid;
    [JSonMember(SuppressThrowWhenMissing = true)]
    public int amount;

    //本地属性
    private ItemConfigure m_cachedConf = null;

    // 缓存配置表信息
    public ItemConfigure CachedConf
    {
        get
        {
            if (m_cachedConf == null)
            {
                m_cachedConf = StaticConfigure.ins.items.Find(x => x.ItemId == configid);
                if (m_cachedConf == null) Debug.LogError("Item not found: " + configid);
            }
            return m_cachedConf;
        }
    }

    public void ClearCacheInfo()
    {
        // Forces the next CachedConf access to search the item table again, which matters once
        // configid has changed.
        m_cachedConf = null;
    }
}
