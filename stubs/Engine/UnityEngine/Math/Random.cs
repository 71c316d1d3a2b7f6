// Stand-in for the engine's Random (real math on System.Random, repeatable for a given seed).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static int _seed = Environment.TickCount;
        private static System.Random _generator = new System.Random(_seed);

        // Setting the seed restarts the sequence, so the same seed gives the same numbers.
        public static int seed
        {
            get { return _seed; }
            set
            {
                _seed = value;
                _generator = new System.Random(value);
            }
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get { return (float)(_generator.Next() / (double)(int.MaxValue - 1)); }
        }

        // In [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // In [min, max), max excluded; min when they are equal; in (max, min] when min > max.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return _generator.Next(min, max);
            }
            if (min > max)
            {
                return (int)(min - (long)(_generator.NextDouble() * ((long)min - max)));
            }
            return min;
        }

        // A point inside the circle of radius 1, evenly spread.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = _generator.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(value);
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }

        // A point on the sphere of radius 1, evenly spread.
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = 2.0 * value - 1.0;
                double angle = _generator.NextDouble() * 2.0 * Math.PI;
                double ring = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
                return new Vector3((float)(ring * Math.Cos(angle)), (float)(ring * Math.Sin(angle)), (float)z);
            }
        }

        // A rotation evenly spread over all rotations.
        public static Quaternion rotation
        {
            get
            {
                double u1 = _generator.NextDouble();
                double u2 = _generator.NextDouble() * 2.0 * Math.PI;
                double u3 = _generator.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
