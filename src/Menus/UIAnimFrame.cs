/*
 * A serializable description of one UI animation frame. m_type selects which of the grouped fields
 * apply. The defaults give a linear tween with unit scale, white color, full alpha and an enabled
 * behaviour. Only HasTween reads m_tweenType here.
 */
using System;
using UnityEngine;

/// <summary>
/// UI动画的一帧：补间/设置/等待/音效/粒子/子动画/开关脚本
/// </summary>
[Serializable]
public class UIAnimFrame
{
    public E_UIAnimType m_type = E_UIAnimType.Tween;
    public float m_duration;

    // Tween & Set
    public E_TweenType m_tweenType;
    public UITweener.Method m_method = UITweener.Method.Linear;
    public Vector3 m_position;
    public Vector3 m_rotation;
    public Vector3 m_scale = Vector3.one;
    public Color m_color = Color.white;
    public float m_alpha = 1f;

    // PlaySFX & PlayVOX & PlayBGM
    public string m_audioName = string.Empty;

    // AddParticle
    public GameObject m_particle;

    // SubAnim & SubAnimGroup
    public UIAnimController m_subAnim;
    public UIAnimController[] m_subAnims = new UIAnimController[0];

    // EnableBehaviour
    public Behaviour m_behaviour;
    public bool m_enable = true;

    public bool HasTween(E_TweenType type)
    {
        // m_tweenType is tested as a bit mask and matches when it shares at least one bit with
        // type. For example, a frame holding two flags matches a query for either flag.
        return (m_tweenType & type) != 0;
    }
}
