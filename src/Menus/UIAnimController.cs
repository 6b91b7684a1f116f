/*
 * Plays a UI animation built from parallel tracks. Each entry of m_animDatas is a list of frames
 * run one after another against a target, and every track advances from one shared start time.
 * Play creates fresh per-track progress and enables Update. Update measures time since the start,
 * advances each track through UpdateTrack, and once every track reports done it clears the playing
 * flag and calls the finish callback once. Frames can tween or set transform, colour and alpha,
 * play audio through AudioManager, add particles, toggle behaviours, or start other controllers
 * and wait for them to call back.
 */
using System;
using UnityEngine;

/// <summary>
/// UI动画播放器：每条轨道(UIAnimData)按顺序播放自己的帧，各轨道同时进行，
/// 全部轨道播放完毕后回调
/// </summary>
public class UIAnimController : MonoBehaviour
{
    /// <summary>
    /// m_tracks is rebuilt in Play with the same length, and Update reads both arrays by the same
    /// index, so the two stay paired only between calls to Play.
    /// </summary>
    public UIAnimData[] m_animDatas = new UIAnimData[0];
    /// <summary>
    /// Real time keeps the animation running whatever Time.timeScale is, including 0.
    /// </summary>
    public bool m_ignoreTimeScale = true;

    private Action m_onFinished;
    private bool m_isPlaying;
    private bool m_hasStarted;
    /// <summary>
    /// Time zero of every track. Play puts it ahead of now by the delay, and Update does nothing
    /// until that moment passes.
    /// </summary>
    private float m_startTime;
    private TrackState[] m_tracks = new TrackState[0];

    // 一条轨道的播放进度
    private class TrackState
    {
        public int m_frameIndex;
        public float m_frameStart;
        /// <summary>
        /// Keeps BeginFrame's one-off work (sounds, particles, capturing start values) to once per
        /// frame instead of once per Update.
        /// </summary>
        public bool m_frameBegun;
        /// <summary>
        /// Sub-animations started by the current frame that have not called back yet. The frame
        /// cannot end while this is above zero.
        /// </summary>
        public int m_pendingSubAnims;

        /// <summary>
        /// Start values for ApplyTween. They are read from the target when a Tween frame begins,
        /// and copied from the frame for a Set frame.
        /// </summary>
        public Vector3 m_fromPosition;
        public Vector3 m_fromRotation;
        public Vector3 m_fromScale;
        public Color m_fromColor;
        public float m_fromAlpha;
    }

    public bool IsPlaying
    {
        get { return m_isPlaying; }
    }

    /// <summary>
    /// 从最近一次开始播放到现在经过的时间(秒)
    /// </summary>
    public float TimeSinceStart
    {
        get
        {
            if (!m_hasStarted)
            {
                return 0f;
            }
            // Max covers the delay window, where the current time is still before m_startTime.
            // Example: Play with delay 0.5 at time 10 gives a start of 10.5, so at 10.2 this
            // returns 0 rather than -0.3.
            return Mathf.Max(0f, CurTime - m_startTime);
        }
    }

    private float CurTime
    {
        get { return m_ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; }
    }

    public void Play(Action onFinished = null)
    {
        Play(onFinished, 0f);
    }

    public void Play(Action onFinished, float delay)
    {
        // Stopping the previous run's sub-animations clears their callbacks, so their old closures
        // never decrement a TrackState again.
        StopSubAnims();

        m_onFinished = onFinished;
        m_isPlaying = true;
        m_hasStarted = true;
        m_startTime = CurTime + delay;

        int count = m_animDatas != null ? m_animDatas.Length : 0;
        m_tracks = new TrackState[count];
        for (int i = 0; i < count; i++)
        {
            m_tracks[i] = new TrackState();
        }
        // Turns Update back on in case the component was disabled.
        enabled = true;
    }

    /// <summary>
    /// 停止播放，不回调
    /// </summary>
    public void Stop()
    {
        StopSubAnims();
        m_isPlaying = false;
        m_onFinished = null;
    }

    void Update()
    {
        if (!m_isPlaying)
        {
            return;
        }

        float t = CurTime - m_startTime;
        if (t < 0f)
        {
            return;
        }

        bool allDone = true;
        for (int i = 0; i < m_tracks.Length; i++)
        {
            // No early break, so every track advances in every Update even after one is found
            // unfinished.
            if (!UpdateTrack(m_animDatas[i], m_tracks[i], t))
            {
                allDone = false;
            }
            if (!m_isPlaying)
            {
                // 帧的回调里停止或重新开始了播放
                return;
            }
        }

        if (allDone)
        {
            m_isPlaying = false;
            // The callback is cleared before it is invoked, so a callback that calls Play again
            // keeps the new callback it sets.
            Action onFinished = m_onFinished;
            m_onFinished = null;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    // 返回这条轨道是否已经播完
    private bool UpdateTrack(UIAnimData data, TrackState state, float t)
    {
        // A missing track counts as finished and never holds back the finish callback.
        if (data == null || data.m_frames == null)
        {
            return true;
        }

        Transform target = data.m_target != null ? data.m_target : transform;
        // One Update can pass several frames. Example: frames of 0.2 and 0.3 seconds with t = 0.6
        // end the first (next start 0.2), then the second (start 0.5), and the track returns true.
        while (state.m_frameIndex < data.m_frames.Length)
        {
            UIAnimFrame frame = data.m_frames[state.m_frameIndex];
            if (frame == null)
            {
                state.m_frameIndex++;
                continue;
            }

            if (!state.m_frameBegun)
            {
                state.m_frameBegun = true;
                BeginFrame(frame, state, target);
            }

            float elapsed = t - state.m_frameStart;
            // The track stays on this frame while its time lasts or its sub-animations are
            // pending. A zero-length frame without sub-animations ends in the same Update it
            // begins.
            if (elapsed < frame.m_duration || state.m_pendingSubAnims > 0)
            {
                // The duration check keeps elapsed / duration from dividing by zero.
                if (frame.m_type == E_UIAnimType.Tween && frame.m_duration > 0f)
                {
                    ApplyTween(frame, state, target, Mathf.Clamp01(elapsed / frame.m_duration));
                }
                return false;
            }

            if (frame.m_type == E_UIAnimType.Tween)
            {
                // Snaps to the exact end values, because the last Update's factor may have been
                // below 1.
                ApplyTween(frame, state, target, 1f);
            }
            if (frame.m_type == E_UIAnimType.SubAnim || frame.m_type == E_UIAnimType.SubAnimGroup)
            {
                // 子动画可能比帧本身更长，下一帧从子动画结束时开始
                state.m_frameStart = Mathf.Max(state.m_frameStart + frame.m_duration, t);
            }
            else
            {
                // Adding the duration, rather than setting the start to t, carries any overshoot
                // into the next frame. Example: a 0.2 s frame seen at t = 0.25 starts the next
                // frame at 0.2, already 0.05 s in.
                state.m_frameStart += frame.m_duration;
            }
            state.m_frameIndex++;
            // Lets BeginFrame run for the next frame.
            state.m_frameBegun = false;
        }
        return true;
    }

    private void BeginFrame(UIAnimFrame frame, TrackState state, Transform target)
    {
        switch (frame.m_type)
        {
            case E_UIAnimType.Tween:
                state.m_fromPosition = target.localPosition;
                state.m_fromRotation = target.localRotation.eulerAngles;
                state.m_fromScale = target.localScale;
                UIWidget widget = target.GetComponent<UIWidget>();
                // Without a UIWidget, white is only a placeholder, and the colour tween writes
                // nothing for such a target.
                state.m_fromColor = widget != null ? widget.color : Color.white;
                state.m_fromAlpha = GetAlpha(target);
                break;
            case E_UIAnimType.Set:
                state.m_fromPosition = frame.m_position;
                state.m_fromRotation = frame.m_rotation;
                state.m_fromScale = frame.m_scale;
                state.m_fromColor = frame.m_color;
                state.m_fromAlpha = frame.m_alpha;
                // Ease at factor 1 gives 1 for every method here, so each property the frame flags
                // is written with the frame's own value straight away.
                ApplyTween(frame, state, target, 1f);
                break;
            case E_UIAnimType.PlaySFX:
                if (!string.IsNullOrEmpty(frame.m_audioName))
                {
                    MonoSingleton<AudioManager>.ins.PlaySFX(frame.m_audioName);
                }
                break;
            case E_UIAnimType.PlayVOX:
                if (!string.IsNullOrEmpty(frame.m_audioName))
                {
                    MonoSingleton<AudioManager>.ins.PlayVOX(frame.m_audioName);
                }
                break;
            case E_UIAnimType.PlayBGM:
                if (!string.IsNullOrEmpty(frame.m_audioName))
                {
                    MonoSingleton<AudioManager>.ins.PlayBGM(frame.m_audioName);
                }
                break;
            case E_UIAnimType.AddParticle:
                if (frame.m_particle != null)
                {
                    // The particle becomes a child of the target at the frame's local position.
                    GameObject go = NGUITools.AddChild(target.gameObject, frame.m_particle);
                    go.transform.localPosition = frame.m_position;
                }
                break;
            case E_UIAnimType.SubAnim:
                PlaySubAnim(frame.m_subAnim, state);
                break;
            case E_UIAnimType.SubAnimGroup:
                if (frame.m_subAnims != null)
                {
                    for (int i = 0; i < frame.m_subAnims.Length; i++)
                    {
                        PlaySubAnim(frame.m_subAnims[i], state);
                    }
                }
                break;
            case E_UIAnimType.EnableBehaviour:
                if (frame.m_behaviour != null)
                {
                    frame.m_behaviour.enabled = frame.m_enable;
                }
                break;
        }
    }

    private void PlaySubAnim(UIAnimController subAnim, TrackState state)
    {
        // A controller listing itself is skipped, because Play would rebuild m_tracks while this
        // Update is still looping over them.
        if (subAnim == null || subAnim == this)
        {
            return;
        }
        state.m_pendingSubAnims++;
        // The closure holds this run's TrackState, so the decrement lands on the frame that
        // started the sub-animation.
        subAnim.Play(() =>
        {
            state.m_pendingSubAnims--;
        });
    }

    private void StopSubAnims()
    {
        if (m_animDatas == null)
        {
            return;
        }
        foreach (UIAnimData data in m_animDatas)
        {
            if (data == null || data.m_frames == null)
            {
                continue;
            }
            foreach (UIAnimFrame frame in data.m_frames)
            {
                if (frame == null)
                {
                    continue;
                }
                // Same self check as PlaySubAnim, so Stop never clears this controller's own
                // callback.
                if (frame.m_subAnim != null && frame.m_subAnim != this)
                {
                    frame.m_subAnim.Stop();
                }
                if (frame.m_subAnims != null)
                {
                    foreach (UIAnimController sub in frame.m_subAnims)
                    {
                        if (sub != null && sub != this)
                        {
                            sub.Stop();
                        }
                    }
                }
            }
        }
    }

    private void ApplyTween(UIAnimFrame frame, TrackState state, Transform target, float factor)
    {
        // Maps the linear factor to an eased one, with 0 giving 0 and 1 giving 1. Example: EaseOut
        // at 0.5 gives sin(π/4) ≈ 0.707.
        float val = Ease(frame.m_method, factor);
        if (frame.HasTween(E_TweenType.Position))
        {
            target.localPosition = Vector3.Lerp(state.m_fromPosition, frame.m_position, val);
        }
        if (frame.HasTween(E_TweenType.Rotation))
        {
            // Angles are lerped per axis, so going from 350 to 10 degrees turns 340 degrees
            // backwards instead of 20 forwards.
            target.localRotation = Quaternion.Euler(new Vector3(
                Mathf.Lerp(state.m_fromRotation.x, frame.m_rotation.x, val),
                Mathf.Lerp(state.m_fromRotation.y, frame.m_rotation.y, val),
                Mathf.Lerp(state.m_fromRotation.z, frame.m_rotation.z, val)));
        }
        if (frame.HasTween(E_TweenType.Scale))
        {
            target.localScale = Vector3.Lerp(state.m_fromScale, frame.m_scale, val);
        }
        if (frame.HasTween(E_TweenType.Color))
        {
            UIWidget widget = target.GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.color = Color.Lerp(state.m_fromColor, frame.m_color, val);
            }
        }
        if (frame.HasTween(E_TweenType.Alpha))
        {
            SetAlpha(target, Mathf.Lerp(state.m_fromAlpha, frame.m_alpha, val));
        }
    }

    private static float GetAlpha(Transform target)
    {
        // A widget's alpha wins over a panel's. With neither, reading gives 1 and SetAlpha writes
        // nothing.
        UIWidget widget = target.GetComponent<UIWidget>();
        if (widget != null)
        {
            return widget.alpha;
        }
        UIPanel panel = target.GetComponent<UIPanel>();
        return panel != null ? panel.alpha : 1f;
    }

    private static void SetAlpha(Transform target, float alpha)
    {
        UIWidget widget = target.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = alpha;
            return;
        }
        UIPanel panel = target.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = alpha;
        }
    }

    private static float Ease(UITweener.Method method, float val)
    {
        switch (method)
        {
            case UITweener.Method.EaseIn:
                return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
            case UITweener.Method.EaseOut:
                return Mathf.Sin(0.5f * Mathf.PI * val);
            case UITweener.Method.EaseInOut:
                // Slow at both ends. Example: 0.25 gives 0.25 − sin(π/2)/(2π) ≈ 0.091.
                return val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
            default:
                return val;
        }
    }
}
