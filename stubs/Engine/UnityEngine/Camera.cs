// Stand-in for the engine's Camera and RenderTexture: nothing is drawn, so what a camera renders
// into its target texture is clear pixels of the texture's size.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; }

        public RenderTexture targetTexture { get; set; }
    }

    public sealed class RenderTexture : Texture
    {
        internal readonly Color[] Pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            Pixels = new Color[width * height];
        }

        /// <summary>The render texture that ReadPixels reads.</summary>
        public static RenderTexture active { get; set; }

        public int width { get; private set; }

        public int height { get; private set; }

        // No GPU memory to free: the pixels go with the object.
        public void Release()
        {
        }
    }
}
