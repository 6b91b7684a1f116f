/*
 * Shakes this object in bursts by switching its TweenRotation on and replaying it, then switching
 * it off, on two independent timers.
 */
using UnityEngine;
public class AutoShake: MonoBehaviour {

    TweenRotation m_tweRotation = null;
	// Use this for initialization
	void Start () 
    {
        m_tweRotation = gameObject.GetComponent<TweenRotation>();
        // The start delays and repeat intervals are drawn once here, so each object keeps its own
        // fixed, unsynchronised shake rhythm.
        InvokeRepeating("PlayShake", Random.Range(0,3f), Random.Range(0,1f));  
        InvokeRepeating("StopShake", Random.Range(3,4f), Random.Range(1,1.5f));  
	}
	
	// Update is called once per frame
	void Update () {

    }
    void PlayShake()
    {
        m_tweRotation.enabled = true; 
        m_tweRotation.Play(true);
    }
    void StopShake()
    {
        m_tweRotation.enabled = false;
    }
}
