// Stand-in for the engine's Animator and RuntimeAnimatorController: nothing animates; the animator
// keeps its controller, the triggers it was given and the state it was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public sealed class Animator : Behaviour
    {
        private readonly List<string> _triggers = new List<string>();

        /// <summary>Stand-in only: the triggers set, in order.</summary>
        public IReadOnlyList<string> Triggers
        {
            get { return _triggers; }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        /// <summary>Stand-in only: the state last given to Play.</summary>
        public string PlayingState { get; private set; }

        public void Play(string stateName)
        {
            PlayingState = stateName;
        }
    }
}
