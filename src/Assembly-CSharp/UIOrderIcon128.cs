using UnityEngine;
using System;

public class UIOrderIcon128 : UIAsyncTexture
{
    /// <summary>
    /// Loads order icons through LoadOrder128, with all other behavior inherited from
    /// UIAsyncTexture.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadOrder128(m_textureName, OnTextureLoaded);
    }

    public static UIOrderIcon128 SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }
        UIOrderIcon128 ic = UIAsyncTexture.SetTexture<UIOrderIcon128>(uiTexture, textureName);
        return ic;
    }
}
