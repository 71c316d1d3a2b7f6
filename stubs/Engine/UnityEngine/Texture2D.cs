// Stand-in for the engine's Texture and Texture2D: inert images that keep the pixels or the data
// they were made from.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        private readonly int _width;
        private readonly Color[] _pixels;
        internal readonly byte[] ImageData;

        public Texture2D(int width, int height)
        {
            _width = width;
            _pixels = new Color[width * height];
        }

        internal Texture2D(byte[] imageData)
        {
            ImageData = imageData;
        }

        /// <summary>Writes a block of blockWidth x blockHeight pixels, row by row from the bottom.</summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int row = 0; row < blockHeight; row++)
                for (int col = 0; col < blockWidth; col++)
                    _pixels[(y + row) * _width + x + col] = colors[row * blockWidth + col];
        }
    }
}
