/*
 * Keeps one static instance per script type T. On first use, ins or GetInstance makes a GameObject
 * that survives scene loads and adds T to it; the prefab overload instantiates a Resources prefab
 * instead. Awake and OnDestroy register and release the instance, so a copy placed in a scene also
 * becomes it.
 */
using UnityEngine;

/// <summary>
/// The one instance of a script, on a GameObject of its own that lives through scene loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T s_instance;
    private Transform m_cachedTrans;

    public static T ins
    {
        get { return GetInstance(); }
    }

    public static bool HasInstance
    {
        get { return s_instance != null; }
    }

    public static T GetInstance()
    {
        if (s_instance == null)
        {
            GameObject go = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(go);
            T comp = go.AddComponent<T>();
            // AddComponent runs Awake at once, which already sets s_instance; this check keeps
            // that value instead of overwriting it.
            if (s_instance == null)
            {
                s_instance = comp;
            }
        }
        return s_instance;
    }

    /// <summary>
    /// Makes the instance from a prefab under Resources.
    /// </summary>
    public static T GetInstance(string prefabPath)
    {
        if (s_instance == null)
        {
            GameObject prefab = Resources.Load(prefabPath) as GameObject;
            GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(typeof(T).Name);
            go.name = typeof(T).Name;
            DontDestroyOnLoad(go);
            T comp = go.GetComponent<T>();
            if (comp == null)
            {
                comp = go.AddComponent<T>();
            }
            s_instance = comp;
        }
        return s_instance;
    }

    public Transform CachedTrans
    {
        get
        {
            if (m_cachedTrans == null)
            {
                m_cachedTrans = transform;
            }
            return m_cachedTrans;
        }
    }

    private void Awake()
    {
        if (s_instance == null)
        {
            // The first Awake wins; a later copy keeps running but is not what ins returns.
            s_instance = (T)this;
        }
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    private void OnDestroy()
    {
        // Only the registered instance clears the field, so destroying a stray copy leaves ins
        // pointing at the live one.
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}
