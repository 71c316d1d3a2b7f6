// Stand-in for the engine's Component, Behaviour and MonoBehaviour: the engine's messages (Awake,
// OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy) are called by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        private bool _awake;

        public GameObject gameObject { get; private set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal void Attach(GameObject owner)
        {
            gameObject = owner;
            _awake = false;
            // A copy made by Instantiate wakes, is enabled and starts on its own, as in the engine.
            var behaviour = this as Behaviour;
            if (behaviour != null)
                behaviour._onEnableSent = behaviour._started = false;
            owner._components.Add(this);
        }

        internal void Wake()
        {
            if (!_awake)
            {
                _awake = true;
                Send("Awake");
            }
            var behaviour = this as Behaviour;
            if (behaviour != null && behaviour.enabled)
                behaviour.Enable();
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal object Send(string message)
        {
            var method = Find(GetType(), message);
            return method == null ? null : method.Invoke(this, null);
        }

        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        private static MethodInfo Find(Type type, string message)
        {
            var key = new KeyValuePair<Type, string>(type, message);
            MethodInfo method;
            if (!Methods.TryGetValue(key, out method))
            {
                for (var t = type; method == null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                Methods[key] = method;
            }
            return method;
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
                return;
            var behaviour = this as Behaviour;
            if (behaviour != null && gameObject.activeInHierarchy)
                behaviour.Disable();
            if (_awake)
                Send("OnDestroy");
            base.DestroyNow();
            gameObject._components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool _onEnableSent;
        internal bool _started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (!gameObject.activeInHierarchy)
                    return;
                if (value)
                    Enable();
                else
                    Disable();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }

        internal void Enable()
        {
            if (_onEnableSent)
                return;
            _onEnableSent = true;
            Send("OnEnable");
            if (!_started)
                EngineHost.PendingStarts.Add(this);
        }

        internal void Disable()
        {
            if (!_onEnableSent)
                return;
            _onEnableSent = false;
            Send("OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Unlike the engine, which logs an error and starts nothing when the object is inactive,
        /// this stub starts the routine and runs it to its first yield, and drops it only at its
        /// next step.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }
    }
}
