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
        internal readonly List<string> Triggers = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
        }
    }
}
