// Stand-in for the engine's Texture and Texture2D: inert images that remember the data they were made from.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        internal readonly byte[] ImageData;

        internal Texture2D(byte[] imageData)
        {
            ImageData = imageData;
        }
    }
}
