using UnityEngine;

public class BulletAngularVelocity : MonoBehaviour {
    public Transform m_target;
    public Vector3 m_velocity;

	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	void Update () {
        if (m_target == null)
            return;

        // m_velocity is in degrees per second; multiplying on the left applies each step in the
        // parent's axes.
        m_target.localRotation = Quaternion.Euler(m_velocity * Time.deltaTime) * m_target.localRotation;
	}
}
