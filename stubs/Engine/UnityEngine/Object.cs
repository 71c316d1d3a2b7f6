// Stand-in for the engine's UnityEngine.Object: a destroyed object compares equal to null.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            if (EngineHost.InFrame)
                EngineHost.QueueDestroy(obj);
            else
                obj.DestroyNow();
        }

        // Destroys the object t seconds from now.
        public static void Destroy(Object obj, float t)
        {
            if (t <= 0f)
                Destroy(obj);
            else
                EngineHost.QueueDestroy(obj, Time.time + t);
        }

        internal virtual void DestroyNow()
        {
            _destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject._keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in EngineHost.Objects.ToList())
            {
                if (!go || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    return go;
                var c = go._components.FirstOrDefault(x => x && type.IsInstanceOfType(x));
                if (c != null)
                    return c;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = go.Copy(null, map);
            foreach (var pair in map)
            {
                var component = pair.Value as Component;
                if (component == null)
                    continue;
                for (var t = component.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = f.GetValue(component) as Object;
                        Object mapped;
                        if (value != null && map.TryGetValue(value, out mapped))
                            f.SetValue(component, mapped);
                        // An array of the copied object's parts gets its own array of the copies.
                        var array = f.GetValue(component) as Object[];
                        if (array != null && array.Any(o => o != null && map.ContainsKey(o)))
                        {
                            var copied = (Object[])array.Clone();
                            for (int i = 0; i < copied.Length; i++)
                                if (copied[i] != null && map.TryGetValue(copied[i], out mapped))
                                    copied[i] = mapped;
                            f.SetValue(component, copied);
                        }
                    }
            }
            copy.Activate();
            Object result;
            return map.TryGetValue(original, out result) ? (T)result : (T)(Object)copy;
        }

        internal Object Clone()
        {
            var clone = (Object)MemberwiseClone();
            return clone;
        }
    }
}
