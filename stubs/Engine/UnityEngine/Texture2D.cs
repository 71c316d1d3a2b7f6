// Stand-in for the engine's Texture2D: it keeps the pixels it was given and draws nothing.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        private readonly int _width;
        private readonly Color[] _pixels;

        public Texture2D(int width, int height)
        {
            _width = width;
            _pixels = new Color[width * height];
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
