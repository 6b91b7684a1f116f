/*
 * Plays a "lose" sprite entrance on Start: alpha goes from 0 to 1 while scale shrinks from four
 * times its starting scale back to it over 0.33 s with ease-out.
 */
using UnityEngine;

public class UILoseEffect : MonoBehaviour {
    public UISprite m_lose;
    public bool m_playNow;
    private bool m_playWhenStartup = true;
    bool m_isPlaying = false;
    public bool IsPlaying {
        get {
            return m_isPlaying;
        }
    }
    Vector3 m_initScale = new Vector3();

    void Awake() {
        // Captured in Awake, before Play changes it, so every play returns to the same scale.
        m_initScale = m_lose.cachedTransform.localScale;
    }

    void Start() {
        if (m_playWhenStartup) {
            Play();
        }
    }

    public void Play() {
        // A call during a running play is ignored; m_isPlaying clears only when the scale tween
        // finishes.
        if (m_isPlaying)
            return;
        m_isPlaying = true;
        m_lose.alpha = 0f;
        m_lose.cachedTransform.localScale = m_initScale * 4;
        DoTween1();
    }

    void DoTween1() {
        TweenAlpha.Begin(m_lose.cachedGameObject, 0.33f, 1f);
        UITweener t1 = TweenScale.Begin(m_lose.cachedGameObject, 0.33f, m_initScale);
        t1.method = UITweener.Method.EaseOut;
        t1.onFinished = DoFinish;
    }

    void DoFinish(UITweener t) {
        m_isPlaying = false;
    }
}
