/*
 * Draws one textured quad through a material that holds a main texture plus a mask texture bound
 * to "_MaskTex". The material is built lazily by the material getter, or directly by the
 * mainTexture and maskTexture setters, from the stored shader or a shader found by name as
 * "Unlit/AlphaMask". A material built here is kept in mDynamicMat, and it is destroyed when
 * another material is assigned or when the component is destroyed. Changing either texture takes
 * the widget off its panel and, when enabled, calls CreatePanel again. OnFill emits four vertices
 * spanning local x 0..1 and y 0..-1, with UVs from uvRect and the widget colour scaled by the
 * panel alpha.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAlphaMaskTexture : UIWidget {
    [SerializeField, HideInInspector] Shader mShader;
    [SerializeField, HideInInspector] Texture mTexture;
    [HideInInspector, SerializeField] Texture mMask;
    /// <summary>
    /// UV sub-rectangle of the texture, in 0..1 units; the default covers the whole texture and is
    /// read by OnFill and MakePixelPerfect.
    /// </summary>
    [HideInInspector, SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

    /// <summary>
    /// Non-null only for a material this widget built itself; a material assigned from outside
    /// never lands here.
    /// </summary>
    Material mDynamicMat;
    /// <summary>
    /// Set while the material getter is building, so a nested read of material during that build
    /// returns mMat rather than starting a second build.
    /// </summary>
    bool mCreatingMat;

    public Rect uvRect {
        get {
            return mRect;
        }
        set {
            // Only a real change calls MarkAsChanged, so assigning the same rect does not trigger
            // a redraw.
            if (mRect != value) {
                mRect = value;
                MarkAsChanged();
            }
        }
    }

    public Shader shader {
        get {
            // Resolution order: the stored shader, then the shader of the current material
            // (reading material may build one), then the named shader lookup.
            if (mShader == null) {
                Material mat = material;
                if (mat != null) {
                    mShader = mat.shader;
                }
                if (mShader == null) {
                    mShader = Shader.Find("Unlit/AlphaMask");
                }
            }
            return mShader;
        }
        set {
            if (mShader != value) {
                mShader = value;
                Material mat = material;
                if (mat != null) {
                    // The new shader is pushed onto the live material so the change shows without
                    // rebuilding it.
                    mat.shader = value;
                }
            }
        }
    }

    public bool hasDynamicMaterial {
        get {
            return mDynamicMat != null;
        }
    }

    public override bool keepMaterial {
        get {
            return true;
        }
    }

    public override Material material {
        get {
            // Builds only when no material is assigned and a main texture exists; otherwise mMat
            // is returned as is, which may be null.
            if (!mCreatingMat && mMat == null) {
                mCreatingMat = true;
                if (mainTexture != null) {
                    if (mShader == null) {
                        mShader = Shader.Find("Unlit/AlphaMask");
                    }
                    mDynamicMat = new Material(mShader);
                    // DontSave keeps this runtime material from being written into the scene,
                    // which matters because the class also runs in edit mode.
                    mDynamicMat.hideFlags = HideFlags.DontSave;
                    mDynamicMat.mainTexture = mainTexture;
                    mDynamicMat.SetTexture("_MaskTex", maskTexture);
                    base.material = mDynamicMat;
                }
                mCreatingMat = false;
            }

            return mMat;
        }

        set {
            // If changing the material, forget the dynamic material
            if (mDynamicMat != value && mDynamicMat != null) {
                NGUITools.Destroy(mDynamicMat);
                mDynamicMat = null;
            }

            base.material = value;
        }
    }

    public override Texture mainTexture {
        get {
            // A texture set on this widget wins over the base widget's texture.
            return mTexture != null ? mTexture : base.mainTexture;
        }
        set {
            if (mPanel != null && mMat != null) {
                mPanel.RemoveWidget(this);
            }

            // With no material yet, one is created from the shader property so the texture has a
            // material to sit on.
            if (mMat == null) {
                mDynamicMat = new Material(shader);
                mDynamicMat.hideFlags = HideFlags.DontSave;
                mMat = mDynamicMat;
            }

            mPanel = null;
            mTex = value;
            mTexture = value;
            mMat.mainTexture = value;
            // The mask is set again because this may be a freshly created material.
            mMat.SetTexture("_MaskTex", maskTexture);
            // Exceptions from CreatePanel are swallowed here, so the texture change stands even if
            // re-registering fails; the maskTexture setter has no such guard.
            try {
                if (enabled) CreatePanel();
            } catch {}
        }
    }
    /// <summary>
    /// Same detach, build-if-needed and re-register steps as the mainTexture setter, but only the
    /// mask slot changes.
    /// </summary>
    public Texture maskTexture {
        get {
            return mMask;
        }
        set {
            if (mPanel != null && mMat != null) {
                mPanel.RemoveWidget(this);
            }
            if (mMat == null) {
                mDynamicMat = new Material(shader);
                mDynamicMat.hideFlags = HideFlags.DontSave;
                mMat = mDynamicMat;
            }

            mPanel = null;
            mMask = value;
            mMat.SetTexture("_MaskTex", value);
            if (enabled) CreatePanel();
        }
    }
    void OnDestroy() {
        // Only the material this widget created is freed; an externally assigned material is left
        // alone.
        NGUITools.Destroy(mDynamicMat);
    }

    public override void MakePixelPerfect() {
        Texture tex = mainTexture;

        if (tex != null) {
            Vector3 v = cachedTransform.localScale;

            // Scale becomes the pixel size of the visible UV region: a 512x256 texture with uvRect
            // width 0.5 and height 1 gives scale (256, 256, 1).
            v.x = tex.width * uvRect.width;
            v.y = tex.height * uvRect.height;
            v.z = 1f;
            cachedTransform.localScale = v;
        }
        base.MakePixelPerfect();
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
        Color colf = color;
        // mPanel must be set here. Example: colour alpha 0.8 with panel alpha 0.5 gives 0.4, which
        // becomes 102 in Color32.
        colf.a *= mPanel.alpha;
        Color32 c = colf;

        verts.Add(new Vector3(1f, 0f, 0f));
        verts.Add(new Vector3(1f, -1f, 0f));
        verts.Add(new Vector3(0f, -1f, 0f));
        verts.Add(new Vector3(0f, 0f, 0f));

        // UVs follow the vertex order above: (1,0) gets (xMax,yMax), (1,-1) gets (xMax,yMin),
        // (0,-1) gets (xMin,yMin), (0,0) gets (xMin,yMax).
        uvs.Add(new Vector2(mRect.xMax, mRect.yMax));
        uvs.Add(new Vector2(mRect.xMax, mRect.yMin));
        uvs.Add(new Vector2(mRect.xMin, mRect.yMin));
        uvs.Add(new Vector2(mRect.xMin, mRect.yMax));

        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
    }
}
