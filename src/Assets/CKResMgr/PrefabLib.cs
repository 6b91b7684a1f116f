/*
 * Lists prefabs and the resource paths each depends on. The lists are serialised to protobuf, and
 * array properties that copy to and from those lists carry them to JSON; CKResMgr.LocalPrefabLib
 * reads this from protobuf bytes.
 */
using System.Collections.Generic;
using ProtoBuf;
using CodeTitans.JSon;

/* Protogen don't support property and array type. */
[JSonSerializable]
[ProtoContract]
public class PrefabResInfo
{
    [ProtoMember(1)]
    [JSonMember]
    public string m_resPath;
    [ProtoMember(2)]
    public List<string> m_dependencies = new List<string>();

    /// <summary>
    /// The getter returns a new array, so editing it leaves m_dependencies unchanged; the setter
    /// replaces the list's contents.
    /// </summary>
    [JSonMember]
    public string[] m_dependencies_js
    {
        get
        {
            return m_dependencies.ToArray();
        }
        set
        {
            m_dependencies.Clear();
            m_dependencies.AddRange(value);
        }
    }
}

[JSonSerializable]
[ProtoContract]
public class PrefabLib
{
    [ProtoMember(1)]
    public List<PrefabResInfo> m_resInfos = new List<PrefabResInfo>();

    [JSonMember]
    public PrefabResInfo[] m_resInfos_js
    {
        get
        {
            return m_resInfos.ToArray();
        }
        set
        {
            m_resInfos.Clear();
            m_resInfos.AddRange(value);
        }
    }

	/*Enumerate all the resource the prefab needs.*/
    private List<string> GetPrefabResList(string prefabName)
    {
        // Returns the first entry whose path matches exactly. A found entry's own list is
        // returned, while an unknown prefab gets a fresh empty list.
        PrefabResInfo resInfo = m_resInfos.Find(x => x.m_resPath == prefabName);
        return resInfo != null ? resInfo.m_dependencies : new List<string>();
    }
}
