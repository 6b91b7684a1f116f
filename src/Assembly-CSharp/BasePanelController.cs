/*
 * An abstract panel base: Show and Hide toggle the GameObject, while PlayAnim and ChangeZValue use
 * mCachedTrans, which subclasses must assign, and change only z.
 */
using UnityEngine;

public abstract class BasePanelController : MonoBehaviour
{
	protected Transform mCachedTrans;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void PlayAnim()
	{
		var animCtrl = mCachedTrans.GetComponent<UIAnimController>();
		animCtrl.Play(null);
	}

	public virtual void ChangeZValue(float z_value)
	{
		Vector3 pos = mCachedTrans.localPosition;
		pos.z = z_value;
		mCachedTrans.localPosition = pos;
	}
}
