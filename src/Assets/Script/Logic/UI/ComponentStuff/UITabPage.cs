using UnityEngine;

public class UITabPage : MonoBehaviour
{
	public bool startsChecked = true;
	public float yOffset = 1000;
	public bool useTween;
	public bool changeActivity;

	bool mStarted;
	bool mChecked = true;
	Transform mTrans;

	void Start()
	{
		mTrans = transform;
		// mChecked starts opposite to startsChecked so Set sees a change and applies position and
		// activity on the first run.
		mChecked = !startsChecked;
		mStarted = true;
		bool useTemp = useTween;
		// The first placement is instant; the tween setting is restored right after.
		useTween = false;
		Set(startsChecked);
		useTween = useTemp;
	}

	/// <summary>
	/// Whether the tab page is checked.
	/// </summary>

	public bool isChecked
	{
		get
		{
			return mChecked;
		}
		set
		{
			Set(value);
		}
	}

	/// <summary>
	/// Check or uncheck the tab.
	/// </summary>

	void Set(bool state)
	{
		// Remember the state until the start function applies it.
		if (!mStarted)
		{
			startsChecked = state;
		}
		else if (mChecked != state)
		{
			// Uncheck all other TabPages
			if (state)
			{
				// Pages under the same parent form one group, so checking one unchecks its
				// siblings.
				UITabPage[] list = MonoUtil.GetComponentsInImmediateChildren<UITabPage>(mTrans.parent, false);

				for (int i = 0, imax = list.Length; i < imax; ++i)
				{
					UITabPage tc = list[i];
					if (tc != this) tc.Set(false); // Don't worry. We won't recurse again...
				}
			}
			mChecked = state;

			Vector3 pos = mTrans.localPosition;
			// The checked page sits at y 0 and unchecked ones at yOffset.
			pos.y = mChecked ? 0f : yOffset;
			if (useTween)
			{
				TweenPosition.Begin(gameObject, 0.3f, pos);
			}
			else
			{
				mTrans.localPosition = pos;
			}
			
			if(changeActivity)
			{
				gameObject.SetActive(mChecked);
			}
		}
	}
}
