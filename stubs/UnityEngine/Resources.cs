// Stand-in for the Unity engine's asset loading: Resources (reads src/Resources/ as copied to the output;
// a prefab or art that is not there is a blank placeholder, unless it was built into a bundle), TextAsset,
// AssetBundle (a text naming its main asset), AsyncOperation and WWW (real HTTP with HttpClient, file:// read from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
        public byte[] bytes { get { return m_bytes; } }
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static string s_root;
        static readonly string[] TextExtensions = { ".txt", ".bytes", ".csv", ".json", ".xml", ".proto", ".html", ".htm", ".yaml" };

        /// <summary>The folder holding the game's Resources (src/Resources copied to the output).</summary>
        public static string RootPath
        {
            get { return s_root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { s_root = value; }
        }

        static string s_bundles;

        /// <summary>The folder of the asset bundles built from the game's assets (the bundle server's, BundleServer/Android
        /// the nearest above the program): an asset built into a bundle there (PATH.unity3d) is not in the Resources.</summary>
        public static string BundlesPath
        {
            get
            {
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); s_bundles == null && dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "BundleServer", "Android"))) s_bundles = Path.Combine(dir.FullName, "BundleServer", "Android");
                return s_bundles;
            }
            set { s_bundles = value; }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // a path that climbs out of the Resources folder names nothing in it
            if (string.IsNullOrEmpty(path) || Array.IndexOf(path.Replace('\\', '/').Split('/'), "..") >= 0) return null;
            string basePath = Path.Combine(RootPath, path.Replace('\\', '/'));
            bool wantsAny = systemTypeInstance == null || systemTypeInstance == typeof(Object);
            if (wantsAny || systemTypeInstance == typeof(TextAsset))
                foreach (string ext in TextExtensions)
                    if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
            // art there as an image file is a texture also where the caller asks for no type
            if (wantsAny && (File.Exists(basePath + ".png") || File.Exists(basePath + ".jpg")))
                return new Texture2D(2, 2) { name = Path.GetFileName(path) };
            // as in Unity, what was built into a bundle is not in the Resources: no placeholder for it
            if (BundlesPath != null && File.Exists(Path.Combine(BundlesPath, path.Replace('\\', '/') + ".unity3d"))) return null;
            if (wantsAny || systemTypeInstance == typeof(GameObject))
                return Prefab(path, basePath + ".prefab.txt");
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(AssetBundle)) return null;
            if (typeof(Object).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract && !typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                Object art = (Object)Activator.CreateInstance(systemTypeInstance, true);
                art.name = Path.GetFileName(path);
                return art;
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(RootPath, path);
            if (!Directory.Exists(dir)) return list.ToArray();
            foreach (string file in Directory.GetFiles(dir))
            {
                string rel = path.TrimEnd('/') + "/" + Path.GetFileName(file);
                if (file.EndsWith(".prefab.txt")) rel = rel.Substring(0, rel.Length - ".prefab.txt".Length);
                else rel = rel.Substring(0, rel.Length - Path.GetExtension(file).Length);
                Object o = Load(rel);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        /// <summary>A prefab asset: a placeholder GameObject named after the path; where a .prefab.txt file is there,
        /// it carries the components it lists. A line "Name" adds a component to the root; a line "a/b: X, Y" adds
        /// them to the child at that path, made where missing; a line "a/b.field = value" or "a/b: Comp.member = value"
        /// sets a serialized value of a component there (".field" or "Comp.field" on the root) as the prefab's inspector
        /// would (".m_IsActive = false" leaves that object inactive): JSON for serialized data (lists, arrays, [Serializable] classes), text,
        /// number, true/false, enum name, a vector's numbers separated by spaces, or for an object field the path of
        /// an object of the prefab ("/" the root, "/a/b" a child; for a list of objects their paths separated by commas).</summary>
        static GameObject Prefab(string path, string prefabFile)
        {
            GameObject go = new GameObject(Path.GetFileName(path), true);
            go.m_isPlaceholder = true;
            if (!File.Exists(prefabFile)) return go;
            // the children first
            // (the deepest first), so that scripts find the children under their fields' names
            List<string> children = new List<string>(), roots = new List<string>(), values = new List<string>();
            foreach (string raw in File.ReadAllLines(prefabFile))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                (line.IndexOf('=') >= 0 ? values : line.IndexOf(':') >= 0 ? children : roots).Add(line);
            }
            List<string> lines = new List<string>(children);
            lines.Sort((a, b) => Depth(b).CompareTo(Depth(a)));
            lines.AddRange(roots);
            foreach (string entry in lines)
            {
                string line = entry;
                GameObject target = go;
                int colon = line.IndexOf(':');
                if (colon >= 0)
                {
                    target = ChildAt(go, line.Substring(0, colon).Trim());
                    line = line.Substring(colon + 1);
                }
                foreach (string part in line.Split(','))
                {
                    string typeName = part.Trim();
                    if (typeName.Length == 0) continue;
                    Type t = Engine.FindType(typeName);
                    if (t == null) { Debug.LogError("Prefab " + path + ": no component named " + typeName); continue; }
                    if (target.GetComponent(t) == null) target.AddComponent(t);
                }
            }
            foreach (string line in values) SetValue(go, path, line);
            return go;
        }

        static object PrefabObject(GameObject root, string path, Type type)
        {
            GameObject other = ChildAt(root, path.Trim('/'));
            return type == typeof(GameObject) ? (object)other : type == typeof(Transform) ? other.transform : other.GetComponent(type) ?? (type.IsAbstract ? null : other.AddComponent(type));
        }

        static void SetValue(GameObject root, string path, string line)
        {
            int eq = line.IndexOf('='), colon = line.LastIndexOf(':', eq);
            // "+=" adds one element (JSON) to an array or list field
            bool append = eq > 0 && line[eq - 1] == '+';
            string text = line.Substring(eq + 1).Trim(), member;
            GameObject target;
            Type only = null;
            if (colon >= 0)
            {
                // "a/b: Comp.member = value"
                target = ChildAt(root, line.Substring(0, colon).Trim());
                string lhs = line.Substring(colon + 1, eq - colon - 1).Trim().TrimEnd('+').Trim();
                int d = lhs.LastIndexOf('.');
                only = d > 0 ? Engine.FindType(lhs.Substring(0, d)) : null;
                member = lhs.Substring(d + 1);
            }
            else
            {
                // "a/b.field = value", or "Comp.field = value" for a component of the root
                int dot = line.LastIndexOf('.', eq);
                string prefix = line.Substring(0, Math.Max(dot, 0)).Trim();
                only = prefix.Length > 0 && prefix.IndexOf('/') < 0 ? Engine.FindType(prefix) : null;
                if (only != null && root.GetComponent(only) == null) only = null;
                target = only != null ? root : ChildAt(root, prefix);
                member = line.Substring(dot + 1, eq - dot - 1).Trim().TrimEnd('+').Trim();
            }
            // "a/b.m_IsActive = false": the object's own active flag, as the prefab keeps it
            if (member == "m_IsActive") { target.SetActive(bool.Parse(text)); return; }
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (only != null && !only.IsInstanceOfType(c)) continue;
                System.Reflection.FieldInfo f = null;
                for (Type ct = c.GetType(); f == null && ct != null; ct = ct.BaseType) f = ct.GetField(member, flags | System.Reflection.BindingFlags.DeclaredOnly);
                System.Reflection.PropertyInfo p = f != null ? null : c.GetType().GetProperty(member, flags);
                Type vt = f != null ? f.FieldType : p != null && p.CanWrite ? p.PropertyType : null;
                if (vt == null) continue;
                object value;
                Type element = vt.IsArray ? vt.GetElementType() : vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>) ? vt.GetGenericArguments()[0] : null;
                if (append && element != null)
                {
                    object item = PrefabValues.Bind(text, element, root), current = f != null ? f.GetValue(c) : p.GetValue(c);
                    if (vt.IsArray)
                    {
                        Array old = (Array)current ?? Array.CreateInstance(element, 0), grown = Array.CreateInstance(element, old.Length + 1);
                        Array.Copy(old, grown, old.Length);
                        grown.SetValue(item, old.Length);
                        value = grown;
                    }
                    else
                    {
                        value = current ?? Activator.CreateInstance(vt);
                        ((System.Collections.IList)value).Add(item);
                    }
                }
                else if (vt == typeof(GameObject) || typeof(Component).IsAssignableFrom(vt)) value = PrefabObject(root, text.Trim('"'), vt);
                else if (element != null && typeof(Object).IsAssignableFrom(element) && !text.StartsWith("["))
                {
                    // a list of objects: their paths, separated by commas
                    string[] paths = text.Split(',');
                    Array items = Array.CreateInstance(element, paths.Length);
                    for (int i = 0; i < paths.Length; i++) items.SetValue(PrefabObject(root, paths[i].Trim(), element), i);
                    value = vt.IsArray ? (object)items : Activator.CreateInstance(vt, items);
                }
                else if (vt == typeof(Vector2) || vt == typeof(Vector3) || vt == typeof(Vector4))
                {
                    float[] n = Array.ConvertAll(text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
                    Array.Resize(ref n, 4);
                    value = vt == typeof(Vector2) ? (object)new Vector2(n[0], n[1]) : vt == typeof(Vector3) ? (object)new Vector3(n[0], n[1], n[2]) : new Vector4(n[0], n[1], n[2], n[3]);
                }
                // serialized data (lists, arrays, [Serializable] classes) and quoted text are written as JSON
                else if (text.StartsWith("[") || text.StartsWith("{") || text.StartsWith("\""))
                    value = PrefabValues.Bind(text, vt, root);
                else if (vt.IsEnum) value = Enum.Parse(vt, text);
                else value = Convert.ChangeType(text, vt, System.Globalization.CultureInfo.InvariantCulture);
                if (f != null) f.SetValue(c, value);
                else p.SetValue(c, value);
                return;
            }
            Debug.LogError("Prefab " + path + ": cannot set " + line);
        }

        static int Depth(string line) { return line.Substring(0, line.IndexOf(':')).Split('/').Length; }

        static GameObject ChildAt(GameObject root, string childPath)
        {
            Transform t = root.transform;
            foreach (string name in childPath.Split('/'))
            {
                if (name.Length == 0) continue;
                Transform next = t.Find(name);
                if (next == null)
                {
                    GameObject child = new GameObject(name, root.m_isAsset);
                    child.m_isPlaceholder = true;
                    child.m_transform.m_parent = t;
                    t.m_children.Add(child.m_transform);
                    next = child.transform;
                }
                t = next;
            }
            return t.gameObject;
        }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }
    }

    public class AsyncOperation : YieldInstruction, IWaitable
    {
        public AsyncOperation() { }
        internal AsyncOperation(bool done) { isDone = done; }
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        bool IWaitable.IsDone { get { return isDone; } }
    }

    public class AssetBundle : Object
    {
        /// <summary>No art is written: a bundle here is a text naming its main asset, an engine type and a name
        /// ("Texture2D npc_fira_1"), and the main asset is a blank placeholder of that type and name.</summary>
        public Object mainAsset { get; private set; }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            string[] words = new TextAsset(binary).text.Split(new[] { ' ', '\r', '\n' }, 3, StringSplitOptions.RemoveEmptyEntries);
            Type type = words.Length < 2 ? null : typeof(Object).Assembly.GetType("UnityEngine." + words[0]);
            // data that is not a bundle loads none, as in Unity
            if (type == null || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type))
                return new AssetBundleCreateRequest(null);
            Object asset = type == typeof(GameObject) ? new GameObject(words[1], true) { m_isPlaceholder = true } : (Object)Activator.CreateInstance(type, true);
            asset.name = words[1];
            return new AssetBundleCreateRequest(new AssetBundle { mainAsset = asset });
        }

        public Object Load(string name) { return mainAsset; }
        public Object Load(string name, Type type) { return type == null || type.IsInstanceOfType(mainAsset) ? mainAsset : null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) : base(true) { assetBundle = bundle; }
        public AssetBundle assetBundle { get; private set; }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> kv in m_fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value ?? string.Empty));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    /// <summary>A download: http(s) through HttpClient, file:// from disk. isDone turns true when it ends;
    /// error is null on success.</summary>
    public class WWW : IDisposable, IWaitable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool m_done;
        byte[] m_bytes;
        string m_error;

        public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
        public WWW(string url, byte[] postData, System.Collections.Hashtable headers) : this(url, postData, ToDictionary(headers)) { }

        static Dictionary<string, string> ToDictionary(System.Collections.Hashtable headers)
        {
            if (headers == null) return null;
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (System.Collections.DictionaryEntry e in headers) d[e.Key.ToString()] = e.Value == null ? string.Empty : e.Value.ToString();
            return d;
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Fetch(url, postData, headers));
        }

        void Fetch(string address, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri;
                if (Uri.TryCreate(address, UriKind.Absolute, out uri) && uri.IsFile)
                {
                    string path = Uri.UnescapeDataString(uri.AbsolutePath);
                    if (!string.IsNullOrEmpty(uri.Host)) path = "/" + uri.Host + path; // "file:////dir": no UNC hosts here
                    if (!File.Exists(path)) throw new FileNotFoundException("Couldn't open file " + path);
                    m_bytes = File.ReadAllBytes(path);
                }
                else
                {
                    HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        if (headers != null)
                            foreach (KeyValuePair<string, string> h in headers)
                                if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    HttpResponseMessage resp = s_http.SendAsync(req).GetAwaiter().GetResult();
                    m_bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
                m_bytes = new byte[0];
            }
            m_done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return m_done; } }
        bool IWaitable.IsDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : 0f; } }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
        public string text { get { return new TextAsset(bytes).text; } }
        public Texture2D texture { get { return m_done && m_error == null ? new Texture2D(2, 2) { name = url } : null; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public AudioClip audioClip { get { return m_done && m_error == null ? new AudioClip { name = url } : null; } }
        public AssetBundle assetBundle { get { return m_done && m_error == null ? AssetBundle.CreateFromMemory(m_bytes).assetBundle : null; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? string.Empty).Replace("+", " ")); }
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public void Dispose() { }
    }
}
