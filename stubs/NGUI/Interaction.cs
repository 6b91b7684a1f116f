// Stand-in for the NGUI UI library: buttons, event listeners, checkboxes, inputs, sliders and the UI camera.
// A tap reaches a GameObject as the OnClick message (the host sends it); these scripts deliver it on.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void StringDelegate(GameObject go, string text);
    public delegate void ObjectDelegate(GameObject go, GameObject draggedObject);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    public object parameter;
    public VoidDelegate onSubmit;
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public FloatDelegate onScroll;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;
    public StringDelegate onInput;
    public KeyCodeDelegate onKey;

    void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
    void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
    void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }
    void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
    public Color pressed = Color.grey;
    public float duration = 0.2f;
    protected Color mColor = Color.white;
    protected bool mStarted;

    public Color defaultColor { get { return mColor; } set { mColor = value; } }
    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }
    /// <summary>
    /// Sets the color at once to defaultColor or Color.grey, ignoring immediate, duration and
    /// disabledColor, where NGUI's button tweens toward defaultColor or disabledColor.
    /// </summary>
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        if (tweenTarget == null) return;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) w.color = shouldBeEnabled ? mColor : Color.grey;
    }
}

public class UIButton : UIButtonColor
{
    public Color disabledColor = Color.grey;

    /// <summary>A button is enabled while its collider is.</summary>
    public bool isEnabled
    {
        // No collider reads as enabled here, while in NGUI a button without an enabled collider
        // counts as disabled.
        get { Collider c = GetComponent<Collider>(); return c == null || c.enabled; }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            else enabled = value;
            UpdateColor(value, false);
        }
    }
}

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    public bool isEnabled
    {
        get { Collider c = GetComponent<Collider>(); return c == null || c.enabled; }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            if (target != null) target.spriteName = value ? normalSprite : disabledSprite;
        }
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    /// <summary>
    /// The OnMouseOver and OnMouseOut triggers never fire here because there is no OnHover handler,
    /// unlike NGUI.
    /// </summary>
    void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
    void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }
    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject t = target ?? gameObject;
        if (includeChildren)
        {
            foreach (Transform child in t.GetComponentsInChildren<Transform>())
                child.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);
    public static UICheckbox current;

    public UISprite checkSprite;
    public Animation checkAnimation;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public OnStateChange onStateChange;
    public bool startsChecked = true;
    public Transform radioButtonRoot;
    public bool optionCanBeNone;
    bool mChecked = true;
    bool mStarted;

    public bool isChecked
    {
        get { return mChecked; }
        set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
    }

    /// <summary>
    /// Only stores startsChecked, where NGUI also sets the check sprite to show the starting state.
    /// </summary>
    void Awake() { mChecked = startsChecked; }
    void Start() { mStarted = true; }
    void OnClick() { if (enabled) isChecked = !isChecked; }

    void Set(bool state)
    {
        if (mChecked == state) return;
        if (radioButtonRoot != null && state)
            foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
        mChecked = state;
        // Alpha changes at once and checkAnimation never plays, where NGUI fades the sprite and
        // plays the animation.
        if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
        current = this;
        if (onStateChange != null) onStateChange(mChecked);
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
        current = null;
    }
}

public class UIInput : MonoBehaviour
{
    public delegate void OnSubmit(string inputString);
    public static UIInput current;

    public UILabel label;
    public int maxChars;
    public string caratChar = "|";
    public Color activeColor = Color.white;
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";
    public OnSubmit onSubmit;
    public bool isPassword;
    string mText = string.Empty;
    string mDefaultText = string.Empty;

    public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? string.Empty; if (label != null && mText.Length == 0) label.text = mDefaultText; } }

    /// <summary>
    /// Text changes only through this setter: no keys are read, no caret is shown and isPassword is
    /// unused, while NGUI's input takes typing and masks passwords.
    /// </summary>
    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? string.Empty;
            if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
            if (label != null) label.text = mText.Length == 0 ? mDefaultText : mText;
        }
    }

    public bool selected { get; set; }

    void Awake() { if (label != null && mText.Length == 0) mDefaultText = label.text; }

    /// <summary>The player ends the input: the receivers are told.</summary>
    public void Submit()
    {
        current = this;
        if (onSubmit != null) onSubmit(mText);
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
        current = null;
    }
}

public class UISlider : MonoBehaviour
{
    public enum Direction { Horizontal, Vertical }
    public delegate void OnValueChange(float val);
    public static UISlider current;

    public Transform foreground;
    public Transform thumb;
    public Direction direction = Direction.Horizontal;
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public OnValueChange onValueChange;
    public int numberOfSteps;
    [SerializeField] float rawValue = 1f;

    public float sliderValue
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(rawValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return rawValue;
        }
        // Moves neither the foreground nor the thumb, and ForceUpdate does nothing, where NGUI
        // updates both and ForceUpdate re-applies the value.
        set
        {
            float v = Mathf.Clamp01(value);
            if (Mathf.Approximately(v, rawValue)) return;
            rawValue = v;
            current = this;
            if (onValueChange != null) onValueChange(sliderValue);
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, sliderValue, SendMessageOptions.DontRequireReceiver);
            current = null;
        }
    }
    public void ForceUpdate() { }
}

public class UIScrollBar : MonoBehaviour
{
    public delegate void OnScrollBarChange(UIScrollBar sb);
    public OnScrollBarChange onChange;
    float mScroll;
    float mSize = 1f;
    public float scrollValue
    {
        get { return mScroll; }
        set { float v = Mathf.Clamp01(value); if (v == mScroll) return; mScroll = v; if (onChange != null) onChange(this); }
    }
    /// <summary>
    /// Only clamps and stores the size, where NGUI's scroll bar also calls onChange when the size
    /// changes.
    /// </summary>
    public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
    public float alpha { get; set; } = 1f;
}

public class UICamera : MonoBehaviour
{
    public static UICamera current;
    public static Camera currentCamera;
    public static int currentTouchID = -1;
    public static RaycastHit lastHit;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static GameObject genericEventHandler;
    public static GameObject fallThrough;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;
    public static bool inputHasFocus;
    public bool stickyPress = true;
    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public LayerMaskValue eventReceiverMask = new LayerMaskValue(-1);

    public struct LayerMaskValue
    {
        public int value;
        public LayerMaskValue(int v) { value = v; }
    }

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    /// <summary>
    /// Gives the first UICamera found whatever the layer, where NGUI picks one whose culling mask
    /// holds that layer.
    /// </summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        foreach (UICamera c in UnityEngine.Object.FindObjectsOfType(typeof(UICamera))) return c;
        return null;
    }

    /// <summary>
    /// Tells the generic handler even when go is null, where NGUI tells it only when go exists.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        if (genericEventHandler != null && genericEventHandler != go)
            genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }
    public static List<UIRoot> list = new List<UIRoot>();
    public Scaling scalingStyle = Scaling.FixedSize;
    public int manualHeight = 640;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool automatic;
    public int activeHeight { get { return scalingStyle == Scaling.PixelPerfect ? Mathf.Clamp(Screen.height, minimumHeight, maximumHeight) : manualHeight; } }
    public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }
    public float GetPixelSizeAdjustment(int height) { return height <= 0 ? 1f : (float)activeHeight / height; }
    public static float GetPixelSizeAdjustment(GameObject go)
    {
        UIRoot root = NGUITools.FindInParents<UIRoot>(go);
        return root != null ? root.pixelSizeAdjustment : 1f;
    }
    void Awake() { list.Add(this); }
    void OnDestroy() { list.Remove(this); }
}

/// <summary>
/// Settings only: nothing moves the object, whereas NGUI's anchor places it on the chosen side.
/// </summary>
public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
    public Camera uiCamera;
    public UIWidget widgetContainer;
    public UIPanel panelContainer;
    public Side side = Side.Center;
    public bool halfPixelOffset = true;
    public bool runOnlyOnce;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;
}

/// <summary>
/// Settings only: nothing resizes the object, whereas NGUI's stretch scales it.
/// </summary>
public class UIStretch : MonoBehaviour
{
    public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }
    public Camera uiCamera;
    public UIWidget widgetContainer;
    public UIPanel panelContainer;
    public Style style = Style.None;
    public Vector2 relativeSize = Vector2.one;
    public bool disableInFixedRatio;
}
