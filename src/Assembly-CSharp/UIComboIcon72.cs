using UnityEngine;
using System;

public class UIComboIcon72 : UIAsyncTexture
{
    /// <summary>
    /// Loads combo icons through LoadCombo72, keeping every other behavior from UIAsyncTexture.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadCombo72(m_textureName, OnTextureLoaded);
    }

    public static UIComboIcon72 SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UIComboIcon72 tc = UIAsyncTexture.SetTexture<UIComboIcon72>(uiTexture, textureName);

        return tc;
    }
}
