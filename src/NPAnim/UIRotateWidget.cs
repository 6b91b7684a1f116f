using UnityEngine;

/// <summary>
/// Spins m_target around its forward axis at m_speed degrees per second, e.g. 10 at 60 frames is
/// about 0.17 per frame.
/// </summary>
public class UIRotateWidget : MonoBehaviour
{
    public Transform m_target;
    public float m_speed = 10f;

    void Update()
    {
        if (m_target == null)
            return;

        m_target.localRotation = Quaternion.AngleAxis(Time.deltaTime * m_speed, m_target.forward) * m_target.localRotation;
    }
}
