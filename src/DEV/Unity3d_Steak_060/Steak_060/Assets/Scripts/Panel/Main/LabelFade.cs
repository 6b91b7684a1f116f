/*
 * Fades this object's UILabel in and then out with TweenAlpha, or its UISprite when there is no
 * label. Start makes it fully transparent. StartFade sets mFlag to -1 and tweens alpha to 1. The
 * tween's finish callback, OnTweenComplete, sees -1, sets mFlag to 1 and tweens alpha back to 0.
 */
using UnityEngine;

public class LabelFade : MonoBehaviour
{
    public float mFadeInTime;// used to set the fade in time
    public float mFadeOutTime;

    int mFlag;
    TweenAlpha mTweenAlpha;
    TweenPosition mTweenPos;

    UILabel mLab;
    UISprite mSprite;

	// Use this for initialization
    void Awake()
    {
    }

	void Start ()
    {
        mLab = gameObject.GetComponent<UILabel>();
        mSprite = gameObject.GetComponent<UISprite>();
        Color c;
        if (mLab == null)
        {
             c = mSprite.color;
        }
        else
        {
            c = mLab.color;
        }
        c.a = 0;
        if (mLab == null)
            mSprite.color = c;
        else
            mLab.color = c;
	}

    public void Initiate(string content)
    {
        mLab.text = content;
    }

    public void StartFade()
    {
        mFlag = -1;
        FadeIn();
    }

    void FadeIn()
    {
        mTweenAlpha = TweenAlpha.Begin(gameObject, mFadeInTime, 1);
        // Begin can hand back a tween that already exists, so the finish hook is attached only
        // when none is set, and repeated StartFade calls do not attach it twice.
        if (mTweenAlpha.eventReceiver == null)
        {
            mTweenAlpha.eventReceiver = this.gameObject;
            mTweenAlpha.callWhenFinished = "OnTweenComplete";
        }
    }

    void FadeOut()
    {
        TweenAlpha tween_alpha = TweenAlpha.Begin(gameObject, mFadeInTime, 0);
    }

    void OnTweenComplete()
    {
        Debug.Log("OnTweenComplete");
        if (mFlag == -1)
        {
            mFlag = 1;
            FadeOut();
        }
    }
}
