// Stand-in for the engine's ParticleSystem: inert, it plays from when it wakes for its duration.
using System.Linq;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private float _startTime;

        // Seconds it plays for (the engine's default is 5); the setter is the stand-in's, for the host.
        public float duration { get; set; } = 5f;

        private void Awake()
        {
            _startTime = Time.time;
        }

        // Alive while it or (withChildren) a system below it still plays.
        public bool IsAlive(bool withChildren = true)
        {
            if (Time.time - _startTime < duration)
                return true;
            return withChildren && GetComponentsInChildren<ParticleSystem>().Any(p => p != this && p.IsAlive(false));
        }
    }
}
