/*
 * Holds the tween target that MenuConnecting fades on show.
 */
using UnityEngine;

public class UIMenuConnecting : MenuRootController
{
    public TweenAlpha m_tweenAlpha;
}
