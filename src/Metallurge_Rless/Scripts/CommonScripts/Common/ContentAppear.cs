/*
 * Typewriter effect for a UILabel on the same object. Initiate stores the text and arms the loop.
 * Update then reveals one more leading character each time more than mIntervalAppearTime has
 * passed. Once every character is shown, the loop stops and the mOnloop event fires once;
 * EndAppear cuts the effect short and shows the whole text without firing it.
 */
using UnityEngine;

/// <summary>
/// Class : ContentAppear
/// Description ; 内容显示
/// </summary>
public class ContentAppear : MonoBehaviour
{
    public delegate void OnLoop();

    public event OnLoop mOnloop;

    private UILabel mContentLabel;

    private string mTalkContent = string.Empty;
    private string mSubTalkContent = string.Empty;

    private bool mLoopFlag ;

    // 整体动画执行时间
    private float mTime;
    // 长度
    private int mStringLength;
    // 子字符串长度
    private int mSubStringLength = 1;
    // 单个字出现时间间隔
    private float mIntervalAppearTime = 0.01f;
    // 是否已经执行
    public bool LoopFlag
    {
        get
        {
            return mLoopFlag;
        }
    }

	/// <summary>
	/// Initialize
	/// </summary>
	/// <param name="talk_content">Talk_content.</param>
	public void Initiate(string talk_content)
	{
		mTalkContent = talk_content;
		mStringLength = talk_content.Length;
		mTime = 0;
		mSubStringLength = 1;
		mLoopFlag = true;
    }

    void Start()
    {
        mContentLabel = this.gameObject.GetComponent<UILabel>();
    }

    void Update()
    {
        if (mLoopFlag)
        {
            mTime += Time.deltaTime;
            // For "abc", three ticks show "a", "ab" and "abc", leaving mSubStringLength at 4; the
            // next frame takes the else branch and ends the loop whether or not the interval has
            // passed. An empty string ends on the first frame and leaves the label unchanged.
            if (mTime > mIntervalAppearTime && mSubStringLength <= mStringLength)
            {
                mTime = 0;
                mSubTalkContent = mTalkContent.Substring(0, mSubStringLength);
                mContentLabel.text = mSubTalkContent;
                mSubStringLength++;
            }
            else if (mSubStringLength > mStringLength)
            {
                mLoopFlag = false;
                if (mOnloop != null)
                {
                    mOnloop();
                }
            }

        }
    }

    public void EndAppear()
    {
        mLoopFlag = false;
        mContentLabel.text = mTalkContent;
    }
}
