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

        // Whether it starts again when its duration is over; inert here, it is only kept.
        public bool loop { get; set; } = true;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        private MinMaxCurve _rate;

        // A handle on the system's emission, as the engine's is: setting through a copy sets the system's.
        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxCurve rate
            {
                get { return _system._rate; }
                set { _system._rate = value; }
            }
        }

        // A value over the system's cycle: the curve scaled by the multiplier.
        public struct MinMaxCurve
        {
            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                curveMultiplier = multiplier;
                this.curve = curve;
            }

            public float curveMultiplier { get; private set; }
            public AnimationCurve curve { get; private set; }
        }
    }
}
