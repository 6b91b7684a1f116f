/*
 * Shows the tip text on a label and two buttons; Initiate stores the text and callbacks, and each
 * button hides the menu before invoking its callback, which may be null.
 */
using UnityEngine;

public class UIMenuCommonTip : MenuRootController {

	public UILabel mLabelContent;

	public GameObject mButtonSure;
	public GameObject mButtonCancle;

	System.Action m_onSure;
	System.Action m_onCancel;

	public void Initiate(string content, System.Action on_sure, System.Action on_cancel){
		mLabelContent.text = content;
		m_onSure = on_sure;
		m_onCancel = on_cancel;
	}

	void Awake () {
		
	}

	void Start () {
		// Handlers added in Start are removed in OnDestroy, so the buttons' UIEventListener holds
		// no reference to this controller after it is destroyed.
		UIEventListener.Get(mButtonSure).onClick += OnButtonSureClick;
		UIEventListener.Get(mButtonCancle).onClick += OnButtonCancleClick;
	}

	void OnDestroy () {
		UIEventListener.Get(mButtonSure).onClick -= OnButtonSureClick;
		UIEventListener.Get(mButtonCancle).onClick -= OnButtonCancleClick;
	}

	void OnButtonSureClick (GameObject go) {
		Hide();
		if (m_onSure != null){
			m_onSure();
		}
	}

	void OnButtonCancleClick (GameObject go) {
		Hide();
		if (m_onCancel != null){
			m_onCancel();
		}
	}
}
