/*
 * Shows at most one tag at a time: each Show method zeroes both tags' alpha, then fades the chosen
 * tag up to full over 0.3 s.
 */
using UnityEngine;

public class UIMajouTags : MonoBehaviour
{
    public UISprite m_tagLeader;
    public UISprite m_tagFriend;

    public void ShowLeader()
    {
        HideAll();
        TweenAlpha ta = TweenAlpha.Begin(m_tagLeader.gameObject, 0.3f, 1.0f);
    }

    public void ShowFriend()
    {
        HideAll();
        TweenAlpha ta = TweenAlpha.Begin(m_tagFriend.gameObject, 0.3f, 1.0f);
    }
    
    public void HideAll()
    {
        m_tagLeader.alpha = 0.0f;
        m_tagFriend.alpha = 0.0f;  
    }
}
