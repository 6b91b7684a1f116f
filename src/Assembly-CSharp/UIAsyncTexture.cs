/*
 * Attaches to a UITexture and loads its image in the background. A repeating timer checks whether
 * the parent panel shows the widget. While it is visible and the shown texture's name differs from
 * m_textureName, a placeholder is shown and DoLoad requests the real one. OnTextureLoaded then
 * applies the result and allows the next request. Subclasses choose the load source, placeholder,
 * sizing, timing and whether to reload continuously, and the static SetTexture<T> attaches or
 * reuses the component for a widget.
 */
using UnityEngine;
using System;

public class UIAsyncTexture : MonoBehaviour
{
    public string m_textureName;
    public string m_textureFormat;

    protected UIPanel m_Panel;
    protected UITexture m_uiTexture;

    protected bool m_isVisible = false;
    protected bool m_isMissing = false;
    /// <summary>
    /// Set before DoLoad and cleared only in OnTextureLoaded, so at most one request from
    /// CheckForUpdate is outstanding.
    /// </summary>
    protected bool m_isLoading = false;

    /// <summary>
    /// Recorded in SetTexture&lt;T&gt; when the component is first added, from the widget's scale
    /// at that moment; E_Size.InitialSize restores it.
    /// </summary>
    protected Vector3 m_initialSize;
    protected Vector3 m_specifiedSize;

    /// <summary>
    /// How SetMainTexture sizes the widget. DontChange keeps the current scale and PixelPerfect
    /// calls MakePixelPerfect. InitialSize restores m_initialSize, and Specified applies the value
    /// given to SetSize.
    /// </summary>
    protected enum E_Size
    {
        DontChange,
        PixelPerfect,
        InitialSize,
        Specified,
    }
    protected E_Size m_realTexSize = E_Size.DontChange;

    protected Texture m_defaultTexture;

    /// <summary>
    /// Created lazily for this component only; a material made with new is not freed with its
    /// GameObject, so OnDestroy destroys it.
    /// </summary>
    private Material m_material;

    private void OnDestroy()
    {
        if (m_material != null)
        {
            Destroy(m_material);
        }
    }

    /// <summary>
    /// Requests nothing unless both name and format are non-empty.
    /// </summary>
    protected virtual void DoLoad()
    {
        if (!string.IsNullOrEmpty(m_textureName) && !string.IsNullOrEmpty(m_textureFormat))
        {
            Singleton<CKResCache>.ins.LoadDynTextureSmall(m_textureName, m_textureFormat, OnTextureLoaded);
        }
    }

    /// <summary>
    /// Takes effect only through RealTextureSize, so subclasses that override it to return
    /// InitialSize ignore this.
    /// </summary>
    public void SetSize(Vector3 size)
    {
        m_specifiedSize = size;
        m_realTexSize = E_Size.Specified;
    }

    protected virtual string DefaultTexturePath
    {
        get { return "SceneRes/CharactorSprite/NoTexture"; }
    }

    /// <summary>
    /// The first check waits a random time between these bounds, 0.1 to 0.5 seconds by default,
    /// then repeats every CheckInterval.
    /// </summary>
    protected virtual float FirstCheckTimeMin
    {
        get { return 0.1f; }
    }

    protected virtual float FirstCheckTimeMax
    {
        get { return 0.5f; }
    }

    protected virtual float CheckInterval
    {
        get { return 0.5f; }
    }

    protected virtual E_Size DefaultTextureSize
    {
        get { return E_Size.DontChange; }
    }

    protected virtual E_Size RealTextureSize
    {
        get { return m_realTexSize; }
    }

    /// <summary>
    /// When true, every check that finds the widget visible and idle reloads, even if the right
    /// texture is already shown; when false, it reloads only a missing texture.
    /// </summary>
    protected virtual bool RefreshContinuously
    {
        get { return true; }
    }

    protected virtual void SetMainTexture(Texture tex, E_Size size)
    {
        if (m_uiTexture == null)
        {
            try
            {
                m_uiTexture = GetComponent<UITexture>();
            }
            catch
            {
                return;
            }
        }

        // All textures set on this component share the one material.
        if (m_material == null)
        {
            m_material = new Material(Shader.Find("Unlit/Transparent Colored"));
        }
        m_uiTexture.material = m_material;
        m_uiTexture.mainTexture = tex;

        if (size == E_Size.PixelPerfect)
        {
            m_uiTexture.MakePixelPerfect();
        }
        else if (size == E_Size.InitialSize)
        {
            m_uiTexture.cachedTransform.localScale = m_initialSize;
        }
        else if (size == E_Size.Specified)
        {
            m_uiTexture.cachedTransform.localScale = m_specifiedSize;
        }
    }

    protected virtual bool IsVisible()
    {
        return m_Panel.IsVisible(m_uiTexture);
    }

    /// <summary>
    /// Loaded from Resources on first use and cached; stays null if nothing exists at
    /// DefaultTexturePath.
    /// </summary>
    protected Texture DefaultTexture
    {
        get
        {
            if (m_defaultTexture == null)
            {
                m_defaultTexture = Resources.Load(DefaultTexturePath) as Texture;
            }
            return m_defaultTexture;
        }
    }

    protected void Start()
    {
        if (m_Panel == null)
        {
            m_Panel = NGUITools.FindInParents<UIPanel>(gameObject);
        }

        if (m_uiTexture == null)
        {
            m_uiTexture = GetComponent<UITexture>();
        }

        // If either is missing, OnStarted never runs, so no checks are ever scheduled for this
        // component.
        if (m_Panel == null || m_uiTexture == null)
        {
            Debug.LogError("Panel or texture not found!");
            return;
        }

        OnStarted();
    }

    protected virtual void OnStarted()
    {
        InvokeRepeating("CheckForUpdate", UnityEngine.Random.Range(FirstCheckTimeMin, FirstCheckTimeMax), CheckInterval);
    }

    protected void CheckForUpdate()
    {
        if (m_Panel == null || m_uiTexture == null)
        {
            return;
        }

        m_isVisible = IsVisible();
        if (!m_isVisible)
        {
            return;
        }

        // The shown texture counts as missing unless its name equals m_textureName, so a
        // placeholder or an old image triggers a load.
        m_isMissing = m_uiTexture.mainTexture == null || m_uiTexture.mainTexture.name != m_textureName;

        if (m_isMissing)
        {
            SetMainTexture(DefaultTexture, DefaultTextureSize);
        }

        if (m_isVisible && !m_isLoading)
        {
            if (RefreshContinuously || m_isMissing)
            {
                m_isLoading = true;
                DoLoad();
            }
        }
    }

    /// <summary>
    /// Flags are cleared whether or not a texture arrived, so a failed or outdated result does not
    /// block the next request.
    /// </summary>
    protected void OnTextureLoaded(CKResMgr.CKRes res)
    {
        Texture t = res.m_obj as Texture;
        
        if (t != null)
        {
            // A result whose texture name and path both differ from the current m_textureName is
            // dropped, for example after the name changed mid-load.
            if (t.name == m_textureName || res.m_path == m_textureName)
            {
                SetMainTexture(t, RealTextureSize);
            }
        }

        m_isMissing = false;
        m_isLoading = false;
    }

    /// <summary>
    /// Reuses or adds the T component on the widget and swaps in the placeholder when the requested
    /// name changes. A null or empty name keeps the current one.
    /// </summary>
    public static T SetTexture<T>(UITexture uiTexture, string textureName) where T : UIAsyncTexture
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        T t = null;

        // Components that are not T are destroyed. If several T components exist, the last one
        // found is used and the others stay.
        UIAsyncTexture[] comps = uiTexture.gameObject.GetComponents<UIAsyncTexture>();
        foreach (UIAsyncTexture comp in comps)
        {
            if (comp is T)
            {
                t = comp as T;
            }
            else
            {
                Destroy(comp);
            }
        }

        // Only a newly added component captures the scale and the widget reference here.
        if (t == null)
        {
            t = uiTexture.gameObject.AddComponent<T>();
            t.m_initialSize = uiTexture.cachedTransform.localScale;
            t.m_uiTexture = uiTexture;
        }

        if (!string.IsNullOrEmpty(textureName))
        {
            if (t.m_textureName != textureName)
            {
                t.SetMainTexture(t.DefaultTexture, t.DefaultTextureSize);
                t.m_textureName = textureName;
            }
        }

        return t;
    }
}
