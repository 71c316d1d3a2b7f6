using Rennelor;
using UnityEngine;

/// <summary>
/// Plays the music, one looping track per kind; the tracks are in MusicType order.
/// </summary>
public class MusicPlayer : MonoBehaviourSingleton<MusicPlayer>
{
    public enum MusicType
    {
        MenuMusic
    }

    [SerializeField]
    private AudioClip[] _tracks;

    private AudioSource _source;

    void Awake()
    {
        _source = gameObject.AddComponent<AudioSource>();
        _source.loop = true;
    }

    /// <summary>
    /// A track already playing carries on rather than starting again.
    /// </summary>
    public void PlayMusic(MusicType type)
    {
        AudioClip track = _tracks[(int)type];
        if (_source.clip == track && _source.isPlaying)
        {
            return;
        }

        _source.clip = track;
        _source.Play();
    }
}
