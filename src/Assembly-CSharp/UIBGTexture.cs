using UnityEngine;
using System;

public class UIBGTexture : UIAsyncTexture
{
    /// <summary>
    /// Loads through LoadBGTexture with no empty-name check, and shows "Background/bg_5" as its
    /// placeholder.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadBGTexture(m_textureName, OnTextureLoaded);
    }

    protected override void OnStarted()
    {
        base.OnStarted();

        // Requests at once instead of waiting for the first timed check. This call does not set
        // m_isLoading, so that check may request again.
        DoLoad();
    }

    protected override string DefaultTexturePath
    {
        get { return "Background/bg_5"; }
    }

    public static UIBGTexture SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UIBGTexture tc = UIAsyncTexture.SetTexture<UIBGTexture>(uiTexture, textureName);

        return tc;
    }
}
