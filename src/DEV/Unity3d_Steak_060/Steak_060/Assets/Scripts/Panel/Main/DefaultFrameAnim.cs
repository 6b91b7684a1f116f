/*
 * Plays a sprite frame animation on this object's UISprite, stepping through a list of sprite
 * names on a MyTimer on the same object. Each tick can also set the local x and y position and the
 * world z rotation from arrays indexed like the names. Initiate must run before Play, Stop or
 * IsPlay, because it is what fetches the timer.
 */
using UnityEngine;

public class DefaultFrameAnim : MonoBehaviour
{
    private UISprite mSp;
    private MyTimer mTimer;
    private int mIndex;
    private string[] mSpsName;
    private Transform mCacheTrans;
    private Vector2[] mPositions;
    private bool mLoopFlag;
    private float[] mRotationZValue;
	// Use this for initialization
	void Start ()
    {

	}

    void Awake()
    {
        mSp = GetComponent<UISprite>();
        mCacheTrans = transform;
    }

    public void Initiate(string[] sprites_name, float frame_interval_time, bool loop = true,
        Vector2[] positions = null, float[] rotation_z = null)
    {
        // The timer and its interval are bound only on the first Initiate, so later calls keep the
        // first frame_interval_time.
        if (mTimer == null)
        {
            mTimer = (MyTimer)GetComponent<MyTimer>();
            mTimer.Initiate(frame_interval_time, OnTimeEvent);
        }
        this.gameObject.SetActive(false);
        if (IsPlay())
            Stop();
        this.mSpsName = sprites_name;
        this.mPositions = positions;
        this.mLoopFlag = loop;
        this.mRotationZValue = rotation_z;
    }
    
    public void Play()
    {
        this.gameObject.SetActive(true);
        mTimer.StartRun();
    }

    public void Stop()
    {
        this.gameObject.SetActive(false);
        mTimer.StopRun();
    }

    public bool IsPlay()
    {
        return mTimer.IsRun();
    }

    void OnTimeEvent()
    {
        mSp.spriteName = mSpsName[mIndex];
        if (mPositions != null)
        {
            Vector3 temp = mCacheTrans.localPosition;
            temp.x = this.mPositions[mIndex].x;
            temp.y = this.mPositions[mIndex].y;
            mCacheTrans.localPosition = temp;
        }
        if (mRotationZValue != null)
        {
            Quaternion qua = mCacheTrans.rotation;
            Vector3 euler_angles = qua.eulerAngles;
            euler_angles.z = this.mRotationZValue[mIndex];
            qua.eulerAngles = euler_angles;
            mCacheTrans.rotation = qua;
        }
        // After the last frame the index wraps to 0. Without looping the animation then stops, so
        // with two names the frames go 0, 1 and it stops with 0 ready for the next Play.
        if (mIndex == this.mSpsName.Length - 1)
        {
            mIndex = 0;
            if (!this.mLoopFlag)
                Stop();
        }
        else
        {
            ++mIndex;
        }
    }
}
