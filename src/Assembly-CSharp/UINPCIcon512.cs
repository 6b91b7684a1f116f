using UnityEngine;
using System;

public class UINPCIcon512 : UIAsyncTexture
{
    /// <summary>
    /// Loads through LoadNPC512 with "Maid/maid512_null" as the placeholder.
    /// </summary>
    protected override void DoLoad()
    {
        Singleton<CKResCache>.ins.LoadNPC512(m_textureName, OnTextureLoaded);
    }

    protected override string DefaultTexturePath
    {
        get { return "Maid/maid512_null"; }
    }
    
    /// <summary>
    /// Even with an unchanged name, this always resets the widget to the placeholder and requests
    /// the texture again.
    /// </summary>
    public static UINPCIcon512 SetTexture(UITexture uiTexture, string textureName)
    {
        if (uiTexture == null)
        {
            throw new ArgumentNullException("uiTexture");
        }

        UINPCIcon512 tc = UIAsyncTexture.SetTexture<UINPCIcon512>(uiTexture, textureName);
        //防止组件保存上个tex
        tc.SetMainTexture(tc.DefaultTexture, tc.DefaultTextureSize);//防止MaidCard(原数据没更新)贴图SHOW OUT等
        // Calling DoLoad directly leaves m_isLoading unset, so a timed check may also request the
        // same texture.
        tc.DoLoad();//防止场景切换RB消耗后再进入场景,贴图组件未被销毁

        return tc;
    }
}
