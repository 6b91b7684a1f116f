// Stand-in for the NGUI UI library: the widgets (UIWidget, UILabel, UISprite, UITexture), panels, atlases and
// fonts. Nothing is drawn; each widget keeps its state (text, sprite, colours, depth, size) for the scripts
// and the host's dump. Written from what src/ calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mDepth;
    protected Material mMat;
    protected Texture mTex;
    Transform mTrans;
    protected UIPanel mPanel;
    protected bool mChanged = true;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public virtual Material material { get { return mMat; } set { mMat = value; } }
    public virtual Texture mainTexture { get { return mTex ?? (mMat != null ? mMat.mainTexture : null); } set { mTex = value; } }
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
    public GameObject cachedGameObject { get { return gameObject; } }
    public UIPanel panel
    {
        get { if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject); return mPanel; }
        set { mPanel = value; }
    }
    /// <summary>The widget's size in its own space (NGUI 2 widgets are sized by their local scale).</summary>
    public virtual Vector2 relativeSize { get { return Vector2.one; } }
    public Vector2 localSize { get { Vector3 s = cachedTransform.localScale; Vector2 r = relativeSize; return new Vector2(r.x * s.x, r.y * s.y); } }
    public virtual bool keepMaterial { get { return false; } }
    public virtual Vector2 pivotOffset
    {
        get
        {
            float x = mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft ? 0f : mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight ? -1f : -0.5f;
            float y = mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight ? 0f : mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight ? 1f : 0.5f;
            return new Vector2(x, y);
        }
    }
    public bool isVisible { get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; } }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = cachedTransform.localPosition;
        cachedTransform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
    }
    /// <summary>Attaches the widget to the panel above it.</summary>
    public void CreatePanel()
    {
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (mPanel != null) mPanel.AddWidget(this);
    }
    public virtual void MarkAsChanged() { mChanged = true; }
    public void MarkAsChangedLite() { mChanged = true; }
    /// <summary>Fills the geometry of the widget (nothing is drawn here; the lists only collect it).</summary>
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
    public virtual void Update() { }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    [SerializeField] string mText = string.Empty;
    [SerializeField] UIFont mFont;

    public string text { get { return mText; } set { mText = value ?? string.Empty; } }
    /// <summary>The label's font; a label of a prefab that is not here has a blank one, as the prefab's would be set.</summary>
    public UIFont font { get { if (mFont == null) mFont = BlankFont; return mFont; } set { mFont = value; } }
    static UIFont s_blankFont;
    static UIFont BlankFont { get { if (s_blankFont == null) s_blankFont = new GameObject("Font", true).AddComponent<UIFont>(); return s_blankFont; } }
    public int lineWidth { get; set; }
    public int spacingX { get; set; }
    public int spacingY { get; set; }
    public int lineHeight { get; set; }
    public int maxLineCount { get; set; }
    public bool multiLine { get { return maxLineCount != 1; } set { maxLineCount = value ? 0 : 1; } }
    public bool password { get; set; }
    public bool showLastPasswordChar { get; set; }
    public bool supportEncoding { get; set; } = true;
    public bool shrinkToFit { get; set; }
    public UIFont.SymbolStyle symbolStyle { get; set; }
    public Effect effectStyle { get; set; }
    public Color effectColor { get; set; } = Color.black;
    public Vector2 effectDistance { get; set; } = Vector2.one;
    /// <summary>
    /// The stub returns the raw text, unlike NGUI, which gives the text after wrapping, line limits
    /// and password masking.
    /// </summary>
    public string processedText { get { return mText; } }
    /// <summary>Printed size in glyph units: the longest line's length by the number of lines.</summary>
    public override Vector2 relativeSize
    {
        get
        {
            string[] lines = NGUITools.StripSymbols(mText).Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(Math.Max(1, longest), Math.Max(1, lines.Length));
        }
    }
    public override string ToString() { return mText; }
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = string.Empty;
    [SerializeField] float mFillAmount = 1f;
    protected UIAtlas.Sprite mSprite;
    protected Rect mInner, mOuter, mInnerUV, mOuterUV;
    protected Vector3 mScale = Vector3.one;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; mSprite = sprite; } }
    public string spriteName
    {
        get { return mSpriteName; }
        // Setting the name re-resolves mSprite right away through the atlas lookup, so an atlas
        // must be set first or the sprite stays null.
        set { mSpriteName = value ?? string.Empty; mSprite = sprite; mChanged = true; }
    }
    /// <summary>The sprite's borders (left, bottom, right, top) in pixels.</summary>
    public virtual Vector4 border { get { return Vector4.zero; } }
    public virtual void UpdateUVs(bool force)
    {
        if (mSprite == null) return;
        mInner = mSprite.inner; mOuter = mSprite.outer;
        mInnerUV = mInner; mOuterUV = mOuter;
        Texture tex = mainTexture;
        if (tex != null && mAtlas.coordinates == UIAtlas.Coordinates.Pixels)
        {
            mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
            mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);
        }
    }
    public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : base.mainTexture; } set { base.mainTexture = value; } }
    /// <summary>A simple quad over the sprite's outer UVs.</summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        verts.Add(new Vector3(1f, 0f, 0f)); verts.Add(new Vector3(1f, -1f, 0f)); verts.Add(new Vector3(0f, -1f, 0f)); verts.Add(new Vector3(0f, 0f, 0f));
        uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMax)); uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMin));
        uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMin)); uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMax));
        Color32 c = color;
        cols.Add(c); cols.Add(c); cols.Add(c); cols.Add(c);
    }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    public Type type { get; set; }
    public FillDirection fillDirection { get; set; }
    public bool invert { get; set; }
    public UIAtlas.Sprite sprite { get { return mAtlas == null ? null : mAtlas.GetSprite(mSpriteName); } }
    public bool isValid { get { return sprite != null; } }
    public bool fillCenter { get; set; } = true;
}

/// <summary>
/// These subclasses add nothing here, unlike NGUI, whose sliced and filled sprites build nine-slice
/// or fill-clipped geometry.
/// </summary>
public class UISlicedSprite : UISprite { }
public class UIFilledSprite : UISprite { }

public class UITexture : UIWidget
{
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    public Rect uvRect { get { return mRect; } set { mRect = value; } }
    public Shader shader { get; set; }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, HardClip = 1, AlphaClip = 2, SoftClip = 3 }
}

public class UIPanel : MonoBehaviour
{
    [SerializeField] Vector4 mClipRange = Vector4.zero;
    [SerializeField] float mAlpha = 1f;

    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
    public Vector2 clipSoftness { get; set; } = new Vector2(40f, 40f);
    public UIDrawCall.Clipping clipping { get; set; }
    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public bool widgetsAreStatic { get; set; }
    public int depth { get; set; }
    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }
    readonly List<UIWidget> mWidgets = new List<UIWidget>();
    public List<UIWidget> widgets { get { return mWidgets; } }
    public void AddWidget(UIWidget w) { if (w != null && !mWidgets.Contains(w)) mWidgets.Add(w); }
    public void RemoveWidget(UIWidget w) { mWidgets.Remove(w); }
    /// <summary>
    /// The refresh and dirty calls do nothing in this stub, unlike NGUI, where they rebuild or flag
    /// the panel's draw calls.
    /// </summary>
    public void Refresh() { }
    public void Refresh(bool b) { }
    public void SetDirty() { }

    /// <summary>Whether a point of this panel's space lies in its clip range (everything when not clipped).</summary>
    public bool IsVisible(Vector3 worldPos)
    {
        if (clipping == UIDrawCall.Clipping.None || mClipRange.z <= 0f) return true;
        Vector3 p = cachedTransform.InverseTransformPoint(worldPos);
        return Mathf.Abs(p.x - mClipRange.x) <= mClipRange.z * 0.5f && Mathf.Abs(p.y - mClipRange.y) <= mClipRange.w * 0.5f;
    }
    public bool IsVisible(UIWidget w) { return IsVisible(w.cachedTransform.position); }

    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        if (clipping == UIDrawCall.Clipping.None || mClipRange.z <= 0f) return Vector3.zero;
        float cx = mClipRange.x, cy = mClipRange.y, hw = mClipRange.z * 0.5f, hh = mClipRange.w * 0.5f;
        return new Vector3(NGUIMath.ConstrainAxis(min.x, max.x, cx - hw, cx + hw), NGUIMath.ConstrainAxis(min.y, max.y, cy - hh, cy + hh), 0f);
    }

    public bool ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate)
    {
        Vector3 offset = CalculateConstrainOffset(targetBounds.min, targetBounds.max);
        if (offset.sqrMagnitude <= 0f) return false;
        // The immediate flag is ignored, so the target always jumps at once, unlike NGUI, which
        // animates it there with a spring when immediate is false.
        target.localPosition += offset;
        targetBounds.center += offset;
        return true;
    }
    public bool ConstrainTargetToBounds(Transform target, bool immediate)
    {
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, target);
        return ConstrainTargetToBounds(target, ref b, immediate);
    }
}

public class UIAtlas : MonoBehaviour
{
    public enum Coordinates { Pixels, TexCoords }

    [Serializable]
    public class Sprite
    {
        public string name = "Unity Bug";
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
        public bool rotated;
        public float paddingLeft, paddingRight, paddingTop, paddingBottom;
        public bool hasPadding { get { return paddingLeft != 0f || paddingRight != 0f || paddingTop != 0f || paddingBottom != 0f; } }
    }

    [SerializeField] Material material;
    [SerializeField] List<Sprite> sprites = new List<Sprite>();
    [SerializeField] Coordinates mCoordinates = Coordinates.Pixels;

    public float pixelSize { get; set; } = 1f;
    public Material spriteMaterial { get { return material; } set { material = value; } }
    public List<Sprite> spriteList { get { return sprites; } set { sprites = value; } }
    public Coordinates coordinates { get { return mCoordinates; } set { mCoordinates = value; } }
    public Texture texture { get { return material != null ? material.mainTexture : null; } }
    public Sprite GetSprite(string name)
    {
        foreach (Sprite s in sprites) if (s.name == name) return s;
        return null;
    }
    public List<string> GetListOfSprites()
    {
        List<string> list = new List<string>();
        foreach (Sprite s in sprites) list.Add(s.name);
        return list;
    }
    /// <summary>
    /// The stub does nothing here, unlike NGUI, which makes the sprites and labels using this atlas
    /// refresh.
    /// </summary>
    public void MarkAsDirty() { }
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle { None, Uncolored, Colored }

    public int size { get; set; } = 16;
    public int horizontalSpacing { get; set; }
    public int verticalSpacing { get; set; }
    public UIAtlas atlas { get; set; }
    public Material material { get; set; }

    /// <summary>One unit a character, one line a row (no glyph metrics are known here).</summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle, int spacingX, int spacingY)
    {
        Vector2 size = CalculatePrintedSize(text, encoding, symbolStyle);
        string[] lines = (text ?? string.Empty).Split('\n');
        int longest = 0;
        foreach (string l in lines) longest = Math.Max(longest, l.Length);
        return new Vector2(size.x + Math.Max(0, longest - 1) * spacingX, size.y + Math.Max(0, lines.Length - 1) * spacingY);
    }

    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        string t = encoding ? NGUITools.StripSymbols(text) : text;
        string[] lines = t.Split('\n');
        int longest = 0;
        foreach (string l in lines) longest = Math.Max(longest, l.Length);
        return new Vector2(longest * size, lines.Length * size);
    }

    /// <summary>Breaks the text into lines of at most maxWidth (at one unit a character, with the spacing), and
    /// at most maxLineCount lines when that is above 0.</summary>
    public string WrapText(string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle, int spacingX = 0, int spacingY = 0)
    {
        if (string.IsNullOrEmpty(text) || maxWidth <= 0f) return text ?? string.Empty;
        // For example, size 16 with spacingX 4 and maxWidth 100 gives 100 / 20 = 5 characters a
        // line; the stub cuts at that count mid-word, unlike NGUI, which breaks at spaces using
        // glyph widths.
        int perLine = Math.Max(1, (int)(maxWidth / Math.Max(1, size + spacingX)));
        List<string> lines = new List<string>();
        foreach (string paragraph in text.Split('\n'))
        {
            string rest = paragraph;
            do
            {
                int take = Math.Min(perLine, rest.Length);
                lines.Add(rest.Substring(0, take));
                rest = rest.Substring(take);
            } while (rest.Length > 0);
        }
        if (maxLineCount > 0 && lines.Count > maxLineCount) lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
        return string.Join("\n", lines.ToArray());
    }
}
