// Stand-in for the engine's Mesh and MeshFilter: inert, they keep the geometry they were given.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Vector3[] _normals = new Vector3[0];
        private int[] _triangles = new int[0];

        // The getters hand out copies, as the engine does.
        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        // Per-vertex arrays of another length are refused with an error, as the engine does.
        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set
            {
                if (PerVertex(value.Length, "uv"))
                    _uv = (Vector2[])value.Clone();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set
            {
                if (PerVertex(value.Length, "normals"))
                    _normals = (Vector3[])value.Clone();
            }
        }

        // Refused with an error if not whole triangles or if an index is past the vertices.
        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                bool valid = value.Length % 3 == 0;
                foreach (int index in value)
                    valid &= index >= 0 && index < _vertices.Length;
                if (valid)
                    _triangles = (int[])value.Clone();
                else
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
            }
        }

        public Bounds bounds { get; private set; }

        public void RecalculateBounds()
        {
            var box = new Bounds(_vertices.Length > 0 ? _vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in _vertices)
                box.Encapsulate(new Bounds(v, Vector3.zero));
            bounds = box;
        }

        private bool PerVertex(int length, string channel)
        {
            if (length == _vertices.Length)
                return true;
            Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
