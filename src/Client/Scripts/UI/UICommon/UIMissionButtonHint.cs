/*
 * Shows a pulsing sprite each frame only while the local player's tutorialIndex is 2 and no
 * tutorial runs, and hides it otherwise; nothing happens before a local player exists.
 */
using UnityEngine;

public class UIMissionButtonHint : MonoBehaviour {

    public UISprite m_sprite;

    TweenAlpha m_tweenAlpha;
	
	// Update is called once per frame
	void Update () 
    {
        if (PlayerInfoManager.ins.LocalPlayer == null)
        {
            return;
        }
        PlayerInfo localPlayer = PlayerInfoManager.ins.LocalPlayer;
        if (m_sprite.enabled)
        {
            if (localPlayer.profile.tutorialIndex != 2 || TutorialManager.ins.IsInTutorial)
            {
                if (m_tweenAlpha != null)
                {
                    // The tween is stopped along with the sprite, so alpha stops changing while
                    // hidden.
                    m_tweenAlpha.enabled = false;
                }
                m_sprite.enabled = false;
            }
        }
        else
        {
            if (localPlayer.profile.tutorialIndex == 2 && !TutorialManager.ins.IsInTutorial)
            {
                m_sprite.enabled = true;
                // Starts fully transparent, then ping-pongs alpha toward 1 over one second until
                // hidden.
                m_sprite.alpha = 0;
                m_tweenAlpha = TweenAlpha.Begin(m_sprite.gameObject, 1, 1f);
                m_tweenAlpha.style = UITweener.Style.PingPong;
            }
        }
	}
}
