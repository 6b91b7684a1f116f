using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's music (BGM), sound effects (SFX) and voices (VOX), each group with its own volume, the
/// music volume scaled down while a result screen speaks. The clips load from Resources "Audio/NAME".
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    private const string AUDIO_FOLDER = "Audio/";

    private AudioSource m_bgmSource;
    private string m_curBGMName = string.Empty;
    private float m_bgmVolume = 1f;
    private float m_bgmScale = 1f;
    private float m_sfxVolume = 1f;
    private float m_voxVolume = 1f;
    private readonly List<AudioSource> m_voxSources = new List<AudioSource>();

    protected override void OnAwake()
    {
        m_bgmSource = gameObject.AddComponent<AudioSource>();
        m_bgmSource.loop = true;
    }

    private AudioClip LoadClip(string name)
    {
        return Resources.Load(AUDIO_FOLDER + name, typeof(AudioClip)) as AudioClip;
    }

    /// <summary>
    /// Plays the music by name and gives back the name of the music played before.
    /// </summary>
    public string PlayBGM(string name)
    {
        string last = m_curBGMName;
        if (string.IsNullOrEmpty(name) || name == m_curBGMName)
        {
            return last;
        }
        m_curBGMName = name;
        m_bgmSource.clip = LoadClip(name);
        m_bgmSource.volume = m_bgmVolume * m_bgmScale;
        m_bgmSource.Play();
        return last;
    }

    public void StopBGM()
    {
        m_bgmSource.Stop();
        m_curBGMName = string.Empty;
    }

    public string GetCurBGMName()
    {
        return m_curBGMName;
    }

    public void SetBGMVolume(float volume)
    {
        m_bgmVolume = Mathf.Clamp01(volume);
        m_bgmSource.volume = m_bgmVolume * m_bgmScale;
    }

    /// <summary>
    /// Scales the music's volume (1 is the set volume).
    /// </summary>
    public void ScaleBGMVolume(float scale)
    {
        m_bgmScale = Mathf.Clamp01(scale);
        m_bgmSource.volume = m_bgmVolume * m_bgmScale;
    }

    public void SetSFXVolume(float volume)
    {
        m_sfxVolume = Mathf.Clamp01(volume);
    }

    public void SetVOXVolume(float volume)
    {
        m_voxVolume = Mathf.Clamp01(volume);
        foreach (AudioSource source in m_voxSources)
        {
            source.volume = m_voxVolume;
        }
    }

    /// <summary>
    /// Plays a sound effect after the delay, on a source under parent (or the manager); a looped one plays
    /// until StopSFX.
    /// </summary>
    public AudioSource PlaySFX(string name, float delay = 0f, Transform parent = null, bool loop = false)
    {
        GameObject go = new GameObject("SFX_" + name);
        go.transform.parent = parent != null ? parent : CachedTrans;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = LoadClip(name);
        source.loop = loop;
        source.volume = m_sfxVolume;
        StartCoroutine(PlayLater(source, delay, !loop));
        return source;
    }

    public void StopSFX(AudioSource source)
    {
        if (source != null)
        {
            source.Stop();
            Destroy(source.gameObject);
        }
    }

    public AudioSource PlayVOX(string name, float delay = 0f)
    {
        GameObject go = new GameObject("VOX_" + name);
        go.transform.parent = CachedTrans;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = LoadClip(name);
        source.volume = m_voxVolume;
        m_voxSources.Add(source);
        StartCoroutine(PlayLater(source, delay, true));
        return source;
    }

    public void StopAllVOX()
    {
        foreach (AudioSource source in m_voxSources)
        {
            if (source != null)
            {
                source.Stop();
                Destroy(source.gameObject);
            }
        }
        m_voxSources.Clear();
    }

    private IEnumerator PlayLater(AudioSource source, float delay, bool destroyWhenDone)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        if (source == null)
        {
            yield break;
        }
        source.Play();
        if (!destroyWhenDone)
        {
            yield break;
        }
        while (source != null && source.isPlaying)
        {
            yield return null;
        }
        if (source != null)
        {
            m_voxSources.Remove(source);
            Destroy(source.gameObject);
        }
    }
}
