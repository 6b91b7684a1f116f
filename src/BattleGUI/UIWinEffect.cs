/*
 * Plays a two-stage win animation. Play resets both sprites, then win1 fades in while shrinking
 * from four times its scale to its original scale. When that ends, win2 appears at 0.3 alpha and
 * fades out while growing to twice its scale. IsPlaying clears after the second stage.
 */
using UnityEngine;

public class UIWinEffect : MonoBehaviour {

	public UISprite m_win1;
	public UISprite m_win2;
			
	public bool m_playNow;

	bool m_playWhenStartup = false;
	bool m_isPlaying       = false;
	public bool IsPlaying	{
		get{
			return m_isPlaying;
		}
	}
	Vector3 m_initScale;

	void Awake()
	{
		m_initScale = m_win1.cachedTransform.localScale;
	}


	// Use this for initialization
	void Start () 
	{
		if( m_playWhenStartup )
		    Play();
	}

	public void Play()
	{
		// Repeated calls during the animation are ignored, so it can't restart partway through.
		if( m_isPlaying )
		    return;
		m_isPlaying = true;

		m_win1.alpha = 0;
		m_win1.cachedTransform.localScale = m_initScale * 4.0f;
		m_win2.alpha = 0;
		m_win2.cachedTransform.localScale = m_initScale;

		DoTween1();
	}

	void DoTween1()
	{
		TweenAlpha.Begin( m_win1.cachedGameObject , 0.33f , 1.0f );
		UITweener t = TweenScale.Begin( m_win1.cachedGameObject , 0.33f , m_initScale );
		t.method = UITweener.Method.EaseOut;
		// The second stage starts only from this tween's finish callback.
		t.onFinished = DoTween2;
	}

	void DoTween2( UITweener t )
	{
		m_win2.alpha = 0.3f;
		TweenAlpha.Begin( m_win2.cachedGameObject , 0.33f , 0 );
		
		UITweener t2 = TweenScale.Begin( m_win2.cachedGameObject , 0.33f , m_initScale * 2.0f );
		t2.method = UITweener.Method.EaseOut;
		t2.onFinished = DoFinish;
	}

	void DoFinish( UITweener t )
	{
		m_isPlaying = false;
	}

}
