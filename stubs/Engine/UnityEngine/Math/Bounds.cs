// Stand-in for the engine's Bounds (real math).
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 _center;
        private Vector3 _extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            _center = center;
            _extents = size * 0.5f;
        }

        public Vector3 extents
        {
            get { return _extents; }
        }

        // Grows the box to hold the other box as well.
        public void Encapsulate(Bounds bounds)
        {
            Vector3 min = Vector3.Min(_center - _extents, bounds._center - bounds._extents);
            Vector3 max = Vector3.Max(_center + _extents, bounds._center + bounds._extents);
            _extents = (max - min) * 0.5f;
            _center = min + _extents;
        }
    }
}
