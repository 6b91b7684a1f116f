// Stand-in for the Unity engine's rendering, sound and physics types: nothing is drawn, played or simulated
// here; these only hold the values the game's scripts set and read.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Material keeps named properties in a dictionary, but reads and writes _Color and _MainTex
    /// through its own properties. Camera maps screen points orthographically from Screen's size.
    /// Animation and AudioSource count as playing until the clip's length has passed in Time.time.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, where Find returns null for a shader it
        /// does not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public int renderQueue { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; color = Color.white; }
        public Material(Material source)
        {
            shader = source.shader; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue;
            foreach (KeyValuePair<string, object> kv in source.m_props) m_props[kv.Key] = kv.Value;
        }
        public Material(string contents) { shader = new Shader { name = contents }; color = Color.white; }
        public Shader shader { get; set; }
        public Color color { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; }
        public int renderQueue { get; set; }
        public void SetColor(string propertyName, Color c) { if (propertyName == "_Color") color = c; else m_props[propertyName] = c; }
        public Color GetColor(string propertyName) { object v; return propertyName == "_Color" ? color : m_props.TryGetValue(propertyName, out v) ? (Color)v : Color.clear; }
        public void SetFloat(string propertyName, float f) { m_props[propertyName] = f; }
        public float GetFloat(string propertyName) { object v; return m_props.TryGetValue(propertyName, out v) ? (float)v : 0f; }
        public void SetTexture(string propertyName, Texture t) { if (propertyName == "_MainTex") mainTexture = t; else m_props[propertyName] = t; }
        public Texture GetTexture(string propertyName) { object v; return propertyName == "_MainTex" ? mainTexture : m_props.TryGetValue(propertyName, out v) ? (Texture)v : null; }
        public bool HasProperty(string propertyName) { return propertyName == "_Color" || propertyName == "_MainTex" || m_props.ContainsKey(propertyName); }
        public void SetVector(string propertyName, Vector4 v) { m_props[propertyName] = v; }
        /// <summary>
        /// Offsets, and scales below, for any texture but _MainTex are dropped here, unlike Unity,
        /// which keeps one for each texture property.
        /// </summary>
        public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { if (propertyName == "_MainTex") mainTextureScale = scale; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
        internal Texture2D() : this(2, 2) { }
        public TextureFormat format { get; private set; }
        public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color[Math.Max(0, w * h)]; return true; }
        /// <summary>
        /// Coordinates outside the texture are always clamped here, whatever wrapMode says, while
        /// Unity repeats them when the wrap mode is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y) { return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        public void SetPixels(Color[] colors) { if (colors != null && colors.Length == m_pixels.Length) m_pixels = (Color[])colors.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>Image decoding is not done here: the texture keeps its size and reports success for data.</summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        /// <summary>
        /// Gives no bytes here, unlike Unity, which returns the image encoded as PNG.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, RGB565 = 4, ARGB4444 = 5, Default = 7 }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
        public int depth { get; set; }
        public bool Create() { return true; }
        public void Release() { }
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object { }
    public class Font : Object { public Material material { get; set; } }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv1 { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount { get { return vertices.Length; } }
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; normals = new Vector3[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Normals come out as zero vectors here, while Unity computes them from the triangles.
        /// </summary>
        public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        /// <summary>As in Unity, a filter without a mesh makes an empty one on first use.</summary>
        public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
        /// <summary>
        /// sharedMesh and mesh give the same object here, while in Unity mesh hands out a copy of
        /// its own when the mesh is shared.
        /// </summary>
        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
    }

    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material material
        {
            // material and sharedMaterial give the same object here, where Unity's material gives
            // the renderer a copy of its own.
            get { if (m_materials.Length == 0) m_materials = new[] { new Material(Shader.Find("Default")) }; return m_materials[0]; }
            set { m_materials = value == null ? new Material[0] : new[] { value }; }
        }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        /// <summary>
        /// Bounds have no size here and sit at the transform's position, while Unity's cover the
        /// whole rendered object.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }

    public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_all = new List<Camera>();
        public Camera() { s_all.Add(this); }
        /// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in s_all)
                    if (c && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera[] allCameras { get { return s_all.FindAll(c => c && c.isActiveAndEnabled).ToArray(); } }
        public bool orthographic { get; set; }
        public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
        public void ResetAspect() { }
        public float orthographicSize { get; set; } = 1f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Taken from the whole screen, ignoring rect and targetTexture, unlike Unity's camera.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }

        /// <summary>Orthographic mapping of the screen onto the camera's view, as the UI cameras use it.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // fieldOfView and the orthographic flag go unused here, so a perspective camera maps
            // as an orthographic one, unlike in Unity.
            float h = orthographicSize, w = h * aspect;
            Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.TransformPoint(local);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p);
            float h = orthographicSize == 0f ? 1f : orthographicSize, w = h * aspect;
            return new Vector3((local.x / w + 1f) / 2f * Screen.width, (local.y / h + 1f) / 2f * Screen.height, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
        public void Render() { }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>Nothing is simulated here: a ray hits nothing.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; speed = 1f; weight = 1f; }
        public string name { get; private set; }
        public AnimationClip clip { get; private set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; }
        public float weight { get; set; }
        public bool enabled { get; set; }
        public float length { get { return clip == null ? 0f : clip.length; } }
        public WrapMode wrapMode { get; set; }
        public static implicit operator bool(AnimationState state) { return state != null; }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// <summary>Clips are not played here: Play marks the clip playing until its length has passed in game time.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        string m_playing;
        float m_endTime;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        // the clips the prefab's Animation holds (Unity's serialized list); each is a state under its name
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (m_states.TryGetValue(name, out s)) return s;
                foreach (AnimationClip c in m_Animations) if (c != null && c.name == name) { AddClip(c, name); return m_states[name]; }
                // on a placeholder prefab the missing prefab's clips are taken to be there: blank, of no length
                if (name == null || gameObject == null || !gameObject.m_isPlaceholder) return null;
                return m_states[name] = new AnimationState(name, null);
            }
        }

        public void AddClip(AnimationClip c, string newName)
        {
            m_states[newName] = new AnimationState(newName, c);
        }
        public void RemoveClip(string clipName) { m_states.Remove(clipName); }
        public int GetClipCount() { return m_states.Count; }

        public bool Play() { return Play(clip != null ? clip.name : null); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            if (string.IsNullOrEmpty(animation)) return false;
            AnimationState s = this[animation];
            if (s == null && clip != null && clip.name == animation) { AddClip(clip, animation); s = this[animation]; }
            if (s == null) return false;
            m_playing = animation;
            s.enabled = true;
            s.time = 0f;
            m_endTime = Time.time + s.length / Math.Max(0.0001f, Math.Abs(s.speed));
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        /// <summary>
        /// No blending here: the clip starts at once, as with Play.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { m_playing = null; }
        public void Stop(string name) { if (m_playing == name) m_playing = null; }
        public void Sample() { }
        public bool IsPlaying(string name) { return m_playing == name && isPlaying; }
        public bool isPlaying
        {
            get
            {
                if (m_playing == null) return false;
                AnimationState s = this[m_playing];
                WrapMode w = s != null && s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                return Time.time < m_endTime;
            }
        }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states.Values).GetEnumerator(); }
    }

    /// <summary>The device: there is nothing to vibrate here.</summary>
    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float m_endTime = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get { return m_endTime >= 0f && (loop || Time.time < m_endTime); } }
        public void Play() { m_endTime = Time.time + (clip == null ? 0f : clip.length); }
        public void Play(ulong delay) { Play(); }
        public void Stop() { m_endTime = -1f; }
        /// <summary>
        /// Pause forgets the position here as Stop does, unlike Unity, where a paused source
        /// resumes where it stopped.
        /// </summary>
        public void Pause() { m_endTime = -1f; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; }
        public bool enabled { get; set; } = true;
        public void Emit() { }
        public void Emit(int count) { }
        public void ClearParticles() { }
    }

    public class ParticleSystem : Component
    {
        bool m_playing;
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Clear() { }
        public bool isPlaying { get { return m_playing; } }
        public float duration { get; set; }
        public float startDelay { get; set; }
        public float startLifetime { get; set; }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; }
        public float intensity { get; set; }
    }
}
