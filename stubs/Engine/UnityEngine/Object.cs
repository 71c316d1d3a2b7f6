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

        /// <summary>
        /// Two different destroyed objects compare equal here, since both count as null, unlike
        /// Unity, which compares them by instance and finds them unequal.
        /// </summary>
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
            return (T)Instantiate(original, null);
        }

        // The copy starts at position and rotation, set before it wakes, as the engine does.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, copy =>
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            });
        }

        /// <summary>
        /// Only a GameObject or a Component can be copied here: for any other Object, such as a
        /// TextAsset, the cast gives null and the call throws, unlike Unity, which clones it.
        /// </summary>
        private static Object Instantiate(Object original, Action<GameObject> place)
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = go.Copy(null, map);
            if (place != null)
                place(copy);
            foreach (var pair in map)
            {
                var component = pair.Value as Component;
                if (component == null)
                    continue;
                for (var t = component.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Event subscriptions are not the object's data: the copy starts with none, as in the engine.
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                            f.SetValue(component, null);
                        var value = f.GetValue(component) as Object;
                        Object mapped;
                        if (value != null && map.TryGetValue(value, out mapped))
                            f.SetValue(component, mapped);
                        // Arrays of references are copied with their elements mapped, as the engine does.
                        var array = f.GetValue(component) as Object[];
                        if (array != null)
                        {
                            var copied = (Object[])array.Clone();
                            for (int i = 0; i < array.Length; i++)
                                if (!ReferenceEquals(array[i], null) && map.TryGetValue(array[i], out mapped))
                                    copied[i] = mapped;
                            f.SetValue(component, copied);
                        }
                    }
            }
            copy.Activate();
            Object result;
            return map.TryGetValue(original, out result) ? result : copy;
        }

        internal Object Clone()
        {
            var clone = (Object)MemberwiseClone();
            return clone;
        }
    }
}
