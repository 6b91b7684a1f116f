/*
 * Keeps at most a fixed number of resource paths loaded through the shared CKResMgr, ordered from
 * least to most recently requested. A new path past capacity evicts and unloads the front entry,
 * while a repeated path moves to the back.
 */
using System;

public class CKResCacheLRU
{
    private int m_size;
    public System.Collections.Generic.List<string> m_resList;
    public CKResCacheLRU(int capacity)
    {
        m_size = capacity < 1 ? 1 : capacity;
        m_resList = new System.Collections.Generic.List<string>();
    }
    public void AsyncLoad(string path, System.Action<CKResMgr.CKRes> onLoaded, System.Type instanceType = null, string fileFormat = ".unity3d", CKResMgr.E_AsyncLoadOptions options = CKResMgr.E_AsyncLoadOptions.None)
    {
        // Example with capacity 2 holding [a, b]: requesting a gives [b, a]; requesting c then
        // gives [b, a, c], so b is removed and unloaded.
        int index = m_resList.IndexOf(path);
        if (index == -1)
        {
            m_resList.Add(path);
            // if the cache size is full
            if (m_resList.Count > m_size)
            {
                string path0 = m_resList[0];
                m_resList.RemoveAt(0);
                CKResMgr.ins.Unload(path0);
            }
        }
        else
        {
            m_resList.RemoveAt(index);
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
