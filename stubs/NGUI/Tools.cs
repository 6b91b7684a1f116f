// Stand-in for the NGUI UI library: NGUITools, NGUIMath, BetterList<T> and Localization (the key = value text of
// the current language, read from Resources).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Gives static helpers for the transform hierarchy, activation, colour codes and widget bounds
/// (NGUITools, NGUIMath), a growable list that exposes its backing array and count (BetterList),
/// and a singleton that loads key = value texts and looks keys up (Localization). Bounds from
/// CalculateRelativeWidgetBounds feed AddWidgetCollider and the panel code. The currentLanguage
/// setter clears the table and refills it through Append.
/// </summary>
public static class NGUITools
{
    public static float soundVolume { get; set; } = 1f;

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.gameObject.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
    public static void SetActiveChildren(GameObject go, bool state)
    {
        foreach (Transform child in go.transform) child.gameObject.SetActive(state);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        // Object.Destroy is used even outside play mode, where NGUI's Destroy calls
        // DestroyImmediate instead.
        UnityEngine.Object.Destroy(obj);
    }

    public static void DestroyImmediate(UnityEngine.Object obj) { if (obj != null) UnityEngine.Object.DestroyImmediate(obj); }

    public static void MarkParentAsChanged(GameObject go)
    {
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) w.MarkAsChanged();
    }

    public static void Broadcast(string funcName)
    {
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            ((GameObject)o).SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }

    public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f, 1f); }
    public static AudioSource PlaySound(AudioClip clip, float volume) { return PlaySound(clip, volume, 1f); }
    /// <summary>
    /// Returns null without playing anything, unlike NGUI, which plays the clip through an
    /// AudioSource at the scene's audio listener and returns that source.
    /// </summary>
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch) { return null; }

    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
        return box;
    }

    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Math.Max(depth, w.depth);
        return depth + 1;
    }

    public static string GetHierarchy(GameObject obj)
    {
        string path = obj.name;
        for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return "\"" + path + "\"";
    }

    public static bool IsChild(Transform parent, Transform child)
    {
        for (Transform t = child; t != null; t = t.parent) if (t == parent) return true;
        return false;
    }

    /// <summary>Removes the [RRGGBB] and [-] colour codes NGUI labels understand.</summary>
    public static string StripSymbols(string text)
    {
        if (text == null) return string.Empty;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '[')
            {
                int close = text.IndexOf(']', i);
                if (close == i + 2 && text[i + 1] == '-') { i = close; continue; }
                if (close == i + 7 && IsHex(text.Substring(i + 1, 6))) { i = close; continue; }
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }

    static bool IsHex(string s)
    {
        foreach (char c in s) if (!Uri.IsHexDigit(c)) return false;
        return true;
    }

    public static string EncodeColor(Color c)
    {
        Color32 c32 = c;
        return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
    }

    public static Color ParseColor(string text, int offset)
    {
        int r = Convert.ToInt32(text.Substring(offset, 2), 16), g = Convert.ToInt32(text.Substring(offset + 2, 2), 16), b = Convert.ToInt32(text.Substring(offset + 4, 2), 16);
        return new Color(r / 255f, g / 255f, b / 255f);
    }
}

public static class NGUIMath
{
    public static float Lerp(float from, float to, float factor) { return from * (1f - factor) + to * factor; }
    public static int ClampIndex(int val, int max) { return val < 0 ? 0 : val < max ? val : max - 1; }
    public static int RepeatIndex(int val, int max)
    {
        if (max < 1) return 0;
        while (val < 0) val += max;
        while (val >= max) val -= max;
        return val;
    }
    public static float WrapAngle(float angle)
    {
        while (angle > 180f) angle -= 360f;
        while (angle < -180f) angle += 360f;
        return angle;
    }
    public static int HexToDecimal(char ch) { return Uri.IsHexDigit(ch) ? Convert.ToInt32(ch.ToString(), 16) : 15; }
    public static int ColorToInt(Color c)
    {
        Color32 c32 = c;
        return (c32.r << 24) | (c32.g << 16) | (c32.b << 8) | c32.a;
    }
    public static Color IntToColor(int val)
    {
        return new Color(((val >> 24) & 0xFF) / 255f, ((val >> 16) & 0xFF) / 255f, ((val >> 8) & 0xFF) / 255f, (val & 0xFF) / 255f);
    }

    /// <summary>Pixel rect to 0..1 texture coordinates (y measured from the bottom).</summary>
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        Rect final = rect;
        if (width != 0f && height != 0f)
        {
            final.xMin = rect.xMin / width;
            final.xMax = rect.xMax / width;
            final.yMin = 1f - rect.yMax / height;
            final.yMax = 1f - rect.yMin / height;
        }
        return final;
    }

    public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
    {
        Rect final = rect;
        if (round)
        {
            final.xMin = Mathf.RoundToInt(rect.xMin * width);
            final.xMax = Mathf.RoundToInt(rect.xMax * width);
            final.yMin = Mathf.RoundToInt((1f - rect.yMax) * height);
            final.yMax = Mathf.RoundToInt((1f - rect.yMin) * height);
        }
        else
        {
            final.xMin = rect.xMin * width;
            final.xMax = rect.xMax * width;
            final.yMin = (1f - rect.yMax) * height;
            final.yMax = (1f - rect.yMin) * height;
        }
        return final;
    }

    /// <summary>
    /// Both overloads return pos unchanged, whereas NGUI shifts it by half a pixel on Windows
    /// platforms.
    /// </summary>
    public static Vector3 ApplyHalfPixelOffset(Vector3 pos) { return pos; }
    public static Vector3 ApplyHalfPixelOffset(Vector3 pos, Vector3 scale) { return pos; }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        float cumulative = 0f;
        for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
        return cumulative;
    }

    internal static float ConstrainAxis(float min, float max, float areaMin, float areaMax)
    {
        if (max - min > areaMax - areaMin) return areaMin - min;
        if (min < areaMin) return areaMin - min;
        if (max > areaMax) return areaMax - max;
        return 0f;
    }

    /// <summary>The bounds of every widget under child, in root's local space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
    {
        UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (UIWidget w in widgets)
        {
            Vector2 size = w.relativeSize, offset = w.pivotOffset;
            float x0 = offset.x * size.x, y0 = offset.y * size.y;
            Vector3[] corners =
            {
                new Vector3(x0, y0 - size.y, 0f), new Vector3(x0 + size.x, y0, 0f)
            };
            foreach (Vector3 c in corners)
            {
                Vector3 p = root.InverseTransformPoint(w.cachedTransform.TransformPoint(c));
                vMin = Vector3.Min(vMin, p);
                vMax = Vector3.Max(vMax, p);
            }
        }
        Bounds b = new Bounds(vMin, Vector3.zero);
        b.Encapsulate(vMax);
        return b;
    }
    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        Bounds local = CalculateRelativeWidgetBounds(trans, trans);
        Bounds b = new Bounds(trans.TransformPoint(local.min), Vector3.zero);
        b.Encapsulate(trans.TransformPoint(local.max));
        return b;
    }
}

/// <summary>A list that hands out its buffer, as NGUI's BetterList does.</summary>
public class BetterList<T> : IEnumerable<T>
{
    public T[] buffer;
    public int size;

    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

    void Grow()
    {
        T[] next = new T[buffer == null ? 32 : Math.Max(buffer.Length << 1, 32)];
        if (buffer != null && size > 0) Array.Copy(buffer, next, size);
        buffer = next;
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        buffer[size++] = item;
    }
    public void Insert(int index, T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        if (index < 0 || index >= size) { Add(item); return; }
        Array.Copy(buffer, index, buffer, index + 1, size - index);
        buffer[index] = item;
        ++size;
    }
    public bool Contains(T item) { return IndexOf(item) >= 0; }
    public int IndexOf(T item)
    {
        for (int i = 0; i < size; i++) if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return i;
        return -1;
    }
    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }
    public void RemoveAt(int index)
    {
        if (index < 0 || index >= size) return;
        --size;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }
    public T Pop() { if (size == 0) return default(T); T item = buffer[--size]; buffer[size] = default(T); return item; }
    public void Clear() { size = 0; }
    public void Release() { size = 0; buffer = null; }
    public T[] ToArray() { T[] arr = new T[size]; if (size > 0) Array.Copy(buffer, arr, size); return arr; }
    public void Sort(Comparison<T> comparer) { if (size > 1) Array.Sort(buffer, 0, size, Comparer<T>.Create(comparer)); }
    public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

/// <summary>The texts of the current language: "key = value" lines of the TextAsset of that name under
/// Resources. A key that is missing gives itself back. The language set is kept in PlayerPrefs ("Language"), and a
/// new Localization starts with it (else with startingLanguage), as NGUI's does.</summary>
public class Localization : MonoBehaviour
{
    static Localization mInst;
    readonly Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    string mLanguage;

    public static bool isActive { get { return mInst != null; } }

    public static Localization instance
    {
        get
        {
            // An existing Localization in the scene is not searched for first, as NGUI does with
            // FindObjectOfType, so a new one is made whenever none is registered.
            if (mInst == null)
            {
                GameObject go = new GameObject("_Localization");
                DontDestroyOnLoad(go);
                mInst = go.AddComponent<Localization>();
            }
            return mInst;
        }
    }

    public string startingLanguage = "English";
    public TextAsset[] languages;

    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            if (mLanguage == value) return;
            TextAsset asset = string.IsNullOrEmpty(value) ? null : Resources.Load(value, typeof(TextAsset)) as TextAsset;
            if (asset == null && languages != null)
                foreach (TextAsset l in languages) if (l != null && l.name == value) asset = l;
            if (asset == null) { Debug.LogWarning("Localization: no language file " + value); return; }
            mLanguage = value;
            PlayerPrefs.SetString("Language", value);
            mDictionary.Clear();
            Append(asset);
        }
    }

    /// <summary>
    /// This Awake neither registers itself as the instance nor destroys duplicates, unlike NGUI's,
    /// and it sets a language only when one loads from Resources.
    /// </summary>
    void Awake()
    {
        string language = PlayerPrefs.GetString("Language", startingLanguage);
        if (Resources.Load(language, typeof(TextAsset)) != null) currentLanguage = language;
    }

    void OnDestroy() { if (mInst == this) mInst = null; }

    /// <summary>Adds the key = value lines of more text (the server's additional localization) to the current language.</summary>
    public void Append(byte[] bytes)
    {
        if (bytes == null) return;
        Append(new TextAsset(bytes).text);
    }
    public void Append(TextAsset asset) { if (asset != null) Append(asset.text); }

    void Append(string text)
    {
        using (StringReader reader = new StringReader(text))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length == 0 || line.StartsWith("//")) continue;
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                string key = line.Substring(0, eq).Trim();
                string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                mDictionary[key] = val;
            }
        }
    }

    public string Get(string key)
    {
        string val;
        if (key != null && mDictionary.TryGetValue(key, out val)) return val;
        return key;
    }

    /// <summary>The text of the key, else the text of the fallback key.</summary>
    public string TryGet(string key, string fallbackKey)
    {
        string val;
        if (key != null && mDictionary.TryGetValue(key, out val)) return val;
        return Get(fallbackKey);
    }

    public bool Exists(string key) { return key != null && mDictionary.ContainsKey(key); }
}
