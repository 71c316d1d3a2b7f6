// Stand-in for the engine's Camera and RenderTexture: nothing is drawn (what a camera renders into
// its target texture is clear pixels of the texture's size); an orthographic camera's view of the
// world is worked out (the only projection the game's callers use).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // Half the height of the view, in world units.
        public float orthographicSize { get; set; } = 5f;

        public RenderTexture targetTexture { get; set; }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.Objects)
                {
                    if (!go || !go.activeInHierarchy || go.tag != "MainCamera")
                        continue;
                    var camera = go.GetComponent<Camera>();
                    if (camera && camera.enabled)
                        return camera;
                }
                return null;
            }
        }

        // (0, 0) is the view's bottom left and (1, 1) its top right; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Quaternion rotation = transform.rotation;
            Vector3 local = new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w) * (position - transform.position);
            return new Vector3(0.5f + local.x / (2f * orthographicSize * aspect), 0.5f + local.y / (2f * orthographicSize), local.z);
        }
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
