/*
 * Handles the two hand-choice buttons. Each one saves the "LeftHand" preference as a string, moves
 * the VR joystick to that side, and starts the matching slide-out on the shared MenuVrJoyBox. It
 * then runs the optional callback passed to Initialize.
 */
using System;
using UnityEngine;
using Utility;
using VrJoystick;

public class UIMenuVrJoyBox : MenuRootController {
    public Action m_onClick;
    public UIAnimController m_animFadein;
    public UIAnimController m_animRight;
    public UIAnimController m_animLeft;
	// Use this for initialization
    public void Initialize(Action onClick){
        m_onClick = onClick;
    }
    void OnRight() {
		PlayerPrefs.SetString ("LeftHand", "false");
		VrJoy.SetJoyPos(false);
		MenuVrJoyBox.ins.FadeOut(true);
		if (m_onClick != null)
			m_onClick ();
	}

	void OnLeft(){
		PlayerPrefs.SetString ("LeftHand", "true");
		VrJoy.SetJoyPos(true);
		MenuVrJoyBox.ins.FadeOut(false);
		if(m_onClick!=null)
			m_onClick();
	}
}
