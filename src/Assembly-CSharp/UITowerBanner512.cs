using UnityEngine;
using System;

public class UITowerBanner512 : UIAsyncTexture
{
    /// <summary>
    /// Loads through LoadTowerBanner512. The placeholder is pixel-perfect, the loaded texture
    /// restores the initial scale, and first checks come after 0.1 to 0.5 seconds.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadTowerBanner512(m_textureName, OnTextureLoaded);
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
    /// Null widgets are rejected before the shared setup, which switches to the placeholder when
    /// the name changes.
    /// </summary>
    public static UITowerBanner512 SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UITowerBanner512 tb = UIAsyncTexture.SetTexture<UITowerBanner512>(uiTexture, textureName);

        return tb;
    }
}
