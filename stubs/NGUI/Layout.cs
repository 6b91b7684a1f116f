// Stand-in for the NGUI UI library: layout and motion – UIGrid and UITable lay their children out by cell
// sizes and bounds, the tweens move their value over their duration and call back when finished, UIDraggablePanel
// and SpringPanel move a clipped panel, UISpriteAnimation steps its frames.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out child transforms in grid cells or in table rows sized from widget bounds, moves clipped
/// panels by shifting the transform and the clip range together, and steps sprite frames and tweens
/// from per-frame Update calls. UITweener keeps a factor that Update advances by amountPerDelta
/// each frame. Sample eases that factor before handing it to a subclass's OnUpdate, and the static
/// Begin helpers reset that state before a tween runs. The layout and tween classes are linked
/// through NGUITools.FindInParents and the repositionNow flag. A TweenScale with updateTable flags
/// its parent table, and a grid that finds a draggable panel above it asks that panel to update its
/// scroll bars.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;
    public bool sorted;
    public bool hideInactive = true;
    public OnReposition onReposition;
    bool mStarted;

    void Start() { mStarted = true; Reposition(); }

    void Update()
    {
        if (repositionNow) { repositionNow = false; Reposition(); }
    }

    /// <summary>Children in order (by name when sorted), placed cell by cell, maxPerLine to a line.</summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
            if (t != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null) drag.UpdateScrollbars(true);
        if (onReposition != null) onReposition();
    }
}

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Direction { Down, Up }

    public int columns;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;
    public bool keepWithinPanel;
    public OnReposition onReposition;

    public List<Transform> children
    {
        get
        {
            List<Transform> list = new List<Transform>();
            foreach (Transform t in transform)
                if (t != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
            if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
            return list;
        }
    }

    void Start() { Reposition(); }
    void LateUpdate()
    {
        if (repositionNow) { repositionNow = false; Reposition(); }
    }

    /// <summary>Children in rows of `columns` (one row when 0), each cell as large as its widest/tallest bounds.</summary>
    public void Reposition()
    {
        List<Transform> list = children;
        int cols = columns > 0 ? columns : list.Count;
        float y = 0f;
        for (int start = 0; start < list.Count; start += Math.Max(1, cols))
        {
            float x = 0f, rowHeight = 0f;
            for (int i = start; i < list.Count && i < start + Math.Max(1, cols); i++)
            {
                Transform t = list[i];
                Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
                // Each cell here is as wide as its own child's bounds, so columns in different
                // rows need not line up, unlike NGUI's UITable, which sizes every column by its
                // widest cell; keepWithinPanel is never read in this stub.
                t.localPosition = new Vector3(x - b.min.x + padding.x, direction == Direction.Down ? -y - b.max.y - padding.y : y - b.min.y + padding.y, t.localPosition.z);
                x += b.size.x + padding.x * 2f;
                rowHeight = Math.Max(rowHeight, b.size.y + padding.y * 2f);
            }
            y += rowHeight;
        }
        if (onReposition != null) onReposition();
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
    public delegate void OnDragFinished();

    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public bool smoothDragStart = true;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public Vector3 scale = Vector3.one;
    public float momentumAmount = 35f;
    public Vector2 relativePositionOnReset = Vector2.zero;
    public bool repositionClipping;
    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public OnDragFinished onDragFinished;
    public Vector3 currentMomentum = Vector3.zero;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }
    public bool shouldMoveHorizontally { get { return scale.x != 0f; } }
    public bool shouldMoveVertically { get { return scale.y != 0f; } }

    /// <summary>Moves the content back to its start inside the clip range.</summary>
    public void ResetPosition()
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        Vector4 clip = p.clipRange;
        if (b.size.sqrMagnitude == 0f) return;
        float dx = scale.x != 0f ? (clip.x - clip.z * 0.5f) - b.min.x : 0f;
        float dy = scale.y != 0f ? (clip.y + clip.w * 0.5f) - b.max.y : 0f;
        MoveRelative(new Vector3(dx, dy, 0f));
    }

    /// <summary>Moves the panel's content by moving the panel and shifting its clip range back.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector4 cr = p.clipRange;
            cr.x -= relative.x;
            cr.y -= relative.y;
            p.clipRange = cr;
        }
        UpdateScrollbars(false);
    }
    public void MoveAbsolute(Vector3 absolute) { MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero)); }

    /// <summary>
    /// instant is ignored here and the offset is applied at once, whereas NGUI's version eases the
    /// content back with SpringPanel when instant is false.
    /// </summary>
    public void RestrictWithinBounds(bool instant)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        Vector3 constraint = p.CalculateConstrainOffset(b.min, b.max);
        if (constraint.sqrMagnitude > 0f) MoveRelative(constraint);
    }

    /// <summary>
    /// Empty in this stub, so scroll bars never follow the content, while NGUI's version sets their
    /// values and bar sizes from the bounds and clip range.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds) { }
    public void SetDragAmount(float x, float y, bool updateScrollbars, bool unrestricted)
    {
        MoveToAmount(Mathf.Clamp01(x), unrestricted ? y : Mathf.Clamp01(y));
    }

    public void SetDragAmount(float x, float y, bool updateScrollbars) { MoveToAmount(Mathf.Clamp01(x), Mathf.Clamp01(y)); }

    void MoveToAmount(float x, float y)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        Vector4 clip = p.clipRange;
        float spanX = Math.Max(0f, b.size.x - clip.z), spanY = Math.Max(0f, b.size.y - clip.w);
        float targetX = b.min.x + clip.z * 0.5f + spanX * x;
        float targetY = b.max.y - clip.w * 0.5f - spanY * y;
        MoveRelative(new Vector3(scale.x != 0f ? clip.x - targetX : 0f, scale.y != 0f ? clip.y - targetY : 0f, 0f));
    }
    public void DisableSpring() { SpringPanel sp = GetComponent<SpringPanel>(); if (sp != null) sp.enabled = false; }
    /// <summary>
    /// Press and Scroll do nothing here, whereas NGUI's panel uses the press to stop the spring,
    /// apply momentum and restrict the content on release, and the scroll wheel adds momentum.
    /// </summary>
    public void Press(bool pressed) { }
    public void Drag(Vector2 delta) { MoveRelative(Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale)); }
    public void Scroll(float delta) { }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
        if ((after - target).magnitude < 0.01f)
        {
            after = target;
            enabled = false;
            if (onFinished != null) onFinished();
        }
        Vector3 offset = after - before;
        transform.localPosition = after;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null)
        {
            Vector4 cr = p.clipRange;
            cr.x -= offset.x;
            cr.y -= offset.y;
            p.clipRange = cr;
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] protected int mFPS = 30;
    [SerializeField] protected string mPrefix = string.Empty;
    [SerializeField] protected bool mLoop = true;
    protected UISprite mSprite;
    protected float mDelta;
    protected int mIndex;
    protected bool mActive = true;
    protected List<string> mSpriteNames = new List<string>();

    public int frames { get { return mSpriteNames.Count; } }
    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
    public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }
    public bool loop { get { return mLoop; } set { mLoop = value; } }
    public bool isPlaying { get { return mActive; } }

    protected virtual void Start() { RebuildSpriteList(); }

    protected virtual void Update()
    {
        if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0f) return;
        mDelta += Time.deltaTime;
        float rate = 1f / mFPS;
        while (rate < mDelta)
        {
            mDelta = rate > 0f ? mDelta - rate : 0f;
            if (++mIndex >= mSpriteNames.Count)
            {
                mIndex = 0;
                if (!mLoop) { mActive = false; break; }
            }
            if (mSprite != null) mSprite.spriteName = mSpriteNames[mIndex];
        }
    }

    /// <summary>The atlas sprites whose names start with the prefix, in name order.</summary>
    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite == null || mSprite.atlas == null) return;
        foreach (UIAtlas.Sprite s in mSprite.atlas.spriteList)
            if (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix)) mSpriteNames.Add(s.name);
        mSpriteNames.Sort(string.CompareOrdinal);
    }

    public void Reset()
    {
        mActive = true;
        mIndex = 0;
        if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[mIndex];
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }
    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public bool steeperCurves;
    public int tweenGroup;
    public OnFinished onFinished;
    public GameObject eventReceiver;
    public string callWhenFinished;

    bool mStarted;
    float mStartTime;
    float mDuration;
    float mAmountPerDelta = 1f;
    float mFactor;

    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }
    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    protected virtual void Start() { Update(); }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        if (!mStarted) { mStarted = true; mStartTime = time + delay; }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }

        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (onFinished != null) onFinished(this);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        else Sample(mFactor, false);
    }

    /// <summary>Applies the eased value of factor (0..1).</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
        else if (method == Method.EaseInOut) val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
        else if (method == Method.BounceIn) val = BounceLogic(val);
        else if (method == Method.BounceOut) val = 1f - BounceLogic(1f - val);
        if (animationCurve != null) val = animationCurve.Evaluate(val);
        OnUpdate(val, isFinished);
    }

    static float BounceLogic(float val)
    {
        if (val < 0.363636f) return 7.5685f * val * val;
        if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
        if (val < 0.909090f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
        val -= 0.9545454f;
        return 7.5625f * val * val + 0.984375f;
    }

    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
    }
    public void Play() { Play(true); }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public void Reset()
    {
        mStarted = false;
        mFactor = mAmountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }
    public void ResetToBeginning() { Reset(); }
    public void Toggle()
    {
        if (mFactor > 0f) mAmountPerDelta = -amountPerDelta; else mAmountPerDelta = Mathf.Abs(amountPerDelta);
        enabled = true;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.mAmountPerDelta);
        comp.style = Style.Once;
        comp.animationCurve = null;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.onFinished = null;
        comp.enabled = true;
        return comp;
    }

    /// <summary>A tween of no duration lands at once (the finish callbacks are set by the caller afterwards).</summary>
    protected static void FinishNow(UITweener comp)
    {
        if (comp.duration > 0f) return;
        comp.Sample(1f, true);
        comp.enabled = false;
    }
}

public class AnimationCurve
{
    readonly Keyframe[] m_keys;
    public AnimationCurve(params Keyframe[] keys) { m_keys = keys ?? new Keyframe[0]; }
    public Keyframe[] keys { get { return m_keys; } }
    /// <summary>Linear between the keys.</summary>
    public float Evaluate(float time)
    {
        if (m_keys.Length == 0) return time;
        if (time <= m_keys[0].time) return m_keys[0].value;
        for (int i = 1; i < m_keys.Length; i++)
            if (time <= m_keys[i].time)
            {
                Keyframe a = m_keys[i - 1], b = m_keys[i];
                // Unity's AnimationCurve blends between keys along their tangents; this one draws
                // a straight line, and its Keyframe carries no tangents.
                return Mathf.Lerp(a.value, b.value, b.time == a.time ? 1f : (time - a.time) / (b.time - a.time));
            }
        return m_keys[m_keys.Length - 1].value;
    }
}

public struct Keyframe
{
    public Keyframe(float time, float value) { this.time = time; this.value = value; }
    public float time;
    public float value;
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.position;
        comp.to = pos;
        FinishNow(comp);
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public bool updateTable;
    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float factor, bool isFinished)
    {
        scale = from * (1f - factor) + to * factor;
        if (updateTable)
        {
            UITable table = NGUITools.FindInParents<UITable>(gameObject);
            if (table != null) table.repositionNow = true;
        }
    }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.scale;
        comp.to = scale;
        FinishNow(comp);
        return comp;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public Quaternion rotation { get { return transform.localRotation; } set { transform.localRotation = value; } }
    protected override void OnUpdate(float factor, bool isFinished)
    {
        rotation = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
    }
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.rotation.eulerAngles;
        comp.to = rot.eulerAngles;
        FinishNow(comp);
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    public Color color
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.color;
            Renderer r = GetComponent<Renderer>();
            return r != null ? r.material.color : Color.black;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) { w.color = value; return; }
            Renderer r = GetComponent<Renderer>();
            if (r != null) r.material.color = value;
        }
    }
    protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.color;
        comp.to = color;
        FinishNow(comp);
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    public float alpha
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p.alpha : 0f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) { w.alpha = value; return; }
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) p.alpha = value;
        }
    }
    protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        FinishNow(comp);
        return comp;
    }
}
