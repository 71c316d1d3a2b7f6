// Stand-in for the engine's Transform: the parent and children of a GameObject, and its position,
// rotation and scale (kept relative to the parent; world values are worked out through the parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> Children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        // World space: the parent's position, plus the local position scaled and turned by the parent.
        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + _parent.rotation * Scale(_parent.lossyScale, _localPosition); }
            set { _localPosition = _parent == null ? value : Unscale(Inverse(_parent.rotation) * (value - _parent.position), _parent.lossyScale); }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Inverse(_parent.rotation) * value; }
        }

        // The world scale, ignoring the skew that rotated parents with uneven scales give.
        internal Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Scale(_parent.lossyScale, _localScale); }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        // The direct child of that name, or null (the engine's older name for Find).
        public Transform FindChild(string childName)
        {
            return Children.Find(child => child.gameObject.name == childName);
        }

        // Turns by the angles (degrees) about the object's own axes.
        public void Rotate(Vector3 eulers)
        {
            _localRotation = _localRotation * Quaternion.Euler(eulers);
        }

        // Keeps the world position, rotation and scale, as the engine does.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (_parent != null)
                _parent.Children.Remove(this);
            _parent = newParent;
            if (newParent != null)
                newParent.Children.Add(this);
            _localRotation = newParent == null ? worldRotation : Inverse(newParent.rotation) * worldRotation;
            _localScale = newParent == null ? worldScale : Unscale(worldScale, newParent.lossyScale);
            position = worldPosition;
        }

        // A copy made by Instantiate: a copied root takes the original's world values, a copied
        // child (already under its copied parent) the original's local ones.
        internal void CopyFrom(Transform other)
        {
            _localPosition = _parent == null ? other.position : other._localPosition;
            _localRotation = _parent == null ? other.rotation : other._localRotation;
            _localScale = _parent == null ? other.lossyScale : other._localScale;
        }

        // The object's own y and x axes in world space.
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        // Enumerates the children, as the engine does.
        public IEnumerator GetEnumerator()
        {
            return Children.ToArray().GetEnumerator();
        }

        private static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        // Divides by the scale; a zero scale gives zero rather than infinity.
        private static Vector3 Unscale(Vector3 v, Vector3 scale)
        {
            return new Vector3(scale.x == 0f ? 0f : v.x / scale.x, scale.y == 0f ? 0f : v.y / scale.y, scale.z == 0f ? 0f : v.z / scale.z);
        }

        private static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }
    }
}
