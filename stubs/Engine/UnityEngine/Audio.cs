// Stand-in for the engine's AudioClip and AudioSource: inert, a source keeps what it was given to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        // Stand-in only: the clips given to PlayOneShot, in order.
        public readonly List<AudioClip> OneShots = new List<AudioClip>();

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
            OneShots.Add(clip);
        }
    }
}
