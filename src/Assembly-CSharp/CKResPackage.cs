/*
 * Loads a batch of resource paths through the CKResMgr singleton and invokes a callback once when
 * the batch is done or a time or failure limit is reached. Create builds a hidden GameObject,
 * stores the settings and callback, then Unity calls Start, which queues the paths. CheckAndLoad
 * starts queued loads up to the concurrency limit, and Update keeps calling it each frame.
 * OnLoaded moves each path to the finished set and fires the callback. Destroy unloads the paths
 * this package did not find already loaded or loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CKResPackage : MonoBehaviour
{
	private static Transform s_resPackageRootTrans;

	public string[] m_resPaths = new string[0];

	public HashSet<string> m_finishedSet = new HashSet<string>();

	public HashSet<string> m_notFinishedSet = new HashSet<string>();

	public int m_concurrentLimit;

	public int m_failLimit;

	public float m_timeLimit;

	public bool m_unloadImmediately;

	public int m_lastProgress;

	public int m_resCount;

	public int m_curFailCount;

	public bool m_paused;

	private HashSet<string> m_dontDestroySet = new HashSet<string>();

	private List<string> m_pathList = new List<string>();

	private Action m_onReady;

	private float m_startTime;

	public int m_loadedLength;

	public int m_waitingLength;

	public int m_concurrentCount;

	/// <summary>
	/// Lazily creates one shared parent for all packages, and recreates it if the old one was
	/// destroyed.
	/// </summary>
	private static Transform RootTrans
	{
		get
		{
			if (s_resPackageRootTrans == null)
			{
				GameObject gameObject = new GameObject("ResPackRoot");
				s_resPackageRootTrans = gameObject.transform;
				s_resPackageRootTrans.localPosition = Vector3.zero;
				s_resPackageRootTrans.localRotation = Quaternion.identity;
				s_resPackageRootTrans.localScale = Vector3.one;
			}
			return s_resPackageRootTrans;
		}
	}

	public bool IsReady => m_notFinishedSet.Count == 0;

	private void Start()
	{
		for (int i = 0; i < m_resPaths.Length; i++)
		{
			string text = m_resPaths[i];
			if (!m_notFinishedSet.Contains(text) && !m_finishedSet.Contains(text))
			{
				// The first m_lastProgress unique paths are marked finished without loading. For
				// example, with lastProgress 2 and paths a, b, c, only c is queued.
				if (m_lastProgress > m_finishedSet.Count)
				{
					m_finishedSet.Add(text);
				}
				else
				{
					m_notFinishedSet.Add(text);
					m_pathList.Add(text);
				}
				CKResMgr.E_CKResState state = MonoSingleton<CKResMgr>.ins.GetState(text);
				// Paths the manager already holds or is fetching are kept out of every unload done
				// by this package.
				if (state == CKResMgr.E_CKResState.LoadedFromBundle || state == CKResMgr.E_CKResState.LoadedFromResources || state == CKResMgr.E_CKResState.DownloadingFromServer || state == CKResMgr.E_CKResState.LoadingFromBundle)
				{
					m_dontDestroySet.Add(text);
				}
			}
		}
		// This counts only the paths that still need loading, not the skipped ones.
		m_resCount = m_notFinishedSet.Count;
		m_startTime = Time.realtimeSinceStartup;
		if (m_pathList.Count <= 0)
		{
			if (m_onReady != null && IsReady)
			{
				m_onReady();
				m_onReady = null;
			}
		}
		else
		{
			CheckAndLoad();
		}
	}

	private void CheckAndLoad()
	{
		if (m_paused)
		{
			return;
		}
		// A limit of 0 means no cap, so every queued path starts at once.
		while ((m_concurrentLimit == 0 || m_concurrentCount < m_concurrentLimit) && m_pathList.Count > 0)
		{
			string path = m_pathList[0];
			MonoSingleton<CKResMgr>.ins.AsyncLoad(path, OnLoaded, null, ".unity3d", CKResMgr.E_AsyncLoadOptions.None);
			m_pathList.RemoveAt(0);
			m_concurrentCount++;
		}
	}

	private void OnLoaded(CKResMgr.CKRes res)
	{
		// A failed load still counts as finished, so IsReady can become true even when every load
		// failed.
		if (res.m_obj == null)
		{
			m_curFailCount++;
		}
		m_notFinishedSet.Remove(res.m_path);
		m_concurrentCount--;
		m_finishedSet.Add(res.m_path);
		if (m_unloadImmediately && !m_dontDestroySet.Contains(res.m_path))
		{
			MonoSingleton<CKResMgr>.ins.Unload(res.m_path);
		}
		// Clearing the callback after the call keeps it from running twice, even when the limit
		// checks in Update also fire.
		if (m_onReady != null && IsReady)
		{
			m_onReady();
			m_onReady = null;
		}
	}

	private void Update()
	{
		m_loadedLength = m_finishedSet.Count;
		m_waitingLength = m_notFinishedSet.Count;
		// After the time limit runs out, the package stops starting new loads, but callbacks for
		// loads already running still arrive.
		if (m_timeLimit > 0f && Time.realtimeSinceStartup - m_startTime > m_timeLimit)
		{
			if (m_onReady != null)
			{
				m_onReady();
				m_onReady = null;
			}
		}
		else
		{
			// Returning here stops any further paths from being queued once the failure limit is
			// reached.
			if (m_failLimit > 0 && m_curFailCount >= m_failLimit)
			{
				if (m_onReady != null)
				{
					m_onReady();
					m_onReady = null;
				}
				return;
			}
			CheckAndLoad();
		}
	}

	public static CKResPackage Create(Action onReady, string[] resPaths, int concurrentLimit = 0, float timeLimit = 12f, int failLimit = 0, bool unloadImmediately = false, int lastProgress = 0)
	{
		GameObject gameObject = new GameObject("ResPack");
		Transform transform = gameObject.transform;
		transform.parent = RootTrans;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		// Start runs after this method returns, so the fields set below are in place before any
		// loading begins.
		CKResPackage cKResPackage = gameObject.AddComponent<CKResPackage>();
		cKResPackage.m_resPaths = resPaths;
		cKResPackage.m_onReady = onReady;
		cKResPackage.m_concurrentLimit = concurrentLimit;
		cKResPackage.m_timeLimit = timeLimit;
		cKResPackage.m_failLimit = failLimit;
		cKResPackage.m_unloadImmediately = unloadImmediately;
		cKResPackage.m_lastProgress = lastProgress;
		return cKResPackage;
	}

	public static void Destroy(CKResPackage package)
	{
		// Unloads every path not kept, including paths that were skipped because of lastProgress.
		for (int i = 0; package != null && i < package.m_resPaths.Length; i++)
		{
			if (MonoSingleton<CKResMgr>.HasInstance && package != null && !package.m_dontDestroySet.Contains(package.m_resPaths[i]))
			{
				MonoSingleton<CKResMgr>.ins.Unload(package.m_resPaths[i]);
			}
		}
		if (package != null && package.gameObject != null)
		{
			UnityEngine.Object.Destroy(package.gameObject);
		}
	}
}
