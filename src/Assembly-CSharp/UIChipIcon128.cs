using UnityEngine;
using System;

public class UIChipIcon128 : UIAsyncTexture
{
    /// <summary>
    /// Loads 128 chip icons through LoadChip128 with the base placeholder.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadChip128(m_textureName, OnTextureLoaded);
    }

    protected override float FirstCheckTimeMin
    {
        // Min and max of 0 make the first visibility check run without delay.
        get { return 0.0f; }
    }

    protected override float FirstCheckTimeMax
    {
        get { return 0.0f; }
    }

    /// <summary>
    /// Null widgets are rejected before the shared SetTexture&lt;T&gt; logic runs.
    /// </summary>
    public static UIChipIcon128 SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UIChipIcon128 tc = UIAsyncTexture.SetTexture<UIChipIcon128>(uiTexture, textureName);

        return tc;
    }
}
