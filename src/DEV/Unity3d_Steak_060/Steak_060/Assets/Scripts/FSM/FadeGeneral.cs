/*
 * Runs a fade-out and then a fade-in on the FadeInOut component on the same object, and calls back
 * once both halves are done. Fade starts the outgoing half with StartFade(-1) and stores the
 * callback. FadeInOut's fadeOutComplete event then reaches OnFadeOutComplete, which starts
 * StartFade(1). Its fadeInComplete event reaches OnFadeInComplete, which invokes the stored
 * callback. The instance that ran Awake last is exposed statically through Instance.
 */
using UnityEngine;

public class FadeGeneral : MonoBehaviour
{
    public delegate void OnFadeComplete();
    public event OnFadeComplete mOnFadeComplete;

    static FadeGeneral mInstance;
    FadeInOut mFadeInOut;
    float mAnnounceTime;

    public static FadeGeneral Instance()
    {
        return mInstance;
    }

    public float AnnounceTime
    {
        get
        {
            return this.mFadeInOut.mFadeTime;
        }
    }

    void Awake()
    {
        mInstance = this;

        mFadeInOut = GetComponent<FadeInOut>();
    }

	void OnEnable()
    {
        mFadeInOut.fadeInComplete += new FadeInOut.FadeInComplete(OnFadeInComplete);
        mFadeInOut.fadeOutComplete += new FadeInOut.FadeOutComplete(OnFadeOutComplete);
    }

	// Use this for initialization
	void Start ()
    {

    }

	void OnDisable()
    {
        mFadeInOut.fadeInComplete -= new FadeInOut.FadeInComplete(OnFadeInComplete);
        mFadeInOut.fadeOutComplete -= new FadeInOut.FadeOutComplete(OnFadeOutComplete);
    }

    public void Fade( OnFadeComplete onFadeComplete)
    {
        mFadeInOut.StartFade(-1);
        // Assigning with = replaces any callback from an earlier Fade, so only the latest caller
        // is told when the fade-in ends.
        mOnFadeComplete = onFadeComplete;
    }

    void OnFadeOutComplete()
    {
        mFadeInOut.StartFade(1);
    }

    void OnFadeInComplete()
    {
        if (mOnFadeComplete != null)
            mOnFadeComplete();
    }
}
