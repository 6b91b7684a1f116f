using UnityEngine;
using System;

public class UITowerBanner : UIAsyncTexture
{
    /// <summary>
    /// Loads through LoadTowerBanner. The placeholder is pixel-perfect and the loaded texture
    /// restores the initial scale, with base timing.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadTowerBanner(m_textureName, OnTextureLoaded);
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
    /// Null widgets are rejected before the shared setup. A changed name shows the pixel-perfect
    /// placeholder at once.
    /// </summary>
    public static UITowerBanner SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UITowerBanner tb = UIAsyncTexture.SetTexture<UITowerBanner>(uiTexture, textureName);

        return tb;
    }
}
