using UnityEngine;
using System;

public class UIItemIcon96 : UIAsyncTexture
{
    /// <summary>
    /// Loads item icons through LoadItem96 with the base placeholder and sizing.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadItem96(m_textureName, OnTextureLoaded);
    }

    /// <summary>
    /// Checks start without delay.
    /// </summary>
    protected override float FirstCheckTimeMin
    {
        get { return 0.0f; }
    }

    protected override float FirstCheckTimeMax
    {
        get { return 0.0f; }
    }

    /// <summary>
    /// Null widgets are rejected before the shared SetTexture&lt;T&gt; logic runs.
    /// </summary>
    public static UIItemIcon96 SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }
        UIItemIcon96 ic = UIAsyncTexture.SetTexture<UIItemIcon96>(uiTexture, textureName);
        return ic;
    }
}
