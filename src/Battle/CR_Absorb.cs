/*
 * The replay polls finished once per frame, and the getter runs the whole timeline. The first poll
 * plays the target particles and the sound. The first poll past m_damageTime plays the damages,
 * the effects and the flying objects. Until m_duration, those objects are moved from the targets
 * towards the attacker. After m_duration the flying objects are destroyed and any screen shake is
 * stopped; the command then ends at once, unless it flashes the screen, in which case it waits for
 * the flash callback for at most one second more.
 */
using UnityEngine;

/// <summary>
/// Replay command E_SkillCommand.Absorb (attacks that drain life): a particle plays on each target, the targets
/// take their damage, then the drained life flies from each target back into the attacker.
/// (The attacker's heal is an action of its own that follows.)
/// Command data: m_prefabNames[0] the particle on the targets, [1] what flies back (optional);
/// m_durations[0] the whole length, [1] when the damage shows; m_posOffsets[0]/[1] the particle offset for a
/// target at the bottom/top; m_soundNames[0]/m_soundDelays[0] the sound.
/// </summary>
public class CR_Absorb : CoroutineReturn
{
    protected BUS_Replay m_attacker;

    protected BUS_Replay[] m_targets;

    protected int[] m_damages;

    protected string m_particlePath;

    protected string m_absorbPath;

    protected Vector3 m_posOffset;

    protected float m_duration;

    protected float m_damageTime;

    protected string m_soundName;

    protected float m_soundDelay;

    protected bool m_displayDamage;

    protected E_SkillShakeType m_shakeType;

    protected bool m_vibrate;

    protected bool m_flashScreen;

    protected float m_timeStart;

    /// <summary>
    /// These are once-only guards, so each step of the timeline runs on a single poll even though
    /// finished is read every frame.
    /// </summary>
    protected bool m_particlesPlayed;

    protected bool m_damagePlayed;

    /// <summary>
    /// Set by the screen flash callback; the command waits for it when m_flashScreen is on.
    /// </summary>
    protected bool m_flashEnd;

    protected bool m_shakeStopped;

    /// <summary>
    /// The world position of each target when the damages played; it is the start of each flying
    /// object's path.
    /// </summary>
    protected Vector3[] m_fromPoses;

    /// <summary>
    /// The flying object for each target; the entry is null where none was made or after it was
    /// destroyed.
    /// </summary>
    protected Transform[] m_absorbTranses;

    public CR_Absorb(BUS_Replay attacker, BUS_Replay[] targets, int[] damages, BattleSkillCommand command)
    {
        this.m_attacker = attacker;
        this.m_targets = targets;
        this.m_damages = damages;
        this.m_particlePath = CR_Absorb.At(command.m_prefabNames, 0, string.Empty);
        this.m_absorbPath = CR_Absorb.At(command.m_prefabNames, 1, string.Empty);
        // The offset side is chosen from the first target only, and every target uses that same
        // offset.
        bool isBottom = this.m_targets[0].m_uiController.m_anchor.side == UIAnchor.Side.Bottom;
        this.m_posOffset = CR_Absorb.At(command.m_posOffsets, isBottom ? 0 : 1, Vector3.zero);
        this.m_duration = CR_Absorb.At(command.m_durations, 0, 0.6f);
        // Durations {0.5} give an m_duration of 0.5 and an m_damageTime of 0.07; durations {0.4,
        // 0.9} give 0.4 for both, because the damage time is clamped to the whole length.
        this.m_damageTime = Mathf.Min(this.m_duration, CR_Absorb.At(command.m_durations, 1, 0.07f));
        this.m_soundName = CR_Absorb.At(command.m_soundNames, 0, string.Empty);
        this.m_soundDelay = CR_Absorb.At(command.m_soundDelays, 0, 0f);
        this.m_displayDamage = command.m_displayDamage;
        this.m_shakeType = command.m_shakeType;
        this.m_vibrate = command.m_vibrate;
        this.m_flashScreen = command.m_flashScreen;
        // The timeline starts when the command object is made, not at its first poll.
        this.m_timeStart = Time.time;
        this.m_fromPoses = new Vector3[this.m_targets.Length];
        this.m_absorbTranses = new Transform[this.m_targets.Length];
    }

    public override bool finished
    {
        get
        {
            float elapsed = Time.time - this.m_timeStart;
            if (!this.m_particlesPlayed)
            {
                this.m_particlesPlayed = true;
                this.PlayParticles();
            }
            if (!this.m_damagePlayed && elapsed > this.m_damageTime)
            {
                this.m_damagePlayed = true;
                this.PlayDamages();
            }
            if (elapsed < this.m_duration)
            {
                if (this.m_damagePlayed)
                {
                    // t runs from 0 at the damage time to 1 at the end. With times of 0.6 and
                    // 0.07, at elapsed 0.335 t is 0.265 / 0.53 = 0.5, which is halfway. The 0.0001
                    // floor avoids dividing by zero when both times are equal.
                    this.MoveAbsorbs((elapsed - this.m_damageTime) / Mathf.Max(0.0001f, this.m_duration - this.m_damageTime));
                }
                return false;
            }
            // This runs on every poll after the end; repeated calls do nothing because destroyed
            // entries are nulled.
            this.DestroyAbsorbs();
            if (this.m_shakeType == E_SkillShakeType.ShakeScreen && !this.m_shakeStopped)
            {
                this.m_shakeStopped = true;
                BattleView.ShakeScreen(false);
            }
            // The one-second margin limits the wait for the flash callback to one second past
            // m_duration.
            return !this.m_flashScreen || this.m_flashEnd || elapsed > this.m_duration + 1f;
        }
        set
        {
            base.finished = value;
        }
    }

    private void PlayParticles()
    {
        GameObject original = string.IsNullOrEmpty(this.m_particlePath) ? null : (GameObject)Resources.Load(this.m_particlePath, typeof(GameObject));
        if (original != null)
        {
            // The layer is set on the loaded prefab so that the copies made from it are on the
            // target's layer.
            NGUITools.SetLayer(original, this.m_targets[0].m_uiController.gameObject.layer);
            for (int i = 0; i < this.m_targets.Length; i++)
            {
                // Each particle becomes a child of its target, placed at the bottom or top offset,
                // with a OneShotParticle added.
                Transform trans = MonoUtil.CreatePrefab(original, this.m_particlePath, this.m_targets[i].m_uiController.cachedTrans);
                trans.localPosition = this.m_posOffset;
                trans.gameObject.AddComponent<OneShotParticle>();
            }
        }
        // A sound name of "NULL" means no sound, just as an empty one does.
        if (this.m_soundName != "NULL" && !string.IsNullOrEmpty(this.m_soundName))
        {
            MonoSingleton<AudioManager>.ins.PlaySFX(this.m_soundName, this.m_soundDelay, null, false);
        }
    }

    private void PlayDamages()
    {
        for (int i = 0; i < this.m_targets.Length; i++)
        {
            // A damage number is shown only when the command displays damage and there is a damage
            // for that index; a shorter array leaves the later targets without a number.
            if (this.m_displayDamage && this.m_damages != null && i < this.m_damages.Length)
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
            // The callback marks the flash as ended, which the finished getter waits for.
            BattleView.ScreenFlash(delegate
            {
                this.m_flashEnd = true;
            });
        }
        if (this.m_shakeType == E_SkillShakeType.ShakeScreen)
        {
            BattleView.ShakeScreen(true);
        }

        // The drained life sets off towards the attacker.
        if (this.m_attacker == null || string.IsNullOrEmpty(this.m_absorbPath))
        {
            return;
        }
        GameObject original = (GameObject)Resources.Load(this.m_absorbPath, typeof(GameObject));
        if (original == null)
        {
            return;
        }
        NGUITools.SetLayer(original, this.m_attacker.m_uiController.gameObject.layer);
        for (int i = 0; i < this.m_targets.Length; i++)
        {
            Transform fromTrans = this.m_targets[i].m_uiController.cachedTrans;
            // The start point is taken in world space, and the object is placed by world position
            // although it is parented to the target, so MoveAbsorbs can interpolate in world
            // space.
            this.m_fromPoses[i] = fromTrans.position;
            this.m_absorbTranses[i] = MonoUtil.CreatePrefab(original, this.m_absorbPath, fromTrans);
            this.m_absorbTranses[i].position = this.m_fromPoses[i];
        }
    }

    private void MoveAbsorbs(float t)
    {
        if (this.m_attacker == null)
        {
            return;
        }
        // The attacker's position is read on every move, so the objects follow the attacker if it
        // moves.
        Vector3 to = this.m_attacker.m_uiController.cachedTrans.position;
        for (int i = 0; i < this.m_absorbTranses.Length; i++)
        {
            if (this.m_absorbTranses[i] != null)
            {
                this.m_absorbTranses[i].position = Vector3.Lerp(this.m_fromPoses[i], to, Mathf.Clamp01(t));
            }
        }
    }

    private void DestroyAbsorbs()
    {
        for (int i = 0; i < this.m_absorbTranses.Length; i++)
        {
            if (this.m_absorbTranses[i] != null)
            {
                UnityEngine.Object.Destroy(this.m_absorbTranses[i].gameObject);
                this.m_absorbTranses[i] = null;
            }
        }
    }

    /// <summary>
    /// The element at index, or the fallback where the command data has none.
    /// </summary>
    protected static T At<T>(T[] array, int index, T fallback)
    {
        // A null array or an index past its end gives the fallback, so At(null, 0, 0.6f) is 0.6.
        return (array != null && index < array.Length) ? array[index] : fallback;
    }
}
