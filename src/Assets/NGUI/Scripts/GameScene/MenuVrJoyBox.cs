/*
 * Shows a non-fullscreen box that asks which hand holds the VR joystick. Input stays blocked while
 * the box fades in, and again while it slides out right or left before hiding; the controller's
 * buttons start that slide-out.
 */
using System;
using UnityEngine;
using Utility;
using VrJoystick;

public class MenuVrJoyBox : MenuBase<MenuVrJoyBox> {
    public UIMenuVrJoyBox m_menuCtrl;
    int m_curPriority;
    public override bool IsFullScreen{
        get{return false;}
    }
    public void Show(Action onClick = null, int priority = 0, E_ModalLayer layer = E_ModalLayer.System)
    {
        SetLayer(layer);
        // The layer is applied first. While the box is shown, a call with lower priority returns
        // here. An equal or higher priority re-initialises the box with the new callback and fades
        // it in again.
        if (IsShown && priority < m_curPriority)
        {
            return;
        }
        m_curPriority = priority;
        base.Show(true);
        m_menuCtrl = Controller as UIMenuVrJoyBox;
        m_menuCtrl.Initialize (onClick);
        FadeIn ();
    }
	public override void FadeIn(){
		BlockInput ();
		m_menuCtrl.m_animFadein.Play (() => {
			OpenInput ();
		});
	}
	public void FadeOut(bool flag){
		BlockInput ();
		if (flag) {
			m_menuCtrl.m_animRight.Play (() => {
				Hide ();
			});
		} else {
			m_menuCtrl.m_animLeft.Play (() => {
				Hide ();
			});
		}
	}
}
