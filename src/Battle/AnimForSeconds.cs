using UnityEngine;

/// <summary>
/// Plays an animation clip on an object for a while (BUS_Replay.Shake: the head shake of a hit maid).
/// Play loads the clip from Resources the first time, plays it looping for the given seconds, or once through
/// when the seconds are 0, then stops it and puts the object back where it was before the animation moved it.
/// </summary>
public class AnimForSeconds : MonoBehaviour
{
    public string m_clipName;
    public float m_duration;

    private Animation m_anim;
    private float m_timeStart;
    private bool m_playing;
    private Vector3 m_initPos;
    private Quaternion m_initRot;
    private Vector3 m_initScale;

    public static void Play(GameObject go, string clipPath, string clipName, float seconds)
    {
        AnimForSeconds afs = go.GetComponent<AnimForSeconds>();
        if (afs == null)
        {
            afs = go.AddComponent<AnimForSeconds>();
        }
        afs.PlayClip(clipPath, clipName, seconds);
    }

    private void PlayClip(string clipPath, string clipName, float seconds)
    {
        if (m_anim == null)
        {
            m_anim = gameObject.GetComponent<Animation>();
            if (m_anim == null)
            {
                m_anim = gameObject.AddComponent<Animation>();
            }
        }
        if (m_anim[clipName] == null)
        {
            AnimationClip clip = Resources.Load(clipPath, typeof(AnimationClip)) as AnimationClip;
            if (clip == null)
            {
                Debug.LogWarning("Animation clip not found: " + clipPath);
                return;
            }
            m_anim.AddClip(clip, clipName);
        }

        if (!m_playing)
        {
            Transform trans = transform;
            m_initPos = trans.localPosition;
            m_initRot = trans.localRotation;
            m_initScale = trans.localScale;
        }

        AnimationState state = m_anim[clipName];
        state.wrapMode = seconds > 0f ? WrapMode.Loop : WrapMode.Once;
        m_clipName = clipName;
        m_duration = seconds > 0f ? seconds : state.length;
        m_timeStart = Time.time;
        m_playing = true;
        m_anim.Play(clipName);
    }

    void Update()
    {
        if (m_playing && Time.time - m_timeStart >= m_duration)
        {
            StopClip();
        }
    }

    void OnDisable()
    {
        if (m_playing)
        {
            StopClip();
        }
    }

    private void StopClip()
    {
        m_playing = false;
        if (m_anim != null)
        {
            m_anim.Stop(m_clipName);
        }
        Transform trans = transform;
        trans.localPosition = m_initPos;
        trans.localRotation = m_initRot;
        trans.localScale = m_initScale;
    }
}
