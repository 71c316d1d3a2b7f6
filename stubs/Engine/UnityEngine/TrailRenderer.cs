// Stand-in for the engine's TrailRenderer: inert, a Renderer that keeps its width.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
    }
}
