using UnityEngine;

public class FadeInOut : MonoBehaviour {
	/// <summary>
	/// The fade (out) to time.
	/// </summary>
	public float mFadeTime;
	/// <summary>
	/// The left time.
	/// </summary>
	private float mLeftTime;
	/// <summary>
	/// 0:nothing 1:in -1:out.
	/// </summary>
	private int mInOrOut;
	/// <summary>
	/// Raises the fade out complete event.
	/// </summary>
	public event FadeOutComplete fadeOutComplete;
	public delegate void FadeOutComplete();
	/// <summary>
	/// Raises the fade in complete event.
	/// </summary>
	public event FadeInComplete fadeInComplete;
	public delegate void FadeInComplete();
	// Use this for initialization
	void Start ()
	{
		mLeftTime = mFadeTime;
	}
	// Update is called once per frame
	void Update ()
	{
		if (mInOrOut == -1)
		{
			Fade(true);
		}
		if (mInOrOut == 1)
		{
			Fade(false);
		}
	}
	/// <summary>
	/// Pass -1 to fade out (alpha climbs to 1), 1 to fade in (alpha drops to 0), or 0 to stop;
	/// other values leave the texture untouched.
	/// </summary>
	public void StartFade(int in_or_out)
	{
		mInOrOut = in_or_out;
	}
	void Fade(bool in_or_out)
	{
		float percent_float;
		Color color = this.gameObject.GetComponent<UITexture>().color;
		float alpha_float = color.a;
		if (in_or_out == true)
		{
			if (alpha_float < 1.0f)
			{
				mLeftTime -= Time.deltaTime;
				percent_float = mLeftTime / mFadeTime;
				// Alpha follows elapsed time, so with mFadeTime 2 and 0.5 s gone, mLeftTime is 1.5
				// and alpha is 0.25.
				alpha_float = 1.0f - percent_float;
			}
			else
			{
				// The end is only seen on the frame after alpha reaches 1; the timer is rewound so
				// the next fade starts from the full duration.
				mLeftTime = mFadeTime;
				mInOrOut = 0;
				if(fadeOutComplete != null)
				{
					fadeOutComplete();
				}
			}
		}
		else if (alpha_float > 0)
		{
			mLeftTime -= Time.deltaTime;
			percent_float = mLeftTime / mFadeTime;
			alpha_float = percent_float;
		}
		else
		{
			mLeftTime = mFadeTime;
			mInOrOut = 0;
			if(fadeInComplete != null)
			{
				fadeInComplete();
			}
		}
		this.gameObject.GetComponent<UITexture>().color = new Color(color.r, color.g, color.b, alpha_float);
	}
}
