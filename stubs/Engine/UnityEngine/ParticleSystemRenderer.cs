// Stand-in for the engine's ParticleSystemRenderer: inert, a Renderer that keeps its material.
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
