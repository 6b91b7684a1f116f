using UnityEngine;
using System;

public class UIMaidIcon128 : UIAsyncTexture
{
    /// <summary>
    /// Loads maid icons through LoadMaid128 and shows "Maid/maid128_null" as the placeholder.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadMaid128(m_textureName, OnTextureLoaded);
    }

    protected override string DefaultTexturePath
    {
        get { return "Maid/maid128_null"; }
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
    /// Null widgets are rejected before the shared logic, which switches to the placeholder only
    /// when the name changes.
    /// </summary>
    public static UIMaidIcon128 SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UIMaidIcon128 tc = UIAsyncTexture.SetTexture<UIMaidIcon128>(uiTexture, textureName);

        return tc;
    }
}
