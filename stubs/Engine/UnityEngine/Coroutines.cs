// Stand-in for the engine's coroutines and the values they yield.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A value to wait on while keepWaiting is true (a WWW, say).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal object Waiting;
        internal float ResumeAt;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        internal void Stop()
        {
            Done = true;
        }

        /// <summary>Runs the routine up to its next yield, if what it waits on is over.</summary>
        internal void Step(bool endOfFrame)
        {
            if (Done)
                return;
            if (!Owner || !Owner.gameObject.activeInHierarchy)
            {
                Done = true;
                return;
            }
            if (Waiting is WaitForEndOfFrame != endOfFrame)
                return;
            if (Waiting is WaitForSeconds && Time.time < ResumeAt)
                return;
            if (Waiting is Coroutine && !((Coroutine)Waiting).Done)
                return;
            if (Waiting is CustomYieldInstruction && ((CustomYieldInstruction)Waiting).keepWaiting)
                return;
            Advance();
        }

        internal void Advance()
        {
            if (!Routine.MoveNext())
            {
                Done = true;
                return;
            }
            Waiting = Routine.Current;
            if (Waiting is WaitForSeconds)
                ResumeAt = Time.time + ((WaitForSeconds)Waiting).Seconds;
            else if (Waiting is IEnumerator && !(Waiting is CustomYieldInstruction))
                Waiting = Owner.StartCoroutine((IEnumerator)Waiting);
        }
    }
}
