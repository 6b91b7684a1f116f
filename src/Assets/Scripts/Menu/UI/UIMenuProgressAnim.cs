/*
 * Plays a progress animation loaded by id, under this controller. MenuProgressAnim.Play calls
 * Initiate and then Play. When the animation ends, or a permitted skip is clicked, the controller
 * unloads and calls the singleton's m_onEnd.
 */
using UnityEngine;

/// <summary>
/// progress anim.
/// </summary>
public class UIMenuProgressAnim : MenuRootController
{
	#region fields
	int mId;
	GameObject mAnimPrefab;
	UIAnimController m_animInPrefab;
	Transform mCachedTrans;
	public UIAnimController m_anim;

	bool m_canSkip;
	public UIWidget m_wgtSkip;
	#endregion

	#region function
	void Awake()
	{
		mCachedTrans = this.transform;
	}

	public void Initiate(int id, bool canSkip)
	{
		mId = id;
		m_canSkip = canSkip;
        // For example, id 3 loads Prefabs/ProgressAnim/ProgressAnim3.
        mAnimPrefab = Resources.Load("Prefabs/ProgressAnim/ProgressAnim" + id) as GameObject;
		// A failed load is reported through the message box and the log.
		if (mAnimPrefab == null)
		{
			string msg = "load animation prefab error";
			Singleton<MenuMessageBox>.ins.Show(msg);
			Debug.LogError(msg);
		}

		// The skip widget is only hidden through its alpha, so OnTopRightClicked also checks
		// m_canSkip.
		m_wgtSkip.alpha = m_canSkip ? 1 : 0;
	}

	public void Play()
	{
		GameObject animInstance = (GameObject.Instantiate(mAnimPrefab) as GameObject);
		Transform tran = animInstance.transform;
		tran.parent = mCachedTrans;
		tran.localPosition = Vector3.zero;
		tran.localRotation = Quaternion.identity;
		tran.localScale = Vector3.one;
		m_animInPrefab = tran.GetComponent<UIAnimController>();
		m_animInPrefab.Play(OnAnimEnd);
	}

	/// <summary>
	/// Unload runs before the callback, so m_onEnd runs after this controller has been unloaded.
	/// </summary>
	void OnAnimEnd()
	{
		Unload();
		if (Singleton<MenuProgressAnim>.ins.m_onEnd != null)
			Singleton<MenuProgressAnim>.ins.m_onEnd();
	}

	#endregion
	void OnTopRightClicked()
	{
		if (!m_canSkip) return;
        // The elapsed time is sent in truncated tenths, so 2.37 seconds becomes 23.
        MonoSingleton<WWWConnect>.ins.LogDMPTutorialSkipAction(mAnimPrefab.name, mId, (int)(m_animInPrefab.TimeSinceStart * 10), -1);
		OnAnimEnd();
	}
}
