// Stand-in for the engine's low-level drawing (GL): inert, it keeps the vertices it was given.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GL
    {
        public const int QUADS = 7;

        public struct Vertex
        {
            public int mode;
            public Vector3 position;
            public UnityEngine.Color color;
        }

        private static readonly List<Vertex> _vertices = new List<Vertex>();
        private static UnityEngine.Color _color = UnityEngine.Color.white;
        private static int _mode = -1;

        // The vertices drawn between Begin and End since the engine was last reset, in order.
        public static IList<Vertex> Vertices
        {
            get { return _vertices.AsReadOnly(); }
        }

        // Nothing is drawn, so the matrices are not kept.
        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadOrtho()
        {
        }

        public static void Color(UnityEngine.Color c)
        {
            _color = c;
        }

        public static void Begin(int mode)
        {
            _mode = mode;
        }

        public static void Vertex3(float x, float y, float z)
        {
            if (_mode >= 0)
                _vertices.Add(new Vertex { mode = _mode, position = new Vector3(x, y, z), color = _color });
        }

        public static void End()
        {
            _mode = -1;
        }

        internal static void Reset()
        {
            _vertices.Clear();
            _color = UnityEngine.Color.white;
            _mode = -1;
        }
    }
}
