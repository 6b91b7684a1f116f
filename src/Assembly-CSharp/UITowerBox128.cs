using UnityEngine;
using System;

public class UITowerBox128 : UIAsyncTexture
{
    /// <summary>
    /// Loads through LoadTowerBox. The placeholder is pixel-perfect and the loaded texture restores
    /// the initial scale, with base timing.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadTowerBox(m_textureName, OnTextureLoaded);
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
    public static UITowerBox128 SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UITowerBox128 tb = UIAsyncTexture.SetTexture<UITowerBox128>(uiTexture, textureName);

        return tb;
    }
}
