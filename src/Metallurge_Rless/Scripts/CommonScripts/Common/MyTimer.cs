/*
 * Runs a callback repeatedly on a coroutine. StartRun begins a loop that fires the event and then
 * waits mInterval seconds, and StopRun clears the flag the loop checks. Initiate sets the interval
 * and callback and must come before StartRun.
 */
using UnityEngine;
using System.Collections;

public class MyTimer : MonoBehaviour 
{
    public delegate void TimedEvent();
    private TimedEvent mTimedEvent;
	
	// 间隔时间
	private float mInterval;
	// 是否执行中
	private bool mFlag;
    // 线程开关
    private bool mThreadFlag;
    // 当前协程
    private Coroutine mCoroutine;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="interval">间隔时间</param>
    /// <param name="timed_event">周期执行事件</param>
    public void Initiate(float interval, TimedEvent timed_event)
    {
        mInterval = interval;
        // += adds to the handlers already registered, so calling Initiate twice runs both
        // callbacks on each tick; the interval is replaced.
        mTimedEvent += timed_event;
    }

    private IEnumerator OnTimedEvent()
    {
        // The event fires as soon as the loop starts, before the first wait. After StopRun, the
        // loop ends when the current wait finishes, without firing again.
        while (mFlag)
        {
            if (mTimedEvent != null)
            {
                mTimedEvent();
            }

            yield return new WaitForSeconds(mInterval);
        }
    }

    /// <summary>
    /// 开始执行
    /// </summary>
    public void StartRun()
    {
        mFlag = true;
        // Stopping the previous coroutine keeps a second StartRun from leaving two loops running.
        if (mCoroutine != null)
        {
            StopCoroutine(mCoroutine);
        }
        mCoroutine = StartCoroutine(OnTimedEvent());
    }

    /// <summary>
    /// 停止执行
    /// </summary>
    public void StopRun()
    {
        // IsRun reports false from here on, even while the coroutine is still in its last wait.
        mFlag = false;
    }

    /// <summary>
    /// 执行状态
    /// </summary>
    /// <returns></returns>
    public bool IsRun()
    {
        return mFlag;
    }
}
