using UnityEngine;
using System;

public class UIDynamicIcon : UIAsyncTexture
{
    /// <summary>
    /// Small dynamic textures loaded by name and format, without the base check for empty values.
    /// Sizing matches UIDynamicBanner: the placeholder is pixel-perfect and the real texture gets
    /// the initial scale.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadDynTextureSmall(m_textureName, m_textureFormat, OnTextureLoaded);
    }

    protected override E_Size DefaultTextureSize
    {
        get { return E_Size.PixelPerfect; }
    }

    protected override E_Size RealTextureSize
    {
        get { return E_Size.InitialSize; }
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

    public static UIDynamicIcon SetTexture(UITexture uiTexture, string textureName, string textureFormat)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UIDynamicIcon ic = UIAsyncTexture.SetTexture<UIDynamicIcon>(uiTexture, textureName);
        // Stored after the shared setup because DoLoad needs the format.
        ic.m_textureFormat = textureFormat;
        return ic;
    }
}
