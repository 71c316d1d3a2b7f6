// Stand-in for the engine's Collider and BoxCollider: no physics, they keep their enabled flag
// (a disabled collider takes no touches, see tk2dUIItem).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class BoxCollider : Collider
    {
    }
}
