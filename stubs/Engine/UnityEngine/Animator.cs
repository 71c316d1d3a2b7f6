// Stand-in for the engine's Animator: inert, it keeps the name of the state it was told to play.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        // Stand-in only: the state last given to Play.
        public string PlayingState { get; private set; }

        public void Play(string stateName)
        {
            PlayingState = stateName;
        }
    }
}
