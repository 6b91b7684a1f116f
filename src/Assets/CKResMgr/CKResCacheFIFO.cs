/// <summary>
/// Keeps at most a fixed number of resource paths loaded through the shared CKResMgr. When a new
/// path overflows the queue, the earliest admitted path is unloaded. A repeated path is neither
/// reordered nor admitted again, and Clear unloads every path it tracks.
/// </summary>
public class CKResCacheFIFO
{
    private int m_size;
    private System.Collections.Generic.Queue<string> m_resQueue;
    public CKResCacheFIFO(int capacity)
    {
        // A capacity below 1 becomes 1, so a capacity of 0 still keeps the most recent path.
        m_size = capacity < 1 ? 1 : capacity;
        m_resQueue = new System.Collections.Generic.Queue<string>(m_size);
    }
    public void AsyncLoad(string path, System.Action<CKResMgr.CKRes> onLoaded, System.Type instanceType = null, string fileFormat = ".unity3d", CKResMgr.E_AsyncLoadOptions options = CKResMgr.E_AsyncLoadOptions.None)
    {
        if (!m_resQueue.Contains(path))
        {
            m_resQueue.Enqueue(path);
            if (m_resQueue.Count > m_size)
            {
                string path0 = m_resQueue.Dequeue();
                CKResMgr.ins.Unload(path0);
            }
        }
        CKResMgr.ins.AsyncLoad(path, onLoaded, instanceType, fileFormat, options);
    }
    public void Clear()
    {
        while (m_resQueue.Count > 0)
        {
            string path = m_resQueue.Dequeue();
            CKResMgr.ins.Unload(path);
        }
    }
}
