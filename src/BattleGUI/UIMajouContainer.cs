/*
 * A slot holding at most one draggable unit icon. OnDropped, called by the icon that was dropped,
 * swaps occupants. The new icon takes this slot's position number and info panel, and any previous
 * occupant slides back into the old container with the two icons' sprite depths exchanged. Enemy
 * nature icons are then refreshed. Highlighting is shared through the static s_lastHighlighted,
 * and turning one container on turns off the others under the same root.
 */
using UnityEngine;

public class UIMajouContainer : MonoBehaviour
{
	/// <summary>
	/// Set whenever any container turns its highlight on, and never cleared when a highlight turns
	/// off.
	/// </summary>
	public static UIMajouContainer s_lastHighlighted;

	public int		  m_position;
	public Transform  m_containerRoot;
	public UISprite   m_padSprite;

	Transform   m_trans;
	UIDragableMajou m_majou;
	bool	m_highlighted;
	Color	m_initialPadColor;

	static readonly Color s_highlight = new Color( 1f, 1f, 1f, 0.8f );

	void Awake ()
	{
		m_trans = transform;
		// Without an explicit root, sibling containers under the same parent form one highlight
		// group.
		if (m_containerRoot == null) m_containerRoot = m_trans.parent;
		if (m_padSprite != null) m_initialPadColor = m_padSprite.color;
	}

	void Start ()
	{
		// The starting occupant is whichever UIDragableMajou lies under this slot, or null.
		m_majou = GetComponentInChildren<UIDragableMajou>();
	}

	public bool Highlighted
	{
		get { return m_highlighted; }
		set { SetHighlight(value); }
	}
	
	public void OnDropped (UIDragableMajou majou, UIMajouContainer oldContainer, Vector3 localPos)
	{
		// A drop back into the slot the icon came from changes nothing.
		if (oldContainer == this)
		    return;



		UIDragableMajou oldMajou = m_majou;
		m_majou = majou;
		if( m_majou.m_unit != null )
		    m_majou.m_unit.m_position = m_position;
		GetComponent<UIMajouInfo>().SwapMajou( m_majou.m_unit );
		
		
		if (oldContainer != null)
		{
			oldContainer.m_majou = oldMajou;
			
			if (oldMajou != null)
			{
                // Depths are exchanged so the draw order follows the slots rather than the icons.
                int dp = oldMajou.m_sprite.depth;
                oldMajou.m_sprite.depth = m_majou.m_sprite.depth;
                m_majou.m_sprite.depth = dp;
				

				if( oldMajou.m_unit != null )
				    oldMajou.m_unit.m_position = oldContainer.m_position;
				oldMajou.CachedTrans.parent = oldContainer.m_trans;
				oldMajou.CachedCollider.enabled = false;
				
				// localPos is the dropped icon's initial local position, so the displaced icon
				// slides to the same spot inside the old container.
				var tp = TweenPosition.Begin (oldMajou.gameObject, 0.3f, localPos);
				tp.method = UITweener.Method.EaseOut;
				tp.onFinished = (x) => 
				{
					oldMajou.CachedCollider.enabled = true;
				};

				oldContainer.GetComponent<UIMajouInfo>().SwapMajou( oldMajou.m_unit );
			}
			else
			{
				oldContainer.GetComponent<UIMajouInfo>().SwapMajou( null );
			}
		}
		
		
        // The normal prepare menu is checked first, and the ladder prepare menu only when the
        // normal one has no controller.
        if (Singleton<MenuBattlePrepare>.ins.m_menuCtrl != null)
        {
            foreach (var uiTex in Singleton<MenuBattlePrepare>.ins.m_menuCtrl.m_foeTextures)
            {
                uiTex.cachedTransform.parent.GetComponent<UIMajouInfo>().RefreshNatureIcon();
            }
        }
		else if( Singleton<MenuBattlePrepareLadder>.ins.m_menuCtrl != null )
		{
            foreach (var uiTex in Singleton<MenuBattlePrepareLadder>.ins.m_menuCtrl.m_foeTextures)
            {
                uiTex.cachedTransform.parent.GetComponent<UIMajouInfo>().RefreshNatureIcon();
            }
		}
	}
	void SetHighlight(bool state)
	{
		// Calls with the current state return at once, so turning siblings off doesn't recurse
		// back into this container.
		if (m_highlighted != state)
		{
			if (state) s_lastHighlighted = this;
			
			// Highlight state affects neighbours, so turn them all off
			if (m_containerRoot != null && state)
			{
				UIMajouContainer[] holes = m_containerRoot.GetComponentsInChildren<UIMajouContainer>(true);
				
				for (int i = 0, imax = holes.Length; i < imax; ++i)
				{
					UIMajouContainer hc = holes[i];
					if (hc != this && hc.m_containerRoot == m_containerRoot)
					    hc.SetHighlight(false);
				}
			}
			
			m_highlighted = state;
			
			if (m_padSprite != null)
			{
				if (m_highlighted)
				{
					// 闪烁效果必须在颜色恢复默认之后才有效果
					m_padSprite.color = m_initialPadColor;
					TweenColor t = TweenColor.Begin(m_padSprite.cachedGameObject, 0.5f, s_highlight);
					t.style = UITweener.Style.PingPong;
				}
				else {
					// The ping-pong tween is stopped before the colour is restored; otherwise it
					// would keep tinting the pad.
					TweenColor t = m_padSprite.GetComponent<TweenColor>();
					if (t != null) t.enabled = false;
					m_padSprite.color = m_initialPadColor;
				}
			}
		}
	}
}
