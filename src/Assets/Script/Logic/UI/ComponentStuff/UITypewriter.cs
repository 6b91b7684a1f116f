/*
 * Reveals a label's localized text one character at a time from Update, pausing longer after
 * sentence-ending punctuation and playing a random sound effect while it types. The text is
 * wrapped once when a run starts. When the last character shows, the component disables itself,
 * resets its counters and stops the sound, so enabling it again replays from the beginning.
 */
using UnityEngine;

public class UITypewriter : MonoBehaviour
{
	public UILabel mLabel;
	public string mText;
	public string[] mSFXes;
	public int charsPerSecond = 40;
	public string mBGColor = "[000000]";
	public bool mByColor = false;
	private bool mStarted;
	private int mOffset = 0;
	private float mNextChar = 0f;
	private string mWrappedText;

	private AudioSource mAudioSrc;

	void Update()
	{
		if( mLabel == null )
			return ;
		
		if(!mStarted){
			
			mStarted = true;
			
			mLabel.supportEncoding = mByColor;
			mLabel.symbolStyle = UIFont.SymbolStyle.None; 
			
			// Wrapping once up front means revealing characters later never reflows lines; the
			// line width is divided by the x scale to get unscaled font units.
			mWrappedText = mLabel.font.WrapText(
				Localization.instance.Get(mText), mLabel.lineWidth / mLabel.cachedTransform.localScale.x, mLabel.maxLineCount, false, UIFont.SymbolStyle.None,
				mLabel.spacingX, mLabel.spacingY);
		}
		
		if (mOffset < mWrappedText.Length)
		{
			if (mNextChar <= Time.time)
			{
				charsPerSecond = Mathf.Max(1, charsPerSecond);
				
				// At 40 chars per second each character waits 0.025 s, or 0.1 s after '.', '?' or
				// a newline; at most one character is revealed per frame.
				float delay = 1f / charsPerSecond;

				// Automatically insert a pause after some punctuation marks
				char c = mWrappedText[mOffset];
				if (c == '.' || c == '\n' || c == '!' || c == '?' 
					|| c == '！' || c == '。' || c == '？')
				{
					delay *= 4f;
				}

				mNextChar = Time.time + delay;
				if(mByColor){
					mOffset++;
					// Color mode keeps the full text in the label and switches to mBGColor after
					// the revealed prefix, e.g. "He[000000]llo", so the layout never shifts.
					mLabel.text = mWrappedText.Substring(0, mOffset) + mBGColor + mWrappedText.Substring(mOffset);
				}else{
					mLabel.text = mWrappedText.Substring(0, ++mOffset);
				}

                if (mSFXes != null && mSFXes.Length > 0 && mAudioSrc == null)
                {
                    mAudioSrc = MonoSingleton<AudioManager>.ins.PlaySFX(mSFXes[Random.Range(0, mSFXes.Length)], 0, mLabel.cachedTransform, false);
                }
			}
		}
		else
		{
			enabled = false;
			mOffset = 0;
			mNextChar = 0f;
			mStarted = false;
            if (mAudioSrc != null)
            {
                MonoSingleton<AudioManager>.ins.StopSFX(mAudioSrc);
            }
		}
	}
}
