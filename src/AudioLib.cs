using Rennelor;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects: one looping ambient sound and one-shot effects, each on an
/// audio source of its own.
/// </summary>
public class AudioLib : MonoBehaviourSingleton<AudioLib>
{
    private AudioSource _ambientSource;
    private AudioSource _effectsSource;

    void Awake()
    {
        _ambientSource = gameObject.AddComponent<AudioSource>();
        _ambientSource.loop = true;
        _effectsSource = gameObject.AddComponent<AudioSource>();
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

    public void PlayOneShotSFX(AudioClip clip)
    {
        _effectsSource.PlayOneShot(clip);
    }
}
