/*
 * Inspector flags act as one-shot triggers checked in Update, and each flag clears itself.
 * m_fadeOut stops particle emission and fades the mesh's _TintColor alpha from 1 to 0 over one
 * second. m_go attaches a RectilinearBullet that carries the object upward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TonadoEffect : MonoBehaviour {
    public ParticleEmitter m_particle;
    public MeshRenderer m_mesh;
    
    public bool m_fadeIn = false;
    public bool m_fadeOut = false;
    public bool m_go = false;

	// Update is called once per frame
	void Update () {
	    if (this.m_fadeOut) {
            this.m_fadeOut = false;

            this.StartCoroutine(this.FadeOut());
        }

        if (this.m_go) {
            this.m_go = false;

            this.Go();
        }
	}

    /// <summary>
    /// Alpha is set to 1 minus elapsed seconds each frame, then 0 at the end.
    /// </summary>
    IEnumerator FadeOut() {
        this.m_particle.emit = false;

        var startTime = Time.time;
        while (true) {
            var deltaTime = Time.time - startTime;
            var c = this.m_mesh.material.GetColor("_TintColor");
            if (deltaTime < 1f) {
                c.a = 1f - deltaTime;
                this.m_mesh.material.SetColor("_TintColor", c);
                yield return null;
            }
            else {
                c.a = 0f;
                this.m_mesh.material.SetColor("_TintColor", c);
                break;
            }
        }
    }

    void Go() {
        var rb = this.gameObject.AddComponent<RectilinearBullet>();
        // Rises from y -70 to y 116 in 1 s with no hit callback, and is destroyed 1 s after
        // arriving.
        rb.InitWithTime(new Vector3(0f, -70f, 0f), new Vector3(0f, 116f, 0f), 1f, 1f, null, null);
    }
}
