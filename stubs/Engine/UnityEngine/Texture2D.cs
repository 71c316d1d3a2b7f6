// Stand-in for the engine's Texture and Texture2D: inert images that keep the pixels or the data
// they were made from.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        RGBA32
    }

    public class Texture2D : Texture
    {
        private int _width;
        private int _height;
        private Color[] _pixels;
        internal byte[] ImageData;

        public Texture2D(int width, int height)
        {
            _width = width;
            _height = height;
            _pixels = new Color[width * height];
        }

        // The format and the mip chain only matter to a GPU.
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        internal Texture2D(byte[] imageData)
        {
            LoadImage(imageData);
        }

        public int width
        {
            get { return _width; }
        }

        public int height
        {
            get { return _height; }
        }

        /// <summary>Writes a block of blockWidth x blockHeight pixels, row by row from the bottom.</summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int row = 0; row < blockHeight; row++)
                for (int col = 0; col < blockWidth; col++)
                    _pixels[(y + row) * _width + x + col] = colors[row * blockWidth + col];
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, _width, _height, colors);
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, _width, _height);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var colors = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                for (int col = 0; col < blockWidth; col++)
                    colors[row * blockWidth + col] = _pixels[(y + row) * _width + x + col];
            return colors;
        }

        // Nothing to upload: the pixels kept here are the texture.
        public void Apply()
        {
        }

        /// <summary>Copies the source rectangle of the active render texture to (destX, destY); what
        /// falls outside either texture is left out.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            if (from == null)
            {
                Debug.LogError("ReadPixels: no render texture is active");
                return;
            }
            for (int row = 0; row < (int)(source.yMax - source.yMin); row++)
                for (int col = 0; col < (int)(source.xMax - source.xMin); col++)
                {
                    int sx = (int)source.xMin + col, sy = (int)source.yMin + row, dx = destX + col, dy = destY + row;
                    if (sx < from.width && sy < from.height && dx < _width && dy < _height)
                        _pixels[dy * _width + dx] = from.Pixels[sy * from.width + sx];
                }
        }

        // Takes the image's data and, for a PNG, its size from the header.
        internal void LoadImage(byte[] imageData)
        {
            ImageData = imageData;
            bool png = imageData.Length >= 24 && imageData[1] == 'P' && imageData[2] == 'N' && imageData[3] == 'G';
            _width = png ? BigEndian(imageData, 16) : 0;
            _height = png ? BigEndian(imageData, 20) : 0;
            _pixels = new Color[_width * _height];
        }

        private static int BigEndian(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }
    }
}
