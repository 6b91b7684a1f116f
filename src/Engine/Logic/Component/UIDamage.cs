/*
 * Floats a damage label up 50 units over 0.5 s, then raises it another 50 while fading alpha to 0
 * over 0.5 s, then destroys the whole game object.
 */
using UnityEngine;

public class UIDamage : MonoBehaviour {
    public UILabel m_lbDamage;

    void Start() {
        UITweener tweener = TweenPosition.Begin(m_lbDamage.gameObject, 0.5f, m_lbDamage.transform.localPosition + Vector3.up * 50f);
        tweener.onFinished = (tween) => {
            // The target is taken from the label's position at this point, after the first rise
            // has finished.
            TweenPosition.Begin(m_lbDamage.gameObject, 0.5f, m_lbDamage.transform.localPosition + Vector3.up * 50f);
            UITweener alphaTween = TweenAlpha.Begin(m_lbDamage.gameObject, 0.5f, 0f);
            alphaTween.onFinished = (alphaTweener) => {
                Destroy(gameObject);
            };
        };
    }
}
