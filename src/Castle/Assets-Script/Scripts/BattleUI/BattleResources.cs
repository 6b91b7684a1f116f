/*
 * Looks up Unity resources by logical name. ResNode entries set in the inspector map a name to a
 * Resources path, and Load finds the node by name and loads its path as the requested type. The
 * name table is built by the first lookup, so entries added to m_resNodes afterwards are not seen.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResources : MonoBehaviour
{
    //--------------------------------------------------------------------------
    // Public.
    //--------------------------------------------------------------------------
    
	[System.Serializable]
    public class ResNode
    {
        public string m_name;
        public string m_path;
        
        public ResNode()
        {
            m_name = "NoName";
            m_path = string.Empty;
        }
    }      
    
    
    /// <summary>
    /// Inspector-edited list. When two nodes share a name, the first one wins and the later ones
    /// are only logged.
    /// </summary>
    public List<ResNode> m_resNodes = new List<ResNode>();
    
    // The resource lib.
    Dictionary<string, ResNode> m_resLib = new Dictionary<string, ResNode>();  
     
    // Intialize the res lib.
    void Initialize()
    {
        foreach (ResNode node in m_resNodes)
        {
            if (m_resLib.ContainsKey(node.m_name))
            {
                Debug.LogWarning("Resource node key duplicated: " + node.m_name);
                continue;
            }
            m_resLib.Add(node.m_name, node);
        }
        
        _initialized = true;
    }
        
    // Get the resource node.
    ResNode GetResNode(string resName)
    {
        // The table is built once, and _initialized stays true afterwards. A null resName makes
        // ContainsKey throw ArgumentNullException.
        if (!_initialized)
            Initialize();
        
        if (!m_resLib.ContainsKey(resName))
            return null;
        
        return m_resLib[resName];
    }
    
    //
    // * T Load(string resName)
    //
    // Parameters :
    //		resName - UI resource name.
    //
    // Description :
    //		You may call this API to request a UI object.
    //
    public T Load<T>(string resName) where T : class
    {
        ResNode node = GetResNode(resName);
        if (node == null) 
        {
            Debug.LogWarning("Resource node not found : " + resName);
            return null;
        }
        
        // A node left at its defaults has an empty path, so it loads nothing.
        if (string.IsNullOrEmpty(node.m_path))
        {
            Debug.LogWarning("Node path is empty : " + resName);
            return null;
        }
        
        // Resources.Load is filtered by typeof(T). A missing asset logs a warning, and null is
        // returned through the cast.
        Object obj = Resources.Load(node.m_path, typeof(T));
        if (obj == null)
        {
            Debug.LogWarning("Invalid resource path : " + node.m_path);
        }

		return obj as T;
    }
    
    bool _initialized;    
}
