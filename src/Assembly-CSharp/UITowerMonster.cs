using UnityEngine;
using System;

public class UITowerMonster : UIAsyncTexture
{
    /// <summary>
    /// Loads through LoadTowerMonster. The placeholder is pixel-perfect and the loaded texture
    /// restores the initial scale, with base timing.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadTowerMonster(m_textureName, OnTextureLoaded);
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
    public static UITowerMonster SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UITowerMonster tm = UIAsyncTexture.SetTexture<UITowerMonster>(uiTexture, textureName);

        return tm;
    }
}
