using System.Collections;
using Rennelor;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects through one audio source that is kept across scenes.
/// </summary>
public class AudioLib : MonoBehaviourSingleton<AudioLib>
{
    private AudioSource _sfxSource;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _sfxSource = gameObject.AddComponent<AudioSource>();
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
