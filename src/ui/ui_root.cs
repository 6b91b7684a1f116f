/*
 * Greys out or hides a button's whole hierarchy without destroying it. On first use it caches the
 * child widgets with their original colours, the colliders, and the UIButton and UIButtonColor
 * components. Later calls toggle input and appearance from that cache. AttachTo reuses an existing
 * instance, so the cached original colours survive repeated toggles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJson;

public class UIButtonState : MonoBehaviour
{
	UIButton mUIButton;
	UIButtonColor mUIButtonColor;
	bool mInited = false;
	List<UIWidget> mWidgets = new List<UIWidget>();
	List<Color> mWidgetColors = new List<Color>();
	List<Collider> mColliders = new List<Collider>();

	void Init()
	{
		mInited = true;
		foreach (var item in GetComponentsInChildren<UIWidget>(true))
		{
			mWidgets.Add(item);
			mWidgetColors.Add(item.color);
		}
		
		foreach (var item in GetComponentsInChildren<Collider>(true))
		{
			mColliders.Add(item);
		}

		mUIButton = GetComponent<UIButton>();
		mUIButtonColor = GetComponent<UIButtonColor>();
	}
	
	public void WidgetsEnable(bool flag)
	{
		if (!mInited) Init();

		foreach (var item in mColliders)
		{
			item.enabled = flag;
		}
		if (mUIButton != null)
		{
			mUIButton.enabled = flag;
		}
		if (mUIButtonColor != null)
		{
			mUIButtonColor.enabled = flag;
		}
		// Turns off any TweenColor so it cannot overwrite the colour set here. Disabled widgets
		// get half brightness with alpha kept: (1, 0.8, 0.6, 1) becomes (0.5, 0.4, 0.3, 1).
		for (int i = 0; i < mWidgets.Count; i ++)
		{
			var widget = mWidgets[i];
			var color = mWidgetColors[i];
			TweenColor tc = widget.GetComponent<TweenColor>();
			if (tc != null)
			{
				tc.enabled = false;
			}
			widget.color = flag ? color : new Color(color.r * 0.5f, color.g * 0.5f, color.b * 0.5f, color.a);
		}
	}

	/// <summary>
	/// Hides the widgets and blocks input through the colliders, but leaves the button scripts and
	/// colours as they are.
	/// </summary>
	public void WidgetsVisible(bool flag)
	{
		if (!mInited) Init();

		foreach (var item in mColliders)
		{
			item.enabled = flag;
		}

		for (int i = 0; i < mWidgets.Count; i ++)
		{
			mWidgets[i].enabled = flag;
		}
	}

	public void WidgetsActive(bool flag)
	{
        gameObject.SetActive(flag);
	}

	public void WidgetsPosition(Vector3 pos)
	{
		transform.localPosition = pos;
	}

	static public UIButtonState AttachTo(GameObject go)
	{
		if (go == null) throw new ArgumentNullException("go");

		UIButtonState comp = go.GetComponent<UIButtonState>();
		if (comp == null)
		{
			comp = go.AddComponent<UIButtonState>();
		}
		return comp;
	}
}
