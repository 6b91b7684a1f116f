using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The list of asset bundles on the bundle server (BundleInfo.bytes), with their MD5s: a bundle is
/// downloaded again when the local file's MD5 differs from the server's.
/// </summary>
[ProtoContract]
public class BundleInfo
{
    [ProtoMember(1)]
    public int version;

    [ProtoMember(2)]
    public List<BundleMeta> metaList = new List<BundleMeta>();

    public BundleMeta Find(string path)
    {
        foreach (BundleMeta meta in metaList)
        {
            if (meta.path == path)
            {
                return meta;
            }
        }
        return null;
    }

    public bool Contains(string path)
    {
        return Find(path) != null;
    }

    /// <summary>
    /// Whether the local copy (of this MD5) must be downloaded again: the server has the bundle under
    /// another MD5.
    /// </summary>
    public bool ShouldDownloadBundle(string path, string localMD5)
    {
        BundleMeta meta = Find(path);
        return meta != null && meta.md5 != localMD5;
    }
}
