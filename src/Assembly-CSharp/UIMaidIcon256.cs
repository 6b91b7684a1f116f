using UnityEngine;
using System;

public class UIMaidIcon256 : UIAsyncTexture
{
    /// <summary>
    /// Loads through LoadMaid256 with "Maid/maid512_null" as the placeholder.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadMaid256(m_textureName, OnTextureLoaded);
    }

    protected override string DefaultTexturePath
    {
        get { return "Maid/maid512_null"; }
    }

    /// <summary>
    /// With false, a check requests a load only while the shown texture is missing or stale, rather
    /// than every interval.
    /// </summary>
    protected override bool RefreshContinuously
    {
        get { return false; }
    }
    
    /// <summary>
    /// Null widgets are rejected before the shared SetTexture&lt;T&gt; logic runs.
    /// </summary>
    public static UIMaidIcon256 SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UIMaidIcon256 tc = UIAsyncTexture.SetTexture<UIMaidIcon256>(uiTexture, textureName);

        return tc;
    }
}
