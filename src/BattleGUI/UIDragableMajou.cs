/*
 * Drags a unit icon between UIMajouContainer slots using NGUI press and drag events. A press fades
 * and enlarges the icon, and it also disables the icon's collider so pointer hits reach the
 * container underneath. The first drag event reparents the icon under UIMajouCursorRoot.root and
 * records where it was grabbed. Later drag events move the icon with the pointer and highlight the
 * container under it. On release, Drop tweens the icon to its initial local position inside the
 * hit container, or back inside its old parent, and then calls the container's OnDropped.
 * DropOnContainer performs the same release-and-drop steps for a container passed in by the
 * caller.
 */
using UnityEngine;

public class UIDragableMajou : MonoBehaviour
{

	Transform m_trans = null;
	bool      m_isDragging;
	/// <summary>
	/// Set only when this icon turned the camera's stickyPress on, so releasing turns stickyPress
	/// off only in that case.
	/// </summary>
	bool      m_isSticky;


	Transform m_parent   = null;
	Collider  m_collider = null;
	/// <summary>
	/// Captured once in Awake, so every drop tweens the icon to this same local spot under whatever
	/// parent it lands in.
	/// </summary>
	Vector3   m_initialLocalPos;
	Vector3	  m_initialScale;

	public UITexture m_sprite = null;

	public BattleUnit m_unit = null;

	/// <summary>
	/// Gap between the icon and the pointer at drag start, with z kept at zero, so the icon keeps
	/// its grab point instead of jumping to centre on the pointer.
	/// </summary>
	Vector3 m_dragOffset = Vector3.zero;

	#region CachedXXX

	public Transform CachedTrans {
		get{ return m_trans; }
	}

	public Collider CachedCollider {
		get{ return m_collider; }
	}
	#endregion

	void Awake ()
	{
		m_trans   = transform;
		m_collider = collider;
		m_initialLocalPos = m_trans.localPosition;
		m_sprite = m_trans.GetComponent<UITexture>();
		m_initialScale = m_sprite.cachedTransform.localScale;
	}
	void OnPress (bool isPressed)
	{
		if (enabled && m_sprite.enabled)
		{
			// 按下
			if (isPressed)
			{
				// Remembered at press time so Drop can return the icon here and report this parent
				// as the old container.
				m_parent = m_trans.parent;

				// 粘滞图标
				if( !UICamera.current.stickyPress )
				{
					m_isSticky = true;
					UICamera.current.stickyPress = true;
				}

				TweenAlpha.Begin( gameObject , 0.1f , 0.7f );
				TweenScale.Begin( gameObject , 0.05f , m_initialScale * 1.2f );
			}
			else {
				if( m_isSticky )
				{
					m_isSticky = false;
					UICamera.current.stickyPress = false;
				}

				TweenAlpha.Begin( gameObject , 0.1f , 1.0f );
				TweenScale.Begin( gameObject , 0.05f , m_initialScale );
			}

			m_isDragging = false;
			// While the icon is held its collider is off, so UICamera.lastHit finds the container
			// beneath it rather than the icon itself.
			m_collider.enabled = !isPressed;

			if (!isPressed) Drop();
		}
	}

	void OnDrag (Vector2 delta)
	{
		// NGUI uses -2 and below for the right and middle mouse buttons, so only the left button
		// or a touch drags.
		if (enabled && UICamera.currentTouchID > -2)
		{
			if (!m_isDragging) 
			{
				m_isDragging = true;
				m_trans.parent = UIMajouCursorRoot.root;
				Vector3 temp = m_trans.localPosition;
				temp.z = 0.0f;
				m_trans.localPosition = temp;
				NGUITools.MarkParentAsChanged(gameObject);

				Vector3 pos = Input.mousePosition;
				Camera cam = MonoSingleton<MenuManager>.ins.StageCamera;

				// Pointer pixels become 0..1 viewport coordinates clamped to the screen; for
				// example, x = 1200 on a 960-wide screen gives 1.
				pos.x = Mathf.Clamp01(pos.x / Screen.width);
				pos.y = Mathf.Clamp01(pos.y / Screen.height);
				
				// Icon position minus pointer position, both in the cursor root's space; for
				// example, icon at (10,0) and pointer at (4,-2) give an offset of (6,2).
				m_dragOffset = this.m_trans.localPosition - UIMajouCursorRoot.root.InverseTransformPoint(cam.ViewportToWorldPoint (pos));
				m_dragOffset.z = 0.0f;
			}
			else
			{
				Collider col = UICamera.lastHit.collider;
				UIMajouContainer mc = col != null ? NGUITools.FindInParents<UIMajouContainer>(col.gameObject) : null;

				if (mc != null)
				{
					// Highlighting a container turns off its siblings; over empty space, the last
					// highlighted container is cleared instead.
					mc.Highlighted = true;
				}
				else if (UIMajouContainer.s_lastHighlighted != null)
				{
					UIMajouContainer.s_lastHighlighted.Highlighted = false;
				}
				
				Vector3 pos = Input.mousePosition;
				Camera cam = MonoSingleton<MenuManager>.ins.StageCamera;

				pos.x = Mathf.Clamp01(pos.x / Screen.width);
				pos.y = Mathf.Clamp01(pos.y / Screen.height);
				
				// The icon first snaps to the pointer, and then the grab offset is added back in
				// local space; this happens only with an orthographic camera.
				m_trans.position = cam.ViewportToWorldPoint (pos);
	
				if (cam.isOrthoGraphic) {
					m_trans.localPosition = NGUIMath.ApplyHalfPixelOffset(m_trans.localPosition + m_dragOffset, m_trans.localScale);
					Vector3 tempPos = m_trans.localPosition;
					tempPos.z = 0.0f;
					m_trans.localPosition = tempPos;
				}
			}
		}
	}
	void Drop ()
	{
		Collider col = UICamera.lastHit.collider;
		UIMajouContainer mc = col != null ? NGUITools.FindInParents<UIMajouContainer>(col.gameObject) : null;
		
		if( mc != null )
		{
			mc.Highlighted = false;

			this.m_trans.parent = mc.transform;
			Vector3 temp = this.m_trans.localPosition;
			temp.z = 0f;
			m_trans.localPosition = temp;
			this.m_collider.enabled = false;
			
			// The collider stays off during the return tween and is re-enabled when the tween
			// ends, so the icon can't be grabbed mid-flight.
			var tp = TweenPosition.Begin (this.gameObject, 0.3f, this.m_initialLocalPos);
			tp.method = UITweener.Method.EaseOut;
			tp.onFinished = (x) => 
			{
				this.m_collider.enabled = true;
			};
		}
		else 
		{
			this.m_trans.parent = this.m_parent;
			Vector3 temp = this.m_trans.localPosition;
			temp.z = 0f;
			m_trans.localPosition = temp;
			this.m_collider.enabled = false;
			
			var tp = TweenPosition.Begin (this.gameObject, 0.1f, this.m_initialLocalPos);
			tp.method = UITweener.Method.EaseOut;
			tp.onFinished = (x) => 
			{
				this.m_collider.enabled = true;
			};
		}
		
		// If the old parent has no UIMajouContainer, OnDropped receives null as the old container.
		if( mc != null && m_parent != null )
		{
			mc.OnDropped(this, m_parent.GetComponent<UIMajouContainer>(), m_initialLocalPos);
		}
		
		NGUITools.MarkParentAsChanged(gameObject);
	}

	//----------------------------------------


	// 排序方式改变后，女仆头像粘滞的问题
	public void DropOnContainer( UIMajouContainer container )
	{
		// The release steps from OnPress run here too, so an icon that is still sticky-held after
		// a re-sort lets go before it is placed.
		if (m_isSticky)
		{
			m_isSticky = false;
			UICamera.current.stickyPress = false;
		}
		
		TweenAlpha.Begin( gameObject , 0.1f , 1.0f );
		TweenScale.Begin( gameObject , 0.05f , m_initialScale );

		m_isDragging = false;
		m_collider.enabled = true;

		container.Highlighted = false;
		
		this.m_trans.parent = container.transform;
		Vector3 temp = this.m_trans.localPosition;
		temp.z = 0f;
		m_trans.localPosition = temp;
		this.m_collider.enabled = false;
		
		var tp = TweenPosition.Begin (this.gameObject, 0.3f, this.m_initialLocalPos);
		tp.method = UITweener.Method.EaseOut;
		tp.onFinished = (x) => 
		{
			this.m_collider.enabled = true;
		};
		
		if( container != null && m_parent != null )
		{
			container.OnDropped(this, m_parent.GetComponent<UIMajouContainer>(), m_initialLocalPos);
		}
		
		NGUITools.MarkParentAsChanged(gameObject);
	}
}
