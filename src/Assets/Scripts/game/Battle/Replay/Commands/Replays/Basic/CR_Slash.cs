/*
 * Plays a slash sprite over one or more units and applies their damage once, all driven by polling
 * finished. Over durationIn the sprite shrinks from three to one and a half times its prefab scale
 * while fading in from half alpha. Over durationOut it holds its size and fades out, and then it
 * is destroyed. Damage lands on the first poll past damageTime, with per-unit head shakes for one
 * hit or a looping camera shake and vibration for several.
 */
using System;
using UnityEngine;

public class CR_Slash : CoroutineReturn
{
	protected BUS_Replay[] m_unitStates;

	protected float m_durationIn;

	protected float m_durationOut;

	protected float m_damageTime;

	protected int[] m_damages;

	protected bool m_flip;

	protected string m_sfxName;

	protected float m_sfxDelay;

	protected float m_timeStart;

	protected UISprite[] m_sprSlashes;

	protected Vector3 m_sprSize;

	protected Vector3 m_sprSizeBig;

	protected bool m_damagePlayed;

	protected bool m_shakeCamera;

	protected bool m_sfxPlayed;

	public CR_Slash(BUS_Replay unitState, int damage, string sfxName, float sfxDelay, bool flip = false, float durationIn = 0.07f, float durationOut = 0.55f, float damageTime = 0.07f)
	{
		this.m_unitStates = new BUS_Replay[]
		{
			unitState
		};
		this.m_durationIn = durationIn;
		this.m_durationOut = durationOut;
		this.m_damages = new int[]
		{
			damage
		};
		this.m_flip = flip;
		this.m_damageTime = damageTime;
		this.m_sfxName = sfxName;
		this.m_sfxDelay = sfxDelay;
		this.m_timeStart = Time.time;
	}

	public CR_Slash(BUS_Replay[] unitStates, int[] damages, bool flip = false, float durationIn = 0.07f, float durationOut = 0.55f, float damageTime = 0.07f)
	{
		this.m_unitStates = unitStates;
		this.m_durationIn = durationIn;
		this.m_durationOut = durationOut;
		this.m_damages = damages;
		this.m_flip = flip;
		this.m_damageTime = damageTime;
		this.m_timeStart = Time.time;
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
				// Camera shake is chosen by the damage count, not the unit count: more than one
				// damage value gives a shared camera shake instead of per-unit head shakes.
				this.m_shakeCamera = (this.m_damages.Length > 1);
				for (int i = 0; i < this.m_unitStates.Length; i++)
				{
					this.m_unitStates[i].PlayDamage(this.m_damages[i]);
					if (!this.m_shakeCamera)
					{
						this.m_unitStates[i].Shake(0f);
					}
				}
				if (this.m_shakeCamera)
				{
					// The Animation component and its "shake" clip are added to the stage camera
					// on first use and reused afterwards; PingPong keeps it looping until the
					// slash ends and stops it.
					Animation animation = MonoSingleton<MenuManager>.ins.StageCamera.animation;
					if (animation == null)
					{
						animation = MonoSingleton<MenuManager>.ins.StageCamera.gameObject.AddComponent<Animation>();
						animation.AddClip(BattleManager.ins.m_res.Load<AnimationClip>("HeadShake"), "shake");
						animation.clip = animation["shake"].clip;
					}
					animation["shake"].wrapMode = WrapMode.PingPong;
					animation.Play("shake");
					MonoUtil.Vibrate();
				}
			}
			// Sprites are created lazily by whichever phase is polled first.
			if (num2 < this.m_durationIn)
			{
				this.CheckAndInitSlash();
				this.SlashIn(num2, this.m_durationIn);
				return false;
			}
			if (num2 < this.m_durationIn + this.m_durationOut)
			{
				this.CheckAndInitSlash();
				this.SlashOut(num2 - this.m_durationIn, this.m_durationOut);
				return false;
			}
			this.DestroySlashTransforms();
			if (this.m_shakeCamera)
			{
				Animation animation2 = MonoSingleton<MenuManager>.ins.StageCamera.animation;
				if (animation2 != null)
				{
					animation2.Stop();
				}
			}
			return true;
		}
		set
		{
			base.finished = value;
		}
	}

	private void CheckAndInitSlash()
	{
		if (this.m_sprSlashes == null)
		{
			GameObject original = BattleManager.ins.m_res.Load<GameObject>("Slash");
			this.m_sprSlashes = new UISprite[this.m_unitStates.Length];
			for (int i = 0; i < this.m_unitStates.Length; i++)
			{
				Transform transform = MonoUtil.CreatePrefab(original, "Slash", this.m_unitStates[i].m_uiController.cachedTrans);
				this.m_sprSlashes[i] = transform.GetComponentInChildren<UISprite>();
				if (this.m_flip)
				{
					this.m_sprSlashes[i].cachedTransform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				}
			}
			if (this.m_unitStates.Length > 0)
			{
				// Sizes come from the first sprite's prefab scale: a scale of 1 gives 1.5 as the
				// resting size and 3 as the start size.
				this.m_sprSize = this.m_sprSlashes[0].cachedTransform.localScale * 1.5f;
				this.m_sprSizeBig = this.m_sprSize * 2f;
			}
		}
	}

	private void SlashIn(float deltaTime, float duration)
	{
		// At t = 0.5 the alpha is 0.75, and with those sizes the scale is 2.25 per axis, halfway
		// between them.
		float num = deltaTime / duration;
		float num2 = 0.5f + 0.5f * num;
		Vector3 b = Vector3.Slerp(this.m_sprSizeBig, this.m_sprSize, num);
		foreach (UISprite uiSprite in this.m_sprSlashes)
		{
			uiSprite.alpha = num2;
			uiSprite.cachedTransform.localScale = b;
		}
		// The sound plays once, on the first poll of the in phase.
		if (!this.m_sfxPlayed)
		{
			this.m_sfxPlayed = true;
			MonoSingleton<AudioManager>.ins.PlaySFX(this.m_sfxName, this.m_sfxDelay, null, false);
		}
	}

	private void SlashOut(float deltaTime, float duration)
	{
		foreach (UISprite uiSprite in this.m_sprSlashes)
		{
			uiSprite.alpha = 1f - deltaTime / duration;
			uiSprite.cachedTransform.localScale = this.m_sprSize;
		}
	}

	private void DestroySlashTransforms()
	{
		if (this.m_sprSlashes != null)
		{
			for (int i = 0; i < this.m_sprSlashes.Length; i++)
			{
				// Destroying the sprite's parent removes the whole instantiated Slash object, not
				// just the sprite.
				UnityEngine.Object.Destroy(this.m_sprSlashes[i].cachedTransform.parent.gameObject);
			}
			this.m_sprSlashes = null;
		}
	}
}
