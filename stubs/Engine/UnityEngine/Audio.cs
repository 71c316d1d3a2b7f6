// Stand-in for the engine's AudioClip and AudioSource: nothing sounds; a source keeps the clip,
// volume and loop flag it was given, whether it is playing, and the clips played on it once.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Stand-in only: the clips played once, in order, with their volume scales.</summary>
        public readonly List<KeyValuePair<AudioClip, float>> Played = new List<KeyValuePair<AudioClip, float>>();

        /// <summary>Stand-in only: the clips played once, in order.</summary>
        public List<AudioClip> OneShots
        {
            get { return Played.Select(p => p.Key).ToList(); }
        }

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Played.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale));
        }
    }
}
