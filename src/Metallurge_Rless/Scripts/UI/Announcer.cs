/*
 * Singleton announcement label that changes its text through a FadeInOut. Announce stores a
 * localization key and starts the fade with -1; when that fade completes, OnFadeOutComplete writes
 * the localized text into the label and clears the announcing flag. QuitAnnounce empties the label
 * at once and fades with 1, and OnFadeInComplete clears the flag. Announcing and CheckState both
 * report whether a fade is still under way.
 */
using UnityEngine;

/// <summary>
/// 冶金喊话相关类
/// </summary>
public class Announcer : BasePanelController
{
    private static Announcer mInstance = null;
    // 通告label
    private UILabel mLabel;
    // fade组件
    public FadeInOut mFade = null;
    // content cache
    private string mContent;
    // 通告状态
    private bool mAnnouncing;
    // 喊话时间
    private float mAnnounceTime;

    public static Announcer Instance()
    {
        return mInstance;
    }

    public bool Announcing
    {
        get
        {
            return mAnnouncing;
        }
    }

    public float AnnounceTime
    {
        get
        {
            // Reports the fade duration held by the FadeInOut component.
            return mFade.mFadeTime;
        }
    }

    void Awake()
    {
        mInstance = this;
        this.mCachedTrans = transform;
    }

    void Start()
    {
        mLabel = this.gameObject.GetComponent<UILabel>();
    }

    /// <summary>
    /// 执行喊话逻辑
    /// </summary>
    /// <param name="content">内容</param>
    public void Announce(string content)
    {
        mAnnouncing = true;
        mContent = content;
        mFade.StartFade(-1);    // 开始执行Fade out 模式
        NPCFactory.Instance().ClearPool(); //播说话同时清除所有说话内容
    }

    public void QuitAnnounce()
    {
        mAnnouncing = true;
        mLabel.text = string.Empty;
        mFade.StartFade(1);
    }

    public void OnFadeOutComplete()
    {
        mAnnouncing = false;
        // mContent is treated as a localization key, not as display text.
        mLabel.text = Localization.instance.Get(mContent);
    }

    public void OnFadeInComplete()
    {
        mAnnouncing = false;
    }

    void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so fade completions reach this
        // component only while it is enabled, and re-enabling does not add the handlers twice.
        mFade.fadeOutComplete += this.OnFadeOutComplete;
        mFade.fadeInComplete += this.OnFadeInComplete;
    }

    void OnDisable()
    {
        mFade.fadeOutComplete -= this.OnFadeOutComplete;
        mFade.fadeInComplete -= this.OnFadeInComplete;
    }

    public bool CheckState()
    {
        return mAnnouncing;
    }

    public override void ChangeZValue(float z_value)
    {
        base.ChangeZValue(z_value);
        Vector3 temp = mFade.transform.localPosition;
        // The fade sits one unit further along z than the value given to the base class.
        temp.z = z_value + 1;
        mFade.transform.localPosition = temp;
    }
}
