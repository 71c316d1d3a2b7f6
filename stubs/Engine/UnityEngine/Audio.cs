// Stand-in for the engine's audio (AudioClip, AudioSource): nothing sounds, a source keeps what it played.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Stand-in only: the clips played, in order, with their volume scales.</summary>
        public readonly List<KeyValuePair<AudioClip, float>> Played = new List<KeyValuePair<AudioClip, float>>();

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Played.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale));
        }
    }
}
