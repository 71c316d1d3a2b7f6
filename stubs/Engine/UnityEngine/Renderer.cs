// Stand-in for the engine's Renderer and MeshRenderer: inert, they keep their enabled flag and material.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;

        // Reading the material gives this renderer its own copy the first time, as the engine
        // does, so changes to it touch no other renderer.
        public Material material
        {
            get
            {
                if (_material != null && _material._owner != this)
                    _material = new Material(_material) { _owner = this };
                return _material;
            }
            set { _material = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }
}
