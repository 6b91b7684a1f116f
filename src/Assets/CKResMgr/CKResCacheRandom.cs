/*
 * Keeps at most a fixed number of resource paths loaded through the shared CKResMgr. Once the
 * cache is full, a randomly chosen tracked path is evicted and unloaded before a new one is
 * admitted, and repeated paths stay where they are.
 */
using System;
using UnityEngine;

public class CKResCacheRandom
{
    private int m_size;
    public System.Collections.Generic.List<string> m_resList;
    public CKResCacheRandom(int capacity)
    {
        m_size = capacity < 1 ? 1 : capacity;
        m_resList = new System.Collections.Generic.List<string>();
    }
    public void AsyncLoad(string path, System.Action<CKResMgr.CKRes> onLoaded, System.Type instanceType = null, string fileFormat = ".unity3d", CKResMgr.E_AsyncLoadOptions options = CKResMgr.E_AsyncLoadOptions.None)
    {
        if (!m_resList.Contains(path))
        {
            // if the cache is full
            if (m_resList.Count >= m_size)
            {
                // Unity's integer Range excludes its upper bound, so index0 is always a valid
                // index. Eviction runs before Add, so the new path is never its own victim.
                int index0 = UnityEngine.Random.Range(0, m_resList.Count);
                string path0 = m_resList[index0];
                m_resList.RemoveAt(index0);
                CKResMgr.ins.Unload(path0);
            }
            m_resList.Add(path);
        }
        CKResMgr.ins.AsyncLoad(path, onLoaded, instanceType, fileFormat, options);
    }
    public void Clear()
    {
        while (m_resList.Count > 0)
        {
            string path0 = m_resList[0];
            m_resList.RemoveAt(0);
            CKResMgr.ins.Unload(path0);
        }
    }
}
