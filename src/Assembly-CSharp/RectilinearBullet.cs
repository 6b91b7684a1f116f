/*
 * Moves its GameObject in a straight line at constant velocity, calls an optional hit callback
 * once on arrival, and destroys the object a set time later. InitWithSpeed or InitWithTime must
 * run before Start, for example right after AddComponent, or Start destroys the object. Update
 * computes position from time elapsed since Start instead of adding up steps.
 */
using System;
using UnityEngine;

public class RectilinearBullet : MonoBehaviour {
    /// <summary>
    /// _inited allows only one initialization, _arrived makes the hit callback fire once, and
    /// _finished stops Update after destruction.
    /// </summary>
    protected bool _inited = false;
    protected bool _arrived = false;
    protected bool _finished = false;

    protected Vector3 m_beginPos;
    protected Vector3 m_endPos;
    protected float m_arrivalTime;
    protected float m_destroyTime;
    protected bool m_stayAfterHit = false;

    public float DestroyTime {
        get { return this.m_destroyTime; }
        set { this.m_destroyTime = value; }
    }

    public bool StayAfterHit {
        get { return this.m_stayAfterHit; }
        set { this.m_stayAfterHit = value; }
    }

    protected Transform m_vfxPrefab;
    protected Transform m_transform;

    protected float m_startTime;
    protected Vector3 m_v0;

    protected Action<object> m_onHit;
    protected object m_data;

    /// <summary>
    /// Arrival time is distance divided by speed: 10 units at speed 5 take 2 s. A speed below
    /// float.Epsilon leaves the bullet uninitialized.
    /// </summary>
    public void InitWithSpeed(Vector3 beginPos, Vector3 endPos, float destroy, float speed, Action<object> onHit, object data) {
        if (speed < float.Epsilon) return;
        if (this._inited) return;

        this._inited = true;

        m_beginPos = beginPos;
        m_endPos = endPos;

        var dis = endPos - beginPos;
        m_arrivalTime = dis.magnitude / speed;
        m_v0 = dis.normalized * speed;

        this.m_destroyTime = destroy;

        m_onHit = onHit;
        m_data = data;
    }

    /// <summary>
    /// The speed is derived from the time: TonadoEffect's 186-unit path in 1 s gives 186 units per
    /// second.
    /// </summary>
    public void InitWithTime(Vector3 beginPos, Vector3 endPos, float destroy, float arrivalTime, Action<object> onHit, object data) {
        if (arrivalTime < float.Epsilon) return;
        if (this._inited) return;
        
        this._inited = true;

        m_beginPos = beginPos;
        m_endPos = endPos;

        m_arrivalTime = arrivalTime;

        var dis = endPos - beginPos;
        var speed = dis.magnitude / arrivalTime;
        m_v0 = dis.normalized * speed;

        this.m_destroyTime = destroy;

        m_onHit = onHit;
        m_data = data;
    }

    // Use this for initialization
    void Start() {
        // An object that was never initialized removes itself at once.
        if (!this._inited) {
            GameObject.DestroyImmediate(this.gameObject);

            return;
        }
        
        m_startTime = Time.time;
        m_transform = this.transform;
        m_transform.position = m_beginPos;
    }

    // Update is called once per frame
    void Update() {
        if (!this._inited) return;
        if (this._finished) return;
        
        var dTime = Time.time - m_startTime;
        // Without StayAfterHit the object keeps moving past the end point at the same velocity
        // until it is destroyed.
        if(this.m_stayAfterHit && dTime > m_arrivalTime) {
            m_transform.position = m_endPos;
        }
        else {
            var pos = m_v0 * dTime;
            m_transform.position = m_beginPos + pos;
        }
        
        // The strict comparison fires the callback on the first frame after the arrival time has
        // passed.
        if(!this._arrived && dTime > m_arrivalTime) {
            this._arrived = true;

            if(m_onHit != null) {
                m_onHit.Invoke(this.m_data);
            }
        }

        // The object is destroyed destroyTime seconds after arrival.
        if (dTime > m_arrivalTime + this.m_destroyTime) {
            this._finished = true;
            GameObject.DestroyImmediate(this.gameObject);
        }
    }
}
