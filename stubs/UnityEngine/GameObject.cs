// Stand-in for the Unity engine: GameObject, its components, its active flag, messages and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        static readonly List<GameObject> s_scene = new List<GameObject>();

        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;        // a prefab loaded from Resources: it takes no part in the frame loop
        internal bool m_isPlaceholder;  // made by Resources for a prefab: adding a component wires its null fields
        internal int m_placeholderDepth;
        internal bool m_dontDestroyOnLoad;

        public int layer { get; set; }
        public string tag { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            tag = "Untagged";
            m_isAsset = asAsset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!asAsset) s_scene.Add(this);
        }

        internal static List<GameObject> SceneObjects() { return new List<GameObject>(s_scene); }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_destroyed) return false;
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        internal bool InScene { get { return !m_isAsset && !m_destroyed; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            List<KeyValuePair<GameObject, bool>> before = Engine.ActiveStates(this);
            m_activeSelf = value;
            Engine.ApplyActiveChanges(before);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in m_transform.AllInTree()) t.gameObject.SetActive(state);
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        // ---- components ----
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_transform;
            Component c = NewComponent(componentType);
            c.m_gameObject = this;
            m_components.Add(c);
            if (m_isPlaceholder) Engine.WirePlaceholderFields(c, m_placeholderDepth);
            if (InScene) Engine.OnComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>A new component as Unity makes a script: by its parameterless constructor; a script that
        /// declares only constructors with parameters is made without one, its base classes' set up.</summary>
        static Component NewComponent(Type t)
        {
            const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            if (t.GetConstructor(any, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(t, true);
            object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            for (Type b = t.BaseType; b != null; b = b.BaseType)
            {
                System.Reflection.ConstructorInfo ctor = b.GetConstructor(any, null, Type.EmptyTypes, null);
                if (ctor != null) { ctor.Invoke(c, null); break; }
            }
            return (Component)c;
        }
        public Component AddComponent(string className)
        {
            Type t = Engine.FindType(className);
            if (t == null) { Debug.LogError("AddComponent: no script named " + className); return null; }
            return AddComponent(t);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (c.GetType().Name == type && !c.m_destroyed) return c;
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add(c);
            return list.ToArray();
        }
        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (c is T && !c.m_destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            foreach (Transform t in m_transform.AllInTree())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            foreach (Transform t in m_transform.AllInTree())
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents(type));
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            foreach (Transform t in m_transform.AllInTree())
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        public bool CompareTag(string t) { return tag == t; }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = m_transform; t != null; t = t.parent) any |= Engine.Deliver(t.gameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (Transform t in m_transform.AllInTree())
                if (t.gameObject.activeInHierarchy) any |= Engine.Deliver(t.gameObject, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in s_scene)
            {
                if (!go.activeInHierarchy) continue;
                if (slash < 0) { if (go.name == first) return go; continue; }
                if (go.m_transform.parent != null || go.name != first) continue;
                Transform t = go.m_transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_scene) if (go.activeInHierarchy && go.tag == tag) list.Add(go);
            return list.ToArray();
        }

        // ---- life ----
        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            if (m_transform.parent != null) m_transform.parent.RemoveChild(m_transform);
            DestroyTree();
        }

        void DestroyTree()
        {
            foreach (Transform child in new List<Transform>(m_transform.m_children)) child.gameObject.DestroyTree();
            foreach (Component c in new List<Component>(m_components)) Engine.DestroyComponent(c, false);
            m_destroyed = true;
            s_scene.Remove(this);
        }

        internal static void DestroySceneForLoad()
        {
            foreach (GameObject go in new List<GameObject>(s_scene))
                if (!go.m_destroyed && go.m_transform.parent == null && !go.m_dontDestroyOnLoad) go.DestroyNow();
        }

        internal override Object CloneObject()
        {
            Dictionary<Object, Object> map;
            return CloneWithMap(out map);
        }

        internal GameObject CloneWithMap(out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            GameObject copy = CloneShell(map, null);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component src = pair.Key as Component;
                if (src != null && !(src is Transform)) Engine.CopySerializedFields(src, (Component)pair.Value, map);
            }
            return copy;
        }

        GameObject CloneShell(Dictionary<Object, Object> map, Transform parent)
        {
            GameObject copy = new GameObject(name, true);
            copy.m_isAsset = false;
            copy.layer = layer;
            copy.tag = tag;
            copy.m_activeSelf = m_activeSelf;
            copy.m_isPlaceholder = m_isPlaceholder;
            copy.m_placeholderDepth = m_placeholderDepth;
            copy.hideFlags = hideFlags;
            map[this] = copy;
            map[m_transform] = copy.m_transform;
            copy.m_transform.localPosition = m_transform.localPosition;
            copy.m_transform.localRotation = m_transform.localRotation;
            copy.m_transform.localScale = m_transform.localScale;
            if (parent != null) { copy.m_transform.m_parent = parent; parent.m_children.Add(copy.m_transform); }
            foreach (Component c in m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component cc = NewComponent(c.GetType());
                cc.m_gameObject = copy;
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)cc).m_enabled = b.m_enabled;
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in m_transform.m_children) child.gameObject.CloneShell(map, copy.m_transform);
            return copy;
        }

        /// <summary>Puts a fresh clone into the scene and gives its scripts Awake and OnEnable.</summary>
        internal void ActivateClone()
        {
            foreach (Transform t in m_transform.AllInTree()) { t.gameObject.m_isAsset = false; s_scene.Add(t.gameObject); }
            foreach (Transform t in m_transform.AllInTree())
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in new List<Component>(t.gameObject.m_components)) Engine.OnComponentAdded(c);
        }
    }
}
