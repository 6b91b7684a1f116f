/*
 * Plays one particle for a whole team instead of one per target. The constructor spawns it at once
 * under the side's effect root and starts its sound. Polling finished later applies every target's
 * damage at the same moment, along with vibration, flash and shake. Completion waits for duration
 * and, when flashing, also for the flash callback or one extra second.
 */
using UnityEngine;

public class CR_TeamParticle : CoroutineReturn
{
	protected BUS_Replay[] m_targets;

	protected int[] m_damages;

	protected float m_duration;

	protected float m_damageTime;

	protected string m_soundName;

	protected float m_soundDelay;

	protected bool m_displayDamage;

	protected E_SkillShakeType m_shakeType;

	protected bool m_vibrate;

	protected bool m_flashScreen;

	protected bool m_playOneByOne;

	protected bool m_repeatSound;

	protected float m_timeStart;

	protected bool m_damagePlayed;

	protected bool m_flashEnd;

	protected bool m_soundPlayed;

	public CR_TeamParticle(BUS_Replay actor, BUS_Replay[] targets, int[] damages, BattleSkillCommand command)
	{
		this.m_targets = targets;
		this.m_damages = damages;
		this.m_duration = command.m_durations[0];
		this.m_damageTime = command.m_durations[1];
		this.m_soundName = command.m_soundNames[0];
		this.m_soundDelay = command.m_soundDelays[0];
		this.m_displayDamage = command.m_displayDamage;
		this.m_shakeType = command.m_shakeType;
		this.m_vibrate = command.m_vibrate;
		this.m_flashScreen = command.m_flashScreen;
		this.m_playOneByOne = command.m_playOneByOne;
		this.m_repeatSound = command.m_repeatSound;
		if (targets == null || targets.Length < 1)
		{
			Debug.LogError("no targets!");
		}
		// The first target's anchor side picks both prefab and offset: index 0 for bottom, 1
		// otherwise. Unlike CR_SingleParticle, damageTime is not capped at duration.
		bool flag = this.m_targets[0].m_uiController.m_anchor.side == UIAnchor.Side.Bottom;
		string particlePath = (!flag) ? command.m_prefabNames[1] : command.m_prefabNames[0];
		Vector3 posOffset = (!flag) ? command.m_posOffsets[1] : command.m_posOffsets[0];
		this.Init(particlePath, posOffset);
	}

	public CR_TeamParticle(string particlePath, BUS_Replay[] targets, int[] damages, Transform particleRoot, float duration = 0.6f, float damageTime = 0.07f)
	{
		this.m_targets = targets;
		this.m_damages = damages;
		this.m_duration = duration;
		this.m_damageTime = damageTime;
		this.m_soundName = string.Empty;
		this.m_displayDamage = true;
		// This form always shakes the screen, vibrates and flashes, and it has no sound.
		this.m_shakeType = E_SkillShakeType.ShakeScreen;
		this.m_vibrate = true;
		this.m_flashScreen = true;
		this.m_playOneByOne = false;
		this.m_repeatSound = false;
		this.Init(particlePath, Vector3.zero);
	}

	private void Init(string particlePath, Vector3 posOffset)
	{
		this.m_timeStart = Time.time;
		GameObject gameObject = (GameObject)Resources.Load(particlePath, typeof(GameObject));
		// The layer is set on the loaded prefab asset before it is instantiated, so the copy uses
		// the first target's UI layer.
		NGUITools.SetLayer(gameObject, this.m_targets[0].m_uiController.gameObject.layer);
		bool flag = this.m_targets[0].m_uiController.m_anchor.side == UIAnchor.Side.Bottom;
		// Bottom-anchored targets use m_effectRootMe, and all others use m_effectRootFoe.
		Transform parent = (!flag) ? Singleton<MenuBattle>.ins.m_menuCtrl.m_effectRootFoe : Singleton<MenuBattle>.ins.m_menuCtrl.m_effectRootMe;
		Transform transform = MonoUtil.CreatePrefab(gameObject, particlePath, parent);
		transform.localPosition = posOffset;
		transform.gameObject.AddComponent<OneShotParticle>();
		// The sound starts here at spawn, not when damage lands; an empty or "NULL" name plays
		// nothing.
		if (this.m_soundName != "NULL" && !string.IsNullOrEmpty(this.m_soundName) && !this.m_soundPlayed)
		{
			this.m_soundPlayed = true;
			MonoSingleton<AudioManager>.ins.PlaySFX(this.m_soundName, this.m_soundDelay, null, false);
		}
	}

	public override bool finished
	{
		get
		{
			float num = Time.time;
			float num2 = num - this.m_timeStart;
			if (!this.m_damagePlayed && num2 > this.m_damageTime)
			{
				this.m_damagePlayed = true;
				// All targets are hit on the same poll; m_damages needs an entry for each target
				// when damage is displayed.
				for (int i = 0; i < this.m_targets.Length; i++)
				{
					if (this.m_displayDamage)
					{
						this.m_targets[i].PlayDamage(this.m_damages[i]);
					}
					if (this.m_shakeType == E_SkillShakeType.ShakeTarget)
					{
						this.m_targets[i].Shake(0f);
					}
				}
				if (this.m_vibrate)
				{
					MonoUtil.Vibrate();
				}
				if (this.m_flashScreen)
				{
					BattleView.ScreenFlash(delegate
					{
						this.m_flashEnd = true;
					});
				}
				if (this.m_shakeType == E_SkillShakeType.ShakeScreen)
				{
					BattleView.ShakeScreen(true);
				}
			}
			if (num2 < this.m_duration)
			{
				return false;
			}
			// Once past duration, the shake stop is sent on every poll until the flash wait ends.
			if (this.m_shakeType == E_SkillShakeType.ShakeScreen)
			{
				BattleView.ShakeScreen(false);
			}
			return !this.m_flashScreen || this.m_flashEnd || num2 > this.m_duration + 1f;
		}
		set
		{
			base.finished = value;
		}
	}
}
