// Stand-in for the engine's Animator and RuntimeAnimatorController: nothing animates; the animator
// keeps its controller and the triggers it was given.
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
    }
}
