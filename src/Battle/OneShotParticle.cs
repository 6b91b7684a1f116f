using UnityEngine;

/// <summary>
/// Put on a particle effect made for one hit (skill hits, smoke, fireworks): it destroys the effect's object
/// when the longest of its particle systems and animations is over.
/// An effect with nothing measurable in it lives DEFAULT_LIFETIME seconds.
/// </summary>
public class OneShotParticle : MonoBehaviour
{
    public const float DEFAULT_LIFETIME = 1f;

    void Start()
    {
        float lifetime = 0f;
        bool measured = false;

        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < systems.Length; i++)
        {
            // The longest a system can show particles is delay + duration + particle lifetime,
            // e.g. 0.2 + 1 + 0.5 = 1.7 s. The true argument includes inactive children.
            lifetime = Mathf.Max(lifetime, systems[i].startDelay + systems[i].duration + systems[i].startLifetime);
            measured = true;
        }

        Animation[] anims = GetComponentsInChildren<Animation>(true);
        for (int i = 0; i < anims.Length; i++)
        {
            if (anims[i].clip != null)
            {
                lifetime = Mathf.Max(lifetime, anims[i].clip.length);
                measured = true;
            }
        }

        // A measured lifetime of zero also falls back to the default.
        if (!measured || lifetime <= 0f)
        {
            lifetime = DEFAULT_LIFETIME;
        }
        Destroy(gameObject, lifetime);
    }
}
