using System.Collections;
using Rennelor;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, kept across scenes: one looping ambient sound and one-shot
/// effects, each on an audio source of its own.
/// </summary>
public class AudioLib : MonoBehaviourSingleton<AudioLib>
{
    private AudioSource _ambientSource;
    private AudioSource _sfxSource;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _ambientSource = gameObject.AddComponent<AudioSource>();
        _ambientSource.loop = true;
        _sfxSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Replaces the ambient sound with clip, looping at the given volume.
    /// </summary>
    public void PlayAmbientSFX(AudioClip clip, float volume)
    {
        _ambientSource.clip = clip;
        _ambientSource.volume = volume;
        _ambientSource.Play();
    }

    /// <summary>
    /// Plays clip once at volume, delay seconds from now; a missing clip plays nothing.
    /// </summary>
    public void PlayOneShotSFX(AudioClip clip, float volume = 1f, float delay = 0f)
    {
        if (clip == null)
        {
            return;
        }
        if (delay > 0f)
        {
            StartCoroutine(PlayLater_Coroutine(clip, volume, delay));
        }
        else
        {
            _sfxSource.PlayOneShot(clip, volume);
        }
    }

    private IEnumerator PlayLater_Coroutine(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        _sfxSource.PlayOneShot(clip, volume);
    }
}
