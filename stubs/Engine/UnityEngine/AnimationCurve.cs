// Stand-in for the engine's AnimationCurve: it keeps its keys in time order.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; private set; }
        public float value { get; private set; }
    }

    public class AnimationCurve
    {
        private readonly List<Keyframe> _keys = new List<Keyframe>();

        public Keyframe[] keys
        {
            get { return _keys.ToArray(); }
        }

        // Adds a key in time order and returns its index; a key at a time already held is not added (-1).
        public int AddKey(float time, float value)
        {
            int index = _keys.FindIndex(k => k.time >= time);
            if (index >= 0 && _keys[index].time == time)
                return -1;
            if (index < 0)
                index = _keys.Count;
            _keys.Insert(index, new Keyframe(time, value));
            return index;
        }
    }
}
