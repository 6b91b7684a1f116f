/*
 * Creates localized popups under a given parent from one prefab that is loaded from Resources on
 * first use and cached in a static field; UnloadInfoText destroys a given popup.
 */
using UnityEngine;

/// <summary>
/// 文字管理器
/// </summary>
public class InfoTextMgr : MonoBehaviour
{
    private static GameObject m_infoTextPref;


    /// <summary>
    /// 生成公告
    /// </summary>
    /// <param name="titleKey_">标题key</param>
    /// <param name="contentKey_">内容key</param>
    public static void CreateInfoText(Transform parent_, string titleKey_, string contentKey_)
    {
        // If the load fails, the field stays null, so the next call tries again.
        if (m_infoTextPref == null)
            m_infoTextPref = Resources.Load("Prefabs/InfoText") as GameObject;

        GameObject goGame = Instantiate(m_infoTextPref) as GameObject;
        if (null != goGame)
        {
            goGame.transform.parent = parent_;
            goGame.transform.localPosition = new Vector3(0, 0, -500);
            goGame.transform.localRotation = Quaternion.identity;
            goGame.transform.localScale = Vector3.one;
            // Sets the layer of the popup and its children to the parent's layer.
            NGUITools.SetLayer(goGame, parent_.gameObject.layer);

            // Both child paths must exist in the prefab; otherwise FindChild returns null and the
            // GetComponent call fails.
            goGame.transform.FindChild("lbl_title").GetComponent<UILabel>().text = Localization.instance.Get(titleKey_);
            goGame.transform.FindChild("Text/item/lbl_text").GetComponent<UILabel>().text = Localization.instance.Get(contentKey_);
        }
    }

    /// <summary>
    /// 卸载公告
    /// </summary>
    public static void UnloadInfoText(GameObject objGame_)
    {
        if (null != objGame_)
        {
            Destroy(objGame_);
        }
    }
}
