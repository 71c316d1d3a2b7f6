// Stand-in for the engine's Transform: the parent and children of a GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> Children = new List<Transform>();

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

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (_parent != null)
                _parent.Children.Remove(this);
            _parent = newParent;
            if (newParent != null)
                newParent.Children.Add(this);
        }

        internal void CopyFrom(Transform other)
        {
        }
    }
}
