// Stand-in for the engine's Gizmos (editor drawing): inert, it keeps the lines it was given.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        public struct Line
        {
            public Vector3 from;
            public Vector3 to;
            public Color color;
        }

        private static readonly List<Line> _lines = new List<Line>();

        public static Color color { get; set; } = Color.white;

        // The lines drawn since the engine was last reset, in order.
        public static IList<Line> Lines
        {
            get { return _lines.AsReadOnly(); }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            _lines.Add(new Line { from = from, to = to, color = color });
        }

        internal static void Reset()
        {
            _lines.Clear();
            color = Color.white;
        }
    }
}
