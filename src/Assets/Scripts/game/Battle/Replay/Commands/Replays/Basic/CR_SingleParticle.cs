/*
 * Plays one particle prefab on each target and applies each target's damage once, all driven by
 * polling finished. A target's particle spawns once its time offset has passed, and the target
 * takes damage damageTime after that offset. Vibration, screen flash and screen shake fire
 * together on the first poll past damageTime. Completion waits for duration and, when flashing,
 * also for the flash callback or one extra second.
 */
using System;
using UnityEngine;

public class CR_SingleParticle : CoroutineReturn
{
	protected BUS_Replay[] m_targets;

	protected int[] m_damages;

	protected string m_particlePath;

	protected Vector3 m_posOffset;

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

	protected Transform[] m_punchTranses;

	protected float[] m_timeOffset;

	protected bool[] m_damagePlayed;

	protected bool m_flashPlayed;

	protected bool m_flashEnd;

	protected bool m_soundPlayed;

	public CR_SingleParticle(BUS_Replay actor, BUS_Replay[] targets, int[] damages, BattleSkillCommand command)
	{
		this.m_targets = targets;
		this.m_damages = damages;
		this.m_particlePath = command.m_prefabNames[0];
		// The first target's anchor side picks the offset for every target: index 0 for bottom, 1
		// otherwise; damageTime is capped at duration.
		this.m_posOffset = ((this.m_targets[0].m_uiController.m_anchor.side != UIAnchor.Side.Bottom) ? command.m_posOffsets[1] : command.m_posOffsets[0]);
		this.m_duration = command.m_durations[0];
		this.m_damageTime = Mathf.Min(this.m_duration, command.m_durations[1]);
		this.m_soundName = command.m_soundNames[0];
		this.m_soundDelay = command.m_soundDelays[0];
		this.m_displayDamage = command.m_displayDamage;
		this.m_shakeType = command.m_shakeType;
		this.m_vibrate = command.m_vibrate;
		this.m_flashScreen = command.m_flashScreen;
		this.m_playOneByOne = command.m_playOneByOne;
		this.m_repeatSound = command.m_repeatSound;
		this.Init();
	}

	public CR_SingleParticle(string particlePath, BUS_Replay[] targets, int[] damages, bool flashScreen, float duration = 0.6f, float damageTime = 0.07f)
	{
		this.m_targets = targets;
		this.m_damages = damages;
		this.m_particlePath = particlePath;
		this.m_posOffset = Vector3.zero;
		this.m_duration = duration;
		this.m_damageTime = damageTime;
		this.m_soundName = string.Empty;
		this.m_displayDamage = true;
		// flashScreen alone also switches on vibration and the attacker shake type.
		this.m_shakeType = ((!flashScreen) ? E_SkillShakeType.None : E_SkillShakeType.ShakeAttacker);
		this.m_vibrate = flashScreen;
		this.m_flashScreen = flashScreen;
		this.m_playOneByOne = true;
		this.m_repeatSound = false;
		this.Init();
	}

	private void Init()
	{
		this.m_timeStart = Time.time;
		this.m_timeOffset = new float[this.m_targets.Length];
		// Without one-by-one play the offsets stay at their default of 0, so every target is hit
		// together.
		if (this.m_playOneByOne)
		{
			BattleRandom battleRandom = new BattleRandom(UnityEngine.Random.Range(0, 2147483647));
			int[] randArray = battleRandom.GetRandArray(0, this.m_targets.Length, this.m_targets.Length);
			// Offsets are the random array values times an even step, floored at 0. With duration
			// 0.6, damageTime 0.07 and three targets, the step is 0.43 / 3 ≈ 0.143 s, so a value
			// of 2 delays that target by about 0.287 s.
			float num = Mathf.Max(0f, (this.m_duration - this.m_damageTime - 0.1f) / (float)this.m_targets.Length);
			for (int i = 0; i < this.m_targets.Length; i++)
			{
				this.m_timeOffset[i] = (float)randArray[i] * num;
			}
		}
		this.m_punchTranses = new Transform[this.m_targets.Length];
		this.m_damagePlayed = new bool[this.m_targets.Length];
	}

	public override bool finished
	{
		get
		{
			float num = Time.time;
			float num2 = num - this.m_timeStart;
			if (num2 > this.m_damageTime)
			{
				for (int i = 0; i < this.m_targets.Length; i++)
				{
					// A target takes damage damageTime after its own offset; m_damages is indexed
					// in step with m_targets and may be null to skip damage.
					if (!this.m_damagePlayed[i] && num2 > this.m_timeOffset[i] + this.m_damageTime)
					{
						this.m_damagePlayed[i] = true;
						if (this.m_displayDamage && this.m_damages != null)
						{
							this.m_targets[i].PlayDamage(this.m_damages[i]);
						}
						if (this.m_shakeType == E_SkillShakeType.ShakeTarget)
						{
							this.m_targets[i].Shake(0f);
						}
					}
				}
				if (!this.m_flashPlayed)
				{
					this.m_flashPlayed = true;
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
			}
			if (num2 < this.m_duration)
			{
				for (int j = 0; j < this.m_targets.Length; j++)
				{
					if (this.m_punchTranses[j] == null && num2 > this.m_timeOffset[j])
					{
						// The layer is set on the loaded prefab itself before instantiation, so
						// the copy carries the first target's UI layer.
						GameObject original = (GameObject)Resources.Load(this.m_particlePath, typeof(GameObject));
						NGUITools.SetLayer(original, this.m_targets[0].m_uiController.gameObject.layer);
						this.m_punchTranses[j] = MonoUtil.CreatePrefab(original, this.m_particlePath, this.m_targets[j].m_uiController.cachedTrans);
						this.m_punchTranses[j].localPosition = this.m_posOffset;
						this.m_punchTranses[j].gameObject.AddComponent<OneShotParticle>();
						if (this.m_soundName != "NULL" && !string.IsNullOrEmpty(this.m_soundName))
						{
							// The sound plays with the first spawned particle only, unless
							// repeatSound replays it for every target.
							if (!this.m_soundPlayed || this.m_repeatSound)
							{
								this.m_soundPlayed = true;
								MonoSingleton<AudioManager>.ins.PlaySFX(this.m_soundName, this.m_soundDelay, null, false);
							}
						}
					}
				}
				return false;
			}
			// Once past duration, the screen shake stop is sent on every poll until the flash wait
			// below is over.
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
