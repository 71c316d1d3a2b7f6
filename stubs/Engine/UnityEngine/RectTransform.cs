// Stand-in for the engine's RectTransform, as far as text objects use it: it keeps its pivot.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 pivot { get; set; }
    }
}
