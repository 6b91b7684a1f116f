// Stand-in for the Unity engine's player loop: the frame loop the host drives, the life-cycle calls made by
// reflection (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines, Invoke,
// SendMessage delivery, scene loading, and the placeholder wiring of prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static readonly List<Object> s_destroyAtEnd = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_destroyLater = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static readonly object s_mainThreadQueueLock = new object();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
            public bool cancelled;
        }

        /// <summary>Asked to set up a scene by name (Application.LoadLevel); the host fills it.</summary>
        public static Action<string> SceneLoader;
        /// <summary>Whether RunFrames waits in real time to hold Application.targetFrameRate.</summary>
        public static bool Paced = true;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        internal static float RealTime { get { return (float)s_clock.Elapsed.TotalSeconds; } }

        // ---------------------------------------------------------------- the frame loop
        /// <summary>Runs n frames, paced at Application.targetFrameRate when Paced is set.</summary>
        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++)
            {
                double start = s_clock.Elapsed.TotalMilliseconds;
                Frame();
                if (!Paced) continue;
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                double wait = 1000.0 / fps - (s_clock.Elapsed.TotalMilliseconds - start);
                if (wait > 0) Thread.Sleep((int)wait);
            }
        }

        /// <summary>One frame: Start, Update, coroutines and Invokes, LateUpdate, OnGUI, then the destroys.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.BeginFrame(RealTime);
            Input.BeginFrame();

            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour b in live)
            {
                if (!IsRunning(b) || b.m_started) continue;
                b.m_started = true;
                object r = Call(b, "Start", null);
                IEnumerator e = r as IEnumerator;
                if (e != null) StartCoroutine(b, e, "Start");
            }
            foreach (MonoBehaviour b in live) if (IsRunning(b) && b.m_started) Call(b, "Update", null);
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour b in LiveBehaviours()) if (IsRunning(b) && b.m_started) Call(b, "LateUpdate", null);
            GUI.BeginFrame();
            foreach (MonoBehaviour b in LiveBehaviours()) if (IsRunning(b)) Call(b, "OnGUI", null);
            GUI.EndFrame();
            RunEndOfFrameCoroutines();
            Input.EndFrame();

            for (int i = s_destroyLater.Count - 1; i >= 0; i--)
                if (s_destroyLater[i].Value <= Time.time) { s_destroyAtEnd.Add(s_destroyLater[i].Key); s_destroyLater.RemoveAt(i); }
            List<Object> doomed = new List<Object>(s_destroyAtEnd);
            s_destroyAtEnd.Clear();
            foreach (Object o in doomed) if (o) o.DestroyNow();

            if (s_pendingLevel != null)
            {
                string level = s_pendingLevel;
                s_pendingLevel = null;
                GameObject.DestroySceneForLoad();
                Application.loadedLevelName = level;
                if (SceneLoader != null) SceneLoader(level);
            }
        }

        /// <summary>Ends the running program's scene in this process, as quitting the player does: every object
        /// (those kept through loads too) is destroyed and nothing is left pending, so the host can start again.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.SceneObjects())
                if (!go.m_destroyed && go.m_transform.parent == null) go.DestroyNow();
            s_destroyAtEnd.Clear();
            s_destroyLater.Clear();
            s_invokes.Clear();
            s_pendingLevel = null;
            QuitRequested = false;
        }

        static string s_pendingLevel;
        internal static void LoadLevel(string name) { s_pendingLevel = name; }

        static bool IsRunning(MonoBehaviour b)
        {
            return !b.m_destroyed && b.m_awoken && b.m_enabled && b.m_gameObject != null && b.m_gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.SceneObjects())
                foreach (Component c in go.m_components)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null) list.Add(b);
                }
            return list;
        }

        // ---------------------------------------------------------------- life-cycle calls
        static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            string key = type.FullName + ":" + name + ":" + maxParams;
            MethodInfo found;
            lock (s_methods)
            {
                if (s_methods.TryGetValue(key, out found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= maxParams && !m.IsGenericMethodDefinition)
                        {
                            if (found == null || m.GetParameters().Length > found.GetParameters().Length) found = m;
                        }
                s_methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls a script's method by name as Unity does; an exception is logged and the frame goes on.</summary>
        static object Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m == null) return null;
            return CallMethod(b, m, arg);
        }

        static object CallMethod(object target, MethodInfo m, object arg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new object[] { Convert(arg, ps[0]) };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        static object Convert(object arg, ParameterInfo p)
        {
            if (arg == null && p.ParameterType.IsValueType) return Activator.CreateInstance(p.ParameterType);
            return arg;
        }

        internal static object InvokeByName(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 1);
            if (m == null) return null;
            return CallMethod(b, m, value);
        }

        /// <summary>SendMessage: calls the method on every script of the object; true when one had it.</summary>
        internal static bool Deliver(GameObject go, string methodName, object value)
        {
            bool any = false;
            foreach (Component c in new List<Component>(go.m_components))
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.m_destroyed) continue;
                MethodInfo m = FindMethod(b.GetType(), methodName, 1);
                if (m == null) continue;
                if (m.GetParameters().Length == 1 && value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) continue;
                any = true;
                CallMethod(b, m, value);
            }
            return any;
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.m_destroyed || !c.m_gameObject.activeInHierarchy) return;
            Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake", null);
            }
            if (b.m_enabled && !b.m_onEnableCalled && !b.m_destroyed && b.m_gameObject.activeInHierarchy)
            {
                b.m_onEnableCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (!b.m_onEnableCalled) return;
            b.m_onEnableCalled = false;
            Call(b, "OnDisable", null);
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || b.m_gameObject == null || !b.m_gameObject.activeInHierarchy || b.m_gameObject.m_isAsset) return;
            if (b.m_enabled) Wake(b); else Sleep(b);
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject root)
        {
            List<KeyValuePair<GameObject, bool>> list = new List<KeyValuePair<GameObject, bool>>();
            foreach (Transform t in root.m_transform.AllInTree()) list.Add(new KeyValuePair<GameObject, bool>(t.gameObject, t.gameObject.activeInHierarchy));
            return list;
        }

        internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (KeyValuePair<GameObject, bool> pair in before)
            {
                GameObject go = pair.Key;
                if (go.m_isAsset || go.m_destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == pair.Value) continue;
                foreach (Component c in new List<Component>(go.m_components))
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null || b.m_destroyed) continue;
                    if (now) Wake(b);
                    else
                    {
                        Sleep(b);
                        foreach (Coroutine co in b.m_coroutines) co.m_done = true;
                    }
                }
            }
        }

        internal static void DestroyComponent(Component c, bool removeFromObject)
        {
            if (c.m_destroyed) return;
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Sleep(b);
                foreach (Coroutine co in b.m_coroutines) co.m_done = true;
                CancelInvoke(b, null);
                if (b.m_awoken) Call(b, "OnDestroy", null);
            }
            c.m_destroyed = true;
            if (removeFromObject && c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
        }

        internal static void DestroyAtEndOfFrame(Object o) { if (!s_destroyAtEnd.Contains(o)) s_destroyAtEnd.Add(o); }
        internal static void DestroyLater(Object o, float at) { s_destroyLater.Add(new KeyValuePair<Object, float>(o, at)); }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_owner = owner;
            co.m_methodName = methodName;
            co.m_routine = routine;
            co.m_stack.Push(routine);
            owner.m_coroutines.Add(co);
            Step(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_waitFor;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= co.m_resumeAt;
            Coroutine other = w as Coroutine;
            if (other != null) return other.m_done;
            IWaitable waitable = w as IWaitable;
            if (waitable != null) return waitable.IsDone;
            return true;
        }

        /// <summary>Runs a coroutine until it yields something to wait for, or ends.</summary>
        static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_owner.m_destroyed) { co.m_done = true; break; }
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_done = true;
                    break;
                }
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) co.m_done = true;
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { co.m_stack.Push(nested); continue; }
                co.m_waitFor = y;
                WaitForSeconds wfs = y as WaitForSeconds;
                if (wfs != null) co.m_resumeAt = Time.time + wfs.m_seconds;
                break;
            }
            if (co.m_done) co.m_owner.m_coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (MonoBehaviour b in LiveBehaviours())
                foreach (Coroutine co in b.m_coroutines.ToArray())
                {
                    if (co.m_done) { b.m_coroutines.Remove(co); continue; }
                    if (co.m_waitFor is WaitForEndOfFrame || !Ready(co)) continue;
                    co.m_waitFor = null;
                    Step(co);
                }
        }

        static void RunEndOfFrameCoroutines()
        {
            foreach (MonoBehaviour b in LiveBehaviours())
                foreach (Coroutine co in b.m_coroutines.ToArray())
                    if (!co.m_done && co.m_waitFor is WaitForEndOfFrame) { co.m_waitFor = null; Step(co); }
        }

        // ---------------------------------------------------------------- Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_invokes)
                if (e.owner == (object)owner && (method == null || e.method == method)) e.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_invokes)
                if (!e.cancelled && e.owner == (object)owner && (method == null || e.method == method)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.cancelled || e.owner.m_destroyed || Time.time < e.at) continue;
                if (e.repeat > 0f) e.at += e.repeat; else e.cancelled = true;
                if (e.owner.m_enabled || e.repeat <= 0f) InvokeByName(e.owner, e.method, null);
            }
            s_invokes.RemoveAll(x => x.cancelled || x.owner.m_destroyed);
        }

        // ---------------------------------------------------------------- types, prefabs and cloning
        /// <summary>Finds a script class by its name in the loaded assemblies.</summary>
        public static Type FindType(string name)
        {
            Type found;
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out found)) return found;
                LoadReferencedAssemblies();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.IsDynamic) continue;
                    Type t = a.GetType(name, false);
                    if (t == null)
                    {
                        Type[] all;
                        try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                        foreach (Type x in all) if (x != null && x.Name == name && typeof(Component).IsAssignableFrom(x)) { t = x; break; }
                    }
                    if (t != null) { found = t; break; }
                }
                s_types[name] = found;
            }
            return found;
        }

        static bool s_referencesLoaded;

        /// <summary>The scripts live in the game's script assemblies (Assembly-CSharp*.dll beside the program), which
        /// the runtime loads only when first used: load them as the player does.</summary>
        static void LoadReferencedAssemblies()
        {
            if (s_referencesLoaded) return;
            s_referencesLoaded = true;
            foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "Assembly-CSharp*.dll"))
            {
                try { Assembly.Load(AssemblyName.GetAssemblyName(file)); } catch (Exception) { }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static IEnumerable<FieldInfo> ScriptFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>A component added to a placeholder prefab: its serialized Component/GameObject fields
        /// that are still null get blank placeholder children carrying that component (depth 3 at most).</summary>
        internal static void WirePlaceholderFields(Component c, int depth)
        {
            // the stand-ins' own components (NGUI's and the engine's) wire nothing: their fields hold assets
            if (depth >= 3 || c.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (FieldInfo f in ScriptFields(c.GetType()))
            {
                if (!IsSerialized(f)) continue;
                Type ft = f.FieldType;
                if (ft.IsArray && WireArray(c, f)) continue;
                bool isGo = ft == typeof(GameObject);
                if (!isGo && (!typeof(Component).IsAssignableFrom(ft) || ft == typeof(Component))) continue;
                if (f.GetValue(c) != null) continue;
                Transform named = c.transform.Find(f.Name);
                if (named != null)
                {
                    Component existing = isGo ? null : named.gameObject.GetComponent(ft);
                    if (isGo) f.SetValue(c, named.gameObject);
                    else if (existing != null) f.SetValue(c, existing);
                    else if (!ft.IsAbstract) f.SetValue(c, named.gameObject.AddComponent(ft));
                    continue;
                }
                if (!isGo && ft.IsAbstract) continue;
                GameObject child = new GameObject(f.Name, c.m_gameObject.m_isAsset);
                child.m_isPlaceholder = true;
                child.m_placeholderDepth = depth + 1;
                child.m_transform.m_parent = c.transform;
                c.transform.m_children.Add(child.m_transform);
                if (isGo) f.SetValue(c, child);
                else if (ft == typeof(Transform)) f.SetValue(c, child.m_transform);
                else f.SetValue(c, child.GetComponent(ft) ?? child.AddComponent(ft));
            }
        }

        /// <summary>An empty array field of components or GameObjects is filled, in order, from the objects below named
        /// FIELD[0], FIELD[1], ... (as the prefab's child lines name them); false where there are none.</summary>
        static bool WireArray(Component c, FieldInfo f)
        {
            Type et = f.FieldType.GetElementType();
            if (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et)) return false;
            Array old = f.GetValue(c) as Array;
            if (old != null && old.Length > 0) return true;
            List<object> found = new List<object>();
            for (int i = 0; ; i++)
            {
                Transform t = FindBelow(c.transform, f.Name + "[" + i + "]");
                if (t == null) break;
                found.Add(et == typeof(GameObject) ? (object)t.gameObject : et == typeof(Transform) ? t : (object)(t.gameObject.GetComponent(et) ?? (et.IsAbstract ? null : t.gameObject.AddComponent(et))));
            }
            if (found.Count == 0) return false;
            Array arr = Array.CreateInstance(et, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            f.SetValue(c, arr);
            return true;
        }

        static Transform FindBelow(Transform t, string name)
        {
            foreach (Transform child in t.m_children)
            {
                if (child.gameObject.name == name) return child;
                Transform deeper = FindBelow(child, name);
                if (deeper != null) return deeper;
            }
            return null;
        }

        /// <summary>Instantiate: the serialized fields of a script go to its copy, references into the copied
        /// tree pointing at their copies, as Unity's own copy does.</summary>
        internal static void CopySerializedFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in ScriptFields(src.GetType()))
            {
                if (!IsSerialized(f) || !CanSerialize(f.FieldType)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            if (t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(AnyInstance, null, Type.EmptyTypes, null) != null;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            Array arr = v as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            IList list = v as IList;
            if (list != null && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            object inst = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in t.GetFields(AnyInstance))
                if (IsSerialized(f) && CanSerialize(f.FieldType)) f.SetValue(inst, CopyValue(f.GetValue(v), map));
            return inst;
        }
    }

    /// <summary>Something a coroutine can yield and wait on until it is done (WWW, AsyncOperation).</summary>
    public interface IWaitable
    {
        bool IsDone { get; }
    }
}
