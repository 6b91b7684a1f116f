/*
 * Controls the background UITexture on this object, reached through a static instance set in
 * Awake. Translate swaps in the texture named "bg_" plus the index. StartAnim sets the tint to
 * full white and tweens it to grey 200 over one second, and SetPlotBackgroundEffect applies that
 * same grey at once.
 */
using UnityEngine;

public class BackgroundTransform : MonoBehaviour 
{
    private static BackgroundTransform mInstance = null;

    // 背景Texture
    private UITexture mTexture;

    public static BackgroundTransform Instance()
    {
        return mInstance;
    }

    void Awake()
    {
        mInstance = this;
        mTexture = gameObject.GetComponent<UITexture>();
    }

    void Start()
    {
    }

    /// <summary>
    /// 背景转场效果
    /// </summary>
    /// <param name="bgIndex"></param>
    public void Translate(int bgIndex)
    {
        UIBGTexture.SetTexture(mTexture, "bg_" + bgIndex);
    }

    /// <summary>
    /// 开始执行背景渐进动画
    /// </summary>
    public void StartAnim()
    {
        // Returns without effect if Awake found no UITexture on this object.
        if (mTexture == null)
        {
            return;
        }

        // 背景图片发亮
        mTexture.color = new Color32(255, 255, 255, 255);
        TweenColor.Begin(gameObject, 1f, new Color32(200, 200, 200, 255));        
    }

    /// <summary>
    /// 设置出列剧情时的背景效果
    /// </summary>
    public void SetPlotBackgroundEffect()
    {
        mTexture.color = new Color32(200, 200, 200, 255);
    }
}
