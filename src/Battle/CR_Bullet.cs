/*
 * finished is polled once per frame and runs every bullet. Each target has a start offset in time.
 * Its bullet is launched on the first poll at or after that offset, moves towards the target for
 * m_flyTime, and then hits. Per-target flags make the launch and the hit happen once each, and the
 * vibration, flash and screen shake come only with the first hit. The command ends when all
 * bullets have hit and m_hitTime has passed since the last hit; when it flashes the screen, it
 * also waits for the flash callback, for at most one second more.
 */
using UnityEngine;

/// <summary>
/// Replay command E_SkillCommand.Bullet: a bullet flies from the attacker (or from a team's effect root when
/// the skill has no single attacker: combos, items) to each target; where it lands the target takes its
/// damage and a hit particle plays.
/// Command data: m_prefabNames[0] the bullet, [1] the hit particle (optional); m_durations[0] the flight time,
/// [1] how long the hit is shown after the last bullet landed (optional); m_posOffsets[0]/[1] the hit offset for
/// a target at the bottom/top; m_soundNames[0]/m_soundDelays[0] the shot sound; m_playOneByOne fires the
/// bullets one after another within the flight time instead of all at once.
/// </summary>
public class CR_Bullet : CoroutineReturn
{
    protected Transform m_fromTrans;

    protected BUS_Replay[] m_targets;

    protected int[] m_damages;

    protected string m_bulletPath;

    protected string m_hitPath;

    protected Vector3 m_hitOffset;

    protected float m_flyTime;

    protected float m_hitTime;

    protected string m_soundName;

    protected float m_soundDelay;

    protected bool m_displayDamage;

    protected E_SkillShakeType m_shakeType;

    protected bool m_vibrate;

    protected bool m_flashScreen;

    protected bool m_playOneByOne;

    protected bool m_repeatSound;

    protected float m_timeStart;

    /// <summary>
    /// The time of the most recent hit; both the hit time and the flash wait count from it.
    /// </summary>
    protected float m_lastHitTime;

    /// <summary>
    /// When each target's bullet starts, relative to m_timeStart; all entries are zero unless
    /// bullets go one by one.
    /// </summary>
    protected float[] m_timeOffset;

    /// <summary>
    /// Where each bullet started, read at its launch.
    /// </summary>
    protected Vector3[] m_fromPoses;

    protected Transform[] m_bullets;

    protected bool[] m_launched;

    protected bool[] m_hit;

    protected bool m_firstHitPlayed;

    protected bool m_flashEnd;

    /// <summary>
    /// Whether the shot sound has played; with m_repeatSound off, it plays only at the first
    /// launch.
    /// </summary>
    protected bool m_soundPlayed;

    protected bool m_shakeStopped;

    /// <summary>
    /// Fires from the attacker's UI transform, which dereferences attacker; callers without an
    /// attacker use the Transform overload.
    /// </summary>
    public CR_Bullet(BUS_Replay attacker, BUS_Replay[] targets, int[] damages, BattleSkillCommand command)
        : this(attacker.m_uiController.cachedTrans, targets, damages, command)
    {
    }

    public CR_Bullet(Transform attackerTrans, BUS_Replay[] targets, int[] damages, BattleSkillCommand command)
    {
        this.m_fromTrans = attackerTrans;
        this.m_targets = targets;
        this.m_damages = damages;
        this.m_bulletPath = CR_Bullet.At(command.m_prefabNames, 0, string.Empty);
        this.m_hitPath = CR_Bullet.At(command.m_prefabNames, 1, string.Empty);
        // The hit offset side comes from the first target only.
        bool isBottom = this.m_targets[0].m_uiController.m_anchor.side == UIAnchor.Side.Bottom;
        this.m_hitOffset = CR_Bullet.At(command.m_posOffsets, isBottom ? 0 : 1, Vector3.zero);
        // By default the flight takes 0.3 s and there is no extra hit time.
        this.m_flyTime = CR_Bullet.At(command.m_durations, 0, 0.3f);
        this.m_hitTime = CR_Bullet.At(command.m_durations, 1, 0f);
        this.m_soundName = CR_Bullet.At(command.m_soundNames, 0, string.Empty);
        this.m_soundDelay = CR_Bullet.At(command.m_soundDelays, 0, 0f);
        this.m_displayDamage = command.m_displayDamage;
        this.m_shakeType = command.m_shakeType;
        this.m_vibrate = command.m_vibrate;
        this.m_flashScreen = command.m_flashScreen;
        this.m_playOneByOne = command.m_playOneByOne;
        this.m_repeatSound = command.m_repeatSound;
        this.Init();
    }

    private void Init()
    {
        this.m_timeStart = Time.time;
        int count = this.m_targets.Length;
        this.m_timeOffset = new float[count];
        this.m_fromPoses = new Vector3[count];
        this.m_bullets = new Transform[count];
        this.m_launched = new bool[count];
        this.m_hit = new bool[count];
        if (this.m_playOneByOne)
        {
            // Launches are spread evenly over the flight time: 0.3 s and three targets give
            // offsets of 0, 0.1 and 0.2, so the last bullet lands at 0.5 s.
            float interval = this.m_flyTime / (float)count;
            for (int i = 0; i < count; i++)
            {
                this.m_timeOffset[i] = (float)i * interval;
            }
        }
    }

    public override bool finished
    {
        get
        {
            float elapsed = Time.time - this.m_timeStart;
            bool allHit = true;
            for (int i = 0; i < this.m_targets.Length; i++)
            {
                // How long this target's bullet has been in the air; a negative value means it is
                // not yet due.
                float flown = elapsed - this.m_timeOffset[i];
                if (flown < 0f)
                {
                    allHit = false;
                    continue;
                }
                if (!this.m_launched[i])
                {
                    this.Launch(i);
                }
                if (this.m_hit[i])
                {
                    continue;
                }
                if (flown < this.m_flyTime)
                {
                    if (this.m_bullets[i] != null)
                    {
                        Vector3 to = this.m_targets[i].m_uiController.cachedTrans.position;
                        // The target's current position is read every frame; a bullet that has
                        // flown 0.15 of 0.3 s is halfway there.
                        this.m_bullets[i].position = Vector3.Lerp(this.m_fromPoses[i], to, flown / this.m_flyTime);
                    }
                    allHit = false;
                    continue;
                }
                // This is reached once flown reaches m_flyTime, so the hit lands on the first poll
                // at or after that time.
                this.Hit(i);
            }
            // For example, with a flight of 0.3 and a hit time of 0.2, all at once, every bullet
            // hits on the first poll at or past 0.3 s, and the command can end from 0.2 s after
            // that.
            if (!allHit || Time.time - this.m_lastHitTime < this.m_hitTime)
            {
                return false;
            }
            if (this.m_shakeType == E_SkillShakeType.ShakeScreen && !this.m_shakeStopped)
            {
                this.m_shakeStopped = true;
                BattleView.ShakeScreen(false);
            }
            // Waits for the flash callback, but no longer than one second past the hit time.
            return !this.m_flashScreen || this.m_flashEnd || Time.time - this.m_lastHitTime > this.m_hitTime + 1f;
        }
        set
        {
            base.finished = value;
        }
    }

    private void Launch(int i)
    {
        this.m_launched[i] = true;
        // The start is read at launch, so a later bullet starts from wherever m_fromTrans is at
        // that moment.
        this.m_fromPoses[i] = this.m_fromTrans.position;
        if (!string.IsNullOrEmpty(this.m_bulletPath))
        {
            GameObject original = (GameObject)Resources.Load(this.m_bulletPath, typeof(GameObject));
            if (original != null)
            {
                NGUITools.SetLayer(original, this.m_targets[i].m_uiController.gameObject.layer);
                this.m_bullets[i] = MonoUtil.CreatePrefab(original, this.m_bulletPath, this.m_fromTrans);
                this.m_bullets[i].position = this.m_fromPoses[i];
            }
        }
        // "NULL" or an empty name means no sound; otherwise the sound plays on the first launch,
        // and on every launch when m_repeatSound is set.
        if (this.m_soundName != "NULL" && !string.IsNullOrEmpty(this.m_soundName) && (!this.m_soundPlayed || this.m_repeatSound))
        {
            this.m_soundPlayed = true;
            MonoSingleton<AudioManager>.ins.PlaySFX(this.m_soundName, this.m_soundDelay, null, false);
        }
    }

    private void Hit(int i)
    {
        this.m_hit[i] = true;
        this.m_lastHitTime = Time.time;
        // The bullet is removed before the hit effect plays in its place.
        if (this.m_bullets[i] != null)
        {
            UnityEngine.Object.Destroy(this.m_bullets[i].gameObject);
            this.m_bullets[i] = null;
        }
        BUS_Replay target = this.m_targets[i];
        if (!string.IsNullOrEmpty(this.m_hitPath))
        {
            GameObject original = (GameObject)Resources.Load(this.m_hitPath, typeof(GameObject));
            if (original != null)
            {
                NGUITools.SetLayer(original, target.m_uiController.gameObject.layer);
                Transform hitTrans = MonoUtil.CreatePrefab(original, this.m_hitPath, target.m_uiController.cachedTrans);
                hitTrans.localPosition = this.m_hitOffset;
                hitTrans.gameObject.AddComponent<OneShotParticle>();
            }
        }
        if (this.m_displayDamage && this.m_damages != null && i < this.m_damages.Length)
        {
            target.PlayDamage(this.m_damages[i]);
        }
        if (this.m_shakeType == E_SkillShakeType.ShakeTarget)
        {
            target.Shake(0f);
        }
        // Screen-wide effects play only once per command, however many targets are hit.
        if (!this.m_firstHitPlayed)
        {
            this.m_firstHitPlayed = true;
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

    /// <summary>
    /// The element at index, or the fallback where the command data has none.
    /// </summary>
    protected static T At<T>(T[] array, int index, T fallback)
    {
        // A null array or an index past its end gives the fallback: with durations {0.5},
        // At(durations, 1, 0f) is 0.
        return (array != null && index < array.Length) ? array[index] : fallback;
    }
}
