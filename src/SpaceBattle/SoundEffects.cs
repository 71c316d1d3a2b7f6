/*
 * Holds one clip slot per battle moment, each wrapped so it can be set in the inspector. If the
 * scene has none, the singleton makes a fresh one whose clips are all unset.
 */
using System;
using Rennelor;
using UnityEngine;

namespace SpaceBattle
{
    /// <summary>
    /// The space battle's sound effects, set in the scene.
    /// </summary>
    public class SoundEffects : MonoBehaviourSingleton<SoundEffects>
    {
        public SoundList sounds = new SoundList();

        [Serializable]
        public class SoundList
        {
            public Sound BattleStart = new Sound();
            public Sound BattleEnd = new Sound();
            public Sound Release = new Sound();
            public Sound WarpIn = new Sound();
        }

        [Serializable]
        public class Sound
        {
            public AudioClip Clip;
        }
    }
}
