// Stand-in for the engine's Rigidbody: no physics runs, it keeps what it was given.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
    }
}
