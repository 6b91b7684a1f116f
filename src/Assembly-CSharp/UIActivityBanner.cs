/*
 * Splits a banner file name into a path under ACTIVITY_BANNER_ROOT and a dotted extension, then
 * hands both to UIDynamicBanner for asynchronous loading.
 */
using UnityEngine;

public class UIActivityBanner
{
    const string ACTIVITY_BANNER_ROOT = "../WWWLoad/ActivityBanner/";

    public static void SetTexture(UITexture uiTexture_, string textureName_)
    {
        string contentPath = ACTIVITY_BANNER_ROOT + CKResMgr.RemoveFileExtension(textureName_);
        string textureFormat = "." + CKResMgr.GetFileExtension(textureName_, false);
        // A name with an empty or null extension leaves just "." here, which falls back to ".jpg".
        if (textureFormat.Equals("."))
        {
            textureFormat = ".jpg";
        }

        UIDynamicBanner.SetTexture(uiTexture_, contentPath, textureFormat);
    }
}
