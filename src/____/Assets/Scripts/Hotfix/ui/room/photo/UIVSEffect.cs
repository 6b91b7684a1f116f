/*
 * Plays a timed VS intro on two coroutines started together: _Play slides both leader panels in
 * from the sides, holds, then fades and enlarges the leader sprites, while _PlayVS drops in the V
 * and S letters, name pads and names, fires a sound and fireworks, and sends them back out. Play
 * starts both only when m_isPlaying is false, and only _Play clears it, at its very end. Each
 * stage waits on one tween's onFinished, so tweens started together share that tween's duration.
 * By the stage lengths both routines end their long hold at 1.5 s (0.6 + 0.9 and 0.5333 + 0.9667),
 * so their exits begin together.
 */
using System.Collections;
using UnityEngine;

public class UIVSEffect : MonoBehaviour
{
	/// <summary>
	/// Set from the inspector or other code to trigger one Play on the next Update; Update clears
	/// it first so it fires once.
	/// </summary>
	public bool m_playNow;

	public UISprite m_vs_v;

	public UISprite m_vs_s;

	public UISprite m_front;

	public UITexture m_spLeaderLeft;

	public UITexture m_spLeaderRight;

	public UIPanel m_leaderLeftPanel;

	public UIPanel m_leaderRightPanel;

	public UISprite m_padLeft;

	public UISprite m_padRight;

	public UILabel m_nameLeft;

	public UILabel m_nameRight;

	private bool m_playWhenStartup;

	private bool m_isPlaying;

	/// <summary>
	/// True from Play until _Play finishes, about 1.83 s by its stage lengths, which outlasts the
	/// last tweens of _PlayVS at about 1.7 s.
	/// </summary>
	public bool IsPlaying
	{
		get
		{
			return m_isPlaying;
		}
	}

	private void Start()
	{
		if (m_playWhenStartup)
		{
			Play();
		}
	}

	private void Update()
	{
		if (m_playNow)
		{
			m_playNow = false;
			Play();
		}
	}

	/// <summary>
	/// Calls made while playing are ignored; both routines are wrapped in RadicalRoutine.Run and
	/// started in the same frame.
	/// </summary>
	public void Play()
	{
		if (!m_isPlaying)
		{
			m_isPlaying = true;
			StartCoroutine(RadicalRoutine.Run(_Play()));
			StartCoroutine(RadicalRoutine.Run(_PlayVS()));
		}
	}

	private IEnumerator _PlayVS()
	{
		// V starts above and S below its landing spot, each then bounces slightly before leaving,
		// V downward to -351 and S upward to -8.
		Vector3 VPos1 = new Vector3(337f, 248f, 0f);
		Vector3 VPos2 = new Vector3(337f, -126f, 0f);
		Vector3 VPos3 = new Vector3(337f, -92f, 0f);
		Vector3 VPos4 = new Vector3(337f, -111f, 0f);
		Vector3 VPos5 = new Vector3(337f, -351f, 0f);
		Vector3 SPos1 = new Vector3(452f, -598f, 0f);
		Vector3 SPos2 = new Vector3(452f, -248f, 0f);
		Vector3 SPos3 = new Vector3(452f, -280f, 0f);
		Vector3 SPos4 = new Vector3(452f, -259f, 0f);
		Vector3 SPos5 = new Vector3(455f, -8f, 0f);
		m_vs_v.cachedTransform.localPosition = VPos1;
		m_vs_s.cachedTransform.localPosition = SPos1;
		m_vs_v.color = new Color(1f, 1f, 1f, 0f);
		m_vs_s.color = new Color(1f, 1f, 1f, 0f);
		Vector3 padInitScale = new Vector3(390f, 72f, 1f);
		// Pads start 1.3 times larger (507 x 93.6) and invisible, shrink to 390 x 72 as they fade
		// in, and grow back as they fade out.
		Vector3 padFinalScale = new Vector3(padInitScale.x * 1.3f, padInitScale.y * 1.3f, 1f);
		m_padLeft.alpha = 0f;
		m_padRight.alpha = 0f;
		m_padLeft.cachedTransform.localScale = padFinalScale;
		m_padRight.cachedTransform.localScale = padFinalScale;
		Vector3 nameLeftPos = new Vector3(160f, 52f, -0.25f);
		Vector3 nameRightPos = new Vector3(-160f, -52f, -0.25f);
		float nameOffsetX = 200f;
		m_nameLeft.alpha = 0f;
		m_nameRight.alpha = 0f;
		// Names start 200 units outward, the left at (-40, 52) and the right at (40, -52), slide
		// in, and on exit keep going 200 past their spots, the left ending at (360, 52).
		m_nameLeft.cachedTransform.localPosition = nameLeftPos + Vector3.left * nameOffsetX;
		m_nameRight.cachedTransform.localPosition = nameRightPos + Vector3.right * nameOffsetX;
		yield return new WaitForSeconds(0.2f);
		bool isTweening = true;
		// Only the V tween reports finishing; every tween in this group lasts 0.1667 s, so it
		// stands for the whole group.
		TweenPosition.Begin(m_vs_v.cachedGameObject, 0.1667f, VPos2).onFinished = delegate
		{
			isTweening = false;
		};
		TweenPosition.Begin(m_vs_s.cachedGameObject, 0.1667f, SPos2);
		TweenColor.Begin(m_vs_v.cachedGameObject, 0.1667f, new Color(0f, 0f, 0f, 1f));
		TweenColor.Begin(m_vs_s.cachedGameObject, 0.1667f, new Color(0f, 0f, 0f, 1f));
		TweenScale.Begin(m_padLeft.cachedGameObject, 0.1667f, padInitScale);
		TweenScale.Begin(m_padRight.cachedGameObject, 0.1667f, padInitScale);
		TweenAlpha.Begin(m_padLeft.cachedGameObject, 0.1667f, 1f);
		TweenAlpha.Begin(m_padRight.cachedGameObject, 0.1667f, 1f);
		TweenPosition.Begin(m_nameLeft.cachedGameObject, 0.1667f, nameLeftPos);
		TweenPosition.Begin(m_nameRight.cachedGameObject, 0.1667f, nameRightPos);
		TweenAlpha.Begin(m_nameLeft.cachedGameObject, 0.1667f, 1f);
		TweenAlpha.Begin(m_nameRight.cachedGameObject, 0.1667f, 1f);
		while (isTweening)
		{
			yield return null;
		}
		// Once the letters land, the VS sound plays and a fireworks effect is created under this
		// object with a OneShotParticle added.
		MonoSingleton<AudioManager>.ins.PlaySFX("SFX_VS");
		GameObject prefab = Resources.Load("SkillEffects/efx_Fireworks") as GameObject;
		Transform particleTrans = MonoUtil.CreatePrefab(prefab, "efx_Fireworks", base.transform);
		particleTrans.gameObject.AddComponent<OneShotParticle>();
		isTweening = true;
		TweenPosition.Begin(m_vs_v.cachedGameObject, 0.1f, VPos3).onFinished = delegate
		{
			isTweening = false;
		};
		TweenPosition.Begin(m_vs_s.cachedGameObject, 0.1f, SPos3);
		TweenColor.Begin(m_vs_v.cachedGameObject, 0.1f, Color.white);
		TweenColor.Begin(m_vs_s.cachedGameObject, 0.1f, Color.white);
		while (isTweening)
		{
			yield return null;
		}
		isTweening = true;
		// A 66.7 ms second bounce, followed by a 0.9667 s hold.
		TweenPosition.Begin(m_vs_v.cachedGameObject, 66.7f / 1000f, VPos4).onFinished = delegate
		{
			isTweening = false;
		};
		TweenPosition.Begin(m_vs_s.cachedGameObject, 66.7f / 1000f, SPos4);
		while (isTweening)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.9667f);
		isTweening = true;
		TweenPosition.Begin(m_vs_v.cachedGameObject, 2f / 15f, VPos5).onFinished = delegate
		{
			isTweening = false;
		};
		TweenPosition.Begin(m_vs_s.cachedGameObject, 2f / 15f, SPos5);
		// Letters fade to transparent white over 2/15 s while pads and names leave over 0.2 s;
		// only the letters' end is awaited.
		TweenColor.Begin(m_vs_v.cachedGameObject, 2f / 15f, new Color(1f, 1f, 1f, 0f));
		TweenColor.Begin(m_vs_s.cachedGameObject, 2f / 15f, new Color(1f, 1f, 1f, 0f));
		TweenScale.Begin(m_padLeft.cachedGameObject, 0.2f, padFinalScale);
		TweenScale.Begin(m_padRight.cachedGameObject, 0.2f, padFinalScale);
		TweenAlpha.Begin(m_padLeft.cachedGameObject, 0.2f, 0f);
		TweenAlpha.Begin(m_padRight.cachedGameObject, 0.2f, 0f);
		TweenPosition.Begin(m_nameLeft.cachedGameObject, 0.2f, nameLeftPos + Vector3.right * nameOffsetX);
		TweenPosition.Begin(m_nameRight.cachedGameObject, 0.2f, nameRightPos + Vector3.left * nameOffsetX);
		TweenAlpha.Begin(m_nameLeft.cachedGameObject, 0.2f, 0f);
		TweenAlpha.Begin(m_nameRight.cachedGameObject, 0.2f, 0f);
		while (isTweening)
		{
			yield return null;
		}
	}

	private IEnumerator _Play()
	{
		m_spLeaderLeft.color = new Color(1f, 1f, 1f, 0f);
		m_spLeaderRight.color = new Color(1f, 1f, 1f, 0f);
		// The start offset grows with half the screen width in whole pixels: 960 wide gives 480 -
		// 480 + 334 = 334, 1280 wide gives 494. Panels slide from there to 20, overshoot to 39,
		// then settle at 0.
		float leaderOffsetX1 = (float)(Screen.width / 2) - 480f + 334f;
		float leaderOffsetX2 = 20f;
		float leaderOffsetX3 = 39f;
		// Read fresh on each play and restored at the end after the 1.5x exit scale, so repeated
		// plays keep the same size.
		Vector3 leaderInitScale = m_spLeaderLeft.cachedTransform.localScale;
		Vector3 leaderFinalScale = new Vector3(m_spLeaderLeft.cachedTransform.localScale.x * 1.5f, m_spLeaderLeft.cachedTransform.localScale.y * 1.5f, 1f);
		m_leaderLeftPanel.cachedTransform.localPosition = new Vector3(0f - leaderOffsetX1, 0f, 0f);
		m_leaderRightPanel.cachedTransform.localPosition = new Vector3(leaderOffsetX1, 0f, 0f);
		bool isTweening = true;
		// m_front turns white first, then to 80%-opaque black while the leaders arrive.
		TweenColor.Begin(m_front.gameObject, 0.2f, Color.white).onFinished = delegate
		{
			isTweening = false;
		};
		while (isTweening)
		{
			yield return null;
		}
		isTweening = true;
		TweenColor.Begin(m_front.cachedGameObject, 7f / 30f, new Color(0f, 0f, 0f, 0.8f));
		// Leaders go from transparent white to opaque black as they slide in, then back to white,
		// so they show as dark shapes before their own colours appear.
		TweenColor.Begin(m_spLeaderLeft.cachedGameObject, 0.1667f, new Color(0f, 0f, 0f, 1f)).onFinished = delegate
		{
			isTweening = false;
		};
		TweenColor.Begin(m_spLeaderRight.cachedGameObject, 0.1667f, new Color(0f, 0f, 0f, 1f));
		TweenPosition.Begin(m_leaderLeftPanel.cachedGameObject, 0.1667f, new Vector3(0f - leaderOffsetX2, 0f, 0f));
		TweenPosition.Begin(m_leaderRightPanel.cachedGameObject, 0.1667f, new Vector3(leaderOffsetX2, 0f, 0f));
		while (isTweening)
		{
			yield return null;
		}
		isTweening = true;
		TweenColor.Begin(m_spLeaderLeft.cachedGameObject, 0.1333f, Color.white).onFinished = delegate
		{
			isTweening = false;
		};
		TweenColor.Begin(m_spLeaderRight.cachedGameObject, 0.1333f, Color.white);
		TweenPosition.Begin(m_leaderLeftPanel.cachedGameObject, 0.1333f, new Vector3(0f - leaderOffsetX3, 0f, 0f));
		TweenPosition.Begin(m_leaderRightPanel.cachedGameObject, 0.1333f, new Vector3(leaderOffsetX3, 0f, 0f));
		while (isTweening)
		{
			yield return null;
		}
		isTweening = true;
		TweenPosition.Begin(m_leaderLeftPanel.cachedGameObject, 0.1f, Vector3.zero).onFinished = delegate
		{
			isTweening = false;
		};
		TweenPosition.Begin(m_leaderRightPanel.cachedGameObject, 0.1f, Vector3.zero);
		while (isTweening)
		{
			yield return null;
		}
		// After the hold the leaders fade and enlarge over 0.2 s, and m_front starts turning white
		// 0.1 s into that fade.
		yield return new WaitForSeconds(0.9f);
		TweenAlpha.Begin(m_spLeaderLeft.cachedGameObject, 0.2f, 0f);
		TweenAlpha.Begin(m_spLeaderRight.cachedGameObject, 0.2f, 0f);
		TweenScale.Begin(m_spLeaderLeft.cachedGameObject, 0.2f, leaderFinalScale);
		TweenScale.Begin(m_spLeaderRight.cachedGameObject, 0.2f, leaderFinalScale);
		yield return new WaitForSeconds(0.1f);
		isTweening = true;
		TweenColor.Begin(m_front.cachedGameObject, 7f / 30f, Color.white).onFinished = delegate
		{
			isTweening = false;
		};
		while (isTweening)
		{
			yield return null;
		}
		// Scale is reset before m_isPlaying is cleared so a new Play starts from the original
		// size.
		m_spLeaderLeft.cachedTransform.localScale = leaderInitScale;
		m_spLeaderRight.cachedTransform.localScale = leaderInitScale;
		m_isPlaying = false;
	}
}
