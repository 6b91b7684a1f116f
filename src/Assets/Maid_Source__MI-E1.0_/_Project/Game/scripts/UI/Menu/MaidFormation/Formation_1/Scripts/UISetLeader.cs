/*
 * Holds one captain-choice entry: OnSetLeader in UIMenuMaidFormation reads it with GetComponent
 * and uses m_index as a position in the front team.
 */
using UnityEngine;

public class UISetLeader : MonoBehaviour {
    public int m_index;
    public UILabel m_label;
    public UISprite m_sprite;
}
