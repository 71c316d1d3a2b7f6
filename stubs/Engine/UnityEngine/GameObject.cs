// Stand-in for the engine's GameObject: name, active state, parent and children, components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _keptOnLoad;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            EngineHost.Objects.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        // The engine's tag (Camera.main looks for "MainCamera").
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            if (value)
                Activate();
            else
                Deactivate();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            RequireComponent.AddRequired(this, type);
            var component = (Component)Activator.CreateInstance(type);
            // The component takes the object's name once, here, whereas in the engine a
            // component's name is always its object's name.
            component.name = name;
            component.Attach(this);
            if (activeInHierarchy)
                component.Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(_components.Where(c => c && c is T).Cast<T>());
            foreach (var child in transform.Children)
                child.gameObject.Collect(found, includeInactive);
        }

        internal void Activate()
        {
            if (!activeInHierarchy)
                return;
            foreach (var c in _components.ToList())
                c.Wake();
            foreach (var child in transform.Children.ToList())
                child.gameObject.Activate();
        }

        private void Deactivate()
        {
            foreach (var c in _components.OfType<Behaviour>().ToList())
                c.Disable();
            foreach (var child in transform.Children.ToList())
                child.gameObject.Deactivate();
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name + (parent == null ? "(Clone)" : string.Empty));
            copy._activeSelf = _activeSelf;
            copy.tag = tag;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.CopyFrom(transform);
            foreach (var c in _components.Where(c => c && !(c is Transform)))
            {
                var clone = (Component)c.Clone();
                clone.Attach(copy);
                map[c] = clone;
            }
            foreach (var child in transform.Children)
                child.gameObject.Copy(copy.transform, map);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
                return;
            // Its behaviours and its children's hear OnDisable first, while every component is still
            // there, as in the engine.
            Deactivate();
            // The object's own components hear OnDestroy before its children go, so a child
            // unparented there survives, as in the engine; the transform goes last.
            foreach (var c in _components.Where(c => !(c is Transform)).ToList())
                c.DestroyNow();
            foreach (var child in transform.Children.ToList())
                child.gameObject.DestroyNow();
            transform.DestroyNow();
            base.DestroyNow();
            transform.SetParent(null);
            EngineHost.Objects.Remove(this);
        }
    }
}
