/*
 * Wraps an HTTP GET started through WWWConnect as a pollable coroutine wait: finished turns true
 * once the response callback has fired or once timeLimit seconds have passed.
 */
using System;
using UnityEngine;

public class CKWWW : CoroutineReturn
{
	protected WWW m_www;

	protected float m_timeLimit;

	protected float m_timeStart;

	protected bool m_isDone;

	public CKWWW(string url, float timeLimit)
	{
		this.m_www = new WWW(url);
		MonoSingleton<WWWConnect>.ins.HTTPGet(this.m_www, new Action<WWW>(this.OnGetWWW));
		this.m_timeLimit = timeLimit;
		this.m_timeStart = Time.time;
		this.m_isDone = false;
	}

	public WWW WWWData
	{
		get
		{
			return this.m_www;
		}
	}

	private void OnGetWWW(WWW data)
	{
		this.m_isDone = true;
	}

	public override bool finished
	{
		get
		{
			float num = Time.time - this.m_timeStart;
			if (num > this.m_timeLimit)
			{
				// On timeout, every WaitForHTTPGet coroutine on WWWConnect is stopped by name and
				// the request is disposed, leaving WWWData null.
				MonoSingleton<WWWConnect>.ins.StopCoroutine("WaitForHTTPGet");
				if (this.m_www != null)
				{
					this.m_www.Dispose();
					this.m_www = null;
				}
				return true;
			}
			return this.m_isDone;
		}
		set
		{
			base.finished = value;
		}
	}
}
