// Stand-in for the engine's Rect (real math).
namespace UnityEngine
{
    public struct Rect
    {
        private float _xMin;
        private float _yMin;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _xMin = x;
            _yMin = y;
            _width = width;
            _height = height;
        }

        // Setting one edge keeps the opposite edge where it is.
        public float xMin
        {
            get { return _xMin; }
            set
            {
                float oldXMax = xMax;
                _xMin = value;
                _width = oldXMax - _xMin;
            }
        }

        public float yMin
        {
            get { return _yMin; }
            set
            {
                float oldYMax = yMax;
                _yMin = value;
                _height = oldYMax - _yMin;
            }
        }

        public float xMax
        {
            get { return _xMin + _width; }
            set { _width = value - _xMin; }
        }

        public float yMax
        {
            get { return _yMin + _height; }
            set { _height = value - _yMin; }
        }
    }
}
