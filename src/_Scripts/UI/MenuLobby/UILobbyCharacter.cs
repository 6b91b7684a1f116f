/*
 * Animates the lobby character. It starts offset and shrunk and bobs while idle; on a mouse
 * release or Activate it tweens into place and then runs a face animation counted in frames. State
 * -1 is idle and 0 is moving in. State 1 alternates the two face sprites, and states 2 and 3 loop
 * between a shown face and both faces hidden. Leaving the idle states for an active one refreshes
 * the current UILobbyTip label.
 */
using UnityEngine;

public class UILobbyCharacter : MonoBehaviour
{

	public Transform m_transCharRoot;

	public UISprite m_spFace1;

	public UISprite m_spFace2;

	private Vector3 m_initPosOffset = new Vector3(-30f, -90f, 0f);

	private float m_initScale = 0.92f;

	private Vector3 m_activatePosOffset = new Vector3(0f, -10f, 0f);

	private Vector3 m_rootBeginPos;

	private Vector3 m_rootBeginScl;

	private int m_state;

	private int m_stateCount;

	public int State
	{
		get
		{
			return m_state;
		}
		private set
		{
			int state = m_state;
			if (value != m_state)
			{
				m_state = value;
				// This fires only on the first move from -1 or 0 to a positive state.
				if (state <= 0 && m_state > 0 && UILobbyTip.s_current != null)
				{
					UILobbyTip.s_current.UpdateLabel();
				}
			}
		}
	}

	private void Awake()
	{
		m_rootBeginPos = m_transCharRoot.localPosition;
		m_rootBeginScl = m_transCharRoot.localScale;
		m_state = -1;
		m_stateCount = 0;
		m_transCharRoot.localPosition += m_initPosOffset;
		m_transCharRoot.localScale *= m_initScale;
		SetFaceState(0);
	}

	private void OnDisable()
	{
		if (State > 0)
		{
			m_stateCount = 0;
			SetFaceState(0);
			m_transCharRoot.localPosition = m_rootBeginPos;
			m_transCharRoot.localScale = m_rootBeginScl;
		}
	}

	private void Update()
	{
		float offset = 0f;
		if (State == -1)
		{
			offset = Mathf.Sin(Time.time) * 0.1f;
		}
		else
		{
			offset = Mathf.Sin(Time.time) * 0.2f;
			m_stateCount++;
		}
		// The sine offset is added on top of the current position each frame rather than set from
		// the start position.
		m_transCharRoot.localPosition += Vector3.up * offset;
		if (State == -1)
		{
			if (Input.GetMouseButtonUp(0))
			{
				Activate();
			}
		}
		else if (State == 0)
		{
			if (Vector3.Distance(m_transCharRoot.localPosition, m_rootBeginPos) < 20f)
			{
				State = 1;
				m_stateCount = 0;
				SetFaceState(1);
			}
		}
		else if (State == 1)
		{
			// Counts are frames: 0–9 show face 1, 10–19 show face 2, and the pattern repeats. Past
			// 50 the face resets and state 2 begins.
			if (m_stateCount > 50)
			{
				SetFaceState(0);
				State = 2;
				m_stateCount = 0;
			}
			else if (m_stateCount % 20 < 10)
			{
				SetFaceState(1);
			}
			else
			{
				SetFaceState(0);
			}
		}
		else if (State == 2)
		{
			if (m_stateCount > 7)
			{
				SetFaceState(2);
				State = 3;
				m_stateCount = 0;
			}
		}
		else if (State == 3 && m_stateCount > 30)
		{
			SetFaceState(0);
			State = 2;
			m_stateCount = 0;
		}
	}

	private void SetFaceState(int state)
	{
		switch (state)
		{
		case 0:
			m_spFace1.enabled = false;
			m_spFace2.enabled = true;
			break;
		case 1:
			m_spFace1.enabled = true;
			m_spFace2.enabled = false;
			break;
		default:
			m_spFace1.enabled = false;
			m_spFace2.enabled = false;
			break;
		}
	}

	public void Activate()
	{
		if (State == -1)
		{
			State = 0;
			TweenPosition.Begin(m_transCharRoot.gameObject, 1f, m_rootBeginPos + m_activatePosOffset).method = UITweener.Method.EaseInOut;
			TweenScale.Begin(m_transCharRoot.gameObject, 0.95f, m_rootBeginScl).method = UITweener.Method.EaseInOut;
			SetFaceState(0);
		}
	}
}
